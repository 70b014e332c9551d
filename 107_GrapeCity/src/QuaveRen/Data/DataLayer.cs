/*
 * Puts one row cursor and one field list in front of whatever the report is given as data: data
 * readers, DataSets, DataViews, DataTables, row collections or arrays, lists, and the XML, CSV,
 * JSON and database source types. Assigning DataSource closes any open state and stores the value
 * in the field for its kind. Open picks a mode flag from the stored kind, opens a connection and
 * reader where the source needs one, and fills the shared FieldCollection with one field per
 * column, using the column ordinal as the cookie. GetNextRecord then moves the chosen source
 * forward, sets EOF and NoRecordsAvail, resets cached field values and raises the report's fetch
 * event. The GetFieldValue overloads read the current row, and Close releases only the readers and
 * connections that Open created.
 */
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Data.CSV;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;

namespace GrapeCity.QuaveRen.Data
{
    internal sealed class DataLayer : IDisposable
    {
        /// <summary>
        /// Used only by GetFields, so that two callers cannot both open and close the layer to find
        /// its columns.
        /// </summary>
        private readonly object _lockObj = new object();

        /// <summary>
        /// Set only when an IList is assigned. The same object is also stored as _dataReader, so
        /// lists go through the reader path, while the DataSource getter still returns the original
        /// list.
        /// </summary>
        private ListDataSource _listDataSource;
        /// <summary>
        /// The row reader in use. It is either assigned directly, the list wrapper, or created by
        /// Open for database, JSON and CSV sources.
        /// </summary>
        private IDataReader _dataReader;
        private DataSet _dataSet;
        private DataView _dataView;
        private DataTable _dataTable;
        private DataRow[] _dataRows;
        /// <summary>
        /// Holds the assigned object for the XML, CSV, JSON, database, view, table, row and list
        /// kinds. GetNextRecord tests its type to choose the XML, JSON or CSV path.
        /// </summary>
        private object _dataSource;

        /// <summary>
        /// The mode flags below are chosen by Open, one per storage kind. GetNextRecord tests them
        /// in a fixed order: reader, DataSet, view, table, rows.
        /// </summary>
        private bool _isDataSet;

        /// <summary>
        /// Counts GetNextRecord calls since Open and is zero before the first fetch. For
        /// table-based sources the current row is therefore _recordIndex - 1.
        /// </summary>
        private int _recordIndex;

        private bool _isDataReader;

        /// <summary>
        /// True only when Open created the reader by running a DbDataSource command. Close and
        /// Dispose close the reader and its connection only in that case, so a reader handed in by
        /// the caller is not closed here.
        /// </summary>
        private bool _disposeReader;

        private bool _isDataView;

        private bool _isDataTable;

        private bool _isDataRows;

        /// <summary>
        /// Behavior of enclosed <see cref="DataSet"/> if is any.
        /// </summary>
        public string DataMember;

        /// <summary>
        /// Makes Open a no-op while set. GetNextRecord and GetFields open lazily when it is false.
        /// </summary>
        private bool _isOpen;

        /// <summary>
        /// Copy of the last row read from a reader. GetFieldValue(int) serves it after EOF, so
        /// fields keep their final values once the reader is exhausted.
        /// </summary>
        private List<object> _lastRow = new List<object>();

        /// <summary>
        /// The SQL text or XML recordset pattern after ParamQuery.Build has put in the parameter
        /// values.
        /// </summary>
        internal string _paramQuery;

        /// <summary>
        /// Open sets this to true, and the first GetNextRecord call replaces it with whether that
        /// first fetch hit EOF. While it is true, the GetFieldValue overloads that take a cookie
        /// return null.
        /// </summary>
        internal bool NoRecordsAvail;

        /// <summary>
        /// Column names that a reader's schema reported more than once, collected by Open.
        /// </summary>
        private readonly HashSet<string> _duplicatedFieldNames = new HashSet<string>();

        /// <summary>
        /// Originating report.
        /// </summary>
        private readonly SectionReport _report;
        private bool _disposed;
        /// <summary>
        /// The report supplies the parameters, the resource locator, the name used in error
        /// messages and the fetch event.
        /// </summary>
        internal DataLayer(SectionReport report)
        {
            _report = report;
        }

