/*
 * Lists and adds vertical page breaks for a worksheet, reading them from the page setup's
 * column-break list and wrapping each in a new VPageBreak on every access.
 */
using System.Collections;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;


namespace GrapeCity.Documents.Excel
{
    internal class VPageBreakCollection : IVPageBreaks, IEnumerable
    {
        internal Worksheet2 sheet;
        internal IPageSetup2 pageBreaks;
        /// <summary>
        /// At most 1023 column breaks are allowed; Add throws once that many exist.
        /// </summary>
        internal const int MaxCount = 1023;

        public int Count => pageBreaks.ColumnBreaks.Count;

        public IVPageBreak this[int index]
        {
            get
            {
                // Indexes outside 0 to Count-1 throw.
                if (index < 0 || index >= Count)
                    throw new System.IndexOutOfRangeException();

                var pageBreak = pageBreaks.ColumnBreaks[index];
                return new VPageBreak(pageBreaks, pageBreak);
            }
        }

        public VPageBreakCollection(Worksheet2 worksheet)
        {
            sheet = worksheet;
            this.pageBreaks = worksheet.Core.PageSetup;
        }

        public IVPageBreak Add(IRange before)
        {
            if (before == null)
                return null;

            // Only the first area is used, and the range must be a CellRange.
            CellRange4 range = ((CellRange)before).CellRanges[0];
            // A break before column 0 is rejected.
            if (range.Column == 0)
                throw new System.ArgumentException();

            if (Count >= MaxCount)
                throw new System.InvalidOperationException(ResourceStrings.ExceptionVerticalPageBreaksLimits2);

            // The break goes before the range's column and starts at its row.
            var pageBreak = sheet.Core.PageSetup.AddColumnBreak(range.Column, range.Row);
            return new VPageBreak(this.pageBreaks, pageBreak);
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }
    }
}
