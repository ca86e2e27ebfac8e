/*
 * Registers the SetIniFile method name and hands GetInstance a fresh SetIniFile per call; Init and
 * DoFinalize do nothing.
 */
namespace DuMethods.Methods
{
    public class SetIniFileFactory : MethodFactory<SetIniFile>
    {
        public override string Name => "SetIniFile";

        public override void DoFinalize()
        {
        }

        public override void Init()
        {
        }

        protected override SetIniFile CreateNewObject()
        {
            return new SetIniFile();
        }
    }
}
