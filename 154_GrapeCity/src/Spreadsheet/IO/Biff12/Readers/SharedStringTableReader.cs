/*
 * Reads the binary shared-string table into a new SharedStringTable. Plain strings and rich text
 * are interned into two separate storages, and a map from each item's position in the file to its
 * storage index is built. That map is handed to the import context for later lookups of
 * shared-string references.
 */
using System;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.IO.Biff12.Readers
{
    internal sealed class SharedStringTableReader : PackagePartReaderBase<SharedStringTable>
    {
        /// <summary>
        /// The default instance passed in is ignored and a fresh table is always created.
        /// </summary>
        private protected override SharedStringTable LoadCore(PackagePart packagePart, ImportContext context, Biff12RecordVisitor record, SharedStringTable defaultInstance)
        {
            SharedStringTable sharedStringTable = SharedStringTable.CreateInstance();

            ExcelPackageReader packageReader = context._xlsxReader;

            GenericStorage<string> gs = sharedStringTable._stringStorage;
            GenericStorage<RichText> rs = sharedStringTable._richTextStorage;

            int nextIndex = 0;
            int[] refs = null;

            while (record.MoveNextRecord())
            {
                switch (record.Type)
                {
                    case RecordType.BrtEndSst:
                        goto EXT;
                    case RecordType.BrtBeginSst:
                        int totalCount = record.ReadInt32();
                        int uniqueCount = record.ReadInt32();
                        // The count of unique strings only sets the starting size, kept between 4
                        // and 4096: 10000 gives 4096 and 0 gives 4. EnsureCapacity grows the array
                        // later if needed.
                        refs = new int[Math.Min(Math.Max(uniqueCount, 4), 4096)];
                        break;
                    case RecordType.BrtSSTItem:
                        string str;
                        var richText = record.ReadRichStr(context, out str);
                        EnsureCapacity(ref refs, nextIndex + 1);
                        if (richText != null)
                        {
                            // Rich text indexes are stored complemented, so index 3 becomes -4;
                            // the sign tells rich text apart from the plain string indexes stored
                            // as they are.
                            refs[nextIndex++] = ~rs.Intern(richText);
                        }
                        else
                        {
                            refs[nextIndex++] = gs.Intern(str);
                        }

                        break;
                }
            }
        // When the part has no items and no BrtBeginSst, the map handed to the context stays null.
        EXT:
            context.SharedStringIndexesMap = refs;
            return sharedStringTable;
        }

        /// <summary>
        /// Makes the array hold at least count entries. A null array is created with at least 4;
        /// otherwise the length doubles, is capped at 0x7FFFFFC7, and is never less than count. For
        /// example, length 4096 and count 4097 grows to 8192.
        /// </summary>
        private static void EnsureCapacity(ref int[] refs, int count)
        {
            if (refs == null)
            {
                refs = new int[Math.Max(count, 4)];
            }
            else if (count > refs.Length)
            {
                Array.Resize(ref refs, (int)Math.Max(count, Math.Min((long)refs.Length * 2, 0x7FFFFFC7 /* Array.MaxLength, not in net48 */)));
            }
        }
    }
}
