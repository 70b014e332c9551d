/*
 * Exposes one named column of a tabular source as an indexed list, with DBNull read as null.
 * CreateView accepts a command, a DataSet, a DataTable or a DataView. A command is executed and
 * its rows are copied into a new table through DataCommandProvider.ReaderAdapter. Any other source
 * type throws ArgumentException.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    public sealed class XmlDataProvider : IIndexedList
    {
        // Fields
        private DataView view;
        private string columnName;


        public XmlDataProvider(object dataSource, string columnName)
        {
            view = CreateView(dataSource);
            this.columnName = columnName;
        }

        private static DataView CreateView(object dataSource)
        {
            DataTable table = null;
            if (dataSource is IDbCommand)
            {
                IDbCommand command = (IDbCommand)dataSource;
                // Errors from opening or executing the command are not caught and reach the
                // caller. Disposing the reader opened with CloseConnection also closes the
                // connection.
                if (command.Connection.State != ConnectionState.Open)
                {
                    command.Connection.Open();
                }
                using (IDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    using (DbDataAdapter adapter = new DataCommandProvider.ReaderAdapter())
                    {
                        DataTable readTable = new DataTable();
                        readTable.Locale = CultureInfo.InvariantCulture;
                        ((DataCommandProvider.ReaderAdapter)adapter).FillFromReader(readTable, reader);
                        table = readTable;
                    }
                }
            }
            if (dataSource is DataSet)
            {
                // Only the first table of a DataSet is used.
                table = ((DataSet)dataSource).Tables[0];
            }
            if (dataSource is DataTable)
            {
                table = (DataTable)dataSource;
            }
            if (dataSource is DataView)
            {
                // A DataView is returned as is, keeping its own sort and filter.
                return (DataView)dataSource;
            }
            if (table != null)
            {
                return new DataView(table);
            }
            throw new ArgumentException(ResourceStrings.dwz(28865) + dataSource.GetType().ToString() + ResourceStrings.dwz(28917), ResourceStrings.dwz(28903));
        }

        // Properties
        public int Count
        {
            get
            {
                return view.Count;
            }
        }

        public object this[int index]
        {
            get
            {
                object value = view[index][columnName];
                // DBNull becomes null, so a missing value reads as null.
                if (value is DBNull)
                {
                    return null;
                }
                return value;
            }
        }
    }
}
