using System;
using System.Collections.Generic;
using System.Xml;

namespace Infragistics.Documents.OfficeOpenXml.Core
{
	/// <summary>The conformance class of an Office Open XML document (ISO/IEC 29500).</summary>
	internal enum ST_ConformanceClass
	{
		Strict,
		Transitional,
		strict = Strict,
	}

	/// <summary>
	/// What a part's element or attribute is set as on the object that the enclosing element
	/// read: the reader hands a child's object to its parent through
	/// <see cref="ISupportSetProperty.SetProperty"/> under one of these ids.
	/// </summary>
	internal enum ElementPropertyIds
	{
		DrawingMLBodyPropertiesElement136 = 136,
		DrawingMLDurationElement164 = 164,
		DrawingMLTextCharacterPropertiesElement455 = 455,
		DrawingMLTextCharacterPropertiesElement577 = 577,
		OfficeArtExtensionListElement601 = 601,
		DrawingMLShapePropertiesElement651 = 651,
		DrawingMLTextSpacingElement926 = 926,
		DrawingMLTextListStylesElement938 = 938,
		DrawingMLTextParagraphElement1152 = 1152,
		DrawingMLTextParagraphPropertiesElement1154 = 1154,
		DrawingMLTextRunElement1297 = 1297,
		DrawingMLTextSpacingElement1577 = 1577,
		DrawingMLTextSpacingElement1578 = 1578,
		DrawingMLTextTabStopListElement1658 = 1658,

		// Ids without a number of their own come after the numbered ones.
		SRgbColor = 2000,
		ScRgbColor,
		ScrgbClr,
		SchemeColor,
		PresetColor,
		SystemColor,
		HslColor,
		Tint,
		Shade,
		Comp,
		Inv,
		Gray,
		ExtLst,
		CT_TextParagraphProperties_buClrTx,
		CT_TextParagraphProperties_buClr,
		CT_TextParagraphProperties_buSzTx,
		CT_TextParagraphProperties_buSzPct,
		CT_TextParagraphProperties_buSzPts,
		CT_TextParagraphProperties_buFontTx,
		CT_TextParagraphProperties_buFont,
		CT_TextParagraphProperties_buNone,
		CT_TextParagraphProperties_buAutoNum,
		CT_TextParagraphProperties_buChar,
		CT_TextParagraphProperties_buBlip,
		BlipFill,
		GradFill,
		GrpFill,
		NoFill,
		PattFill,
		SolidFill,
		// An element of fills, lines and effects that its parent keeps in order, as CT_DMLElement does.
		DrawingMLElement,
	}

	/// <summary>An object that takes the objects of its child elements as they are read.</summary>
	internal interface ISupportSetProperty
	{
		void SetProperty(ElementPropertyIds propId, object value);
	}

	/// <summary>An object that writes itself as an element of a part.</summary>
	internal interface ISaveToXLSX
	{
		void Save(PartManagers.XmlPartManagerBase partManager, global::Infragistics.Documents.Excel.Serialization.WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer, string elementName);
	}

	/// <summary>
	/// The name of an element or attribute as the document gives it: its namespace (empty for an
	/// unqualified attribute) and local name.
	/// </summary>
	internal sealed class QualifiedNameInfo
	{
		internal QualifiedNameInfo(string namespaceUri, string localName)
		{
			this.NamespaceUri = namespaceUri ?? string.Empty;
			this.LocalName = localName;
		}

		internal string NamespaceUri { get; private set; }

		internal string LocalName { get; private set; }

		/// <summary>
		/// The name under the strict namespace: "namespace/localName", the local name alone where
		/// there is no namespace. Transitional namespaces are mapped to their strict ones, so the
		/// readers of both conformance classes compare with one set of names.
		/// </summary>
		internal string GetStrictQualifiedName(OfficeDocumentManager documentManager)
		{
			if (this.NamespaceUri.Length == 0)
				return this.LocalName;

			// A namespace that ends in a slash (the Dublin Core ones) takes no second one.
			string namespaceUri = OfficeDocumentManager.GetStrictNamespace(this.NamespaceUri);
			return namespaceUri.EndsWith("/", StringComparison.Ordinal) ? namespaceUri + this.LocalName : namespaceUri + "/" + this.LocalName;
		}

