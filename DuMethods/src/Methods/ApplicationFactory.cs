/*
 * Registers the Application method name and hands GetInstance a fresh Application per call; Init
 * and DoFinalize do nothing.
 */
namespace DuMethods.Methods
{
    class ApplicationFactory : MethodFactory<Application>
    {
        public override string Name => "Application";

        public override void DoFinalize()
        {
        }

        public override void Init()
        {
        }

        protected override Application CreateNewObject()
        {
            return new Application();
        }
    }
}
