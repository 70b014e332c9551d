/*
 * Lists and adds horizontal page breaks for a worksheet, reading them from the page setup's
 * row-break list and wrapping each in a new HPageBreak on every access.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;


namespace GrapeCity.Documents.Excel
{
    internal class HPageBreakCollection : IHPageBreaks, IEnumerable
    {
        internal Worksheet2 sheet;
        internal IPageSetup2 pageBreaks;
        /// <summary>
        /// Upper limit on row breaks; Add refuses to go past it.
        /// </summary>
        internal const int MaxCount = 1023;

        public int Count => pageBreaks.RowBreaks.Count;

        public IHPageBreak this[int index]
        {
            get
            {
                // Negative and past-the-end indexes both throw.
                if (index < 0 || index >= Count)
                    throw new System.IndexOutOfRangeException();

                var pageBreak = pageBreaks.RowBreaks[index];
                return new HPageBreak(pageBreaks, pageBreak);
            }
        }

        public HPageBreakCollection(Worksheet2 worksheet)
        {
            sheet = worksheet;
            this.pageBreaks = worksheet.Core.PageSetup;
        }

        public IHPageBreak Add(IRange before)
        {
            if (before == null)
                return null;

            // Only the first area of the range is used, and the cast requires the range to be a
            // CellRange.
            CellRange4 range = ((CellRange)before).CellRanges[0];
            // A break before row 0 is rejected.
            if (range.Row == 0)
                throw new System.ArgumentException();

            // Once 1023 breaks exist, a further Add throws.
            if (Count >= MaxCount)
                throw new System.InvalidOperationException(ResourceStrings.ExceptionHorizontalPageBreaksLimits2);

            // The break is placed before the range's row and starts at its column.
            var pageBreak = sheet.Core.PageSetup.AddRowBreak(range.Row, range.Column);
            return new HPageBreak(this.pageBreaks, pageBreak);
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
