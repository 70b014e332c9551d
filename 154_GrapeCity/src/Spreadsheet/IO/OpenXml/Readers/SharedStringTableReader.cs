/*
 * Reads the shared-string part into a new SharedStringTable, interning plain strings and rich-text
 * runs into the table's two storages. Alongside it, it builds a map from each item's position in
 * the part to where its value was stored, and stores that map on the ImportContext. Entries are
 * encoded by sign. A non-negative value indexes the plain-string storage, a complemented value
 * indexes the rich-text storage, and int.MinValue marks an empty item.
 */
using System.Xml;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Readers
{
    internal class SharedStringTableReader : PackagePartReader<SharedStringTable>
    {
        /// <summary>
        /// Caps the initial map size taken from uniqueCount. For example, uniqueCount 200000 starts
        /// at 65536 slots, and the map grows by doubling from there.
        /// </summary>
        private const int MaxInitialCapacity = 0x10000;
        public override SharedStringTable Load(PackagePart packagePart, ImportContext context, SharedStringTable defaultInstance = default)
        {
            SharedStringTable table = SharedStringTable.CreateInstance();
            GenericStorage<string> stringStorage = table._stringStorage;
            GenericStorage<RichText> richTextStorage = table._richTextStorage;
            int num = 0;
            int[] sharedStringIndexesMap;
            using (var reader = GetReader(packagePart, true, false))
            {
                int length;
                // An empty root element returns the empty table without assigning
                // context.SharedStringIndexesMap.
                if (reader.IsEmptyElement)
                {
                    return table;
                }
                string attribute = reader.GetAttribute("uniqueCount");
                long declaredCount;
                if (!string.IsNullOrEmpty(attribute) && long.TryParse(attribute, System.Globalization.NumberStyles.Integer, SpreadsheetHelper.InvariantCultureInfo, out declaredCount) && declaredCount > 0)
                {
                    sharedStringIndexesMap = new int[length = (int)System.Math.Min(declaredCount, MaxInitialCapacity)];
                }
                else
                {
                    // A missing, unparsable or non-positive uniqueCount starts the map at 4 slots.
                    sharedStringIndexesMap = new int[length = 4];
                }
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                {
                    // Child elements with a two-character local name are treated as string items;
                    // every other child is skipped.
                    if (reader.LocalName.Length == 2)
                    {
                        if (reader.IsEmptyElement)
                        {
                            if (num >= length)
                            {
                                System.Array.Resize<int>(ref sharedStringIndexesMap, length = length << 1);
                            }
                            // An empty item still takes a slot, so map positions stay aligned with
                            // the order of items in the part.
                            sharedStringIndexesMap[num++] = int.MinValue;
                            continue;
                        }
                        while (reader.Read() && (reader.NodeType == XmlNodeType.Element))
                        {
                            string name = reader.LocalName;
                            char first = name[0];
                            if (first == 'r')
                            {
                                // Only the single-letter r element is read as rich text; longer
                                // names starting with r are skipped. After interning, the inner
                                // loop is left, so such an item yields one map entry.
                                if (name.Length == 1)
                                {
                                    RichText text = new RichText();
                                    text.ReadRichText(reader);
                                    if (num >= sharedStringIndexesMap.Length)
                                    {
                                        System.Array.Resize<int>(ref sharedStringIndexesMap, length = length << 1);
                                    }
                                    // The bitwise complement makes rich-text entries negative:
                                    // storage index 0 is stored as -1 and index 5 as -6.
                                    sharedStringIndexesMap[num++] = ~richTextStorage.Intern(text, 0L);
                                    break;
                                }
                                OpenXmlHelper.IgnoreReadingElement(reader);
                            }
                            else if (first == 't')
                            {
                                if (num >= length)
                                {
                                    System.Array.Resize<int>(ref sharedStringIndexesMap, length = length << 1);
                                }
                                // The text is unescaped after ReadString, then interned into the
                                // plain-string storage, whose index goes into the map.
                                sharedStringIndexesMap[num++] = stringStorage.Intern(OpenXmlHelper.UnescapeXml(reader.ReadString()), 0L);
                            }
                            else
                            {
                                OpenXmlHelper.IgnoreReadingElement(reader);
                            }
                        }
                    }
                    else
                    {
                        OpenXmlHelper.IgnoreReadingElement(reader);
                    }
                }
            }
            // The map may be longer than the number of items read; slots past the last item keep
            // the default 0.
            context.SharedStringIndexesMap = sharedStringIndexesMap;
            return table;
        }
    }
}
