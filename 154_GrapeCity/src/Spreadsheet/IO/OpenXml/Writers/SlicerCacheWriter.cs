using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Slicers;
using System.Xml;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
  /// <summary>
  /// Writes one slicerCache part, the counterpart of TabularSlicerCache.Import: name and sourceName
  /// on the root, then the cache's extension blocks (x:ext) in extLst.
  /// </summary>
  internal sealed class SlicerCacheWriter : PackagePartWriter<SlicerCache>
  {
    public override void Save(SlicerCache slicerCache, PackagePart packagePart, ExportContext context)
    {
      using (XmlWriter writer = GetWriter(packagePart))
      {
        writer.WriteStartDocument(true);
        writer.WriteStartElement("slicerCacheDefinition", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
        writer.WriteAttributeString("xmlns", "x", null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        writer.WriteAttributeString("name", slicerCache.Name);
        writer.WriteAttributeString("sourceName", slicerCache.SourceName);
        writer.WriteStartElement("extLst");
        slicerCache.ExportExtensionData(writer, context);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
    }
  }
}
