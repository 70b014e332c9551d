using System.Collections.Generic;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>A DrawingML extension list (extLst): the ext elements it holds, each named by its uri.</summary>
	internal class CT_OfficeArtExtensionList : ISaveToXLSX
	{
		private readonly EG_OfficeArtExtensionList group = new EG_OfficeArtExtensionList();

		public EG_OfficeArtExtensionList Group { get { return this.group; } }

		public void Save(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, XmlWriteManager writer, string elementName)
		{
			writer.WriteStartElement(elementName ?? "http://purl.oclc.org/ooxml/drawingml/main/extLst", "a");
			foreach (CT_OfficeArtExtension ext in this.group.Ext)
			{
				writer.WriteStartElement("http://purl.oclc.org/ooxml/drawingml/main/ext", "a");
				if (ext.Uri != null)
					writer.WriteAttribute("uri", ext.Uri);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>The ext elements of an extension list.</summary>
	internal class EG_OfficeArtExtensionList
	{
		private readonly List<CT_OfficeArtExtension> ext = new List<CT_OfficeArtExtension>();

		public List<CT_OfficeArtExtension> Ext { get { return this.ext; } }
	}

	/// <summary>An ext element of an extension list.</summary>
	internal class CT_OfficeArtExtension
	{
		public string Uri { get; set; }

		internal static void Read(XmlPartManagerBase partManager, out string uri)
		{
			uri = null;
			foreach (AttributeValue attributeValue in partManager.XmlReadManager.CurrentElementAttributes)
			{
				if (attributeValue.AttributeName.GetStrictQualifiedName(partManager.DocumentManager) == "uri")
					uri = attributeValue.Value;
			}
		}
	}
}
