using System.IO;
using System.Text;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Writes xl/externalLinks/externalLinkN.xml and its relationships part for each external link,
    /// the parts WorkbookRelationshipsWriter and PackageContentTypes name (written from
    /// WorkbookExporter's call and the inverse of ExternalLinkReader): the externalBook with its
    /// sheet names, defined names and one sheetData per sheet (sheetId, refreshError). The cached
    /// cell values are not written: the sheet writer's cell output needs the host's shared string
    /// table, so a reopened link keeps its sheets and names but no cached values.
    /// </summary>
    internal static class ExternalLinkWriter
    {
        private const string MainNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private const string RelationshipNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        internal static void WriteExternalLinks(IPackageArchive archive, WorkbookDocument workbook)
        {
            XmlWriterSettings settings = new XmlWriterSettings() { Encoding = new UTF8Encoding() };
            for (int i = 0; i < workbook.ExternalLinks.Count; i++)
            {
                ExternalLinkContext link = workbook.ExternalLinks[i];
                string name = "externalLink" + (i + 1).ToString() + ".xml";
                using (Stream stream = archive.GetEntry("xl/externalLinks/" + name).OpenStream())
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    writer.WriteStartDocument(true);
                    writer.WriteStartElement("externalLink", MainNamespace);
                    writer.WriteAttributeString("xmlns", "r", null, RelationshipNamespace);
                    writer.WriteStartElement("externalBook", MainNamespace);
                    writer.WriteAttributeString("id", RelationshipNamespace, "rId1");
                    WriteBook(writer, link);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
                using (Stream stream = archive.GetEntry("xl/externalLinks/_rels/" + name + ".rels").OpenStream())
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    writer.WriteStartDocument(true);
                    writer.WriteStartElement("Relationships", "http://schemas.openxmlformats.org/package/2006/relationships");
                    string type = link.IsMissing
                        ? "http://schemas.microsoft.com/office/2006/relationships/xlExternalLinkPath/xlPathMissing"
                        : RelationshipNamespace + "/externalLinkPath";
                    PackageRelationshipsWriter.WriteRelationship(writer, "rId1", type, link.FullPath, "External");
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
        }

        private static void WriteBook(XmlWriter writer, ExternalLinkContext link)
        {
            if (link.SheetCount > 0)
            {
                writer.WriteStartElement("sheetNames", MainNamespace);
                for (int i = 0; i < link.SheetCount; i++)
                {
                    writer.WriteStartElement("sheetName", MainNamespace);
                    writer.WriteAttributeString("val", link.GetSheetName(i));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            if (link.DefinedNames != null && link.DefinedNames.Count > 0)
            {
                writer.WriteStartElement("definedNames", MainNamespace);
                foreach (ExternalDefinedName name in link.DefinedNames)
                {
                    writer.WriteStartElement("definedName", MainNamespace);
                    writer.WriteAttributeString("name", name.Name);
                    writer.WriteAttributeString("refersTo", "=" + name.RefersTo);
                    if (name.SheetIndex >= 0)
                    {
                        writer.WriteAttributeString("sheetId", name.SheetIndex.ToString());
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteStartElement("sheetDataSet", MainNamespace);
            for (int i = 0; i < link.SheetCount; i++)
            {
                writer.WriteStartElement("sheetData", MainNamespace);
                writer.WriteAttributeString("sheetId", i.ToString());
                if (link.Sheets[i].HasRefreshError)
                {
                    writer.WriteAttributeString("refreshError", "1");
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
