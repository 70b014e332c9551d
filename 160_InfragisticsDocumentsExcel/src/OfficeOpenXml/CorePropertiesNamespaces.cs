using System;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions
{
	/// <summary>
	/// The core properties namespace of the package (docProps/core.xml): its root element and the
	/// properties of its own. Text elements are read as their text and written with it; the caller
	/// ends each element it writes.
	/// </summary>
	internal sealed class CoreProperties : XmlNamespaceDefinitionBase
	{
		internal const string NamespaceUri = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";

		internal static void WriteCorePropertiesElement(XmlPartManagerBase partManager)
		{
			partManager.XmlWriteManager.WriteStartElement(NamespaceUri + "/coreProperties", "cp");
		}

		internal static void ReadCategoryElement(XmlPartManagerBase partManager, out string text) { text = partManager.XmlReadManager.ReadElementText(); }

		internal static void ReadContentStatusElement(XmlPartManagerBase partManager, out string text) { text = partManager.XmlReadManager.ReadElementText(); }

		internal static void ReadLastModifiedByElement(XmlPartManagerBase partManager, out string text) { text = partManager.XmlReadManager.ReadElementText(); }

		/// <summary>The keywords; the language of the keywords (xml:lang) is not read, so scheme is null.</summary>
		internal static void ReadKeywordsElement(XmlPartManagerBase partManager, out string scheme, out string keywords)
		{
			scheme = null;
			keywords = partManager.XmlReadManager.ReadElementText();
		}

		internal static void WriteCategoryElement(XmlPartManagerBase partManager, string text) { WriteTextElement(partManager, NamespaceUri + "/category", "cp", text); }

		internal static void WriteContentStatusElement(XmlPartManagerBase partManager, string text) { WriteTextElement(partManager, NamespaceUri + "/contentStatus", "cp", text); }

		internal static void WriteLastModifiedByElement(XmlPartManagerBase partManager, string text) { WriteTextElement(partManager, NamespaceUri + "/lastModifiedBy", "cp", text); }

		internal static void WriteKeywordsElement(XmlPartManagerBase partManager, string scheme, string keywords)
		{
			partManager.XmlWriteManager.WriteStartElement(NamespaceUri + "/keywords", "cp");
			if (scheme != null)
				partManager.XmlWriteManager.WriteAttribute("http://www.w3.org/XML/1998/namespace/lang", scheme);
			partManager.XmlWriteManager.WriteString(keywords);
		}

		/// <summary>Opens the element and writes its text; the caller ends it.</summary>
		internal static void WriteTextElement(XmlPartManagerBase partManager, string qualifiedName, string prefix, string text)
		{
			partManager.XmlWriteManager.WriteStartElement(qualifiedName, prefix);
			partManager.XmlWriteManager.WriteString(text);
		}
	}

	/// <summary>The Dublin Core elements of the core properties: title, subject, creator, description.</summary>
	internal sealed class DcElements : XmlNamespaceDefinitionBase
	{
		internal const string NamespaceUri = "http://purl.org/dc/elements/1.1/";

		internal static void ReadCreatorElement(XmlPartManagerBase partManager, out string text) { text = partManager.XmlReadManager.ReadElementText(); }

		internal static void ReadDescriptionElement(XmlPartManagerBase partManager, out string text) { text = partManager.XmlReadManager.ReadElementText(); }

		internal static void ReadSubjectElement(XmlPartManagerBase partManager, out string text) { text = partManager.XmlReadManager.ReadElementText(); }

		internal static void ReadTitleElement(XmlPartManagerBase partManager, out string text) { text = partManager.XmlReadManager.ReadElementText(); }

		internal static void WriteCreatorElement(XmlPartManagerBase partManager, string text) { CoreProperties.WriteTextElement(partManager, NamespaceUri + "/creator", "dc", text); }

		internal static void WriteDescriptionElement(XmlPartManagerBase partManager, string text) { CoreProperties.WriteTextElement(partManager, NamespaceUri + "/description", "dc", text); }

		internal static void WriteSubjectElement(XmlPartManagerBase partManager, string text) { CoreProperties.WriteTextElement(partManager, NamespaceUri + "/subject", "dc", text); }

		internal static void WriteTitleElement(XmlPartManagerBase partManager, string text) { CoreProperties.WriteTextElement(partManager, NamespaceUri + "/title", "dc", text); }
	}

	/// <summary>The Dublin Core terms of the core properties: the dates created and modified (W3C date and time, UTC).</summary>
	internal sealed class DcTerms : XmlNamespaceDefinitionBase
	{
		internal const string NamespaceUri = "http://purl.org/dc/terms/";

		internal static void ReadCreatedElement(XmlPartManagerBase partManager, out DateTime value) { value = ReadDate(partManager); }

		internal static void ReadModifiedElement(XmlPartManagerBase partManager, out DateTime value) { value = ReadDate(partManager); }

		internal static void WriteCreatedElement(XmlPartManagerBase partManager, DateTime value) { WriteDate(partManager, "created", value); }

		internal static void WriteModifiedElement(XmlPartManagerBase partManager, DateTime value) { WriteDate(partManager, "modified", value); }

		// A date that can't be read is given as DateTime.MinValue.
		private static DateTime ReadDate(XmlPartManagerBase partManager)
		{
			DateTime value;
			return DateTime.TryParse(partManager.XmlReadManager.ReadElementText(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out value) ? value : DateTime.MinValue;
		}

		private static void WriteDate(XmlPartManagerBase partManager, string localName, DateTime value)
		{
			partManager.XmlWriteManager.WriteStartElement(NamespaceUri + "/" + localName, "dcterms");
			partManager.XmlWriteManager.WriteAttribute("http://www.w3.org/2001/XMLSchema-instance/type", "dcterms:W3CDTF");
			partManager.XmlWriteManager.WriteString(value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture));
		}
	}
}

