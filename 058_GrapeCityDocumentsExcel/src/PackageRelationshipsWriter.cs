/*
 * Writes the package-level relationships part "_rels/.rels" as a Relationships root with one
 * Relationship child per linked part. WritePackageRelationships always links the workbook part
 * first and then adds document-property links depending on the workbook's property counts.
 * WriteRelationship emits each single element.
 */
using System.IO;
using System.Xml;

namespace GrapeCity.Documents.Excel;

#nullable disable
internal static class PackageRelationshipsWriter
{
  internal static void WritePackageRelationships(IPackageArchive archive, WorkbookDocument workbook)
  {
    XmlWriterSettings settings = new XmlWriterSettings()
    {
      Encoding = new System.Text.UTF8Encoding()
    };
    using (Stream stream = archive.GetEntry("_rels/.rels").OpenStream())
    using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
    {
      xmlWriter.WriteStartDocument(true);
      xmlWriter.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");
      // Ids are numbered in the order written and the counter only advances after a write, so they
      // stay gapless. For example, with no built-in properties but some custom ones, custom.xml
      // gets rId2.
      int num = 1;
      PackageRelationshipsWriter.WriteRelationship(xmlWriter, "rId" + num.ToString(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument", "xl/workbook.xml");
      ++num;
      // Core and extended property links both depend on the built-in property count, so they
      // appear together or not at all.
      if (workbook.BuiltInDocumentProperties.Count > 0)
      {
        PackageRelationshipsWriter.WriteRelationship(xmlWriter, "rId" + num.ToString(), "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties", "docProps/core.xml");
        ++num;
      }
      if (workbook.BuiltInDocumentProperties.Count > 0)
      {
        PackageRelationshipsWriter.WriteRelationship(xmlWriter, "rId" + num.ToString(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/extended-properties", "docProps/app.xml");
        ++num;
      }
      if (workbook.CustomDocumentProperties.Count > 0)
      {
        PackageRelationshipsWriter.WriteRelationship(xmlWriter, "rId" + num.ToString(), "http://schemas.openxmlformats.org/officeDocument/2006/relationships/custom-properties", "docProps/custom.xml");
        ++num;
      }
      xmlWriter.WriteEndDocument();
    }
  }

  internal static void WriteRelationship(
    System.Xml.XmlWriter writer,
    string id,
    string type,
    string target,
    string targetMode = null)
  {
    writer.WriteStartElement("Relationship");
    writer.WriteAttributeString("Id", id);
    writer.WriteAttributeString("Type", type);
    writer.WriteAttributeString("Target", target);
    // The default of null leaves TargetMode out of the element entirely.
    if (targetMode != null)
      writer.WriteAttributeString("TargetMode", targetMode);
    writer.WriteEndElement();
  }
}
