/*
 * Carries the table name, column name and the target and source Column descriptions for one column
 * check as read-only event data; the values are set once in the constructor and never changed.
 */
using System;

namespace Valtatia.DatabaseUpgrade
{
    public class FieldUpgradeCheckEventArgs : EventArgs
    {
        private string _Table;
        private string _Column;
        private Column _TargetColumn;
        private Column _SourceColumn;

        public string Table
        {
            get { return _Table; }
        }

        public string Column
        {
            get { return _Column; }
        }

        public Column TargetColumn
        {
            get { return _TargetColumn; }
        }

        public Column SourceColumn
        {
            get { return _SourceColumn; }
        }

        /// <summary>
        /// Internal, so only code in this assembly can create these arguments.
        /// </summary>
        internal FieldUpgradeCheckEventArgs(string table, string column, Column targetColumn, Column sourceColumn)
        {
            this._Table = table;
            this._Column = column;
            this._TargetColumn = targetColumn;
            this._SourceColumn = sourceColumn;
        }
    }
}
