/*
 * Wraps one report data source behind a single record cursor and field map. The DataSource setter
 * keeps exactly one backing kind, which may be a reader, an IList, a DataSet, view, table, row
 * array, or an XML, CSV, OLE DB, ODBC or SQL source object. Open picks a mode flag from whichever
 * is set and, for the database sources, opens a connection and runs the parameter-expanded query
 * itself. It then maps each column name to a field whose cookie is the column ordinal.
 * GetNextRecord advances the cursor and raises the report's FetchData event, and the GetFieldValue
 * overloads read the current row by cookie or by name. Close and Dispose release only readers and
 * connections this class created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Data.CSV;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Data
{
	internal sealed class DataLayer : IDisposable
	{
		/// <summary>
		/// Guards the lazy Open done by GetFields when fields are first requested without an open
		/// layer.
		/// </summary>
		private readonly object _lockObj = new object();
		private readonly SectionReport _report;
		private bool _disposed;
		/// <summary>
		/// Adapter created by the setter for an IList source; it is also stored as _dataReader so
		/// the reader path serves lists.
		/// </summary>
		private ListDataSource _listDataSource;
		private IDataReader _dataReader;
		private bool _isDataSet;
		/// <summary>
		/// Counts GetNextRecord calls since Open, so the current row is at _recordIndex - 1, and
		/// the value 0 means no fetch yet.
		/// </summary>
		private int _recordIndex;
		private DataSet _dataSet;
		private bool _isDataReader;
		/// <summary>
		/// True only when Open built the reader itself, which is what lets Close and Dispose close
		/// it and its connection; readers supplied by the caller are left open.
		/// </summary>
		private bool _disposeReader;
		private DataView _dataView;
		private DataTable _dataTable;
		private DataRow[] _dataRows;
		private object _dataSource;
		private bool _isDataView;
		private bool _isDataTable;
		private bool _isDataRows;
		/// <summary>
		/// Name of the table read from a DataSet source; Open throws when the DataSet has no table
		/// by that name.
		/// </summary>
		public string DataMember;
		private bool _isOpen;
		/// <summary>
		/// Last query or XML recordset pattern produced by ParamQuery.Build during Open.
		/// </summary>
		internal string _paramQuery;
		/// <summary>
		/// Set to true by each Open call and replaced on the first fetch by whether that fetch hit
		/// the end, so it stays true for an empty source.
		/// </summary>
		internal bool NoRecordsAvail;
		private bool _isEOF;
		/// <summary>
		/// One slot per provider (OLE DB here, then ODBC and SQL) for the connection Open created,
		/// closed together with the reader.
		/// </summary>
		private DbConnection _connToClose;
		private DbConnection _connToCloseOdbc;
		private DbConnection _connToCloseSql;
		/// <summary>
		/// Column names seen more than once in a reader's schema; Open fills it and ClearFields
		/// empties it.
		/// </summary>
		private readonly HashSet<string> _duplicatedFieldNames = new HashSet<string>();

		internal DataLayer(SectionReport report)
		{
			_report = report;
		}

		public void Dispose()
		{
			Dispose(true /* bdisposing */);
			GC.SuppressFinalize(this);
		}

		///<summary>
		/// A set of duplicate field names that are used in the dataset
		///</summary>
		public HashSet<string> DuplicateFieldNames { get { return _duplicatedFieldNames; } }

		/// <summary>
		/// Runs its body only once, guarded by _disposed. The reader and its connections are closed
		/// only on the managed path and only when this class owns them; the list adapter and
		/// DataSet are disposed either way.
		/// </summary>
		private void Dispose(bool bdisposing)
		{
			if (!_disposed)
			{
				//
				// Perform cleanup of managed objects if bdisposing is true
				//
				if (bdisposing)
				{
					// close old connection
					if (_disposeReader && _dataReader != null)
					{
						// Closing the reader before its connection matches the order Close uses.
						_dataReader.Close();
						_dataReader.Dispose();
						if (_connToClose != null)
						{
							_connToClose.Close();
							_connToClose.Dispose();
						}
						if (_connToCloseOdbc != null)
						{
							_connToCloseOdbc.Close();
							_connToCloseOdbc.Dispose();
						}
						if (_connToCloseSql != null)
						{
							_connToCloseSql.Close();
							_connToCloseSql.Dispose();
						}
					}
				}

				if (_listDataSource != null)
				{
					_listDataSource.Dispose();
					_listDataSource = null;
				}

				// The DataSet is disposed, while the view, table and rows are only dereferenced.
				if (_dataSet != null)
				{
					_dataSet.Dispose();
				}
				if (_dataView != null) { _dataView = null; }
				if (_dataTable != null) { _dataTable = null; }
				if (_dataRows != null) { _dataRows = null; }
				m_fields = null;
			}
			_disposed = true;
		}

		// The set/get methods. The data set can only be set when the datalayer
		// is not initialized yet. After the datalayer is opened, the data set
		// has been fixed and cannot be changed during the paging time.
		internal object DataSource
		{
			// Returns what the caller assigned rather than an internal reader. When Open produced
			// the reader from an OLE DB, ODBC, SQL or CSV source object, that source object is
			// returned; for a list, the original IList is returned.
			get
			{
				//Parameter query issue: only return user-set dataReader/dataSource
				//The dataReader created within DataLayer will have null _dataSource
				if (_dataReader != null)
				{
					if (_listDataSource != null)//Keep the special case
					{
						return _listDataSource.List;
					}
					else if (_dataReader is System.Data.OleDb.OleDbDataReader && _dataSource is OleDBDataSource)
					{
						return _dataSource;
					}
					else if (_dataReader is System.Data.Odbc.OdbcDataReader && _dataSource is OdbcDataSource)
					{
						return _dataSource;
					}
					else if (_dataReader is System.Data.SqlClient.SqlDataReader && _dataSource is SqlDBDataSource)
					{
						return _dataSource;
					}
					else if (_dataReader is CsvDataReaderAdapter && _dataSource is CsvDataSource)
					{
						return _dataSource;
					}
					else
					{
						return _dataReader;
					}
				}
				else if (_dataSet != null)
				{
					return _dataSet;
				}
				else if (_dataSource != null)
				{
					return _dataSource;
				}
				return null;
			}
			// Assigning closes an open layer and clears every backing field. Only the first
			// matching type below is kept, with IDataReader tested before IList, so a value that
			// is both goes down the reader path. A value matching no case leaves the layer with no
			// source.
			set
			{
				if (_isOpen)
					Close();

				_dataSet = null;
				_dataSource = null;
				_dataTable = null;
				_dataView = null;
				_dataReader = null;
				_dataRows = null;

				if (value is IDataReader)
				{
					_dataReader = (IDataReader)value;
					return;
				}
				else if (value is DataSet)
				{
					_dataSet = (DataSet)value;
					return;
				}
				else if (value is XMLDataSource)
				{
					_dataSource = value;
					return;
				}
				else if (value is CsvDataSource)
				{
					_dataSource = value;
					return;
				}
				else if (value is OleDBDataSource)
				{
					_dataSource = value;
					return;
				}
				else if (value is OdbcDataSource)
				{
					_dataSource = value;
					return;
				}
				else if (value is SqlDBDataSource)
				{
					_dataSource = value;
					return;
				}
				else if (value is DataView)
				{
					_dataView = value as DataView;
					_dataSource = value;
					return;
				}
				else if (value is DataTable)
				{
					_dataTable = value as DataTable;
					_dataSource = value;
					return;
				}
				else if (value is DataRowCollection)
				{
					// Copies the rows into a fixed array, so rows added to the collection later
					// are not seen.
					DataRowCollection rows = value as DataRowCollection;
					DataRow[] drrows = new DataRow[rows.Count];
					rows.CopyTo(drrows, 0);
					_dataRows = drrows;
					_dataSource = value;
					return;
				}
				else if (value is DataRow[])
				{
					_dataRows = value as DataRow[];
					_dataSource = value;
					return;
				}
				else if (value is IList)
				{
					// The adapter serves as the reader, while _dataSource keeps the list so the
					// getter can hand back the original object.
					_listDataSource = new ListDataSource((IList)value);
					_dataReader = _listDataSource;
					_dataSource = value;
					return;
				}
				else if (value == null)
				{
					_dataSource = null;
					_dataSet = null;
					_dataReader = null;
					_listDataSource = null;
					return;
				}
			}
		}

		internal bool EOF
		{ get { return _isEOF; } }

		/// <summary>
		/// Calling it again while open only resets NoRecordsAvail and the EOF flag. Otherwise it
		/// chooses the mode from the first non-null backing field, in the order reader, DataSet,
		/// view, table, rows, then source object. It fills m_fields, reusing fields that already
		/// exist with the same name.
		/// </summary>
		public void Open(string userid = null, string password = null)
		{
			NoRecordsAvail = true;
			_isEOF = false;
			if (_isOpen) return;
			_isDataReader = false;
			_isDataView = false;
			_isDataTable = false;
			_isDataRows = false;
			_disposeReader = false;

			_recordIndex = 0;

			// Fields added before Open are kept and matched by name below.
			if (m_fields == null)
				m_fields = new FieldCollection(this);

			// An already-present reader, including the list adapter, takes priority over any other
			// backing field.
			if (_dataReader != null)
			{
				_isDataReader = true;
			}
			else if (_dataSet != null)
				_isDataSet = true;
			else if (_dataView != null)
				_isDataView = true;
			else if (_dataTable != null)
				_isDataTable = true;
			else if (_dataRows != null)
				_isDataRows = true;
			else if (_dataSource != null)
			{
				// Reached only for source objects such as the database, XML and CSV sources, which
				// Open turns into a reader or cursor here.
				_report.Parameters.SetParameterQueryAsCustom();
				if (_dataSource is OleDBDataSource)
				{
					_isDataReader = true;
					OleDBDataSource dsDS = (OleDBDataSource)_dataSource;
					// When both the connection string and the SQL are empty, no connection is made
					// and _dataReader stays null, so the layer opens with no fields.
					if (dsDS.ConnectionString.Length > 0 || dsDS.SQL.Length > 0)
					{
						//Create a new connection, command and datareader
						var conn = new System.Data.OleDb.OleDbConnection(dsDS.ConnectionString);
						if (!string.IsNullOrEmpty(userid) && !string.IsNullOrEmpty(password))
						{
							//Add credentials to connection string.
							var connStrBuilder = new System.Data.OleDb.OleDbConnectionStringBuilder(dsDS.ConnectionString);
							// Stored credentials replace any User Id and Password in the string.
							// PersistSecurityInfo keeps the password in the connection's
							// ConnectionString after it opens.
							connStrBuilder.PersistSecurityInfo = true;
							connStrBuilder.Remove("User Id");
							connStrBuilder.Remove("Password");
							connStrBuilder.Add("User Id", userid);
							connStrBuilder.Add("Password", password);
							conn.ConnectionString = connStrBuilder.ConnectionString;
						}

						conn.Open();
						// Both branches below expand report parameters in the SQL through
						// ParamQuery.Build; without created parameter queries, the user's SQL runs
						// unchanged.
						if (_report.Parameters.AtLeastOneQueryCreated())
						{
							string query = string.Empty;
							if (_report.Parameters.AtLeastOneNeedsPrompt())
							{
								//Build Query that needs prompting for data
								query = ParamQuery.Build(_report, dsDS.SQL, false);
							}
							else
							{
								//Build Query that doesn't need prompting for data
								query = ParamQuery.Build(_report, dsDS.SQL, false);
							}
							_paramQuery = query;
								
							// A failed command disposes the connection just opened before
							// rethrowing, so no connection is left behind.
							try
							{
								var cmd = new System.Data.OleDb.OleDbCommand(query, conn);
								cmd.CommandTimeout = dsDS.CommandTimeout;
								_dataReader = cmd.ExecuteReader();
								// Recording the connection and setting _disposeReader hands both
								// to Close and Dispose.
								_connToClose = conn;
								_disposeReader = true;
							}
							catch (Exception e)
							{
								conn.Dispose();
								throw e;
							}
						}
						else
						{
							//Use Default query as specified by user
							_report.Parameters.ClearQueryCreated();
							// Runs the stored SQL without parameter expansion.
							var cmd = new System.Data.OleDb.OleDbCommand(dsDS.SQL, conn);
							cmd.CommandTimeout = dsDS.CommandTimeout;
							try
							{
								_dataReader = cmd.ExecuteReader();
							}
							catch
							{
								conn.Dispose();
								throw;
							}
							_connToClose = conn;
							_disposeReader = true;
						}
					}
				}
				else if (_dataSource is OdbcDataSource)
				{
					_isDataReader = true;
					OdbcDataSource dsDS = (OdbcDataSource)_dataSource;
					if (dsDS.ConnectionString.Length > 0 || dsDS.SQL.Length > 0)
					{
						//Create a new connection, command and datareader
						var conn = new System.Data.Odbc.OdbcConnection();
						// No credentials are applied on this provider; the connection string is
						// used as stored.
						conn.ConnectionString = dsDS.ConnectionString;
						conn.Open();

						if (_report.Parameters.AtLeastOneQueryCreated())
						{
							string query = string.Empty;
							if (_report.Parameters.AtLeastOneNeedsPrompt())
							{
								//Build Query that needs prompting for data
								query = ParamQuery.Build(_report, dsDS.SQL, false);
							}
							else
							{
								//Build Query that doesn't need prompting for data
								query = ParamQuery.Build(_report, dsDS.SQL, false);
							}
							_paramQuery = query;								
							try
							{
								var cmd = new System.Data.Odbc.OdbcCommand(query, conn);
								cmd.CommandTimeout = dsDS.CommandTimeout;
								_dataReader = cmd.ExecuteReader();
								_connToCloseOdbc = conn;
								_disposeReader = true;
							}
							catch (Exception e)
							{
								conn.Dispose();
								throw e;
							}
						}
						else
						{
							//Use Default query as specified by user				
							_report.Parameters.ClearQueryCreated();
							var cmd = new System.Data.Odbc.OdbcCommand(dsDS.SQL, conn);
							cmd.CommandTimeout = dsDS.CommandTimeout;
							try
							{
								_dataReader = cmd.ExecuteReader();
							}
							catch
							{
								conn.Dispose();
								throw;
							}
							_connToCloseOdbc = conn;
							_disposeReader = true;
						}
					}
				}
				else if (_dataSource is SqlDBDataSource)
				{
					_isDataReader = true;
					SqlDBDataSource dsDS = (SqlDBDataSource)_dataSource;
					// The SQL path always runs the SQL through ParamQuery.Build, with no branch
					// for the unexpanded query.
					if (dsDS.ConnectionString.Length > 0 || dsDS.SQL.Length > 0)
					{
						// create a new connection, command and datareader
						var conn = new System.Data.SqlClient.SqlConnection(dsDS.ConnectionString);
						if (!string.IsNullOrEmpty(userid) && !string.IsNullOrEmpty(password))
						{
							//Add creadentials to connection string.
							var connStrBuilder = new System.Data.SqlClient.SqlConnectionStringBuilder(dsDS.ConnectionString);
							// The user and password are stripped from the string and passed as a
							// SqlCredential instead.
							connStrBuilder.Remove("User Id");
							connStrBuilder.Remove("Password");
							conn.ConnectionString = connStrBuilder.ConnectionString;
							// SqlCredential requires a read-only SecureString, which is why
							// MakeReadOnly is called before it is built.
							var securePwd = new System.Net.NetworkCredential(userid, password).SecurePassword;
							securePwd.MakeReadOnly();
							conn.Credential = new System.Data.SqlClient.SqlCredential(userid, securePwd);
						}
						conn.Open();
						string query = string.Empty;
						query = ParamQuery.Build(_report, dsDS.SQL, false);						
						_paramQuery = query;
						try
						{
							var cmd = new System.Data.SqlClient.SqlCommand(query, conn);
							cmd.CommandTimeout = dsDS.CommandTimeout;
							_dataReader = cmd.ExecuteReader();
							_connToCloseSql = conn;
							_disposeReader = true;
						}
						catch (Exception e)
						{
							conn.Dispose();
                            throw e;
						}
					}
				}
				else if (_dataSource is XMLDataSource)
				{
					//Just make sure the first one is the selected one
					XMLDataSource dsDS = (XMLDataSource)_dataSource;
					XMLDataSource temp = (XMLDataSource)_dataSource;
					// The XML source reads its records with the parameter-expanded pattern, while
					// RecordsetPattern stays as written.
					temp.ProcessedRecordsetPattern = ParamQuery.Build(_report, temp.RecordsetPattern, false);
					_paramQuery = temp.ProcessedRecordsetPattern;

					// Rewinds a source left mid-way by an earlier run, so the first fetch starts
					// at record 0.
					if (dsDS.CurrentPosition != 0)
					{
						dsDS.MoveFirst();
					}
				}
				else if (_dataSource is CsvDataSource)
				{
					CsvDataSource csvDS = (CsvDataSource)_dataSource;
					try
					{
						// MoveFirst positions on the first row, which GetNextRecord reads on its
						// first call without moving.
						csvDS.MoveFirst(_report.ResourceLocator);

						foreach (string col in csvDS.GetColumns())
						{
							m_fields.Add(col, true);
						}

						// Cookies are set to positions in m_fields, not to CSV column ordinals, so
						// they line up only when no fields existed before Open.
						for (int i = 0; i < m_fields.Count; i++)
						{
							m_fields[i].cookie = i;
						}

						// The CSV reader is kept only so that GetNextRecord can copy rows into
						// _lastRow.
						_dataReader = csvDS.Reader;
					}
					catch
					{
						csvDS.Dispose();
						throw;
					}

					// Returns early to skip the schema mapping below, which the CSV columns
					// already handled.
					_isOpen = true;
					return;
				}
			}
			// Maps reader columns to fields by ordinal; the cookie stored on each field is the
			// index passed to GetValue.
			if (_dataReader != null)
			{
				int count = _dataReader.FieldCount;
				int i;

				DataTable schema = _dataReader.GetSchemaTable();
				int colIndex = -1;
				// Schema names are used only when the schema has at least FieldCount rows and a
				// ColumnName column; otherwise columns become Field0, Field1 and so on.
				if (schema != null && schema.Rows.Count >= count)
					colIndex = schema.Columns.IndexOf("ColumnName");

				for (i = 0; i < count; i++)
				{
					if (schema != null && colIndex != -1)
					{
						// With schema columns Id, Name, Id, the second Id finds the field created
						// at ordinal 0, records Id as a duplicate and overwrites that field's
						// cookie to 2. The field then reads the later column.
						string schemaFieldName = schema.Rows[i][colIndex].ToString();
						int fieldIndex = m_fields.IndexOf(schemaFieldName);
						if (fieldIndex == -1)
						{
							fieldIndex = m_fields.Add(schemaFieldName, true);
						}
						else
						{
							_duplicatedFieldNames.Add(schemaFieldName);
						}
						m_fields[fieldIndex].cookie = i;
					}
					else
					{
						// With no usable schema, a reader of 3 columns yields Field0, Field1 and
						// Field2, with cookies 0, 1 and 2.
						string fieldName = "Field" + i.ToString();
						int fieldIndex = m_fields.IndexOf(fieldName);
						if (fieldIndex == -1)
						{
							fieldIndex = m_fields.Add(fieldName, true);
						}
						m_fields[fieldIndex].cookie = i;
					}
				}
			}
			else if (_dataView != null)
			{
				// Column names come from the view's underlying table, so all of its columns are
				// mapped in table order.
				DataColumnCollection columns = _dataView.Table.Columns;
				int count = columns.Count;
				for (int i = 0; i < count; i++)
				{
					string columnName = columns[i].ColumnName;
					int index = m_fields.IndexOf(columnName);
					if (index == -1)
						index = m_fields.Add(columnName, true);
					m_fields[index].cookie = i;
				}
			}
			else if (_dataTable != null)
			{
				DataColumnCollection columns = _dataTable.Columns;
				int count = columns.Count;
				for (int i = 0; i < count; i++)
				{
					string columnName = columns[i].ColumnName;
					int index = m_fields.IndexOf(columnName);
					if (index == -1)
						index = m_fields.Add(columnName, true);
					m_fields[index].cookie = i;
				}
			}
			else if (_dataRows != null)
			{
				// An empty row array gives no fields, because the columns are taken from the first
				// row's table.
				if (_dataRows.Length > 0)
				{
					DataColumnCollection columns = _dataRows[0].Table.Columns;
					int count = columns.Count;
					for (int i = 0; i < count; i++)
					{
						string columnName = columns[i].ColumnName;
						int index = m_fields.IndexOf(columnName);
						if (index == -1)
							index = m_fields.Add(columnName, true);
						m_fields[index].cookie = i;
					}
				}
			}
			else if (_dataSet != null)
			{
				// Fails early with the report's name and type when DataMember names no table in
				// the DataSet.
				if (_dataSet.Tables[DataMember] == null)
				{
					throw new ReportDataException(String.Format(
							Resources.DataLayerException1, DataMember, _report.Name + "[" + _report.GetType().Name + "]"))
							{ErrorCode = ReportProcessingError.InvalidData};
				}
				DataColumnCollection columns = _dataSet.Tables[DataMember].Columns;
				int count = columns.Count;
				for (int i = 0; i < count; i++)
				{
					string columnName = columns[i].ColumnName;
					int index = m_fields.IndexOf(columnName);
					if (index == -1)
						index = m_fields.Add(columnName, true);
					m_fields[index].cookie = i;
				}
			}

			// Every path except CSV reaches here, including a database source that made no reader.
			_isOpen = true;
		}

		/// <summary>
		/// Fields survive Close and are reused by name on the next Open, so this is how names left
		/// over from a previous source are dropped.
		/// </summary>
		internal void ClearFields()
		{
			if (m_fields != null && m_fields.Count > 0)
				m_fields.Clear();
			_duplicatedFieldNames.Clear();
		}

		/// <summary>
		/// Does nothing beyond clearing the open flag when not open. Errors while closing are
		/// swallowed, and the references are nulled in finally, so a second Close is harmless.
		/// </summary>
		public void Close()
		{
			if (_isOpen)
			{
				// Only resources Open created are released; a caller's reader stays open.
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
					if (_connToCloseOdbc != null)
					{
						try
						{
							_connToCloseOdbc.Close();
							if (_connToCloseOdbc != null)
								_connToCloseOdbc.Dispose();
						}
						catch (Exception)
						{
						}
						finally
						{
							_connToCloseOdbc = null;
						}
					}
					if (_connToCloseSql != null)
					{
						try
						{
							_connToCloseSql.Close();
							if (_connToCloseSql != null)
								_connToCloseSql.Dispose();
						}
						catch (Exception)
						{
                        }
						finally
						{
							_connToCloseSql = null;
						}
					}
				}

				// An XML source is reset for the next run, while a CSV source is disposed, and
				// Open must reload it.
				if (_dataSource is XMLDataSource)
				{
					((XMLDataSource)_dataSource).Reset();
				}
				else if (_dataSource is CsvDataSource)
				{
					((CsvDataSource)_dataSource).Dispose();
					_dataReader = null;
				}
			}

			// Reached on every call, so the next GetNextRecord or GetFields reopens.
			_isOpen = false;
		}

		/// <summary>
		/// Reads through the list adapter by name and cookie. When the cast or the lookup throws,
		/// the result is null rather than an exception.
		/// </summary>
		internal object GetFieldValue(string fieldName, int cookie)
		{
			if (NoRecordsAvail) return null;

			object retValue;
			if (_dataReader != null)
			{
				try
				{
					// Any exception from the cast or the lookup is turned into null below.
					retValue = ((ListDataSource)_dataReader).GetValue(fieldName, cookie);
				}
				catch (Exception)
				{
					retValue = null;
				}
			}
			else
			{
				return null;
			}
			return retValue;
		}

		/// <summary>
		/// Row count for the in-memory sources, or -1 for readers and source objects.
		/// </summary>
		private int RecordsCount
		{
			get
			{
				int retValue = -1;
				if (_dataSet != null)
				{
					retValue = _dataSet.Tables[DataMember].Rows.Count;
				}
				else if (_dataView != null)
				{
					retValue = _dataView.Count;
				}
				else if (_dataTable != null)
				{
					retValue = _dataTable.Rows.Count;
				}
				else if (_dataRows != null)
				{
					retValue = _dataRows.Length;
				}
				return retValue;
			}
		}
		/// <summary>
		/// Reads the current row by column ordinal. At the end of a reader it returns the copy kept
		/// in _lastRow, and for in-memory sources it clamps to the last row.
		/// </summary>
		internal object GetFieldValue(int cookie)
		{
			if (NoRecordsAvail) return null;
			// GetNextRecord increments _recordIndex after moving, so the current row is one behind
			// it.
			int index = _recordIndex - 1;
			// With 3 rows, the fourth fetch leaves _recordIndex at 4; index 3 is clamped to 2, so
			// the last row stays readable after the end. For readers, RecordsCount is -1 and the
			// index is clamped to 0, which the reader path ignores.
			if (index >= RecordsCount)
				index = Math.Max(RecordsCount - 1, 0);

			if (_dataReader != null)
				if (!_isEOF)
					return _dataReader.GetValue(cookie);
				else
					return _lastRow[cookie];

			if (_dataSet != null)
				return _dataSet.Tables[DataMember].Rows[index][cookie];

			if (_dataView != null)
				return _dataView[index].Row[cookie];

			if (_dataTable != null)
				return _dataTable.Rows[index][cookie];

			if (_dataRows != null)
				return _dataRows[index][cookie];

			return null;
		}
		/// <summary>
		/// Same lookup as the overload below, with isOutputformatNull set to true.
		/// </summary>
		internal object GetFieldValue1(string fieldName)
		{
			return GetFieldValue(fieldName, true);
		}

		/// <summary>
		/// Looks a value up by name. XML and CSV sources answer directly, while a reader is
		/// searched by schema column name. Any other case returns null.
		/// </summary>
		internal object GetFieldValue(string fieldName, bool isOutputformatNull)
		{
			// Goes through the DataSource getter, so a CSV source is still found while its reader
			// is active.
			XMLDataSource xDataSource = DataSource as XMLDataSource;
			if (null != xDataSource)
				return xDataSource.Field(fieldName, false, isOutputformatNull);

			CsvDataSource csvDataSource = DataSource as CsvDataSource;
			if (null != csvDataSource)
				return csvDataSource.Field(fieldName);

			if (_isDataReader && _dataReader != null)
			{
				DataTable schema = _dataReader.GetSchemaTable();
				int colIndex = schema.Columns.IndexOf("ColumnName");
				// Matching is case-insensitive under the invariant culture, and the first column
				// with that name wins.
				if (colIndex != -1)
					for (int i = 0; i < schema.Rows.Count; i++)
						if (string.Equals((string)schema.Rows[i][colIndex], fieldName, StringComparison.InvariantCultureIgnoreCase))
							return _dataReader.GetValue(i);
			}
			return null;
		}
		/// <summary>
		/// True only for an XML source.
		/// </summary>
		internal bool IsFreeForm
		{
			get
			{
				return (DataSource is XMLDataSource);
			}
		}
		/// <summary>
		/// Advances one record and returns whether one is available, opening first if needed. Every
		/// branch increments _recordIndex and sets NoRecordsAvail on the first call. It clears
		/// cached field values when a row is present and lets the FetchData handler override eof
		/// before storing and returning it.
		/// </summary>
		internal bool GetNextRecord()
		{
			if (!_isOpen) Open();

			if (_isDataReader && _dataReader != null)
			{
				bool eof;
				// Once the end is reached, Read is not called again, so repeated calls keep
				// reporting the end.
				if (_isEOF)
					eof = true;
				else
				{
					eof = !_dataReader.Read();
					_recordIndex++;
					if (!eof)
					{
						// Copies the row so GetFieldValue(int) can still answer after Read has
						// moved past the end.
						var row = new object[_dataReader.FieldCount];
						_dataReader.GetValues(row);
						_lastRow = new List<object>(row);
					}
				}
				if (!eof)
					m_fields.ResetCachedValues();

				// The first fetch also clears cached values when the source is empty, and it
				// records whether any record exists.
				if (_recordIndex == 1)
				{
					m_fields.ResetCachedValues();
					NoRecordsAvail = eof;
				}

				// A handler can change eof; the value it leaves is the one stored and returned.
				if (_report != null)
					_report.RaiseFetchData(ref eof);
				_isEOF = eof;
				return !eof;
			}
			else if (_isDataSet && _dataSet != null)
			{
				bool EOF;
				// With 2 rows, calls 1 and 2 see _recordIndex 0 and 1 and return true, and call 3
				// sees 2 and returns false.
				if (_recordIndex >= _dataSet.Tables[DataMember].Rows.Count)
					EOF = true;
				else
					EOF = false;
				_recordIndex++;
				if (_recordIndex == 1) NoRecordsAvail = EOF;
				if (!EOF)
					m_fields.ResetCachedValues();
				if (_report != null)
					_report.RaiseFetchData(ref EOF);
				_isEOF = EOF;
				return !EOF;
			}
			else if (_isDataView && _dataView != null)
			{
				bool EOF;
				if (_recordIndex >= _dataView.Count)
					EOF = true;
				else
					EOF = false;
				_recordIndex++;
				if (_recordIndex == 1) NoRecordsAvail = EOF;
				if (!EOF)
					m_fields.ResetCachedValues();
				if (_report != null)
					_report.RaiseFetchData(ref EOF);
				_isEOF = EOF;
				return !EOF;
			}
			else if (_isDataTable && _dataTable != null)
			{
				bool EOF;
				if (_recordIndex >= _dataTable.Rows.Count)
					EOF = true;
				else
					EOF = false;
				_recordIndex++;
				if (_recordIndex == 1) NoRecordsAvail = EOF;
				if (!EOF)
					m_fields.ResetCachedValues();
				if (_report != null)
					_report.RaiseFetchData(ref EOF);
				_isEOF = EOF;
				return !EOF;
			}
			else if (_isDataRows && _dataRows != null)
			{
				bool EOF;
				if (_recordIndex >= _dataRows.Length)
					EOF = true;
				else
					EOF = false;
				_recordIndex++;
				if (_recordIndex == 1) NoRecordsAvail = EOF;
				if (!EOF)
					m_fields.ResetCachedValues();
				if (_report != null)
					_report.RaiseFetchData(ref EOF);
				_isEOF = EOF;
				return !EOF;
			}
			else if (_dataSource is XMLDataSource)
			{
				// The first call rewinds with MoveFirst and later calls use MoveNext, and then the
				// source's own EOF is read.
				bool eof;
				var xmlDS = _dataSource as XMLDataSource;
				if (_recordIndex == 0)
				{
					xmlDS.MoveFirst();
				}
				else
					xmlDS.MoveNext();
				eof = xmlDS.EOF;
				_recordIndex++;
				if (_recordIndex == 1) NoRecordsAvail = eof;

				if (!eof)
					m_fields.ResetCachedValues();
				if (_report != null)
					_report.RaiseFetchData(ref eof);
				_isEOF = eof;
				return !eof;
			}
			else if (_dataSource is CsvDataSource)
			{
				bool eof;
				var csvDS = _dataSource as CsvDataSource;
				// The first call keeps the row that Open's MoveFirst positioned on, and later
				// calls advance.
				if (_recordIndex == 0)
				{
					eof = csvDS.EOF;
				}
				else
				{
					csvDS.MoveNext();
					eof = csvDS.EOF;
				}
				// Keeps a copy of the row for ordinal reads.
				if (!eof && _dataReader != null)
				{
					var row = new object[_dataReader.FieldCount];
					_dataReader.GetValues(row);
					_lastRow = new List<object>(row);
				}
				_recordIndex++;
				if (_recordIndex == 1) NoRecordsAvail = eof;

				if (!eof)
					m_fields.ResetCachedValues();
				if (_report != null)
					_report.RaiseFetchData(ref eof);
				_isEOF = eof;
				return !eof;
			}
			else
			{
				// With no data source, the first call yields one record and later calls report the
				// end. A FetchData handler that clears eof keeps producing records.
				bool eof;
				if (_recordIndex == 0)
					eof = false;
				else
					eof = true;
				_recordIndex++;
				if (_recordIndex == 1) NoRecordsAvail = eof;

				if (!eof)
					m_fields.ResetCachedValues();

				if (_report != null)
					_report.RaiseFetchData(ref eof);
				_isEOF = eof;
				return !eof;
			}
		}

		#region DataLayerHelper
		/// <summary>
		/// Reading this property opens the layer if needed, using no credentials.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public FieldCollection Fields { get { return GetFields(); } }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public FieldCollection GetFields(string userid = null, string password = null)
		{
			// The fast path skips the lock once open. Otherwise the open check is repeated inside
			// the lock, so concurrent first callers open only once.
			if (m_fields != null && _isOpen)
			{
				return m_fields;
			}
			// The credentials take effect only when this call performs the Open.
			lock (_lockObj)
			{
				if (!_isOpen)
				{
					Open(userid, password);
				}
			}
			return m_fields;
		}

		/// <summary>
		/// Fields mapped by Open; null until the first Open and again after Dispose.
		/// </summary>
		private FieldCollection m_fields;
		/// <summary>
		/// Copy of the last row a reader produced, served by GetFieldValue(int) after the end.
		/// </summary>
		private List<object> _lastRow = new List<object>();
		#endregion

		/// <summary>
		/// True when the source is not an IList wrapped by the setter.
		/// </summary>
		internal bool IsListDataSourceNull
		{
			get { return (_listDataSource == null); }
		}
	}
}
