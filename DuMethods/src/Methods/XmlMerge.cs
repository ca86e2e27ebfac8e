using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace DuMethods.Methods
{
	
	public class XmlMerge : IMethodInstance
	{
		private const string DefaultNamespace = "default";

		private const string FtsUri = "http://ts.pelvitia.com/abg/rud/pi/xmlmerge";

		[PackageFolder]
		public string Folder { get; set; }

		[MethodParameter(ExpandEvironmentString = true, ParameterType = MethodParameterType.File)]
		public string main_xml { get; set; }

		[MethodParameter(ExpandEvironmentString = true, ParameterType = MethodParameterType.File)]
		public string add_xml { get; set; }

		[MethodParameter(ExpandEvironmentString = true)]
		public string errfile { get; set; }
		
		public RebootFlags Run()
		{
			try
			{
				XDocument mainDocument = XDocument.Parse(File.ReadAllText(main_xml));
				XDocument addDocument = XDocument.Parse(File.ReadAllText(add_xml));
				XmlMerge.Merge(mainDocument, addDocument);
				if (mainDocument.Declaration != null)
				{
					mainDocument.Save(this.main_xml);
				}
				else
				{
					File.WriteAllText(this.main_xml, mainDocument.ToString());
				}
				return RebootFlags.NoReboot;
			}
			catch (Exception exception)
			{
				throw new Exception(string.Format("Failed to merge {0} into {1}: {2}", this.add_xml, this.main_xml, exception.Message));
			}
		}
		
		private static void Merge(XDocument target, XDocument diff)
		{
			var targetRoot = target.Root;
			var diffRoot = diff.Root;
			var namespaces = CollectNamespaces(diffRoot);
			var namespaceManager = new XmlNamespaceManager(new NameTable());
			foreach (var tpl in namespaces)
			{
				namespaceManager.AddNamespace(tpl.Item1 ?? "default", tpl.Item2);
			}
			XmlMerge.RecMerge(targetRoot, diffRoot, namespaceManager);
			XmlMerge.RemoveFtsAttributes(targetRoot);
		}

		private static void RemoveFtsAttributes(XElement xElement)
		{
			foreach (XAttribute attribute in xElement.Attributes().ToList())
			{
				if (attribute.Name.Namespace == XNamespace.Get("http://ts.pelvitia.com/abg/rud/pi/xmlmerge"))
				{
					attribute.Remove();
				}
			}
			foreach (var element in xElement.Elements())
			{
				XmlMerge.RemoveFtsAttributes(element);
			}
		}
		
		private static void RecMerge(XElement targetRoot, XElement diffRoot, XmlNamespaceManager namespaces)
		{
			if (diffRoot.Elements().ToArray().Length == 0)
			{
				targetRoot.Value = diffRoot.Value;
				return;
			}
			XName matchName = XName.Get("match", "http://ts.pelvitia.com/abg/rud/pi/xmlmerge");
			XName opName = XName.Get("op", "http://ts.pelvitia.com/abg/rud/pi/xmlmerge");
			foreach (var diffElement in diffRoot.Elements())
			{
				var matchAttr = diffElement.Attribute(matchName);
				var opAttr = diffElement.Attribute(opName);
				string opStr = opAttr?.Value ?? "";

				var selection = XmlMerge.SelectChildren(namespaces, diffElement, targetRoot, matchAttr?.Value).ToArray();
				if (selection.Length == 0)
				{
					if (opStr == "replace")
						throw new Exception("XMLMerge: replace - no such child");
					if (diffElement.Attribute(XName.Get("ignore", "http://ts.pelvitia.com/abg/rud/pi/xmlmerge")) == null && opStr != "delete")
					{
						XmlMerge.InsertTree(targetRoot, diffElement);
					}
				}
				else
				{
					switch (opStr)
					{
						case "add":
							{
								targetRoot.Add(diffElement);
								continue;
							}
						case "delete":
							{
								XElement[] items = selection;
								int index = 0;
								while (index < items.Length)
								{
									var element = items[index];
									element.Remove();
									index++;
								}
								continue;
							}
						case "replace":
							{
								if (selection.Length != 1)
								{
									throw new Exception("Too many children for replace");
								}
								selection[0].ReplaceWith(diffElement);
								continue;
							}
						case "":
							{
								XElement[] xElements = selection;
								int num = 0;
								while (num < xElements.Length)
								{
									var targetElement = xElements[num];
									XmlMerge.RecMerge(targetElement, diffElement, namespaces);
									num++;
								}
								continue;
							}
						default:
							throw new Exception($"Unknown fts:op {opAttr}");
					}
				}
			}
		}
		
		private static void ProcessChilds(XElement it)
		{
			XName opName = XName.Get("op", "http://ts.pelvitia.com/abg/rud/pi/xmlmerge");
			var opAttr = it.Attribute(opName);
			string opStr = opAttr?.Value ?? "";
			if (opStr == "replace")
			{
				throw new Exception("Replace: No such child");
			}
			if (opStr == "delete")
			{
				it.Remove();
				return;
			}
			foreach (var element in it.Elements().ToList())
			{
				XmlMerge.ProcessChilds(element);
			}
		}
		
		private static void InsertTree(XElement targetRoot, XElement it)
		{
			XmlMerge.ProcessChilds(it);
			targetRoot.Add(it);
		}
		
		private static IEnumerable<XElement> SelectChildren(XmlNamespaceManager namespaces, XElement it, XElement targetRoot, string matchAttr)
		{
			string xPath = $"{namespaces.LookupPrefix(it.Name.NamespaceName)}:{it.Name.LocalName}{((matchAttr != null) ? $"[{matchAttr}]" : string.Empty)}";
			var xElements = targetRoot.XPathSelectElements(xPath, namespaces);
			XName matchName = XName.Get("match", "http://ts.pelvitia.com/abg/rud/pi/xmlmerge");
			var attribute = it.Attribute(matchName);
			if (attribute != null)
			{
				return xElements;
			}
			return xElements.Where((XElement elem) => AttributesMatch(it, elem));
		}
		
		private static bool AttributesMatch(XElement src, XElement target)
		{
			return XmlMerge._AttributesMatch(src, target) && XmlMerge._AttributesMatch(target, src);
		}
		
		private static bool _AttributesMatch(XElement src, XElement target)
		{
			return !(from it in src.Attributes()
				where it.Name.Namespace != XNamespace.Get("http://ts.pelvitia.com/abg/rud/pi/xmlmerge")
				select new { attr = it, otherValue = target.Attribute(it.Name) } into it
				where (it.otherValue == null ? true : it.attr.Value != it.otherValue.Value)
				select it).Any();
		}

		private static HashSet<Tuple<string, string>> CollectNamespaces(XElement element)
		{
			var result = new HashSet<Tuple<string, string>>();

			var elementNs = element.Name.Namespace;

			var prefix = element.GetPrefixOfNamespace(elementNs);
			var ns = elementNs.NamespaceName;

			result.Add(Tuple.Create(prefix, ns));

			foreach (var child in element.Elements())
			{
				result.UnionWith(CollectNamespaces(child));
			}

			return result;
		}
		
	}
}