        /// <summary>
        /// Release all data resources within the layer.
        /// </summary>
        public void Dispose()
        {
            // Releases the resources here, and because the work is already done, the finalizer
            // call is suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public HashSet<string> DuplicateFieldNames { get { return _duplicatedFieldNames; } }

        private bool _isEOF;

        /// <summary>
        /// Release all data resources within the layer.
        /// </summary>
        /// <param name="bdisposing">False if called from finalizer.</param>
        private void Dispose(bool bdisposing)
        {
            if (!_disposed)
            {
                if (bdisposing)
                {
                    // Only a reader that Open created, together with the connection it ran on, is
                    // closed here. The connection is closed only when such a reader exists.
                    if (_disposeReader)
                    {
                        if (_dataReader != null)
                        {
                            _dataReader.Close();
                            _dataReader.Dispose();

                            if (_connToClose != null)
                            {
                                _connToClose.Close();
                                _connToClose.Dispose();
                            }
                        }
                    }
                }

                // These releases run whether or not bdisposing is set. Only the list wrapper and
                // the DataSet are disposed; views, tables and row arrays are simply dropped.
                if (_listDataSource != null)
                {
                    _listDataSource.Dispose();
                    _listDataSource = null;
                }

                if (_dataSet != null)
                    _dataSet.Dispose();

                if (_dataView != null)
                    _dataView = null;

                if (_dataTable != null)
                    _dataTable = null;

                if (_dataRows != null)
                    _dataRows = null;

                // Dropping the field collection means a later Open would build a fresh one.
                m_fields = null;
            }
            _disposed = true;
        }

        /// <summary>
        /// Get or set data source for the report.
        /// </summary>
        internal object DataSource
        {

            get
            {
                // When a reader exists, the getter returns the list for list sources, or the
                // configured source object when the reader came from it. Callers therefore get
                // back what they assigned rather than the internal reader. For example, after Open
                // on a CsvDataSource, _dataReader is a CsvDataReaderAdapter, but the getter still
                // returns the CsvDataSource.
                if (_dataReader != null)
                {
                    if (_listDataSource != null)
                        return _listDataSource.List;
                    if (_dataReader is OleDbDataReader && _dataSource is OleDBDataSource)
                        return _dataSource;
                    if (_dataReader is OdbcDataReader && _dataSource is OdbcDataSource)
                        return _dataSource;
                    if (_dataReader is SqlDataReader && _dataSource is SqlDBDataSource)
                        return _dataSource;
                    if (_dataReader is CsvDataReaderAdapter && _dataSource is CsvDataSource)
                        return _dataSource;
                    if (_dataSource is JsonDataSource)
                        return _dataSource;
                    if (_dataSource is DbDataSource)
                        return _dataSource;
                    return _dataReader;
                }

                // With no reader, a DataSet takes precedence over the other stored source.
                if (_dataSet != null)
                    return _dataSet;
                if (_dataSource != null)
                    return _dataSource;

                return null;
            }
            set
            {
                // Closing first releases any connection or reader opened for the previous source
                // before its fields are cleared.
                if (_isOpen)
                    Close();

                _dataSet = null;
                _dataSource = null;
                _dataTable = null;
                _dataView = null;
                _dataReader = null;
                _dataRows = null;

                // Kinds are tested in order, so the first match wins. A DataSet is stored only in
                // _dataSet; the view, table and row kinds are also kept in _dataSource.
                if (value is IDataReader)
                {
                    _dataReader = (IDataReader)value;
                }
                else if (value is DataSet)
                {
                    _dataSet = (DataSet)value;
                }
                else if (value is XMLDataSource)
                {
                    _dataSource = value;
                }

                else if (value is CsvDataSource)
                {
                    _dataSource = value;
                }

                else if (value is JsonDataSource)
                {
                    _dataSource = value;
                }

                else if (value is DbDataSource)
                {
                    _dataSource = value;
                }

                else if (value is DataView)
                {
                    _dataView = value as DataView;
                    _dataSource = value;
                }
                else if (value is DataTable)
                {
                    _dataTable = value as DataTable;
                    _dataSource = value;
                }
                else if (value is DataRowCollection)
                {
                    // CopyTo takes the rows present now. Rows added to the table after this
                    // assignment are not seen.
                    DataRowCollection drc = value as DataRowCollection;
                    DataRow[] rows = new DataRow[drc.Count];
                    drc.CopyTo(rows, 0);

                    _dataRows = rows;
                    _dataSource = value;
                }
                else if (value is DataRow[])
                {
                    _dataRows = value as DataRow[];
                    _dataSource = value;
                }
                else if (value is IList)
                {
                    // The wrapper doubles as the reader, so Open and GetNextRecord handle a list
                    // like any other IDataReader.
                    _listDataSource = new ListDataSource(value as IList);
                    _dataReader = _listDataSource;
                    _dataSource = value;
                }
                else if (value == null)
                {
                    _dataSource = null;
                    _dataSet = null;
                    _dataReader = null;
                    _listDataSource = null;
                }
            }
        }


        /// <summary>
        /// Check whether we reach end of records in the recordset.
        /// </summary>
        internal bool EOF
        {
            // Written only by GetNextRecord and reset to false by Open.
            get
            {
                return _isEOF;
            }
        }

        public void Open(string userid = null, string password = null)
        {
            // These resets run before the _isOpen check. Calling Open on a layer that is already
            // open therefore clears EOF and NoRecordsAvail without reopening anything.
            NoRecordsAvail = true;
            _isEOF = false;

            if (_isOpen)
                return;
            _isDataReader = false;
            _isDataView = false;
            _isDataTable = false;
            _isDataRows = false;
            _disposeReader = false;

            _recordIndex = 0;

            // The collection survives Close. Columns already in it are found by IndexOf and
            // reused, so reopening does not add duplicates.
            if (m_fields == null)
                m_fields = new FieldCollection(this);

            // Stored kinds are checked in the same order as in GetNextRecord. A DataView or
            // DataTable is also held in _dataSource, but it is caught here before the
            // custom-source branch.
            if (_dataReader != null)
                _isDataReader = true;
            else if (_dataSet != null)
                _isDataSet = true;
            else if (_dataView != null)
            {
                _isDataView = true;
            }
            else if (_dataTable != null)
            {
                _isDataTable = true;
            }
            else if (_dataRows != null)
            {
                _isDataRows = true;
            }

            else if (_dataSource != null)
            {
                // Runs only for the custom source kinds handled below.
                _report.Parameters.SetParameterQueryAsCustom();

                if (_dataSource is DbDataSource dataSource)
                {
                    _isDataReader = true;
                    // With neither a connection string nor SQL, no connection is made, _dataReader
                    // stays null and no fields are added.
                    if (!string.IsNullOrEmpty(dataSource.ConnectionString) || !string.IsNullOrEmpty(dataSource.SQL))
                    {
                        // The connection string is restored in finally. Any change SetCredentials
                        // makes to it therefore lasts only while this connection is created and
                        // opened.
                        string prevConnectionString = dataSource.ConnectionString;
                        IDbConnection conn;
                        try
                        {
                            // A source that does not implement SetCredentials throws
                            // NotImplementedException. That exception is written to the console
                            // and the connection goes ahead without the credentials.
                            try { dataSource.SetCredentials(userid, password); }
                            catch (NotImplementedException ex)
                            {
                                Console.WriteLine(ex);
                            }
                            conn = dataSource.CreateConnection();
                            conn.Open();
                        }
                        finally
                        {
                            dataSource.ConnectionString = prevConnectionString;
                        }

                        // Kept so that Close and Dispose can close the connection together with
                        // the reader.
                        _connToClose = conn;

                        // When parameter queries exist, the SQL is rebuilt with parameter values
                        // and saved in _paramQuery. Otherwise the query-created state is cleared
                        // and the command is created from null.
                        if (_report.Parameters.AtLeastOneQueryCreated())
                        {
                            string command;
                            if (_report.Parameters.AtLeastOneNeedsPrompt())
                                command = ParamQuery.Build(_report, dataSource.SQL, false);
                            else
                                command = ParamQuery.Build(_report, dataSource.SQL, false);

                            _paramQuery = command;
                            try
                            {
                                _dataReader = dataSource.CreateCommand(command).ExecuteReader();
                                _disposeReader = true;
                            }
                            catch (Exception ex)
                            {
                                // If the query fails, the connection is closed and forgotten
                                // before the exception propagates, so no open connection is left
                                // behind.
                                conn.Close();
                                conn.Dispose();
                                _connToClose = null;
                                throw ex;
                            }
                        }
                        else
                        {
                            _report.Parameters.ClearQueryCreated();

                            try
                            {
                                _dataReader = dataSource.CreateCommand(null).ExecuteReader();
                                _disposeReader = true;
                            }
                            catch
                            {
                                conn.Close();
                                conn.Dispose();
                                _connToClose = null;
                                throw;
                            }
                        }
                    }
                }
                else if (_dataSource is XMLDataSource xmlDataSource)
                {
                    // The pattern with parameters filled in is both handed to the source and saved
                    // in _paramQuery.
                    xmlDataSource.ProcessedRecordsetPattern = _paramQuery = ParamQuery.Build(_report, xmlDataSource.RecordsetPattern, false);
                    // Move to the first record, so we know the field definitions (field names).
                    if (xmlDataSource.CurrentPosition != 0)
                        xmlDataSource.MoveFirst();
                }

                else if (_dataSource is JsonDataSource jsonDataSource)
                {
                    // Parameter values are resolved through this callback whenever the JSON source
                    // asks for one.
                    jsonDataSource.GetParameterValueFn = parameter => ParamQuery.Build(_report, parameter, false);
                    try
                    {
                        // For JSON and CSV, the fields come straight from GetColumns, and each
                        // field's position in m_fields becomes its cookie. Open returns early and
                        // skips the schema loop below.
                        jsonDataSource.MoveFirst(_report.ResourceLocator);
                        // Get the columns.
                        var columns = jsonDataSource.GetColumns();
                        foreach (var columnName in columns)
                        {
                            m_fields.Add(columnName, true);
                        }

                        for (int i = 0; i < m_fields.Count; i++)
                        {
                            m_fields[i].cookie = i;
                        }
                        _dataReader = jsonDataSource.Reader;
                    }
                    catch
                    {
                        // On failure the source is disposed and the exception rethrown, and
                        // _isOpen stays false.
                        jsonDataSource.Dispose();
                        throw;
                    }

                    _isOpen = true;
                    return;
                }

                else if (_dataSource is CsvDataSource csvDataSource)
                {
                    try
                    {
                        csvDataSource.MoveFirst(_report.ResourceLocator);
                        // Get the columns.
                        var columns = csvDataSource.GetColumns();
                        foreach (var columnName in columns)
                        {
                            m_fields.Add(columnName, true);
                        }

                        for (int i = 0; i < m_fields.Count; i++)
                        {
                            m_fields[i].cookie = i;
                        }
                        _dataReader = csvDataSource.Reader;
                    }
                    catch
                    {
                        csvDataSource.Dispose();
                        throw;
                    }

                    _isOpen = true;
                    return;
                }
            }

            if (_dataReader != null)
            {
                int fieldCount = _dataReader.FieldCount;
                int i;
                DataTable schemaTable = _dataReader.GetSchemaTable();
                int colNameIndex = -1;
                // The schema is used only if it has at least one row per field. Otherwise the
                // generic names below are used.
                if (schemaTable != null && schemaTable.Rows.Count >= fieldCount)
                {
                    colNameIndex = schemaTable.Columns.IndexOf("ColumnName");
                }
                for (i = 0; i < fieldCount; i++)
                {
                    if (schemaTable != null && colNameIndex != -1)
                    {
                        // A name that is already present is recorded as a duplicate, and the
                        // existing field's cookie is overwritten with the later ordinal. For
                        // columns Id, Name, Id, field Id ends with cookie 2 and "Id" is added to
                        // DuplicateFieldNames.
                        string key = schemaTable.Rows[i][colNameIndex].ToString();
                        int index = m_fields.IndexOf(key);
                        if (index == -1)
                        {
                            index = m_fields.Add(key, true);
                        }
                        else
                        {
                            // duplicate column names.
                            _duplicatedFieldNames.Add(key);
                        }
                        m_fields[index].cookie = i;
                    }
                    else
                    {
                        // Without usable schema names, columns are named by position: Field0,
                        // Field1, and so on.
                        string key = "Field" + i;
                        int index = m_fields.IndexOf(key);
                        if (index == -1)
                        {
                            index = m_fields.Add(key, true);
                        }
                        m_fields[index].cookie = i;
                    }
                }
            }

            else if (_dataView != null)
            {
                // Fields come from the underlying table's columns, and the cookie is the column
                // ordinal used later to index a row.
                DataColumnCollection collection = _dataView.Table.Columns;
                int count = collection.Count;

                for (int i = 0; i < count; i++)
                {
                    string key = collection[i].ColumnName;
                    int index = m_fields.IndexOf(key);

                    if (index == -1)
                        index = m_fields.Add(key, true);
                    m_fields[index].cookie = i;
                }
            }
            else if (_dataTable != null)
            {
                DataColumnCollection collection = _dataTable.Columns;
                int count = collection.Count;

                for (int i = 0; i < count; i++)
                {
                    string key = collection[i].ColumnName;
                    int index = m_fields.IndexOf(key);

                    if (index == -1)
                        index = m_fields.Add(key, true);
                    m_fields[index].cookie = i;
                }
            }
            else if (_dataRows != null)
            {
                // An empty row array yields no fields, because the columns are read from the first
                // row's table.
                if (_dataRows.Length > 0)
                {
                    DataColumnCollection collection = _dataRows[0].Table.Columns;
                    int count = collection.Count;

                    for (int i = 0; i < count; i++)
                    {
                        string key = collection[i].ColumnName;
                        int index = m_fields.IndexOf(key);

                        if (index == -1)
                            index = m_fields.Add(key, true);
                        m_fields[index].cookie = i;
                    }
                }
            }
            else if (_dataSet != null)
            {
                // DataMember must name a table in the set. Otherwise Open throws a
                // ReportDataException with code InvalidData that names the member and the report.
                if (_dataSet.Tables[DataMember] == null)
                {
                    var exception = new ReportDataException(string.Format(Resources.DataLayerException1, DataMember, _report.Name + "[" + _report.GetType().Name + "]")) { ErrorCode = ReportProcessingError.InvalidData };
                    throw exception;
                }
                DataColumnCollection collection = _dataSet.Tables[DataMember].Columns;
                int count = collection.Count;

                for (int i = 0; i < count; i++)
                {
                    string key = collection[i].ColumnName;
                    int index = m_fields.IndexOf(key);

                    if (index == -1)
                        index = m_fields.Add(key, true);

                    m_fields[index].cookie = i;
                }
            }

            _isOpen = true;
        }

        /// <summary>
        /// Empties the field list and the duplicate set, so the next Open rebuilds the fields from
        /// the current source instead of reusing old names.
        /// </summary>
        internal void ClearFields()
        {
            if (m_fields != null && m_fields.Count > 0)
                m_fields.Clear();
            _duplicatedFieldNames.Clear();
        }

        /// <summary>
        /// Close all data resources within the layer.
        /// </summary>
        public void Close()
        {
            // Errors from closing the reader or the connection are swallowed, and both references
            // are cleared in finally, so Close can be called again afterwards.
            if (_isOpen)
            {
                if (_isDataReader && _disposeReader)
                {
                    try
                    {
                        if (_dataReader != null)
                        {
                            _dataReader.Close();

                            if (_dataReader != null)
                                _dataReader.Dispose();
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        _dataReader = null;
                    }

                    if (_connToClose != null)
                    {
                        try
                        {
                            _connToClose.Close();
                            if (_connToClose != null)
                                _connToClose.Dispose();
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            _connToClose = null;
                        }
                    }
                }

                // The XML source only has its position reset. CSV and JSON sources are disposed on
                // every close and their reader is dropped, so the next Open reads them again from
                // the start.
                if (_dataSource is XMLDataSource)
                    ((XMLDataSource)_dataSource).Reset();
                if (_dataSource is CsvDataSource)
                {
                    ((CsvDataSource)_dataSource).Dispose();
                    _dataReader = null;
                }
                if (_dataSource is JsonDataSource)
                {
                    ((JsonDataSource)_dataSource).Dispose();
                    _dataReader?.Dispose();
                    _dataReader = null;
                }
            }

            // Cleared even when the layer was not open, which makes Close safe to call at any
            // time.
            _isOpen = false;
        }

        /// <summary>
        /// Get the value of particular field within the recordset depending on its name and
        /// an output path.
        /// </summary>
        /// <param name="fieldName">Name of the field to read.</param>
        /// <param name="cookie">Output path to the field buffer.</param>
        /// <returns>A value of the field.</returns>
        internal object GetFieldValue(string fieldName, int cookie)
        {
            // The lookup goes through ListDataSource.GetValue using both the name and the cookie.
            // Any exception during the lookup is swallowed and gives null, and with no reader the
            // result is also null.
            if (NoRecordsAvail)
                return null;

            object o;
            if (_dataReader != null)
            {
                try
                {
                    o = ((ListDataSource)_dataReader).GetValue(fieldName, cookie);
                }
                catch (Exception)
                {
                    o = null;
                }
            }

            else
                return null;
            return o;
        }

        /// <summary>
        /// Records count in current data set.
        /// </summary>
        private int RecordsCount
        {
            get
            {
                // Returns -1 for readers and custom sources, which have no known row count.
                int result = -1;
                if (_dataSet != null)
                    result = _dataSet.Tables[DataMember].Rows.Count;
                else if (_dataView != null)
                    result = _dataView.Count;
                else if (_dataTable != null)
                    result = _dataTable.Rows.Count;
                else if (_dataRows != null)
                    result = _dataRows.Length;
                return result;
            }
        }
        /// <summary>
        /// Get the value of particular field within the recordset depending on an output path.
        /// </summary>
        /// <param name="cookie">Output path to the field buffer.</param>
        /// <returns>A value of the field.</returns>
        internal object GetFieldValue(int cookie)
        {
            if (NoRecordsAvail)
                return null;

            int recordIndex = _recordIndex - 1;

            // Clamping keeps reads at the last row after the end. After the last GetNextRecord on
            // a 3-row table, _recordIndex is 4, so row 3 is clamped to row 2. With a count of -1,
            // recordIndex becomes 0.
            if (recordIndex >= RecordsCount)
                recordIndex = Math.Max(RecordsCount - 1, 0);

            if (_dataReader != null)
            {
                // Past EOF the reader cannot be read, so the snapshot taken by GetNextRecord is
                // returned instead.
                if (!_isEOF)
                {
                    return _dataReader.GetValue(cookie);
                }
                else
                {
                    return _lastRow[cookie];
                }
            }
            else if (_dataSet != null)
                return _dataSet.Tables[DataMember].Rows[recordIndex][cookie];
            else if (_dataView != null)
                return _dataView[recordIndex].Row[cookie];
            else if (_dataTable != null)
                return _dataTable.Rows[recordIndex][cookie];
            else if (_dataRows != null)
                return _dataRows[recordIndex][cookie];

            return null;
        }

        /// <summary>
        /// Return the value of field from the active record. This value will be formatted based on the output format string
        /// in the field's output format.
        ///		References: 
        ///		http://msdn2.microsoft.com/en-us/library/system.data.idatarecord(VS.80).aspx
        /// </summary>
        /// <param name="fieldName">The field to get the value of. This can be a string (for the name of the field), numeric (for column ordinal) or object type.
        /// If an object type is specified, ToString will be called to get the name of the field.</param>
        /// <returns>The value of the field, formatted based on the output format if it was an exact match.</returns>
        internal object GetFieldValue1(string fieldName)
        {
            // Passes true for isOutputformatNull, which only the XML source takes into account.
            return GetFieldValue(fieldName, true);
        }

        /// <summary>
        /// Return the value of field from the active record.
        /// </summary>
        /// <param name="fieldName">Field name.</param>
        /// <param name="isOutputformatNull">Indicate whether to apply or not output format
        /// before return the value.</param>
        /// <returns>Field value</returns>
        internal object GetFieldValue(string fieldName, bool isOutputformatNull)
        {
            // XML, CSV and JSON sources resolve names themselves. For readers, the schema table is
            // scanned for the first case-insensitive name match and that ordinal is read. Any
            // other kind of source returns null.
            XMLDataSource rootxmlds = DataSource as XMLDataSource;
            if (rootxmlds != null)
                return rootxmlds.Field(fieldName, false, isOutputformatNull);

            CsvDataSource csvSource = DataSource as CsvDataSource;
            if (csvSource != null)
                return csvSource.Field(fieldName);

            JsonDataSource jsonSource = DataSource as JsonDataSource;
            if (jsonSource != null)
                return jsonSource.Field(fieldName);

            if (_isDataReader && _dataReader != null)
            {
                // The schema table is fetched again on every call.
                DataTable schemaTable = _dataReader.GetSchemaTable();
                int? colNameIndex = schemaTable?.Columns.IndexOf("ColumnName");
                if (colNameIndex != null && colNameIndex != -1)
                {
                    for (int i = 0; i < schemaTable.Rows.Count; i++)
                    {
                        if (string.Equals((string)schemaTable.Rows[i][colNameIndex.Value], fieldName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return _dataReader.GetValue(i);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Determines if report is based on a free-form report.
        /// </summary>
        internal bool IsFreeForm
        {
            get
            {
                return DataSource is XMLDataSource;
            }
        }

        /// <summary>
        /// Return the next record in the dataset. This method advances the recordset and returns true if more records are available.
        /// </summary>
        /// <returns>A boolean indicating if there are more records to retrieve.</returns>
        internal bool GetNextRecord(string userId = null, string password = null)
        {
            // Opens lazily on the first call. Each branch below then follows the same steps: work
            // out eof, advance the index, set NoRecordsAvail on the first call, reset cached field
            // values when a row exists, let the fetch event adjust eof, then store eof and return
            // its opposite.
            if (!_isOpen)
                Open(userId, password);

            if (_isDataReader && _dataReader != null)
            {
                bool eof;
                // Once EOF is reached the reader is not read again, and _recordIndex stops
                // advancing.
                if (_isEOF)
                {
                    eof = true;
                }
                else
                {
                    eof = !_dataReader.Read();
                    _recordIndex++;
                    if (!eof)
                    {
                        // Snapshot kept for GetFieldValue(int) after the reader is exhausted.
                        object[] temp = new object[_dataReader.FieldCount];
                        _dataReader.GetValues(temp);
                        _lastRow = new List<object>(temp);
                    }
                }

                if (!eof)
                {
                    m_fields.ResetCachedValues();
                }
                // The first call resets the cache even when there is no row, so no values carry
                // over from before Open.
                if (_recordIndex == 1)
                {
                    m_fields.ResetCachedValues();
                    NoRecordsAvail = eof;
                }

                // The handler receives eof by reference and may change it. Its value, not the
                // source's, becomes _isEOF and decides the return value.
                if (_report != null)
                    _report.RaiseFetchData(ref eof);

                _isEOF = eof;
                return !eof;
            }

            // Table-based branches compare the index before incrementing it. With 2 rows, calls 1
            // and 2 return true and call 3 returns false, leaving _recordIndex at 3.
            if (_isDataSet && _dataSet != null)
            {
                bool eof;
                if (_recordIndex >= _dataSet.Tables[DataMember].Rows.Count)
                {
                    eof = true;
                }
                else
                {
                    eof = false;
                }

                _recordIndex++;

                if (_recordIndex == 1)
                    NoRecordsAvail = eof;

                if (!eof)
                {
                    m_fields.ResetCachedValues();
                }

                if (_report != null)
                    _report.RaiseFetchData(ref eof);

                _isEOF = eof;
                return !eof;
            }
            if (_isDataView && _dataView != null)
            {
                bool eof;
                if (_recordIndex >= _dataView.Count)
                {
                    eof = true;
                }
                else
                {
                    eof = false;
                }

                _recordIndex++;

                if (_recordIndex == 1)
                    NoRecordsAvail = eof;

                if (!eof)
                {
                    m_fields.ResetCachedValues();
                }

                if (_report != null)
                    _report.RaiseFetchData(ref eof);

                _isEOF = eof;
                return !eof;
            }

            if (_isDataTable && _dataTable != null)
            {
                bool eof;
                if (_recordIndex >= _dataTable.Rows.Count)
                {
                    eof = true;
                }
                else
                {
                    eof = false;
                }

                _recordIndex++;

                if (_recordIndex == 1)
                    NoRecordsAvail = eof;

                if (!eof)
                {
                    m_fields.ResetCachedValues();
                }

                if (_report != null)
                    _report.RaiseFetchData(ref eof);

                _isEOF = eof;
                return !eof;
            }

            if (_isDataRows && _dataRows != null)
            {
                bool eof;
                if (_recordIndex >= _dataRows.Length)
                {
                    eof = true;
                }
                else
                {
                    eof = false;
                }

                _recordIndex++;

                if (_recordIndex == 1)
                    NoRecordsAvail = eof;
                if (!eof)
                {
                    m_fields.ResetCachedValues();
                }

                if (_report != null)
                    _report.RaiseFetchData(ref eof);

                _isEOF = eof;
                return !eof;
            }

            // The first call moves to the first node and later calls move to the next one. EOF
            // comes from the source.
            if (_dataSource is XMLDataSource)
            {
                bool eof;
                XMLDataSource xd = _dataSource as XMLDataSource;
                if (_recordIndex == 0)
                    xd.MoveFirst();
                else
                    xd.MoveNext();

                eof = xd.EOF;
                _recordIndex++;

                if (_recordIndex == 1)
                    NoRecordsAvail = eof;
                if (!eof)
                {
                    m_fields.ResetCachedValues();
                }

                if (_report != null)
                    _report.RaiseFetchData(ref eof);

                _isEOF = eof;
                return !eof;
            }

            if (_dataSource is JsonDataSource)
            {
                bool eof;
                var jd = _dataSource as JsonDataSource;
                // Open has already moved the JSON source to its first record, so the first call
                // only reads EOF.
                if (_recordIndex == 0)
                {
                    eof = jd.EOF;
                }
                else
                    jd.MoveNext();
                eof = jd.EOF;

                _recordIndex++;

                if (_recordIndex == 1)
                    NoRecordsAvail = eof;
                if (!eof)
                {
                    m_fields.ResetCachedValues();
                }

                if (_report != null)
                    _report.RaiseFetchData(ref eof);

                _isEOF = eof;
                return !eof;
            }

            if (_dataSource is CsvDataSource)
            {
                bool eof;
                var xd = _dataSource as CsvDataSource;
                // Like JSON, the first call only reads EOF. A row snapshot is also taken for reads
                // after EOF.
                if (_recordIndex == 0)
                {
                    eof = xd.EOF;
                }
                else
                {
                    xd.MoveNext();
                    eof = xd.EOF;
                }
                if (!eof && _dataReader != null)
                {
                    object[] temp = new object[_dataReader.FieldCount];
                    _dataReader.GetValues(temp);
                    _lastRow = new List<object>(temp);
                }

                _recordIndex++;

                if (_recordIndex == 1)
                    NoRecordsAvail = eof;
                if (!eof)
                {
                    m_fields.ResetCachedValues();
                }

                if (_report != null)
                    _report.RaiseFetchData(ref eof);

                _isEOF = eof;
                return !eof;
            }

            else
            {
                // With no source at all, exactly one row is produced: the first call returns true
                // and every later call returns false.
                bool eof;
                if (_recordIndex == 0)
                    eof = false;
                else
                    eof = true;

                _recordIndex++;
                if (_recordIndex == 1)
                    NoRecordsAvail = eof;
                if (!eof)
                {
                    m_fields.ResetCachedValues();
                }

                if (_report != null)
                    _report.RaiseFetchData(ref eof);

                _isEOF = eof;
                return !eof;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public FieldCollection Fields => GetFields();

        [EditorBrowsable(EditorBrowsableState.Never)]
        public FieldCollection GetFields(string userid = null, string password = null)
        {
            // When the layer is already open, the field list is returned without taking the lock.
            if (m_fields != null && _isOpen)
                return m_fields;
            lock (_lockObj)
            {
                // When closed, the layer is opened and closed again under the lock just to learn
                // the columns. m_fields survives Close, but a CSV or JSON source is disposed by
                // that Close.
                if (!_isOpen)
                    try
                    {
                        Open(userid, password);
                    }
                    finally
                    {
                        Close();
                    }
            }

            return m_fields;
        }

        internal bool IsListDataSourceNull => _listDataSource == null;

        /// <summary>
        /// Created on the first Open, kept across Close and cleared by Dispose or ClearFields.
        /// </summary>
        private FieldCollection m_fields;
        /// <summary>
        /// The connection Open created for a DbDataSource. It is closed together with the reader
        /// that runs on it.
        /// </summary>
        private IDbConnection _connToClose;
    }
}