namespace Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions
{
	using System.Collections.Generic;

	/// <summary>
	/// The extended properties namespace (docProps/app.xml): the application's properties of the
	/// document. Tags are strict names, as the part managers register their callbacks.
	/// </summary>
	internal sealed class OfficeDocumentExtendedProperties : XmlNamespaceDefinitionBase
	{
		internal const string NamespaceUri = "http://purl.oclc.org/ooxml/officeDocument/extendedProperties";

		internal const string AppVersionTag = NamespaceUri + "/AppVersion";
		internal const string ApplicationTag = NamespaceUri + "/Application";
		internal const string CompanyTag = NamespaceUri + "/Company";
		internal const string DocSecurityTag = NamespaceUri + "/DocSecurity";
		internal const string HeadingPairsTag = NamespaceUri + "/HeadingPairs";
		internal const string HyperlinksChangedTag = NamespaceUri + "/HyperlinksChanged";
		internal const string LinksUpToDateTag = NamespaceUri + "/LinksUpToDate";
		internal const string ManagerTag = NamespaceUri + "/Manager";
		internal const string PropertiesTag = NamespaceUri + "/Properties";
		internal const string ScaleCropTag = NamespaceUri + "/ScaleCrop";
		internal const string SharedDocTag = NamespaceUri + "/SharedDoc";
		internal const string TitlesOfPartsTag = NamespaceUri + "/TitlesOfParts";

		internal static void WritePropertiesElement(XmlPartManagerBase partManager)
		{
			partManager.XmlWriteManager.WriteStartElement(PropertiesTag, null);
		}

		internal static void WriteHeadingPairsElement(XmlPartManagerBase partManager) { partManager.XmlWriteManager.WriteStartElement(HeadingPairsTag, null); }

		internal static void WriteTitlesOfPartsElement(XmlPartManagerBase partManager) { partManager.XmlWriteManager.WriteStartElement(TitlesOfPartsTag, null); }

		internal static void WriteApplicationElement(XmlPartManagerBase partManager, string value) { CoreProperties.WriteTextElement(partManager, ApplicationTag, null, value); }

		internal static void WriteAppVersionElement(XmlPartManagerBase partManager, string value) { CoreProperties.WriteTextElement(partManager, AppVersionTag, null, value); }

		internal static void WriteCompanyElement(XmlPartManagerBase partManager, string value) { CoreProperties.WriteTextElement(partManager, CompanyTag, null, value); }

		internal static void WriteManagerElement(XmlPartManagerBase partManager, string value) { CoreProperties.WriteTextElement(partManager, ManagerTag, null, value); }

		internal static void WriteDocSecurityElement(XmlPartManagerBase partManager, int value) { CoreProperties.WriteTextElement(partManager, DocSecurityTag, null, value.ToString(CultureInfo.InvariantCulture)); }

		internal static void WriteHyperlinksChangedElement(XmlPartManagerBase partManager, bool value) { WriteBool(partManager, HyperlinksChangedTag, value); }

		internal static void WriteLinksUpToDateElement(XmlPartManagerBase partManager, bool value) { WriteBool(partManager, LinksUpToDateTag, value); }

		internal static void WriteScaleCropElement(XmlPartManagerBase partManager, bool value) { WriteBool(partManager, ScaleCropTag, value); }

		internal static void WriteSharedDocElement(XmlPartManagerBase partManager, bool value) { WriteBool(partManager, SharedDocTag, value); }

		internal static void ReadApplicationElement(XmlPartManagerBase partManager, out string value) { value = partManager.XmlReadManager.ReadElementText(); }

		internal static void ReadAppVersionElement(XmlPartManagerBase partManager, out string value) { value = partManager.XmlReadManager.ReadElementText(); }

		internal static void ReadCompanyElement(XmlPartManagerBase partManager, out string value) { value = partManager.XmlReadManager.ReadElementText(); }

		internal static void ReadManagerElement(XmlPartManagerBase partManager, out string value) { value = partManager.XmlReadManager.ReadElementText(); }

