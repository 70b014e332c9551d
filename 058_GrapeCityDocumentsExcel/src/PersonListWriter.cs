/*
 * Writes the person list part, xl/persons/person.xml, from the workbook's Cache entries, and only
 * when there is at least one entry. Each entry becomes one person element, with displayName,
 * braced id, userId and providerId taken from DisplayName, Id, Name and Status.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace GrapeCity.Documents.Excel
{
    internal static class PersonListWriter
    {
        public static void WritePersons(IPackageArchive a, WorkbookDocument b)
        {
            // An empty entry collection means no person part is written at all.
            if (b.Cache.Entries.Entries.Count <= 0)
                return;
            PersonListWriter.WritePersonPart(a, b.Cache);
        }

        private static void WritePersonPart(IPackageArchive a, EntryOwner b)
        {
            IPackageEntry entry = a.GetEntry("xl/persons/person.xml");
            XmlWriterSettings settings = new XmlWriterSettings();
            // new UTF8Encoding() writes no byte-order mark, and WriteStartDocument(true) adds
            // standalone="yes".
            settings.Encoding = (Encoding)new UTF8Encoding();
            using (Stream str = entry.OpenStream())
            {
                using (XmlWriter writer = XmlWriter.Create(str, settings))
                {
                    writer.WriteStartDocument(true);
                    // The root element is in the threadedcomments namespace, with the main
                    // SpreadsheetML namespace bound to the prefix x.
                    writer.WriteStartElement("personList", "http://schemas.microsoft.com/office/spreadsheetml/2018/threadedcomments");
                    writer.WriteAttributeString("xmlns", "x", (string)null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
                    PersonListWriter.WritePersonElements(writer, b);
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                }
            }
        }

        private static void WritePersonElements(XmlWriter a, EntryOwner b)
        {
            foreach (NamedEntry entry in b.Entries.Entries)
            {
                a.WriteStartElement("person");
                a.WriteAttributeString("displayName", entry.DisplayName);
                // The Id is wrapped in braces, the same form ThreadedCommentsWriter.FormatId
                // produces.
                a.WriteAttributeString("id", "{" + entry.Id + "}");
                a.WriteAttributeString("userId", entry.Name);
                a.WriteAttributeString("providerId", entry.Status);
                a.WriteEndElement();
            }
        }
    }
}
