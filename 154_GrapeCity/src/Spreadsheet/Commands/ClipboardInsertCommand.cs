using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands
{
    partial class ClipboardInsertCommand
    {
        /// <summary>
        /// Orders ranges by their last column (ColumnComparer) or last row (RowComparer), so a
        /// shift done from the last range back leaves the ranges before it where they were.
        /// </summary>
        internal sealed class LastRowOrColumnComparer : IComparer<Reference>
        {
            internal static readonly LastRowOrColumnComparer ColumnComparer = new LastRowOrColumnComparer(false);
            internal static readonly LastRowOrColumnComparer RowComparer = new LastRowOrColumnComparer(true);

            private readonly bool _byRow;

            private LastRowOrColumnComparer(bool byRow)
            {
                _byRow = byRow;
            }

            public int Compare(Reference x, Reference y)
            {
                return _byRow ? x.Row2.CompareTo(y.Row2) : x.Column2.CompareTo(y.Column2);
            }
        }
    }
}
