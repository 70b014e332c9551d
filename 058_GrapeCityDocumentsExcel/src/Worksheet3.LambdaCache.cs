using System;

namespace GrapeCity.Documents.Excel
{
    internal partial class Worksheet3
    {
        /// <summary>
        /// The cached sort keys and predicates the insert/delete and sort code of this sheet hands
        /// to LINQ (written from its callers). The row and column keys order the blocks of an
        /// insert or delete along the axis that shifts; the callers walk the sorted list backwards.
        /// </summary>
        private sealed class LambdaCache
        {
            public static readonly LambdaCache Instance = new LambdaCache();

            public static Func<CellRange4, int> RowStartKey;
            public static Func<CellRange4, int> RowEndKey;
            public static Func<CellRange4, int> ColumnStartKey;
            public static Func<CellRange4, int> ColumnEndKey;
            public static Func<CellRange4, int> RowKey;
            public static Func<CellRange4, int> ColumnKey;
            public static Func<CellRange4, int> RowSortKey;
            public static Func<CellRange4, int> ColumnSortKey;

            public int GetRowStart(CellRange4 range) => range.Row;

            public int GetRowEnd(CellRange4 range) => range.EndRow;

            public int GetColumnStart(CellRange4 range) => range.Column;

            public int GetColumnEnd(CellRange4 range) => range.EndColumn;

            /// <summary>Key of a block whose cells shift right.</summary>
            public int GetColumnSpanEnd(CellRange4 range) => range.EndColumn;

            /// <summary>Key of a block whose cells shift down.</summary>
            public int GetRowSpanEnd(CellRange4 range) => range.EndRow;

            /// <summary>Key of a block whose cells shift left.</summary>
            public int GetColumnFromRange(CellRange4 range) => range.Column;

            /// <summary>Key of a block whose cells shift up.</summary>
            public int GetRowFromRange(CellRange4 range) => range.Row;

            /// <summary>A sort key whose range covers more than one row.</summary>
            public bool HasRowSpan(SortCondition condition) => condition.Range.RowCount > 1;

            /// <summary>A sort key whose range covers more than one column.</summary>
            public bool HasColumnSpan(SortCondition condition) => condition.Range.ColumnCount > 1;

            public SortCondition CloneRecord(SortCondition condition)
            {
                return new SortCondition
                {
                    Option = condition.Option,
                    Range = condition.Range,
                    Order = condition.Order,
                    CellColor = condition.CellColor,
                    FontColor = condition.FontColor,
                    CellIcon = condition.CellIcon,
                    SortOn = condition.SortOn,
                    Values = condition.Values,
                };
            }
        }
    }
}
