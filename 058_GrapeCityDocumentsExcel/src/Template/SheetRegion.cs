/*
 * Models one region of a sheet, chosen by CellRegionKind, that combines cell values in a LineList,
 * merged ranges in a SpanCollection and a PageBreakController. For some kinds, row and column
 * edits are handed to the owning SheetRegions. Otherwise they are applied locally, and each local
 * edit updates the lines, the merged ranges and the controller in the same call, so all three stay
 * aligned on the same indices.
 */
#nullable enable
namespace GrapeCity.Documents.Excel.Template
{
    class SheetRegion
    {
        private LineList lineList;
        private SpanCollection spans;
        private PageBreakController breaks;
        private CellRegionKind kind;
        private SheetRegions host;

        public CellRegionKind Kind
        {
            get
            {
                return kind;
            }
            private set
            {
                kind = value;
            }
        }

        public SheetRegions Host
        {
            get
            {
                return host;
            }
            private set
            {
                host = value;
            }
        }

        public SheetRegion(SheetRegions host, CellRegionKind kind)
        {
            this.host = host;
            this.kind = kind;
            Host = host;
            Kind = kind;
            lineList = new LineList(this);
            spans = new SpanCollection();
            breaks = new PageBreakController();
        }

        public void ClearRows(int row, int column)
        {
            lineList.ClearRange(row, column);
        }

        public void ClearColumns(int index, int count)
        {
            lineList.DeleteRange(index, count);
        }

        public void DeleteRows(int index, int count)
        {
            if (Kind == CellRegionKind.ColumnHeader || Kind == CellRegionKind.Cell)
            {
                Host.InsertRows(index, count);
            }
            else
            {
                RemoveLines(index, count);
            }
        }

        /// <summary>
        /// Removes whole lines, which are the per-column lists in LineList, clamped to those that
        /// exist. It then applies the same index and count to the merged ranges and the controller.
        /// </summary>
        public void RemoveLines(int index, int count)
        {
            this.lineList.RemoveLines(index, count);
            this.spans.DeleteRows(index, count);
            this.breaks.SetRightBreak(index, count);
        }

        public void DeleteColumns(int index, int count)
        {
            if (Kind == CellRegionKind.RowHeader || Kind == CellRegionKind.Cell)
            {
                Host.DeleteRows(index, count);
            }
            else
            {
                DeleteColumnCells(index, count);
            }
        }

        /// <summary>
        /// Removes the index range inside every line and moves later entries up by count. It then
        /// adjusts the merged ranges and the controller for the same range.
        /// </summary>
        public void DeleteColumnCells(int index, int count)
        {
            this.lineList.DeleteAndShiftRange(index, count);
            this.spans.DeleteColumns(index, count);
            this.breaks.SetBottomBreak(index, count);
        }

        public void InsertRows(int index, int count)
        {
            if (Kind == CellRegionKind.ColumnHeader || Kind == CellRegionKind.Cell)
            {
                Host.InsertColumns(index, count);
            }
            else
            {
                InsertRowCells(index, count);
            }
        }

        /// <summary>
        /// Inserts count empty lines at index, which does nothing to the lines when index is at or
        /// past the last line. It then adjusts the merged ranges and the controller.
        /// </summary>
        public void InsertRowCells(int index, int count)
        {
            this.lineList.InsertLines(index, count);
            this.spans.InsertRows(index, count);
            this.breaks.SetLeftBreak(index, count);
        }

        public void InsertColumns(int index, int count)
        {
            if (Kind == CellRegionKind.RowHeader || Kind == CellRegionKind.Cell)
            {
                Host.DeleteColumns(index, count);
            }
            else
            {
                InsertColumnCells(index, count);
            }
        }

        /// <summary>
        /// Opens a gap of count entries at index inside every line before adjusting the merged
        /// ranges and the controller.
        /// </summary>
        public void InsertColumnCells(int index, int count)
        {
            this.lineList.ShiftRangeRight(index, count);
            this.spans.InsertColumns(index, count);
            this.breaks.SetTopBreak(index, count);
        }

        /// <summary>
        /// Returns null when the column has no line or the row holds no value.
        /// </summary>
        public object ReadCell(int row, int column)
        {
            return this.lineList.ReadCellValue(row, column);
        }

        public void WriteCell(int row, int column, object value)
        {
            this.lineList.WriteCellValue(row, column, value);
        }

        /// <summary>
        /// Records the merged range, then clears every covered cell except the top-left one, which
        /// keeps the value. It clears the rows below that cell in its own column first, then all
        /// covered rows in the remaining columns. E.g. row 2, column 3, 2 by 2 clears (3,3), then
        /// rows 2 and 3 of column 4.
        /// </summary>
        public void MergeCells(int row, int column, int rowCount, int columnCount)
        {
            this.spans.Add(new CellRange4(row, column, rowCount, columnCount));
            if (rowCount > 1)
            {
                this.lineList.ClearBlock(row + 1, column, rowCount - 1, 1);
            }
            if (columnCount > 1)
            {
                this.lineList.ClearBlock(row, column + 1, rowCount, columnCount - 1);
            }
        }

        public void AddMergeRegion(int row, int column, int rowCount, int columnCount)
        {
            this.spans.RemoveContained(new CellRange4(row, column, rowCount, columnCount));
        }

        public CellRange4? FindMergedRegion(int row, int column)
        {
            return this.spans.TryGetSpanAt(row, column);
        }

        public void SetFormatRange(int row, int column, int styleIndex)
        {
            this.breaks.AddRowRange(row, column, styleIndex);
        }

        public void ClearFormatRange(int row, int column, int styleIndex)
        {
            this.breaks.AddColumnRange(row, column, styleIndex);
        }

        public RunList<int> GetLayoutSizes()
        {
            return this.breaks.GetBreaks();
        }

        public void SetLayoutSizes(RunList<int> value)
        {
            this.breaks.SetBreaks(value);
        }

        public int GetFormatIndex(int row, int column)
        {
            return this.breaks.CountBreaks(row, column);
        }

        public void SetFormatIndex(int row, int column, int value)
        {
            this.breaks.SetBreakSpan(row, column, value);
        }

        /// <summary>
        /// Starts from the extent of stored values and raises each end to cover every merged range,
        /// so a merge reaching past the last value still counts. E.g. values ending at row 10 and a
        /// range starting at row 8 spanning 5 rows give a row end of 13. The result is anchored at
        /// 0,0, with the ends as counts.
        /// </summary>
        public CellRange4 GetUsedExtent()
        {
            int rowEnd = 0;
            int columnEnd = 0;
            CellRange4 extent = lineList.GetLinesExtent();
            rowEnd = extent.Row + extent.RowCount;
            columnEnd = extent.Column + extent.ColumnCount;
            foreach (CellRange4 span in spans.Spans)
            {
                if (rowEnd < span.Row + span.RowCount)
                {
                    rowEnd = span.Row + span.RowCount;
                }
                if (columnEnd < span.Column + span.ColumnCount)
                {
                    columnEnd = span.Column + span.ColumnCount;
                }
            }
            return new CellRange4(0, 0, rowEnd, columnEnd);
        }
    }
}
