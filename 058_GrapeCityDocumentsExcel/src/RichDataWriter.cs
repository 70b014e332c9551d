/*
 * Writes the workbook's rich-value parts under xl/richData: the type key flags, the value
 * structures, the values themselves, and a web-image part with its relationships. WriteRichData
 * calls the writers in that order and writes nothing when there are no records. WriteWebImages
 * reads the sheet model's lazy object table while holding the RequestHandlerHolder.SyncRoot lock.
 * It gives each NamedBlob two relationship ids and returns the relations. WriteRichData then
 * passes them to DrawingXmlWriter2 to build the relationships part for rdRichValueWebImage.xml.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel;

#nullable disable
internal class RichDataWriter
{
  /// <summary>
  /// The write methods below open their entries with the same path strings as literals, so a path
  /// change has to be made in both places.
  /// </summary>
  internal const string WebImagePartPath = "xl/richData/rdRichValueWebImage.xml";
  internal const string RichValueTypesPartPath = "xl/richData/rdRichValueTypes.xml";
  internal const string RichValueStructurePartPath = "xl/richData/rdrichvaluestructure.xml";
  internal const string RichValuePartPath = "xl/richData/rdrichvalue.xml";

  internal static void WriteRichData(IPackageArchive archive, WorkbookDocument workbook)
  {
    // Records decide everything here: with no Options, or with null or empty Records, no rich-data
    // part is written even if PropertyGroups or Types hold entries.
    if (workbook.SheetModel.Options == null || workbook.SheetModel.Options.Records == null || workbook.SheetModel.Options.Records.Count == 0)
      return;
    RichDataWriter.WriteRichValueTypes(archive, workbook.SheetModel.Options.PropertyGroups);
    RichDataWriter.WriteRichValueStructures(archive, workbook.SheetModel.Options.Types);
    RichDataWriter.WriteRichValues(archive, workbook.SheetModel.Options.Records);
    List<DrawingRelation> rels = RichDataWriter.WriteWebImages(archive, workbook);
    // rels is null when the lazy object table is empty. It is an empty list when the table holds
    // objects but none is a NamedBlob. In both cases no relationships part is written.
    if (rels == null || rels.Count <= 0)
      return;
    DrawingXmlWriter2.WriteRelationshipsPart(archive, rels, "richData", "rdRichValueWebImage.xml");
  }

  internal static void WriteRichValueTypes(IPackageArchive archive, IList<PropertyGroup> groups)
  {
    XmlWriterSettings settings = new XmlWriterSettings()
    {
      Encoding = new System.Text.UTF8Encoding()
    };
    using (Stream stream = archive.GetEntry("xl/richData/rdRichValueTypes.xml").OpenStream())
    using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
    {
      xmlWriter.WriteStartDocument(true);
      // Three elements are nested here: rvTypesInfo, then global, then keyFlags. The three
      // WriteEndElement calls after the loop close them innermost first.
      xmlWriter.WriteStartElement("rvTypesInfo", "http://schemas.microsoft.com/office/spreadsheetml/2017/richdata2");
      xmlWriter.WriteStartElement("global");
      xmlWriter.WriteStartElement("keyFlags");
      // Each group becomes a key element named after the group, with one flag child per entry
      // carrying the entry's Key and Value. groups must not be null.
      foreach (PropertyGroup group in groups)
      {
        xmlWriter.WriteStartElement("key");
        xmlWriter.WriteAttributeString("name", group.Name);
        foreach (PropertyEntry entry in group.Items)
        {
          xmlWriter.WriteStartElement("flag");
          xmlWriter.WriteAttributeString("name", entry.Key);
          xmlWriter.WriteAttributeString("value", entry.Value);
          xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
      }
      xmlWriter.WriteEndElement();
      xmlWriter.WriteEndElement();
      xmlWriter.WriteEndElement();
      xmlWriter.WriteEndDocument();
    }
  }

  internal static void WriteRichValueStructures(IPackageArchive archive, IList<RecordType> structures)
  {
    XmlWriterSettings settings = new XmlWriterSettings()
    {
      Encoding = new System.Text.UTF8Encoding()
    };
    using (Stream stream = archive.GetEntry("xl/richData/rdrichvaluestructure.xml").OpenStream())
    using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
    {
      xmlWriter.WriteStartDocument(true);
      xmlWriter.WriteStartElement("rvStructures", "http://schemas.microsoft.com/office/spreadsheetml/2017/richdata");
      // count is the number of structures, formatted through InvariantFormats.Provider like the
      // other numeric attributes in these writers.
      xmlWriter.WriteAttributeString("count", structures.Count.ToString(InvariantFormats.Provider));
      foreach (RecordType structure in structures)
      {
        xmlWriter.WriteStartElement("s");
        xmlWriter.WriteAttributeString("t", structure.name);
        foreach (FieldDefinition field in structure.Fields)
        {
          xmlWriter.WriteStartElement("k");
          xmlWriter.WriteAttributeString("n", field.Name);
          // The t attribute of a key is left out when Kind is null, so only the name is written.
          if (field.Kind != null)
            xmlWriter.WriteAttributeString("t", field.Kind);
          xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
      }
      xmlWriter.WriteEndElement();
      xmlWriter.WriteEndDocument();
    }
  }

  internal static void WriteRichValues(IPackageArchive archive, IList<ValueRecord> records)
  {
    XmlWriterSettings settings = new XmlWriterSettings()
    {
      Encoding = new System.Text.UTF8Encoding()
    };
    using (Stream stream = archive.GetEntry("xl/richData/rdrichvalue.xml").OpenStream())
    using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
    {
      xmlWriter.WriteStartDocument(true);
      xmlWriter.WriteStartElement("rvData", "http://schemas.microsoft.com/office/spreadsheetml/2017/richdata");
      xmlWriter.WriteAttributeString("count", records.Count.ToString(InvariantFormats.Provider));
      foreach (ValueRecord record in records)
      {
        xmlWriter.WriteStartElement("rv");
        // Each rv takes the record's Index as its s attribute, followed by one v element per field
        // string in list order.
        xmlWriter.WriteAttributeString("s", record.Index.ToString(InvariantFormats.Provider));
        foreach (string s in record.Fields)
        {
          xmlWriter.WriteStartElement("v");
          xmlWriter.WriteValue(s);
          xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
      }
      xmlWriter.WriteEndElement();
      xmlWriter.WriteEndDocument();
    }
  }

  internal static List<DrawingRelation> WriteWebImages(IPackageArchive archive, WorkbookDocument workbook)
  {
    // The lock covers only this emptiness check. Returning null here means no web-image part entry
    // is opened.
    lock (RequestHandlerHolder.SyncRoot)
    {
      if (workbook.SheetModel.LazyObjectTable.Count == 0)
        return null;
    }
    XmlWriterSettings settings = new XmlWriterSettings()
    {
      Encoding = new System.Text.UTF8Encoding()
    };
    List<DrawingRelation> rels = new List<DrawingRelation>();
    using (Stream stream = archive.GetEntry("xl/richData/rdRichValueWebImage.xml").OpenStream())
    using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
    {
      xmlWriter.WriteStartDocument(true);
      xmlWriter.WriteStartElement("webImagesSrd", "http://schemas.microsoft.com/office/spreadsheetml/2020/richdatawebimage");
      // Declares the r prefix that the r:id attributes on address and blip use.
      xmlWriter.WriteAttributeString("xmlns", "r", null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
      lock (RequestHandlerHolder.SyncRoot)
      {
        // One counter feeds both ids of an image, so each image uses two. The first image gets
        // rid1 for its address and rid2 for its blip, and the second gets rid3 and rid4.
        int num = 1;
        for (int index = 0; index < workbook.SheetModel.LazyObjectTable.Count; ++index)
        {
          // Objects that are not NamedBlob are skipped and use no ids.
          if (workbook.SheetModel.LazyObjectTable.GetObject(index) is NamedBlob image)
          {
            xmlWriter.WriteStartElement("webImageSrd");
            xmlWriter.WriteStartElement("address");
            string rid1 = string.Format("rid{0}", num++);
            xmlWriter.WriteAttributeString("r", "id", null, rid1);
            // The address relation keeps the id in Name and the image name in Caption, and is
            // added as a Hyperlink relation.
            TextBodyProperties hyperlinkTarget = new TextBodyProperties() { Name = rid1, Caption = image.Name };
            DrawingRelation rel1 = new DrawingRelation(ChartPartKind.Hyperlink, hyperlinkTarget);
            rels.Add(rel1);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement("blip");
            string rid2 = string.Format("rid{0}", num++);
            // The format comes from the name's extension, so "a.JPG" gives "jpg". An unparsed
            // extension falls back to png. A name with no extension also falls back to png.
            string lower = System.IO.Path.GetExtension(image.Name).TrimStart('.').ToLower();
            ImageFileFormat format;
            if (!System.Enum.TryParse<ImageFileFormat>(lower, true, out format))
              format = ImageFileFormat.png;
            // The blip relation keeps its id in Text and carries the image bytes together with the
            // format parsed above.
            ChartFormatting blipTarget = new ChartFormatting() { Text = rid2, Image = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData() { Bytes = image.Data, Format = format } };
            rels.Add(new DrawingRelation(ChartPartKind.Blip, blipTarget));
            xmlWriter.WriteAttributeString("r", "id", null, rid2);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
          }
        }
      }
      xmlWriter.WriteEndElement();
      xmlWriter.WriteEndDocument();
      // The return happens inside the using blocks, so the writer and stream are disposed, and the
      // part completed, before the caller writes the relationships.
      return rels;
    }
  }
}
