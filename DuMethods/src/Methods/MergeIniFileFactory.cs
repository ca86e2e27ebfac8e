/*
 * Registers the MergeIniFile method name and gives GetInstance a new MergeIniFile each call; Init
 * and DoFinalize are empty.
 */
namespace DuMethods.Methods
{
    public class MergeIniFileFactory : MethodFactory<MergeIniFile>
    {
        public override string Name => "MergeIniFile";

        public override void DoFinalize()
        {
        }

        public override void Init()
        {
        }

        protected override MergeIniFile CreateNewObject()
        {
            return new MergeIniFile();
        }
    }
}
