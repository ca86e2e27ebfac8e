/*
 * Registers the CopyData method name and gives GetInstance a new CopyData each call; Init and
 * DoFinalize are empty.
 */
namespace DuMethods.Methods
{
    public class CopyDataFactory : MethodFactory<CopyData>
    {
        public override string Name => "CopyData";

        public override void DoFinalize()
        {
        }

        public override void Init()
        {
        }

        protected override CopyData CreateNewObject()
        {
            return new CopyData();
        }
    }
}
