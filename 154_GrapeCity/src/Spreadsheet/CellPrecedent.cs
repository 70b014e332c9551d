/*
 * Stores a span of rows, Row to Row2, in one worksheet column, along with an array index. It gives
 * that span value equality and a sort order, so precedents can be compared, deduplicated and
 * sorted.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents a cell's position for insertion or deletion of column/row from where cell reference moved.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    [DebuggerDisplay("{ColumnData == null ? \"\" : ColumnData._worksheet.Name + \".Columns[\" + ColumnData.ColumnIndex.ToString() + \"].Rows[\" + Row.ToString() + \", \" + Row2.ToString() + \"]\", nq}, ExprRangeIndex: {ExpressionRangeIndex}")]
    internal struct CellPrecedent : IEquatable<CellPrecedent>, IComparable<CellPrecedent>, IComparable
    {
        public ColumnData ColumnData;
        public int Row;
        public int Row2;
        public int ArrayIndex;

        /// <summary>
        /// Equality checks the column by object identity, not by its index. So the same column
        /// index on another worksheet, or a different ColumnData object, is not equal.
        /// </summary>
        public bool Equals(CellPrecedent other)
        {
            return ReferenceEquals(ColumnData, other.ColumnData)
                && Row == other.Row && Row2 == other.Row2 && ArrayIndex == other.ArrayIndex;
        }

        public int CompareTo(CellPrecedent other)
        {
            int result;
            // Sorts by Row, then Row2, then column index, then sheet id. For example, rows 3 to 5
            // sort before rows 4 to 4. ArrayIndex is ignored, so two precedents can compare as 0
            // and still not be Equal. Both ColumnData values must be non-null.
            return (result = Row - other.Row) == 0
                && (result = Row2 - other.Row2) == 0
                && (result = ColumnData.ColumnIndex - other.ColumnData.ColumnIndex) == 0
                ? ColumnData._worksheet._sheetId - other.ColumnData._worksheet._sheetId : result;
        }

        int IComparable.CompareTo(Object obj)
        {
            // The cast throws when obj is not a CellPrecedent.
            return CompareTo((CellPrecedent)obj);
        }
    }
}
