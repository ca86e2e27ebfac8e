/*
 * Registers the name RegEdit, matched ignoring case, and returns a fresh Regedit per call; Init
 * and DoFinalize are empty.
 */
namespace DuMethods.Methods
{
    public class RegeditFactory : MethodFactory<Regedit>
    {
        public override string Name => "RegEdit";

        public override void DoFinalize()
        {
        }

        public override void Init()
        {
        }

        protected override Regedit CreateNewObject()
        {
            return new Regedit();
        }
    }
}
