using System.IO;
using System.Xml.Linq;

namespace DuMethods.Methods
{
	static class XmlFile
	{
		/// <summary>
		/// Writes the document to the file; a document with an XML declaration keeps it, in the encoding it names.
		/// </summary>
		public static void Write(XDocument document, string fileName)
		{
			if (document.Declaration != null)
			{
				document.Save(fileName);
			}
			else
			{
				File.WriteAllText(fileName, document.ToString());
			}
		}
	}
}
