/*
 * Represents one data row of a table by its offset from the table's first data row. The worksheet
 * range is rebuilt on every read from the table's current reference, so it follows later changes
 * to the table.
 */
using System;
using GrapeCity.Spreadsheet.API;

namespace GrapeCity.Spreadsheet
{
    internal sealed class TableRowImpl : ITableRow
    {
        #region fields

        private Table _table;
        private int _index;

        #endregion fields

        #region constructor

        public TableRowImpl(Table table, int index)
        {
            _table = table;
            _index = index;
        }

        #endregion constructor

        #region members

        #region public

        public int Index => _index;

        public IRange Range
        {
            get
            {
                var reference = _table._rangeRef;
                // For example, with DataRow 5 and index 2 the range is worksheet row 7, spanning
                // the table's first to last column.
                var row = _table.DataRow + _index;
                return new API.Range(_table.Worksheet, row, reference.Column, row, reference.Column2, true);
            }
        }

        public bool Delete(int count)
        {
            // A zero or negative count deletes nothing and returns false.
            if (count > 0)
            {
                return _table.RemoveRows(_index, count).Success;
            }
            return false;
        }

        public bool InvalidData => Range.Validation.Value;

        #endregion public
        #endregion members
    }
}