		public override string ToString()
		{
			return this.NamespaceUri.Length == 0 ? this.LocalName : this.NamespaceUri + "/" + this.LocalName;
		}
	}

	/// <summary>An attribute of the element being read; the default value has neither name nor value.</summary>
	internal struct AttributeValue
	{
		internal AttributeValue(QualifiedNameInfo attributeName, string value)
			: this()
		{
			this.AttributeName = attributeName;
			this.Value = value;
		}

		internal QualifiedNameInfo AttributeName { get; private set; }

		internal string Value { get; private set; }
	}

	/// <summary>
	/// The document that the parts belong to: its conformance class, which decides the namespaces
	/// that the parts are written in.
	/// </summary>
	internal partial class OfficeDocumentManager
	{
		// Strict namespace -> transitional namespace of the markup languages that have both.
		private static readonly Dictionary<string, string> TransitionalNamespaces = new Dictionary<string, string>(StringComparer.Ordinal)
		{
			{ "http://purl.oclc.org/ooxml/drawingml/main", "http://schemas.openxmlformats.org/drawingml/2006/main" },
			{ "http://purl.oclc.org/ooxml/drawingml/chart", "http://schemas.openxmlformats.org/drawingml/2006/chart" },
			{ "http://purl.oclc.org/ooxml/drawingml/chartDrawing", "http://schemas.openxmlformats.org/drawingml/2006/chartDrawing" },
			{ "http://purl.oclc.org/ooxml/drawingml/spreadsheetDrawing", "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing" },
			{ "http://purl.oclc.org/ooxml/spreadsheetml/main", "http://schemas.openxmlformats.org/spreadsheetml/2006/main" },
			{ "http://purl.oclc.org/ooxml/officeDocument/relationships", "http://schemas.openxmlformats.org/officeDocument/2006/relationships" },
			{ "http://purl.oclc.org/ooxml/officeDocument/extendedProperties", "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties" },
			{ "http://purl.oclc.org/ooxml/officeDocument/docPropsVTypes", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes" },
		};

		private static readonly Dictionary<string, string> StrictNamespaces = new Dictionary<string, string>(StringComparer.Ordinal);

		static OfficeDocumentManager()
		{
			foreach (KeyValuePair<string, string> pair in TransitionalNamespaces)
				StrictNamespaces[pair.Value] = pair.Key;
		}

		internal OfficeDocumentManager(ST_ConformanceClass conformance)
		{
			this.Conformance = conformance;
		}

		internal ST_ConformanceClass Conformance { get; private set; }

		internal void UpdateConformance(ST_ConformanceClass conformance)
		{
			this.Conformance = conformance;
		}

		/// <summary>The strict namespace of a namespace of either class.</summary>
		internal static string GetStrictNamespace(string namespaceUri)
		{
			string strict;
			return StrictNamespaces.TryGetValue(namespaceUri, out strict) ? strict : namespaceUri;
		}

		/// <summary>The namespace that a strict namespace is written as in this document.</summary>
		internal string GetNamespaceUri(string strictNamespaceUri)
		{
			string transitional;
			if (this.Conformance == ST_ConformanceClass.Transitional && TransitionalNamespaces.TryGetValue(strictNamespaceUri, out transitional))
				return transitional;

			return strictNamespaceUri;
		}
	}

	/// <summary>Reads a part's XML: the element the reader stands on, with its attributes.</summary>
	internal sealed class XmlReadManager
	{
		private readonly XmlReader reader;
		private readonly List<AttributeValue> attributes = new List<AttributeValue>();

		internal XmlReadManager(XmlReader reader)
		{
			this.reader = reader;
		}

		internal XmlReader Reader { get { return this.reader; } }

		// True where the reader already stands on the node that Read is to give next.
		private bool readerOnNextNode;

		/// <summary>
		/// The text of the current element; the reader stops on the element's end, which Read
		/// gives next.
		/// </summary>
		internal string ReadElementText()
		{
			if (this.reader.IsEmptyElement)
				return string.Empty;

			string text = this.reader.ReadString();
			this.readerOnNextNode = true;
			return text;
		}

