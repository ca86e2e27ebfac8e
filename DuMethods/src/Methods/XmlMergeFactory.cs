/*
 * Factory for the "XmlMerge" method. Init and DoFinalize do nothing, and each CreateNewObject call
 * returns a new XmlMerge.
 */
namespace DuMethods.Methods
{
	public class XmlMergeFactory : MethodFactory<XmlMerge>
	{
		public override string Name => "XmlMerge";

		public override void DoFinalize()
		{
			
		}

		public override void Init()
		{
			
		}

		protected override XmlMerge CreateNewObject()
		{
			return new XmlMerge();
		}
	}
}
