/*
 * Exposes the data body rows of a table model, addressed by zero-based offset from the first body
 * row. Rows are added or removed by inserting or deleting worksheet cells over the table columns.
 * The table range is only adjusted by hand when an insertion would fall outside it.
 */
using GrapeCity.Documents.Excel.Core.Table;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class ExcelTableRows : ITableRows, IEnumerable
    {
        private readonly TableModel _table;
        private readonly Worksheet2 worksheet;
        public ExcelTableRows(Worksheet2 Parent, TableModel Table)
        {
            this.worksheet = Parent;
            _table = Table;
        }

        /// <summary>
        /// Indexes outside 0 to Count-1 throw IndexOutOfRangeException. Each access builds a new
        /// row wrapper.
        /// </summary>
        public ITableRow this[int index] => index < 0 || index >= Count
            ? throw new IndexOutOfRangeException()
            : new ExcelTableRow(this.worksheet, _table, index);

        public int Count
        {
            get { return _table.DataBodyRange.RowCount; }
        }

        /// <summary>
        /// Any position outside the body appends. One row of cells is inserted just below the body,
        /// and the table is extended with AppendRows only when there is no totals row. Otherwise
        /// the cells of the row at position are pushed down. At position 0 with no header row, that
        /// row is the table's first row, so the table range moves up one row and grows by one to
        /// cover the inserted row.
        /// </summary>
        public ITableRow Add(int position = -1)
        {
            if (position < 0 || position >= Count)
            {
                // Add row at the end
                position = Count;
                CellRange4 l = _table.DataBodyRange;
                l.Row += l.RowCount;
                l.RowCount = 1;
                new CellRange(this.worksheet, l, ResizeUnit.Cell).Insert(InsertShiftDirection.Down);
                if (!_table.HasTotalsRow)
                    _table.AppendRows(1);
            }
            else
            {
                this[position].Range.Insert(InsertShiftDirection.Down);

                if (position == 0 && !_table.HasHeaderRow)
                {
                    _table.range.Row--;
                    _table.range.RowCount++;
                }
            }

            return new ExcelTableRow(this.worksheet, _table, position);
        }

        public void Add(int position, int count)
        {
            // Handles the same three cases as the single-row Add, but with count rows. A
            // non-positive count does nothing in every case.
            if (position < 0 || position >= Count)
            {
                // Add rows at the end
                if (count <= 0) return;

                CellRange4 l = _table.DataBodyRange;
                l.Row += l.RowCount;
                l.RowCount = count;
                new CellRange(this.worksheet, l, ResizeUnit.Cell).Insert(InsertShiftDirection.Down);
                if (!_table.HasTotalsRow)
                    _table.AppendRows(count);
            }
            else if (position == 0 && !_table.HasHeaderRow)
            {
                if (count <= 0) return;
                CellRange4 l = _table.DataBodyRange;
                l.Row += position;
                l.RowCount = count;
                new CellRange(this.worksheet, l, ResizeUnit.Cell).Insert(InsertShiftDirection.Down);
                _table.range.Row -= count;
                _table.range.RowCount += count;
            }
            else
            {
                if (count <= 0) return;

                CellRange4 l = _table.DataBodyRange;
                l.Row += position;
                l.RowCount = count;
                new CellRange(this.worksheet, l, ResizeUnit.Cell).Insert(InsertShiftDirection.Down);
            }
        }

        public void Delete(int position, int count)
        {
            // Clips count the same way column deletion does: with 6 body rows, position 4 and
            // count 5 delete 2 rows.
            if (count <= 0 || position < 0 || position >= Count) return;

            var c = Count - position;

            if (count > c) count = c;

            CellRange4 l = _table.DataBodyRange;
            l.Row += position;
            l.RowCount = count;
            new CellRange(this.worksheet, l, ResizeUnit.Cell).Delete(DeleteShiftDirection.Up);
        }

        public IEnumerator GetEnumerator()
        {
            // Count is read on every step, so adding or removing rows during enumeration changes
            // where it stops.
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }
    }
}