		/// <summary>Moves past the current element with all it holds; Read gives the node after it next.</summary>
		internal void SkipElement()
		{
			this.reader.Skip();
			this.readerOnNextNode = true;
		}

		/// <summary>The current element with all it holds; Read gives the node after it next.</summary>
		internal System.Xml.Linq.XElement ReadElement()
		{
			System.Xml.Linq.XElement element = (System.Xml.Linq.XElement)System.Xml.Linq.XNode.ReadFrom(this.reader);
			this.readerOnNextNode = true;
			return element;
		}

		/// <summary>The attributes of the current element, namespace declarations left out.</summary>
		internal IEnumerable<AttributeValue> CurrentElementAttributes { get { return this.attributes; } }

		internal QualifiedNameInfo CurrentElementName { get; private set; }

		/// <summary>The namespace of the current element as the document wrote it.</summary>
		internal string NamespaceUriRaw { get { return this.CurrentElementName == null ? null : this.CurrentElementName.NamespaceUri; } }

		// The number of child elements read so far of each open element, the part itself first.
		private readonly List<int> childCounts = new List<int> { 0 };

		/// <summary>The index of the current element among its parent's children; -1 on an element's end.</summary>
		internal int CurrentElementIndex { get; private set; } = -1;

		// The depth of the element whose descendants are read fast; -1 where none is.
		private int fastLoadingDepth = -1;

		/// <summary>
		/// Reads the descendants of the current element fast: their index among their siblings is
		/// not counted (CurrentElementIndex stays -1 for them), as rows and cells need none.
		/// </summary>
		internal void UseFastLoadingForDescendants()
		{
			if (this.fastLoadingDepth < 0 && this.reader.IsEmptyElement == false)
				this.fastLoadingDepth = this.reader.Depth;
		}

