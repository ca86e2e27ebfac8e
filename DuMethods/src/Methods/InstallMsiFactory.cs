/*
 * Registers the InstallMsi method name and hands GetInstance a fresh InstallMsi per call; Init and
 * DoFinalize do nothing.
 */
namespace DuMethods.Methods
{
    public class InstallMsiFactory : MethodFactory<InstallMsi>
    {
        public override string Name => "InstallMsi";

        public override void DoFinalize()
        {
        }

        public override void Init()
        {
        }

        protected override InstallMsi CreateNewObject()
        {
            return new InstallMsi();
        }
    }
}
