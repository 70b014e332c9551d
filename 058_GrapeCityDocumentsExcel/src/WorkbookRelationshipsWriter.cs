/*
 * Builds xl/_rels/workbook.xml.rels, the relationship list that ties workbook.xml to its parts.
 * Write walks the parts in a fixed order (sheets whose IsVisible is false, external links, pivot
 * cache entries, slicer caches, then theme, styles and a series of optional parts) and gives each
 * one the next rId from a single counter. WorkbookXmlWriter.Write numbers its sheet,
 * externalReference, pivotCache and slicerCache r:id attributes from its own counter, starting at
 * 1, in the same leading order, so the two writers must change together. Targets are relative to
 * the xl folder.
 */
using System.IO;
using System.Text;
using System.Xml;
namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Writes the workbook.xml.rels file.
  /// </summary>
  internal static class WorkbookRelationshipsWriter
  {
    internal static void Write(IPackageArchive archive, WorkbookDocument workbook, bool includeVbaProject)
    {
      var entry = archive.GetEntry("xl/_rels/workbook.xml.rels");
      // The parameterless UTF8Encoding writes no byte-order mark, and WriteStartDocument(true)
      // below adds standalone="yes" to the declaration.
      var settings = new XmlWriterSettings();
      settings.Encoding = new UTF8Encoding();
      using (var stream = entry.OpenStream())
      using (var writer = XmlWriter.Create(stream, settings))
      {
        writer.WriteStartDocument(true);
        writer.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");
        // relId is shared by every relationship written here, while worksheetIndex and
        // chartsheetIndex number file names separately. For example, with two qualifying sheets, a
        // worksheet and then a chart sheet, the entries are rId1 to worksheets/sheet1.xml and rId2
        // to chartsheets/sheet1.xml.
        int relId = 1;
        int worksheetIndex = 1;
        int chartsheetIndex = 1;
        foreach (var sheet in workbook.EnumerateSheets(false))
        {
          // Only sheets whose IsVisible is false get a relationship. WorkbookXmlWriter.WriteSheets
          // advances its rId counter on exactly the same test, which keeps both numberings
          // aligned.
          if (sheet.IsVisible == false)
          {
            if (sheet.IsChartSheet)
            {
              PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartsheet", "chartsheets/sheet" + chartsheetIndex.ToString(InvariantFormats.Culture) + ".xml", null);
              chartsheetIndex++;
              relId++;
            }
            else
            {
              PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet", "worksheets/sheet" + worksheetIndex.ToString(InvariantFormats.Culture) + ".xml", null);
              worksheetIndex++;
              relId++;
            }
          }
        }

        // Continuing the example, one external link becomes rId3 to
        // externalLinks/externalLink1.xml. File suffixes in this loop and the following loops are
        // the 1-based loop index.
        for (int linkIndex = 0; linkIndex < workbook.ExternalLinks.Count; linkIndex++)
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/externalLink", "externalLinks/externalLink" + (linkIndex + 1) + ".xml", null);

        // One pivotCacheDefinition relationship is written per TrackedRanges entry.
        for (int cacheIndex = 0; cacheIndex < workbook.ObjectHelper.TrackedRanges.Count; cacheIndex++)
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotCacheDefinition", "pivotCache/pivotCacheDefinition" + (cacheIndex + 1) + ".xml", null);

        for (int slicerIndex = 0; slicerIndex < workbook.DrawingObjects.Shapes.Count; slicerIndex++)
        {
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.microsoft.com/office/2007/relationships/slicerCache", "slicerCaches/slicerCache" + (slicerIndex + 1) + ".xml", null);
        }

        // Theme and styles are always written. With no pivot or slicer caches, the example
        // continues with rId4 for the theme and rId5 for styles. Each later relationship is
        // optional, and every absent one shifts the ids after it down by one.
        PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme", "theme/theme1.xml", null);
        PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles", "styles.xml", null);
        if (workbook.FormulaTable.Count > 0)
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings", "sharedStrings.xml", null);
        // customXml targets start with ../ because those items sit at the package root rather than
        // under xl.
        for (int itemIndex = 0; itemIndex < workbook.BinaryParts1.Count; itemIndex++)
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/customXml", "../customXml/item" + (itemIndex + 1) + ".xml", null);

        if (workbook.Thumbnail != null)
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/connections", "connections.xml", null);

        // The VBA project relationship needs both stored ContentBytes and the caller's
        // includeVbaProject flag.
        if (workbook.ContentBytes != null && includeVbaProject)
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.microsoft.com/office/2006/relationships/vbaProject", "vbaProject.bin", null);

        if (workbook.Parent != null)
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sheetMetadata", "metadata.xml", null);

        if (workbook.Cache.Entries.Entries.Count > 0)
        {
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.microsoft.com/office/2017/10/relationships/person", "persons/person.xml", null);
        }

        // RichData relationship
        ValueTable richValues = workbook.SheetModel.Options;
        // LazyObjectTable.Count is read while holding the lock on RequestHandlerHolder.SyncRoot,
        // so the check is serialized with any other code that locks that object.
        lock (RequestHandlerHolder.SyncRoot)
        {
          if (workbook.SheetModel.LazyObjectTable.Count > 0)
          {
            PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.microsoft.com/office/2020/07/relationships/rdRichValueWebImage",
              "richData/rdRichValueWebImage.xml", null);
          }
        }

        // The three rich-value relationships are written together or not at all, and only when the
        // Options table exists and has at least one record.
        if (richValues != null && richValues.Records != null && richValues.Records.Count > 0)
        {
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.microsoft.com/office/2017/06/relationships/rdRichValue",
            "richData/rdrichvalue.xml", null);
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.microsoft.com/office/2017/06/relationships/rdRichValueStructure",
            "richData/rdrichvaluestructure.xml", null);
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++, "http://schemas.microsoft.com/office/2017/06/relationships/rdRichValueTypes",
            "richData/rdRichValueTypes.xml", null);
        }

        var toolbars = workbook.AttachedToolbars;
        if (toolbars != null)
        {
          // The target comes from toolbars.PartName rather than a fixed path.
          PackageRelationshipsWriter.WriteRelationship(writer, "rId" + relId++,
            "http://schemas.microsoft.com/office/2006/relationships/attachedToolbars", toolbars.PartName, null);
        }

        writer.WriteEndDocument();
      }
    }
  }
}
