/*
 * Exposes one named column of a tabular source as an indexed list, with DBNull read as null. The
 * constructor turns the source into a DataView. A DbDataAdapter is replaced by its SelectCommand,
 * and a command is executed with its rows copied into a new table through the nested
 * ReaderAdapter. A DataSet contributes its first table, and a DataTable is wrapped.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class DataCommandProvider : IIndexedList
    {
        // Fields
        private DataView view;
        private string columnName;


        private DataCommandProvider()
        {
        }

        public DataCommandProvider(object dataSource, string columnName)
        {
            view = CreateView(dataSource);
            this.columnName = columnName;
        }

        private DataView CreateView(object dataSource)
        {
            object source = dataSource;
            DbDataAdapter dataAdapter = source as DbDataAdapter;
            if (dataAdapter != null)
            {
                source = dataAdapter.SelectCommand;
            }
            if (source is IDbCommand)
            {
                IDbCommand command = null;
                IDataReader reader = null;
                try
                {
                    command = (IDbCommand)source;
                    if (command.Connection.State != ConnectionState.Open)
                    {
                        command.Connection.Open();
                    }
                    // If opening, executing or filling throws, the exception is discarded. The
                    // source stays a command and ends in the ArgumentException below.
                    reader = command.ExecuteReader();
                    ReaderAdapter readerAdapter = new ReaderAdapter();
                    DataTable table = new DataTable();
                    table.Locale = CultureInfo.InvariantCulture;
                    readerAdapter.FillFromReader(table, reader);
                    source = table;
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Closes the reader and then the connection whether or not the fill succeeded,
                    // ignoring any error from closing.
                    try
                    {
                        reader.Close();
                        command.Connection.Close();
                    }
                    catch
                    {
                    }
                }
            }
            if (source is DataSet)
            {
                source = ((DataSet)source).Tables[0];
            }
            // A DataTable gets a new DataView, while a DataView source is returned as is, so its
            // sort and filter shape the row order.
            if (source is DataTable)
            {
                return new DataView((DataTable)source);
            }
            if (source is DataView)
            {
                return (DataView)source;
            }
            throw new ArgumentException(ResourceStrings.dwz(29011) + dataSource.GetType().ToString() + ResourceStrings.dwz(29033), ResourceStrings.dwz(28958));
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
                // DBNull becomes null, so callers see missing values as null.
                if (value is DBNull)
                {
                    return null;
                }
                return value;
            }
        }
        /// <summary>
        /// Subclassing DbDataAdapter gives access to the protected Fill(DataTable, IDataReader)
        /// overload.
        /// </summary>
        internal sealed class ReaderAdapter : DbDataAdapter
        {

            public int FillFromReader(DataTable dataTable, IDataReader dataReader)
            {
                return base.Fill(dataTable, dataReader);
            }

            /// <summary>
            /// These update hooks produce no events and do nothing; the adapter is used only for
            /// filling.
            /// </summary>
            protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            {
                return null;
            }

            protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
            {
                return null;
            }

            protected override void OnRowUpdated(RowUpdatedEventArgs value)
            {
            }

            protected override void OnRowUpdating(RowUpdatingEventArgs value)
            {
            }

        }

    }
}