		/// <summary>The document's security level; 0 where the text is no number.</summary>
		internal static void ReadDocSecurityElement(XmlPartManagerBase partManager, out int value)
		{
			int.TryParse(partManager.XmlReadManager.ReadElementText(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
		}

		internal static void ReadHyperlinksChangedElement(XmlPartManagerBase partManager, out bool value) { value = ReadBool(partManager); }

		internal static void ReadLinksUpToDateElement(XmlPartManagerBase partManager, out bool value) { value = ReadBool(partManager); }

		internal static void ReadScaleCropElement(XmlPartManagerBase partManager, out bool value) { value = ReadBool(partManager); }

		internal static void ReadSharedDocElement(XmlPartManagerBase partManager, out bool value) { value = ReadBool(partManager); }

		// xsd:boolean: "true" or "1".
		private static bool ReadBool(XmlPartManagerBase partManager)
		{
			string text = partManager.XmlReadManager.ReadElementText().Trim();
			return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
		}

		private static void WriteBool(XmlPartManagerBase partManager, string tag, bool value)
		{
			CoreProperties.WriteTextElement(partManager, tag, null, value ? "true" : "false");
		}
	}

	/// <summary>The base types of a vector of the variant types namespace.</summary>
	internal enum ST_VectorBaseType
	{
		variant,
		lpstr,
		i4,
	}

	/// <summary>A vector of values (text, whole numbers, or variants holding either).</summary>
	internal sealed class CT_Vector
	{
		private int count;

		internal CT_Vector(int size, ST_VectorBaseType baseType)
		{
			this.Elements = new object[size];
			this.BaseType = baseType;
		}

		internal CT_Vector(List<object> elements, ST_VectorBaseType baseType)
		{
			this.Elements = elements.ToArray();
			this.count = this.Elements.Length;
			this.BaseType = baseType;
		}

		internal object[] Elements { get; private set; }

		internal ST_VectorBaseType BaseType { get; private set; }

		/// <summary>Takes the next value read; values beyond the size given are left out.</summary>
		internal void Add(object value)
		{
			if (this.count < this.Elements.Length)
				this.Elements[this.count++] = value;
		}
	}

	/// <summary>
	/// The variant types namespace (docPropsVTypes): vectors of text and whole numbers, read into a
	/// CT_Vector that the vector element pushes on the context stack.
	/// </summary>
	internal sealed class OfficeDocumentDocPropsVTypes : XmlNamespaceDefinitionBase
	{
		internal const string NamespaceUri = "http://purl.oclc.org/ooxml/officeDocument/docPropsVTypes";

		internal const string VectorTag = NamespaceUri + "/vector";
		internal const string LpstrTag = NamespaceUri + "/lpstr";
		internal const string I4Tag = NamespaceUri + "/i4";

		private const string Prefix = "vt";

		internal static void RegisterVariantElementCallbacks(XmlPartManagerBase partManager)
		{
			partManager.RegisterOnElementLoadedCallback(VectorTag, LoadVectorElement, true);
			partManager.RegisterOnElementLoadedCallback(LpstrTag, p => AddValue(p, p.XmlReadManager.ReadElementText()), true);
			partManager.RegisterOnElementLoadedCallback(I4Tag, p =>
			{
				int value;
				int.TryParse(p.XmlReadManager.ReadElementText(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
				AddValue(p, value);
			}, true);
		}

		private static void LoadVectorElement(XmlPartManagerBase partManager)
		{
			string sizeText = null;
			string baseTypeText = null;
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				if (attribute.AttributeName.LocalName == "size")
					sizeText = attribute.Value;
				else if (attribute.AttributeName.LocalName == "baseType")
					baseTypeText = attribute.Value;
			}

			int size;
			int.TryParse(sizeText, NumberStyles.Integer, CultureInfo.InvariantCulture, out size);
			partManager.ContextStack.Push(new CT_Vector(size, ParseAttributeEnumValue(baseTypeText, ST_VectorBaseType.variant)));
		}

		private static void AddValue(XmlPartManagerBase partManager, object value)
		{
			CT_Vector vector = partManager.ContextStack.Get<CT_Vector>();
			if (vector != null)
				vector.Add(value);
		}

		/// <summary>Writes the vector with its values; in a vector of variants each value is wrapped in a variant element.</summary>
		internal static void SaveVector(XmlPartManagerBase partManager, CT_Vector vector)
		{
			XmlWriteManager writer = partManager.XmlWriteManager;
			writer.WriteStartElement(VectorTag, Prefix);
			writer.WriteAttribute("size", vector.Elements.Length.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttribute("baseType", vector.BaseType.ToString());
			foreach (object element in vector.Elements)
			{
				if (vector.BaseType == ST_VectorBaseType.variant)
					writer.WriteStartElement(NamespaceUri + "/variant", Prefix);

				if (element is int)
					CoreProperties.WriteTextElement(partManager, I4Tag, Prefix, ((int)element).ToString(CultureInfo.InvariantCulture));
				else
					CoreProperties.WriteTextElement(partManager, LpstrTag, Prefix, element == null ? string.Empty : element.ToString());
				writer.WriteEndElement();

				if (vector.BaseType == ST_VectorBaseType.variant)
					writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
