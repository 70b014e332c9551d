namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// A cell range as the drawing code sees it (a sheet's UsedRange, the IRangeFactory indexers;
    /// CellRange3 implements it). Members as the callers use them: chart series detection clips
    /// to FirstRow + Rows.CellCount and FirstColumnIndex + Columns.CellCount (its xi/xc/xj/xd/xh).
    /// </summary>
    internal interface IRange2
    {
        /// <summary>First row (0 for a whole-column range).</summary>
        int FirstRow { get; }

        /// <summary>First column (0 for a whole-row range).</summary>
        int FirstColumnIndex { get; }

        /// <summary>The range seen as rows: its CellCount is the row count.</summary>
        IRange2 Rows { get; }

        /// <summary>The range seen as columns: its CellCount is the column count.</summary>
        IRange2 Columns { get; }

        /// <summary>Cells, or rows/columns for a Rows/Columns view; -1 when the count overflows.</summary>
        int CellCount { get; }

        /// <summary>The whole rows of the range.</summary>
        IRange2 EntireRows { get; }

        /// <summary>The whole columns of the range.</summary>
        IRange2 EntireColumns { get; }

        /// <summary>True when the range's rows or columns are all hidden (as the public range's Hidden).</summary>
        bool Hidden { get; }
    }
}
