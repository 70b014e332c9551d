using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents an object that stores XML data from XML document parts associated with a word processing document.
	/// </summary>
	public class XmlMapping
	{
		private readonly ContentControl _contentControl;

		private string xpath;
		private string conflictResolve;
		private string mappedElement;
		private bool isRichHandling;

		internal XmlMapping(ContentControl contentControl)
		{
			_contentControl = contentControl;
		}

		internal XmlMapping(ContentControl contentControl, XmlMapping other) : this(contentControl)
		{
			ApplyMapping(other.XPath, other.PrefixMappings, other.CustomXmlPartId, other.SupportRichTextControl);
		}

		/// <summary>
		/// Gets an XPath expression to retrieve an existent element within the specified custom XML part from the XML provided as input to this API.
		/// </summary>
		public string XPath
		{
			get => xpath;
			private set => xpath = value;
		}

		/// <summary>
		/// Gets the namespace prefix mappings in XML used in the XPath expression.
		/// </summary>
		public string PrefixMappings
		{
			get => conflictResolve;
			private set => conflictResolve = value;
		}

		/// <summary>
		/// Gets the unique identifier (<see cref="CustomXmlPart.Id"/>) value of the custom XML part from which this API returns XML.
		/// </summary>
		public string CustomXmlPartId
		{
			get => mappedElement;
			private set => mappedElement = value;
		}

		/// <summary>
		/// Gets a value that specifies whether the content control holds text.
		/// </summary>
		public bool SupportRichTextControl
		{
			get => isRichHandling;
			private set => isRichHandling = value;
		}

		/// <summary>
		/// Gets a value that specifies whether the value of this content control is mapped to the data in a custom XML part.
		/// </summary>
		public bool IsMapped => TryGetValue(out _);

		/// <summary>
		/// Sets an XPath expression to retrieve the XML data to be mapped to the content control.
		/// </summary>
		/// <param name="xPath">An XPath expression to retrieve the XML data to be mapped to the content control.</param>
		/// <param name="prefixMappings">A string containing the namespace prefix mappings used in the XPath expression.</param>
		/// <param name="customXmlPartId">The unique identifier (<see cref="CustomXmlPart.Id"/>) value of the custom XML part from which this API returns XML.</param>
		/// <param name="supportRichTextControl">A value that specifies whether the content control holds text.</param>
		/// <returns>The value of the mapped XML.</returns>
		public string SetMapping(string xPath, string prefixMappings = null, string customXmlPartId = null, bool supportRichTextControl = false)
		{
			// A rich text control can be mapped only when supportRichTextControl is true; the
			// mapping is stored before the value is read, so the result is null when the XPath
			// resolves to nothing.
			if (_contentControl.ControlType == ContentControlType.RichText && !supportRichTextControl)
			{
				throw new InvalidContentControlTypeException(LocalizedMessages.Message070);
			}

			ApplyMapping(xPath, prefixMappings, customXmlPartId, supportRichTextControl);

			string innerXml = null;
			TryGetValue(out innerXml);

			return innerXml;
		}

		/// <summary>
		/// Sets an <see cref="XmlNode"/> expression to retrieve the XML data to be mapped to the content control.
		/// </summary>
		/// <param name="node">An <see cref="XmlNode"/> to retrieve the XML data.</param>
		/// <param name="customXmlPartId">The unique identifier (<see cref="CustomXmlPart.Id"/>) value of the custom XML part from which this API returns XML.</param>
		/// <param name="supportRichTextControl">A value that specifies whether the content control holds text.</param>
		/// <returns>The value of the mapped XML.</returns>
		public string SetMapping(XmlNode node, string customXmlPartId = null, bool supportRichTextControl = false)
		{
			if (node == null) throw new ArgumentNullException(nameof(node));
			string xpath, prefixMappings;
			xpath = XmlExpression(node, out prefixMappings);

			return SetMapping(xpath, prefixMappings, customXmlPartId, supportRichTextControl);
		}

		/// <summary>
		/// Sets an expression to retrieve the <see cref="BuiltInDocumentProperty"/> to be mapped to the content control.
		/// </summary>
		/// <typeparam name="T">The type of the expresion result.</typeparam>
		/// <param name="builtInDocumentProperty">An Expression to retrieve BuiltInDocumentProperty to be mapped to the content control.</param>
		/// <param name="supportRichTextControl">A value that specifies whether the content control holds text.</param>
		/// <returns>The value of the mapped XML.</returns>
		public string SetMapping<T>(System.Linq.Expressions.Expression<Func<T>> builtInDocumentProperty, bool supportRichTextControl = false)
		{
			// Only a plain member access such as () => props.Title is accepted, and the member
			// must carry BuiltInPropertyAttribute.
			System.Linq.Expressions.MemberExpression memberExpr = builtInDocumentProperty.Body as System.Linq.Expressions.MemberExpression;
			if (memberExpr == null)
				throw new ArgumentException(LocalizedMessages.Message081);
			if (memberExpr.Member == null)
				throw new ArgumentException(LocalizedMessages.Message082);
			var attributes = memberExpr.Member.GetCustomAttributes(typeof(BuiltInPropertyCollection.BuiltInPropertyAttribute), false);
			if (attributes == null || attributes.Length == 0)
				throw new ArgumentException(LocalizedMessages.Message083);
			var customXmlParts = _contentControl.Document.Document.CustomXmlParts;
			var databinding = (BuiltInPropertyCollection.BuiltInPropertyAttribute)attributes[0];
			// The target node is created in the part only if it does not already exist, so
			// repeated calls do not add duplicate elements.
			if (XmlMapping.FindMappedNode(databinding.XPath, databinding.Namespaces, databinding.StoreId, customXmlParts) == null)
				XmlMapping.CreateMappedNode(databinding.XPath, databinding.Namespaces, databinding.StoreId, customXmlParts, databinding.Condition);
			return SetMapping(databinding.XPath, databinding.Namespaces, databinding.StoreId, supportRichTextControl);
		}

		/// <summary>
		/// Removes the XML mapping from the content control.
		/// </summary>
		public void Clear()
		{
			XPath = null;
			PrefixMappings = null;
			CustomXmlPartId = null;
			SupportRichTextControl = false;
		}

		/// <summary>
		/// Gets the XML which mapped to the content control.
		/// </summary>
		/// <param name="value">When this method returns, contains the value of the mapped element.</param>
		/// <returns>Returns <c>true</c> if such XML is mapped to the content control, <c>false</c> if such XML could not be resolved.</returns>
		public bool TryGetValue(out string value)
		{
			// The value is the node's InnerXml; an unresolved mapping, including an empty XPath,
			// returns false.
			var node = ResolveWordprocessingML();
			value = node?.InnerXml;
			return value != null;
		}

		/// <summary>
		/// Sets the value of the mapped XML.
		/// </summary>
		/// <param name="value">The value of the mapped XML.</param>
		/// <returns>Returns <c>true</c> if the value could be set, <c>false</c> otherwise.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
		public bool TrySetValue(string value)
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));
			var node = ResolveWordprocessingML();
			if (node == null)
				return false;
			try
			{
				// Malformed XML makes the InnerXml setter throw; that is reported as false and the
				// node is left unchanged.
				node.InnerXml = value;
			}
			catch
			{
				return false;
			}
			return true;
		}

		// must not have documentation
		public override bool Equals(object obj)
		{
			var other = obj as XmlMapping;
			if (other == null)
			{
				return false;
			}
			if (XPath != other.XPath)
			{
				return false;
			}
			if (PrefixMappings != other.PrefixMappings)
			{
				return false;
			}
			if (CustomXmlPartId != other.CustomXmlPartId)
			{
				return false;
			}
			if (SupportRichTextControl != other.SupportRichTextControl)
			{
				return false;
			}
			return true;
		}

		// must not have documentation
		public override int GetHashCode()
		{
			var str = new StringBuilder();
			str.Append(XPath);
			str.Append(PrefixMappings);
			str.Append(CustomXmlPartId);
			return str.ToString().GetHashCode();
		}

		// must not have documentation
		internal void ApplyMapping(string xpath, string prefixMappings = null, string customXmlPartId = null, bool supportRichTextControl = false)
		{
			XPath = xpath;
			PrefixMappings = prefixMappings;
			CustomXmlPartId = customXmlPartId;
			SupportRichTextControl = supportRichTextControl;
		}

		// must not have documentation
		internal static XmlNode FindMappedNode(string xPath, string prefixMappings, string id, CustomXmlPartCollection customXmlPartCollection)
		{
			// Without an id the first custom part with a matching node wins, in collection order;
			// an unknown id gives null, not an exception.
			if (string.IsNullOrWhiteSpace(xPath))
				return null;
			XmlNode node = null;
			var manager = XmlNamespaceManager(prefixMappings);
			if (!string.IsNullOrWhiteSpace(id))
			{
				customXmlPartCollection.TryGetValue(id, out CustomXmlPart part);
				node = part?.XmlDocument.SelectSingleNode(xPath, manager);
			}
			else
			{
				foreach (var part in customXmlPartCollection)
				{
					node = part.XmlDocument.SelectSingleNode(xPath, manager);
					if (node != null)
						break;
				}
			}
			return node;
		}

		// must not have documentation
		internal static XmlNode CreateMappedNode(string xPath, string prefixMappings, string id, CustomXmlPartCollection customXmlPartCollection, string innerValue = null)
		{
			var manager = XmlMapping.XmlNamespaceManager(prefixMappings);
			// RightToLeft picks the last step, so for "/a:root[1]/a:item[2]" the new element is
			// named "item" in the namespace bound to prefix "a". Every step needs a prefix and an
			// index for the pattern to match.
			var pattern = new Regex("/(?'prefix'[^:]*):(?'name'[^\\[]*)\\[(?'index'[^\\]]*)\\]", RegexOptions.RightToLeft);
			var match = pattern.Match(xPath);
			var name = match.Groups["name"].Value;
			var nameSpace = manager.LookupNamespace(match.Groups["prefix"].Value);
			var document = customXmlPartCollection[id].XmlDocument;
			var prefix = document.DocumentElement.GetPrefixOfNamespace(nameSpace);
			var element = document.CreateElement(prefix, name, nameSpace);
			if (innerValue != null)
			{
				// innerValue holds space-separated name='value' pairs; prefixes in names and
				// values are mapped onto the prefixes the part document uses for the same
				// namespaces.
				var attrs = innerValue.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (var pair in attrs)
				{
					var keyValue = pair.Split(new[] { '=' }, 2);
					if (keyValue.Length >= 2)
					{
						string attrName, ns;
						attrName = ResolvePrefix(keyValue[0], document, manager, out ns);
						var attribute = document.CreateAttribute(attrName, ns);
						attribute.Value = ResolvePrefix(keyValue[1].Trim('\''), document, manager, out ns);
						element.SetAttributeNode(attribute);
					}
				}
			}
			// The new element is always appended directly under the document element, whatever
			// depth the XPath names.
			document.DocumentElement.AppendChild(element);
			return element;
		}

		private XmlNode ResolveWordprocessingML()
		{
			return FindMappedNode(XPath, PrefixMappings, CustomXmlPartId, _contentControl.Document.Document.CustomXmlParts);
		}

		private static System.Xml.XmlNamespaceManager XmlNamespaceManager(string prefixMappings)
		{
			var manager = new XmlNamespaceManager(new NameTable());
			if (!string.IsNullOrWhiteSpace(prefixMappings))
			{
				// Expects entries like "xmlns:a='uri'" separated by spaces; entries without '='
				// are skipped.
				foreach (var ns in prefixMappings.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
				{
					var keyValue = ns.Replace("xmlns:", string.Empty).Split(new[] { '=' }, 2);
					if (keyValue.Length >= 2)
					{
						var prefix = keyValue[0];
						var uri = keyValue[1].Trim('\'');
						manager.AddNamespace(prefix, uri);
					}
				}
			}
			return manager;
		}

		private static string XmlExpression(XmlNode node, out string prefixMappings)
		{
			int nsIndex = 0;
			prefixMappings = null;
			var retVal = new StringBuilder();
			var mappings = new Dictionary<string, string>();

			while (node != null)
			{
				string currentNodePrefix = string.Empty;
				if (!string.IsNullOrEmpty(node.NamespaceURI))
				{
					if (!mappings.ContainsKey(node.NamespaceURI))
					{
						var prefix = node.GetPrefixOfNamespace(node.NamespaceURI);
						if (string.IsNullOrEmpty(prefix))
							prefix = $"ns{nsIndex++}";
						mappings.Add(node.NamespaceURI, prefix);
					}
					currentNodePrefix = mappings[node.NamespaceURI] + ":";
				}
				switch (node.NodeType)
				{
					case XmlNodeType.Attribute:
						retVal.Insert(0, "/@" + currentNodePrefix + node.LocalName);
						node = ((XmlAttribute)node).OwnerElement;
						break;
					case XmlNodeType.Element:
						var index = XmlMapping.iternalIndex((XmlElement)node);
						retVal.Insert(0, string.Format("/{0}{1}[{2}]", currentNodePrefix, node.LocalName, index));
						node = node.ParentNode;
						break;
					case XmlNodeType.Document:
						if (mappings.Count > 0)
						{
							var nsXml = new StringBuilder();
							foreach (var pair in mappings)
							{
								nsXml.Append("xmlns:" + pair.Value + "='" + pair.Key + "' ");
							}
							prefixMappings = nsXml.ToString();
						}
						return retVal.ToString();
					default:
						throw new ArgumentException(LocalizedMessages.Message084);
				}
			}
			throw new ArgumentException(LocalizedMessages.Message085);
		}

		/// <summary>
		/// Returns the 1-based position among sibling elements with the same qualified name,
		/// matching XPath indexing; the document element is always 1.
		/// </summary>
		private static int iternalIndex(XmlElement e)
		{
			int index = 1;
			XmlNode parent = e.ParentNode;
			if (parent is XmlDocument)
				return index;
			foreach (XmlNode sibling in ((XmlElement)parent).ChildNodes)
			{
				if (sibling is XmlElement && sibling.Name == e.Name)
				{
					if (sibling == e)
						return index;
					index++;
				}
			}
			throw new ArgumentException(LocalizedMessages.Message086);
		}

		/// <summary>
		/// Text without a colon is returned as is with a null namespace.
		/// </summary>
		private static string ResolvePrefix(string xml, XmlDocument document, XmlNamespaceManager manager, out string ns)
		{
			ns = null;
			var index = xml.IndexOf(':');
			if (index == -1)
				return xml;
			var prefix = xml.Substring(0, index);
			ns = manager.LookupNamespace(prefix);
			prefix = document.DocumentElement.GetPrefixOfNamespace(ns);
			return prefix + xml.Substring(index);
		}

	}
}
