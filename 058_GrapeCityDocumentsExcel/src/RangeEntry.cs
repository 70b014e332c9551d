/*
 * Range record whose start, end, row and column all start at zero, plus name, format, source and
 * target strings; RowSet clones each entry this way.
 */
namespace GrapeCity.Documents.Excel
{
    internal class RangeEntry
    {
        public int Start = 0;
        public int End = 0;
        public int Row = 0;
        public int Column = 0;
        public string Name;
        public string Format;
        public string Source;
        public string Target;

        public RangeEntry Clone()
        {
            return (RangeEntry)MemberwiseClone();
        }
    }
}
