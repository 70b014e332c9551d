/*
 * Loads the shared string table through the base reader. When rich text cannot be kept, it then
 * rewrites the import's shared string index map so that each rich entry points at an interned
 * plain string.
 */
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;

namespace GrapeCity.Spreadsheet.Win
{
    class SpreadWinSharedStringTableReader : SharedStringTableReader
    {
        public override SharedStringTable Load(PackagePart packagePart, ImportContext context,
            SharedStringTable defaultInstance = default)
        {
            var retval = base.Load(packagePart, context, defaultInstance);

            // Rich text entries are flattened to plain strings when rich text is not supported and the
            // PbiCompatible import option is off.
            if (!context.Workbook.CompatibleFeatures.RichText && (context._options & ImportOptions.PbiCompatible) == 0)
            {
                var stringStorage = retval._stringStorage;

                var richTextStorage = retval._richTextStorage;

                var mapper = context.SharedStringIndexesMap;
                for (int i = 0; i < mapper.Length; i++)
                {
                    // A negative map entry stores a rich text index as its bitwise complement,
                    // e.g. -3 is ~2, rich entry 2. That entry's Text is interned with one
                    // reference, and the slot gets the resulting non-negative index.
                    if (mapper[i] < 0)
                    {
                        var value = richTextStorage.Get(~mapper[i]);
                        mapper[i] = stringStorage.Intern(value.Text, 1);
                    }
                }
                // Cleared only after the loop, because the loop reads entries from it while
                // remapping.
                richTextStorage.Clear();
            }

            return retval;
        }
    }
}
