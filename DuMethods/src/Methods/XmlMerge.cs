/*
 * Merges one XML file into another in place. Run parses main_xml and add_xml, applies the add
 * document to the main one as a set of edits, and writes the result back to main_xml. Merge first
 * registers the namespaces of all element names in the add tree. RecMerge then walks the add tree
 * level by level. It finds target children with the same name that also match either a match XPath
 * predicate or equal attributes, and applies the op control attribute: add, delete, replace, or a
 * recursive merge when op is absent. Unmatched elements are inserted unless marked ignore or
 * delete, and control attributes are stripped before writing.
 */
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
		/// <summary>
		/// Prefix given to collected namespaces that have no prefix, so the built XPath can still
		/// name their elements.
		/// </summary>
		private const string DefaultNamespace = "default";

		/// <summary>
		/// Namespace of the match, op and ignore control attributes.
		/// </summary>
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
				Merge(mainDocument, addDocument);
				XmlFile.Write(mainDocument, main_xml);
				return RebootFlags.NoReboot;
			}
			catch (Exception exception)
			{
				// Parse errors, I/O errors and merge rule violations all surface as one Exception
				// whose message names both files and keeps only the inner message.
				throw new Exception(string.Format("Failed to merge {0} into {1}: {2}", add_xml, main_xml, exception.Message));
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
				// CollectNamespaces yields a null prefix for a namespace that has no prefix.
				namespaceManager.AddNamespace(tpl.Item1 ?? DefaultNamespace, tpl.Item2);
			}
			RecMerge(targetRoot, diffRoot, namespaceManager);
			// Runs after the merge because inserted add elements still carry control attributes.
			// Any such attributes already in the target are removed as well.
			RemoveFtsAttributes(targetRoot);
		}

		private static void RemoveFtsAttributes(XElement xElement)
		{
			// The attributes are copied to a list first, because removing an attribute while
			// enumerating the live sequence would disturb it.
			foreach (XAttribute attribute in xElement.Attributes().ToList())
			{
				if (attribute.Name.Namespace == XNamespace.Get(FtsUri))
				{
					attribute.Remove();
				}
			}
			foreach (var element in xElement.Elements())
			{
				RemoveFtsAttributes(element);
			}
		}
		
		private static void RecMerge(XElement targetRoot, XElement diffRoot, XmlNamespaceManager namespaces)
		{
			// A leaf in the add tree replaces the matched target's whole content with its text and
			// copies no attributes, e.g. add <port>8080</port> turns target <port>80</port> into
			// <port>8080</port>.
			if (diffRoot.Elements().ToArray().Length == 0)
			{
				targetRoot.Value = diffRoot.Value;
				return;
			}
			XName matchName = XName.Get("match", FtsUri);
			XName opName = XName.Get("op", FtsUri);
			foreach (var diffElement in diffRoot.Elements())
			{
				var matchAttr = diffElement.Attribute(matchName);
				var opAttr = diffElement.Attribute(opName);
				// A missing op becomes "", which selects the recursive merge below.
				string opStr = opAttr?.Value ?? "";

				var selection = SelectChildren(namespaces, diffElement, targetRoot, matchAttr?.Value).ToArray();
				// With no match, replace is an error, delete does nothing and ignore skips the
				// element. Anything else is inserted after nested ops are applied.
				if (selection.Length == 0)
				{
					if (opStr == "replace")
						throw new Exception("XMLMerge: replace - no such child");
					if (diffElement.Attribute(XName.Get("ignore", FtsUri)) == null && opStr != "delete")
					{
						InsertTree(targetRoot, diffElement);
					}
				}
				else
				{
					switch (opStr)
					{
						case "add":
							{
								// add appends even when matching children already exist, so
								// duplicates are allowed.
								targetRoot.Add(diffElement);
								continue;
							}
						case "delete":
							{
								foreach (var element in selection)
								{
									element.Remove();
								}
								continue;
							}
						case "replace":
							{
								// replace needs exactly one match; two matches are rejected rather
								// than both being replaced.
								if (selection.Length != 1)
								{
									throw new Exception("Too many children for replace");
								}
								selection[0].ReplaceWith(diffElement);
								continue;
							}
						case "":
							{
								// Each matched target child is merged with the same add element.
								foreach (var targetElement in selection)
								{
									RecMerge(targetElement, diffElement, namespaces);
								}
								continue;
							}
						default:
							throw new Exception($"Unknown fts:op {opAttr}");
					}
				}
			}
		}
		
		/// <summary>
		/// Prepares an unmatched subtree for insertion. A replace anywhere inside throws because
		/// there is nothing to replace, delete-marked elements are dropped, and everything else is
		/// kept.
		/// </summary>
		private static void ProcessChilds(XElement it)
		{
			XName opName = XName.Get("op", FtsUri);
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
			// ToList is needed because a child may remove itself during the walk.
			foreach (var element in it.Elements().ToList())
			{
				ProcessChilds(element);
			}
		}
		
		private static void InsertTree(XElement targetRoot, XElement it)
		{
			ProcessChilds(it);
			targetRoot.Add(it);
		}
		
		private static IEnumerable<XElement> SelectChildren(XmlNamespaceManager namespaces, XElement it, XElement targetRoot, string matchAttr)
		{
			// For example, an element item with prefix a and match "@id='3'" gives
			// "a:item[@id='3']". Without a match attribute it gives just "a:item".
			string xPath = $"{namespaces.LookupPrefix(it.Name.NamespaceName)}:{it.Name.LocalName}{((matchAttr != null) ? $"[{matchAttr}]" : string.Empty)}";
			var xElements = targetRoot.XPathSelectElements(xPath, namespaces);
			XName matchName = XName.Get("match", FtsUri);
			var attribute = it.Attribute(matchName);
			// With a match attribute only the XPath predicate decides. Otherwise the non-control
			// attributes must also be equal.
			if (attribute != null)
			{
				return xElements;
			}
			return xElements.Where(elem => AttributesMatch(it, elem));
		}
		
		private static bool AttributesMatch(XElement src, XElement target)
		{
			// Checks both directions, so the names and values must be the same sets. Add id=1
			// matches target id=1 but not target id=1 type=x.
			return _AttributesMatch(src, target) && _AttributesMatch(target, src);
		}
		
		private static bool _AttributesMatch(XElement src, XElement target)
		{
			return !(from it in src.Attributes()
				where it.Name.Namespace != XNamespace.Get(FtsUri)
				select new { attr = it, otherValue = target.Attribute(it.Name) } into it
				where it.otherValue == null || it.attr.Value != it.otherValue.Value
				select it).Any();
		}

		/// <summary>
		/// Only element names are collected, not attribute namespaces. The tuple set drops
		/// duplicate prefix and namespace pairs found deeper in the tree.
		/// </summary>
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
