/*
 * Sets the text of every element in File selected by XPath to Value, then writes the document back
 * to the same file. Any failure is rethrown as one Exception naming Value and File.
 */
using System;
using System.IO;
using System.Xml;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

namespace DuMethods.Methods
{
	public class XmlWrite : IMethodInstance
	{
		[PackageFolder]
		public string Folder { get; set; }

		[MethodParameter(ExpandEvironmentString = true, ParameterType = MethodParameterType.File)]
		public string File { get; set; }
		
		[MethodParameter]
		public string XPath { get; set; }

		[MethodParameter]
		public string Value { get; set; }
		
		public RebootFlags Run()
		{
			try
			{
				XDocument xDocument;
				// The reader is disposed before the document is written back to the same path.
				using (var reader = new StreamReader(new FileStream(File, FileMode.Open, FileAccess.Read)))
				{
					xDocument = Write(reader, XPath, Value);
				}
				XmlFile.Write(xDocument, File);
				return RebootFlags.NoReboot;
			}
			catch (Exception exception)
			{
				throw new Exception(string.Format("Failed to add {0} to {1}: {2}", Value, File, exception.Message));
			}
		}
		
		private XDocument Write(TextReader inputStream, string xpath, string replacement)
		{
			XDocument xDocument = XDocument.Load(inputStream);
			if (xDocument.Root == null)
			{
				throw new Exception("Failed to load document from input stream");
			}
			XNamespace defaultNamespaceName = xDocument.Root.GetDefaultNamespace();
			XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(new NameTable());
			// The root's default namespace is bound to the prefix ftsdef, so XPath can address
			// unprefixed elements, e.g. "//ftsdef:setting".
			xmlNamespaceManager.AddNamespace("ftsdef", defaultNamespaceName.NamespaceName);
			foreach (XElement item in xDocument.XPathSelectElements(xpath, xmlNamespaceManager))
			{
				// Each text child is replaced by Value and other nodes are kept in place, e.g.
				// <a>x<b/>y</a> becomes Value<b/>Value.
				var newNodes = item.Nodes()
					.Select(childNode => childNode.NodeType != XmlNodeType.Text
						? childNode
						: new XText(replacement))
					.ToList();
				// An element with no text child, including an empty one, gets Value appended after
				// its existing nodes.
				if (newNodes.All(childNode => childNode.NodeType != XmlNodeType.Text))
				{
					newNodes.Add(new XText(replacement));
				}
				item.ReplaceNodes(newNodes);
			}
			return xDocument;
		}
	}
}
