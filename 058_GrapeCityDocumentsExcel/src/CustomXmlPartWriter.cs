/*
 * Writes the workbook's custom XML parts into the package. Each BinaryParts1 entry becomes
 * customXml/itemN.xml. When BinaryParts2 has an entry at the same index, that item also gets a
 * relationships part and a customXml/itemPropsN.xml part holding those bytes. N is the zero-based
 * index plus one and is shared by all three parts.
 */
using System.IO;
using System.Text;

namespace GrapeCity.Documents.Excel
{
    internal static class CustomXmlPartWriter
    {
        /// <summary>
        /// Text that comes before the item number; together with RelationshipsFooter it forms one
        /// relationship to the matching props part, e.g. index 0 yields Target="itemProps1.xml".
        /// </summary>
        private const string RelationshipsHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>\r\n<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">\r\n    <Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/customXmlProps\" Target=\"itemProps";
        private const string RelationshipsFooter = ".xml\"/>\r\n</Relationships>";

        internal static void WriteCustomXmlParts(IPackageArchive archive, WorkbookDocument workbook)
        {
            for (var i = 0; i < workbook.BinaryParts1.Count; i++)
            {
                using (Stream s = archive.GetEntry($"customXml/item{i + 1}.xml").OpenStream())
                {
                    var ent = workbook.BinaryParts1[i];
                    s.Write(ent, 0, ent.Length);
                }

                // Props and rels are written only where BinaryParts2 reaches index i, so a data
                // item without props gets no rels part.
                if (i < workbook.BinaryParts2.Count)
                {
                    using (Stream s = archive.GetEntry($"customXml/_rels/item{i + 1}.xml.rels").OpenStream())
                    {
                        var writer = new StreamWriter(s, Encoding.UTF8);
                        writer.Write(RelationshipsHeader);
                        writer.Write(i + 1);
                        writer.Write(RelationshipsFooter);
                        // The StreamWriter is never disposed, so this flush is what pushes its
                        // buffered text into the entry stream before the using block closes it.
                        writer.Flush();
                    }

                    using (Stream s = archive.GetEntry($"customXml/itemProps{i + 1}.xml").OpenStream())
                    {
                        var ent = workbook.BinaryParts2[i];
                        s.Write(ent, 0, ent.Length);
                    }
                }
            }
        }
    }
}
