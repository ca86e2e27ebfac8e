/*
 * Factory for the "XmlWrite" method. Init and DoFinalize do nothing, and each CreateNewObject call
 * returns a new XmlWrite.
 */
namespace DuMethods.Methods
{
	public class XmlWriteFactory : MethodFactory<XmlWrite>
	{
		public override string Name => "XmlWrite";

		public override void DoFinalize()
		{
			
		}

		public override void Init()
		{
			
		}

		protected override XmlWrite CreateNewObject()
		{
			return new XmlWrite();
		}
	}
}
