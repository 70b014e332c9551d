/*
 * Groups three style stores, each starting empty: integer-keyed cell entries, plus row and column
 * interval lists.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class StyleTable3
    {
        public Dictionary<int, RangeSet> CellStyles = new Dictionary<int, RangeSet>();
        public IntervalList RowStyles = new IntervalList();
        public IntervalList ColumnStyles = new IntervalList();
    }
}
