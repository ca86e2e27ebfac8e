/*
 * Registers the Driver method name and returns a fresh Driver for each GetInstance call; Init and
 * DoFinalize are empty.
 */
namespace DuMethods.Methods
{
    class DriverFactory : MethodFactory<Driver>
    {
        public override string Name => "Driver";

        public override void DoFinalize()
        {
        }

        public override void Init()
        {
        }

        protected override Driver CreateNewObject()
        {
            return new Driver();
        }
    }
}
