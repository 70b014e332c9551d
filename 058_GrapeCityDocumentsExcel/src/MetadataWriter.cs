using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Writes xl/metadata.xml from the MetadataBuilder that WorkbookExporter.BuildMetadata leaves in
  /// workbook.Parent; [Content_Types] and workbook.xml.rels list the part under the same
  /// condition. Attribute names follow MetadataReader, which reads the part back.
  /// </summary>
  internal static class MetadataWriter
  {
    private const string DynamicArrayUri = "{bdbb8cdc-fa1e-496e-a857-3c3f30c029c3}";
    private const string RichValueUri = "{3e2802c4-a4d2-4d8b-9148-e3be6c30e623}";

    /// <summary>
    /// BuildMetadata only ever adds the dynamic array and rich value parts with their links, so
    /// metadataStrings and mdxMetadata (Styles, CellMetadata) are not written here.
    /// </summary>
    internal static void WriteMetadata(IPackageArchive archive, WorkbookDocument workbook)
    {
      MetadataBuilder model = workbook.Parent;
      if (model == null)
        return;
      var entry = archive.GetEntry(MetadataReader.MetadataPartPath);
      var settings = new XmlWriterSettings();
      settings.Encoding = new UTF8Encoding();
      using (var stream = entry.OpenStream())
      using (var writer = XmlWriter.Create(stream, settings))
      {
        writer.WriteStartDocument(true);
        writer.WriteStartElement("metadata", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        writer.WriteAttributeString("xmlns", "xda", null, "http://schemas.microsoft.com/office/spreadsheetml/2017/dynamicarray");
        writer.WriteAttributeString("xmlns", "xlrd", null, "http://schemas.microsoft.com/office/spreadsheetml/2017/richdata");
        writer.WriteStartElement("metadataTypes");
        writer.WriteAttributeString("count", model.FeatureProperties.Count.ToString(CultureInfo.InvariantCulture));
        foreach (FeatureProperty type in model.FeatureProperties)
        {
          writer.WriteStartElement("metadataType");
          writer.WriteAttributeString("name", type.Name);
          writer.WriteAttributeString("minSupportedVersion", type.Version.ToString(CultureInfo.InvariantCulture));
          // Same attribute for each flag as MetadataReader.ParseMetadataTypes.
          WriteFlag(writer, "copy", type.IsEnabled);
          WriteFlag(writer, "pasteAll", type.IsRequired);
          WriteFlag(writer, "pasteValues", type.IsHidden);
          WriteFlag(writer, "merge", type.IsReadOnly);
          WriteFlag(writer, "splitFirst", type.IsRecalculated);
          WriteFlag(writer, "rowColShift", type.IsSaved);
          WriteFlag(writer, "clearFormats", type.IsSupported);
          WriteFlag(writer, "clearComments", type.IsExported);
          WriteFlag(writer, "assign", type.IsDefault);
          WriteFlag(writer, "coerce", type.IsInternal);
          WriteFlag(writer, "cellMeta", type.IsLegacy);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
        foreach (MetadataPart part in model.Parts)
        {
          var dynamicArray = part as DynamicArrayPart;
          var richValue = part as RichValuePart;
          if (dynamicArray != null)
          {
            WriteFutureStart(writer, "XLDAPR", dynamicArray.Entries.Count);
            foreach (DynamicArrayFlags flags in dynamicArray.Entries)
            {
              WriteBlockStart(writer, DynamicArrayUri);
              writer.WriteStartElement("xda", "dynamicArrayProperties", null);
              writer.WriteAttributeString("fDynamic", flags.IsDynamic ? "1" : "0");
              writer.WriteAttributeString("fCollapsed", flags.IsAnchor ? "1" : "0");
              WriteBlockEnd(writer);
            }
            writer.WriteEndElement();
          }
          else if (richValue != null)
          {
            WriteFutureStart(writer, "XLRICHVALUE", richValue.Entries.Count);
            foreach (RichValueEntry value in richValue.Entries)
            {
              WriteBlockStart(writer, RichValueUri);
              writer.WriteStartElement("xlrd", "rvb", null);
              writer.WriteAttributeString("i", value.Index.ToString(CultureInfo.InvariantCulture));
              WriteBlockEnd(writer);
            }
            writer.WriteEndElement();
          }
        }
        WriteLinks(writer, "cellMetadata", model.PartLinks);
        WriteLinks(writer, "valueMetadata", model.ValueLinks);
        writer.WriteEndElement();
      }
    }

    private static void WriteFlag(XmlWriter writer, string name, bool value)
    {
      if (value)
        writer.WriteAttributeString(name, "1");
    }

    private static void WriteFutureStart(XmlWriter writer, string name, int count)
    {
      writer.WriteStartElement("futureMetadata");
      writer.WriteAttributeString("name", name);
      writer.WriteAttributeString("count", count.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Opens bk/extLst/ext; WriteBlockEnd closes the item element and these three.
    /// </summary>
    private static void WriteBlockStart(XmlWriter writer, string uri)
    {
      writer.WriteStartElement("bk");
      writer.WriteStartElement("extLst");
      writer.WriteStartElement("ext");
      writer.WriteAttributeString("uri", uri);
    }

    private static void WriteBlockEnd(XmlWriter writer)
    {
      writer.WriteEndElement();
      writer.WriteEndElement();
      writer.WriteEndElement();
      writer.WriteEndElement();
    }

    /// <summary>
    /// An empty list writes no element. Each link is one bk with one rc (t: 1-based type, v:
    /// position), the layout MetadataReader.ParseCellMetaData reads.
    /// </summary>
    private static void WriteLinks(XmlWriter writer, string name, List<PartLink> links)
    {
      if (links == null || links.Count == 0)
        return;
      writer.WriteStartElement(name);
      writer.WriteAttributeString("count", links.Count.ToString(CultureInfo.InvariantCulture));
      foreach (PartLink link in links)
      {
        writer.WriteStartElement("bk");
        writer.WriteStartElement("rc");
        writer.WriteAttributeString("t", link.PartIndex.ToString(CultureInfo.InvariantCulture));
        writer.WriteAttributeString("v", link.Position.ToString(CultureInfo.InvariantCulture));
        writer.WriteEndElement();
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
    }
  }
}
