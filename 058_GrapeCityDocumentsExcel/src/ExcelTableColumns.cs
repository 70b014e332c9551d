/*
 * Exposes a table model's columns as wrappers created fresh on every access. Insertion goes to the
 * model's InsertRows and removal to ExpandRows, both addressed by column position.
 */
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Resources;
using System;

namespace GrapeCity.Documents.Excel
{
    internal class ExcelTableColumns : ITableColumns
    {
        private readonly TableModel _table;
        private readonly Worksheet2 worksheet;

        public ExcelTableColumns(Worksheet2 parent, TableModel table)
        {
            this.worksheet = parent;
            _table = table;
        }

        public ITableColumn this[int index]
        {
            get { return new ExcelTableColumn(this.worksheet, this._table.Columns[index]); }
        }

        public ITableColumn this[string name]
        {
            get
            {
                // Names must match exactly. On a miss, the model's column names are rebuilt and
                // the search is repeated once before ArgumentOutOfRangeException is thrown.
                foreach (var c in _table.Columns)
                {
                    if (c.Name == name)
                        return new ExcelTableColumn(this.worksheet, c);
                }

                _table.RebuildColumnNames(false);

                foreach (var c in _table.Columns)
                {
                    if (c.Name == name)
                        return new ExcelTableColumn(this.worksheet, c);
                }

                throw new ArgumentOutOfRangeException(nameof(name), ResourceStrings.ExceptionTableWrongColumn2);
            }
        }

        public int Count
        {
            get { return _table.Columns.Count; }
        }

        public ITableColumn Add(int position = -1)
        {
            // A negative position, or one beyond Count, appends at the end. Count itself is also
            // accepted and appends.
            if (position < 0 || position > _table.Columns.Count)
                position = _table.Columns.Count;
            _table.InsertRows(position, 1);
            return new ExcelTableColumn(this.worksheet, _table.Columns[position]);
        }

        public void Add(int position, int count)
        {
            if (count <= 0) return;

            // A non-positive count returns early. After that, any position at or beyond Count
            // appends, as does any negative one.
            if (position < 0 || position >= Count) position = Count;

            _table.InsertRows(position, count);
        }

        public void Delete(int position, int count)
        {
            // Out-of-range positions and non-positive counts are ignored. count is clipped to the
            // columns that remain: with 5 columns, position 3 and count 10 remove 2 columns.
            if (count <= 0 || position < 0 || position >= Count) return;

            var c = Count - position;
            if (count > c) count = c;

            _table.ExpandRows(position, count);
        }
    }
}