		/// <summary>Moves to the next element start or end; false at the end of the part.</summary>
		internal bool Read()
		{
			bool onNode = this.readerOnNextNode;
			this.readerOnNextNode = false;
			while (onNode || this.reader.Read())
			{
				onNode = false;
				bool fast = this.fastLoadingDepth >= 0;
				if (this.reader.NodeType == XmlNodeType.Element)
				{
					this.CurrentElementName = new QualifiedNameInfo(this.reader.NamespaceURI, this.reader.LocalName);
					this.CurrentElementIndex = fast ? -1 : this.childCounts[this.childCounts.Count - 1]++;
					if (fast == false && this.reader.IsEmptyElement == false)
						this.childCounts.Add(0);
					this.attributes.Clear();
					if (this.reader.MoveToFirstAttribute())
					{
						do
						{
							if (this.reader.NamespaceURI != "http://www.w3.org/2000/xmlns/")
								this.attributes.Add(new AttributeValue(new QualifiedNameInfo(this.reader.NamespaceURI, this.reader.LocalName), this.reader.Value));
						}
						while (this.reader.MoveToNextAttribute());
						this.reader.MoveToElement();
					}
					return true;
				}

				if (this.reader.NodeType == XmlNodeType.EndElement)
				{
					this.CurrentElementIndex = -1;
					// Below the element read fast nothing was counted; its own end is counted again.
					if (fast && this.reader.Depth == this.fastLoadingDepth)
						this.fastLoadingDepth = -1;
					if ((fast == false || this.fastLoadingDepth < 0) && this.childCounts.Count > 1)
						this.childCounts.RemoveAt(this.childCounts.Count - 1);
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Writes a part's XML. Element names are given as "strict namespace/local name" and written
	/// in the namespace of the document's conformance class.
	/// </summary>
	internal sealed class XmlWriteManager
	{
		private readonly XmlWriter writer;
		private readonly OfficeDocumentManager documentManager;

		internal XmlWriteManager(XmlWriter writer, OfficeDocumentManager documentManager)
		{
			this.writer = writer;
			this.documentManager = documentManager;
		}

		internal void WriteStartElement(string qualifiedName, string prefix)
		{
			string namespaceUri;
			string localName;
			SplitName(qualifiedName, out namespaceUri, out localName);
			this.writer.WriteStartElement(prefix, localName, this.documentManager.GetNamespaceUri(namespaceUri));
		}

		/// <summary>Writes an attribute of the open element: a local name, or "namespace/local name".</summary>
		internal void WriteAttribute(string qualifiedName, string value)
		{
			string namespaceUri;
			string localName;
			SplitName(qualifiedName, out namespaceUri, out localName);
			if (namespaceUri.Length == 0)
				this.writer.WriteAttributeString(localName, value);
			else
				this.writer.WriteAttributeString(localName, this.documentManager.GetNamespaceUri(namespaceUri), value);
		}

		internal void WriteEndElement()
		{
			this.writer.WriteEndElement();
		}

		/// <summary>Declares a namespace on the open element: with its prefix, or as the default namespace.</summary>
		internal void WriteNamespaceDeclaration(NamespaceDefinitions.XmlNamespaceDefinitionBase definition, bool isDefaultNamespace = false)
		{
			string namespaceUri = this.documentManager.GetNamespaceUri(definition.StrictNamespaceName);
			if (isDefaultNamespace || definition.Prefix == null)
				this.writer.WriteAttributeString("xmlns", namespaceUri);
			else
				this.writer.WriteAttributeString("xmlns", definition.Prefix, null, namespaceUri);
		}

		/// <summary>Declares the prefix of a namespace (given by its strict name) on the open element.</summary>
		internal void WriteNamespaceDeclaration(string prefix, string strictNamespaceUri)
		{
			this.writer.WriteAttributeString("xmlns", prefix, null, this.documentManager.GetNamespaceUri(strictNamespaceUri));
		}

		/// <summary>Writes an element read whole as it was read.</summary>
		internal void WriteUnknownStructure(UnknownStructure structure)
		{
			structure.Element.WriteTo(this.writer);
		}

		private const string MarkupCompatibilityNamespace = "http://schemas.openxmlformats.org/markup-compatibility/2006";

		/// <summary>
		/// Writes content that needs namespaces a reader may not know (mc:AlternateContent): each
		/// choice requires its namespace (declared on the choice where asked), the fallback is for
		/// readers that know none of them.
		/// </summary>
		internal void WriteAlternateContentElement(AlternateContentChoice[] choices, Action writeFallback, bool declareRequiredNamespaces = false)
		{
			this.writer.WriteStartElement("mc", "AlternateContent", MarkupCompatibilityNamespace);
			foreach (AlternateContentChoice choice in choices)
			{
				this.writer.WriteStartElement("mc", "Choice", MarkupCompatibilityNamespace);
				if (declareRequiredNamespaces)
					this.WriteNamespaceDeclaration(choice.RequiredNamespace);
				this.writer.WriteAttributeString("Requires", choice.RequiredNamespace.Prefix);
				choice.WriteContent();
				this.writer.WriteEndElement();
			}

			if (writeFallback != null)
			{
				this.writer.WriteStartElement("mc", "Fallback", MarkupCompatibilityNamespace);
				writeFallback();
				this.writer.WriteEndElement();
			}
			this.writer.WriteEndElement();
		}

		/// <summary>Writes text in the open element.</summary>
		internal void WriteString(string text)
		{
			this.writer.WriteString(text);
		}

		private static void SplitName(string qualifiedName, out string namespaceUri, out string localName)
		{
			int slash = qualifiedName.LastIndexOf('/');
			namespaceUri = slash < 0 ? string.Empty : qualifiedName.Substring(0, slash);
			localName = qualifiedName.Substring(slash + 1);
		}
	}

	/// <summary>A choice of mc:AlternateContent: the namespace it requires and the writing of its content.</summary>
	internal sealed class AlternateContentChoice
	{
		internal AlternateContentChoice(NamespaceDefinitions.XmlNamespaceDefinitionBase requiredNamespace, Action writeContent)
		{
			this.RequiredNamespace = requiredNamespace;
			this.WriteContent = writeContent;
		}

		internal NamespaceDefinitions.XmlNamespaceDefinitionBase RequiredNamespace { get; private set; }

		internal Action WriteContent { get; private set; }
	}

	/// <summary>What a part manager does with an element that it has no callback for.</summary>
	internal enum UnknownElementAction
	{
		/// <summary>The element is read through: the elements within it go through the callbacks.</summary>
		Ignore,

		/// <summary>The element is read whole and handed to OnUnknownStructureLoaded.</summary>
		LoadAsUnknownStructure,

		/// <summary>As LoadAsUnknownStructure, and the elements within also go through the callbacks.</summary>
		LoadAsUnknownStructureAndListenToInnerContent,

		/// <summary>The element is read whole and kept, to be written back when the part is saved.</summary>
		DeferLoadingUntilSave,
	}

	/// <summary>An element read whole, with all it holds, that can be written back as it was.</summary>
	internal sealed class UnknownStructure
	{
		internal UnknownStructure(System.Xml.Linq.XElement element)
		{
			this.Element = element;
			List<AttributeValue> attributes = new List<AttributeValue>();
			foreach (System.Xml.Linq.XAttribute attribute in element.Attributes())
			{
				if (attribute.IsNamespaceDeclaration == false)
					attributes.Add(new AttributeValue(new QualifiedNameInfo(attribute.Name.NamespaceName, attribute.Name.LocalName), attribute.Value));
			}
			this.RootElement = new UnknownElement(new QualifiedNameInfo(element.Name.NamespaceName, element.Name.LocalName), attributes);
		}

		internal System.Xml.Linq.XElement Element { get; private set; }

		internal UnknownElement RootElement { get; private set; }
	}

	/// <summary>The name and attributes of the root element of an unknown structure.</summary>
	internal sealed class UnknownElement
	{
		internal UnknownElement(QualifiedNameInfo elementName, List<AttributeValue> attributes)
		{
			this.ElementName = elementName;
			this.Attributes = attributes;
		}

		internal QualifiedNameInfo ElementName { get; private set; }

		internal List<AttributeValue> Attributes { get; private set; }
	}

	/// <summary>
	/// An element of a structure kept from load to save (DeferLoadingUntilSave), as it is to be
	/// written back: its name, attributes and text, which the part manager may change before it
	/// is written (TryOverwriteRoundTripData), with what the manager tagged it with on load.
	/// </summary>
	internal sealed class UnknownElementCache
	{
		private readonly List<UnknownElementCache> children = new List<UnknownElementCache>();

		internal UnknownElementCache(QualifiedNameInfo elementName, List<AttributeValue> attributes, string value)
		{
			this.ElementName = elementName;
			this.Attributes = attributes;
			this.Value = value;
		}

		/// <summary>The element read whole with all it holds.</summary>
		internal static UnknownElementCache FromElement(System.Xml.Linq.XElement element)
		{
			List<AttributeValue> attributes = new List<AttributeValue>();
			foreach (System.Xml.Linq.XAttribute attribute in element.Attributes())
			{
				if (attribute.IsNamespaceDeclaration == false)
					attributes.Add(new AttributeValue(new QualifiedNameInfo(attribute.Name.NamespaceName, attribute.Name.LocalName), attribute.Value));
			}

			bool hasChildElements = element.HasElements;
			UnknownElementCache cache = new UnknownElementCache(new QualifiedNameInfo(element.Name.NamespaceName, element.Name.LocalName), attributes, hasChildElements ? null : element.Value);
			foreach (System.Xml.Linq.XElement child in element.Elements())
				cache.children.Add(FromElement(child));
			return cache;
		}

		internal QualifiedNameInfo ElementName { get; private set; }

		internal List<AttributeValue> Attributes { get; private set; }

		/// <summary>The element's text; null for an element of child elements.</summary>
		internal string Value { get; set; }

		/// <summary>What the part manager keeps with the element to write it from the object model at save.</summary>
		internal object RoundTripTag { get; set; }

		internal List<UnknownElementCache> Children { get { return this.children; } }
	}

	/// <summary>What becomes of a kept element at save.</summary>
	internal enum OverwriteRoundTripDataResult
	{
		/// <summary>The element is written, with what the manager changed.</summary>
		Default,

		/// <summary>The element and all it holds are left out.</summary>
		OmitElementOnSave,
	}
}
