/*
 * Maps rows of the [Suburb] table to change-tracked objects and back, with sync and async versions
 * of each operation. Records come from a SqlDataReader, either by fixed column position or through
 * name-based Ordinals, and are saved one at a time by INSERT or UPDATE. Lists are saved in bulk by
 * copying them into a session temp table [#Source] and running one MERGE or DELETE join against
 * it. The two flags m_blnIsNew and m_blnIsDirty decide what each save does, and every bulk path
 * creates [#Source], fills it, runs the statement and drops it on the same connection and
 * transaction.
 */
#pragma warning disable 1591

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	using Microsoft.VisualBasic.CompilerServices;
	using System;
	using System.Collections;
	using System.Data;
	using System.Data.SqlClient;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
    using System.Linq;
	using System.Runtime.CompilerServices;
	using System.Threading;
    using System.Threading.Tasks;

    public class DbSmsSuburb : INotifyPropertyChanged
    {
		/// <summary>
		/// Assigned to SqlCommand.CommandTimeout, which counts seconds, so commands may run for up
		/// to 30000 seconds.
		/// </summary>
		public const int SQLTIMEOUT = 30000;
		/// <summary>
		/// Column name used in three places that must agree: the DataTable from
		/// CreateBulkMergeTable, the CREATE TABLE text for [#Source], and the WHEN MATCHED test in
		/// CreateBulkMerge.
		/// </summary>
		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

		/// <summary>
		/// Bracketed column names in the same order as the reader constructor's positions 0 to 4;
		/// FieldLengths and FieldPrecisions are parallel to this array by index.
		/// </summary>
		public static readonly string[] EscapedSelectFields = new string[] { "[SuburbID]", "[SuburbName]", "[SuburbPostcode]", "[SuburbState]", "[SuburbSync]" };

		/// <summary>
		/// Maximum string lengths by column index, null where no length applies; entries 1 to 3
		/// equal the FieldLength_ constants below.
		/// </summary>
		public static readonly int?[] FieldLengths = new int?[] { null, 50, 10, 50, null };

		public static readonly int?[] FieldPrecisions = new int?[] { null, null, null, null, null };

		public static readonly int FieldLength_SuburbName = 50;

		public static readonly int FieldLength_SuburbPostcode = 10;

		public static readonly int FieldLength_SuburbState = 50;

		private int m_intSuburbID;

		private string m_strSuburbName;

		private string m_strSuburbPostcode;

		private string m_strSuburbState;

		private bool? m_blnSuburbSync;

		/// <summary>
		/// Set only by the public parameterless constructor; reader-built records start as not new.
		/// While true, Save inserts and Delete does nothing.
		/// </summary>
		private bool m_blnIsNew;

		/// <summary>
		/// Set by every property setter except SuburbID's when the value changes. It chooses UPDATE
		/// in Save and fills the __MODIFIED__ column in bulk merges.
		/// </summary>
		private bool m_blnIsDirty;

		/// <summary>
		/// Column positions looked up by name, letting the reader constructor load results whose
		/// columns come in any order or are missing.
		/// </summary>
		public sealed class Ordinals
		{
			public int FieldSuburbID;

			public int FieldSuburbName;

			public int FieldSuburbPostcode;

			public int FieldSuburbState;

			public int FieldSuburbSync;

			/// <summary>
			/// Field names are lowercased but the prefix is appended as given, so the prefix must
			/// already be lowercase: prefix "s_" finds column "S_SuburbID" at its index, while "S_"
			/// finds nothing and leaves -1.
			/// </summary>
			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
                var acsFieldNames = new List<string>();
                for (int intField = 0, loopTo = drReader.FieldCount - 1; intField <= loopTo; intField++)
                    acsFieldNames.Add(drReader.GetName(intField).ToLower());
                FieldSuburbID = acsFieldNames.IndexOf((strFieldPrefix ?? "") + "suburbid");
                FieldSuburbName = acsFieldNames.IndexOf((strFieldPrefix ?? "") + "suburbname");
                FieldSuburbPostcode = acsFieldNames.IndexOf((strFieldPrefix ?? "") + "suburbpostcode");
                FieldSuburbState = acsFieldNames.IndexOf((strFieldPrefix ?? "") + "suburbstate");
                FieldSuburbSync = acsFieldNames.IndexOf((strFieldPrefix ?? "") + "suburbsync");
            }
		}

		/// <summary>
		/// Row counts from a bulk merge, read from the $action values the MERGE outputs.
		/// </summary>
		public struct Changes
		{
			public int Total;

			public int Inserted;

			public int Updated;

			public int Deleted;

			public Changes(int intInserted, int intUpdated, int intDeleted)
			{
                // Total is the sum of the three counts, so 2 inserted, 1 updated and 0 deleted
                // gives a Total of 3.
                Total = intInserted + intUpdated + intDeleted;
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
		}

		public int SuburbID
		{
			get
			{
				return m_intSuburbID;
			}

			set
			{
				// Changing the key raises PropertyChanged but leaves the dirty flag alone, so a
				// save never treats a new ID alone as an edit.
				if (!object.Equals(m_intSuburbID, value))
				{
					m_intSuburbID = value;
					RaisePropertyChanged("SuburbID");
				}
			}
		}

		public string SuburbName
		{
			get
			{
				return m_strSuburbName;
			}

			set
			{
				// object.Equals treats two nulls as equal, so assigning the current value neither
				// marks the record dirty nor raises the event.
				if (!object.Equals(m_strSuburbName, value))
				{
					m_strSuburbName = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("SuburbName");
				}
			}
		}

		public string SuburbPostcode
		{
			get
			{
				return m_strSuburbPostcode;
			}

			set
			{
				if (!object.Equals(m_strSuburbPostcode, value))
				{
					m_strSuburbPostcode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("SuburbPostcode");
				}
			}
		}

		public string SuburbState
		{
			get
			{
				return m_strSuburbState;
			}

			set
			{
				if (!object.Equals(m_strSuburbState, value))
				{
					m_strSuburbState = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("SuburbState");
				}
			}
		}

		public bool? SuburbSync
		{
			get
			{
				return m_blnSuburbSync;
			}

			set
			{
				if (!object.Equals(m_blnSuburbSync, value))
				{
					m_blnSuburbSync = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("SuburbSync");
				}
			}
		}

		private PropertyChangedEventHandler PropertyChangedEvent;


		/// <summary>
		/// Both accessors swap in a combined delegate with Interlocked.CompareExchange and retry
		/// whenever another thread changed the field in between, so concurrent subscribers are not
		/// lost.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
        {
			
			add
			{
				PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChangedEvent;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, value2, propertyChangedEventHandler2);
				}
				while ((object)propertyChangedEventHandler != (object)propertyChangedEventHandler2);
			}
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChangedEvent;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;

					PropertyChangedEventHandler

					value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);

					propertyChangedEventHandler =

					Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, value2, propertyChangedEventHandler2);

				} while ((object)propertyChangedEventHandler != (object)propertyChangedEventHandler2);
			}
		}
		

		/// <summary>
		/// Only this constructor marks a record as new, so its first Save inserts a row.
		/// </summary>
		public DbSmsSuburb() : base()
		{
			m_blnIsNew = true;
        }
		/// <summary>
		/// Reads columns by position, so it depends on the column order written by CreateSelect:
		/// ID, name, postcode, state, sync. Only state and sync are checked for DBNull.
		/// </summary>
		protected DbSmsSuburb(SqlDataReader drReader)
		{
			m_intSuburbID = Conversions.ToInteger(drReader[0]);
			m_strSuburbName = Conversions.ToString(drReader[1]);
			m_strSuburbPostcode = Conversions.ToString(drReader[2]);
			m_strSuburbState = Conversions.ToString((drReader.IsDBNull(3) ? null : drReader[3]));
            m_blnSuburbSync = (drReader.IsDBNull(4) ? (bool?)null : Conversions.ToBoolean(drReader[4]));
        }
		/// <summary>
		/// A column whose ordinal is -1 is skipped, leaving that field at its default. This
		/// constructor does not set the new flag either.
		/// </summary>
		public DbSmsSuburb(SqlDataReader drReader, Ordinals oOrdinals)
		{
			if (oOrdinals.FieldSuburbID > -1)
			{
				m_intSuburbID = Conversions.ToInteger(drReader[oOrdinals.FieldSuburbID]);
            }
			if (oOrdinals.FieldSuburbName > -1)
			{
				m_strSuburbName = Conversions.ToString(drReader[oOrdinals.FieldSuburbName]);
            }
			if (oOrdinals.FieldSuburbPostcode > -1)
			{
				m_strSuburbPostcode = Conversions.ToString(drReader[oOrdinals.FieldSuburbPostcode]);
            }
			if (oOrdinals.FieldSuburbState > -1)
			{
				m_strSuburbState = Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldSuburbState) ? null : drReader[oOrdinals.FieldSuburbState]));
            }
			if (oOrdinals.FieldSuburbSync > -1)
			{
				m_blnSuburbSync = (drReader.IsDBNull(oOrdinals.FieldSuburbSync) ? (bool?)null : Conversions.ToBoolean(drReader[oOrdinals.FieldSuburbSync]));
            }
        }
		
		/// <summary>
		/// The handler field is read twice without a local copy, so a handler removed on another
		/// thread between the check and the call can still cause trouble.
		/// </summary>
		protected void RaisePropertyChanged(string strPropertyName)
		{
			if (PropertyChangedEvent != null)
            {
				PropertyChangedEvent(this, new PropertyChangedEventArgs(strPropertyName));
            }
		}
		/// <summary>
		/// Parameters are set by index, so this order must match the Parameters list in
		/// CreateInsert. A null state or sync is sent as DBNull.
		/// </summary>
		protected void SetParamsInsert(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_strSuburbName;
			scCommand.Parameters[1].Value = m_strSuburbPostcode;
			scCommand.Parameters[2].Value = RuntimeHelpers.GetObjectValue((object)m_strSuburbState ?? DBNull.Value);
            scCommand.Parameters[3].Value = RuntimeHelpers.GetObjectValue((object)m_blnSuburbSync ?? DBNull.Value);
        }
		protected void SetParamsUpdate(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intSuburbID;
			scCommand.Parameters[1].Value = m_strSuburbName;
			scCommand.Parameters[2].Value = m_strSuburbPostcode;
			scCommand.Parameters[3].Value = RuntimeHelpers.GetObjectValue((object)m_strSuburbState ?? DBNull.Value);
			scCommand.Parameters[4].Value = RuntimeHelpers.GetObjectValue((object)m_blnSuburbSync ?? DBNull.Value);
        }
		protected void SetParamsDelete(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intSuburbID;
		}
		/// <summary>
		/// Fills the six columns of CreateBulkMergeTable in order. Column 5 carries the dirty flag
		/// that gates the MERGE's WHEN MATCHED update.
		/// </summary>
		protected void SetRowMerge(DataRow drRow)
		{
			drRow[0] = m_intSuburbID;
			drRow[1] = m_strSuburbName;
			drRow[2] = m_strSuburbPostcode;
			drRow[3] = RuntimeHelpers.GetObjectValue((object)m_strSuburbState ?? DBNull.Value);
			drRow[4] = RuntimeHelpers.GetObjectValue((object)m_blnSuburbSync ?? DBNull.Value);
			drRow[5] = m_blnIsDirty;
        }
		protected void SetRowDelete(DataRow drRow)
		{
			drRow[0] = m_intSuburbID;
		}
		/// <summary>
		/// Runs SELECT COUNT(*) with no WHERE clause, so the result counts every row of [Suburb].
		/// </summary>
		public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(LoadFromScalar(scCommand));
            }
        }
		[DebuggerStepThrough()]
		public async static Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
				return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
            }
        }
		public static List<DbSmsSuburb> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
				return LoadFromCommandList(scCommand);
            }
        }
		[DebuggerStepThrough()]
		public async static Task<List<DbSmsSuburb>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
				return await LoadFromCommandListAsync(scCommand);
            }
        }
		/// <summary>
		/// Returns null when no row has that ID, because LoadFromCommand builds a record only if
		/// Read succeeds.
		/// </summary>
		public static DbSmsSuburb LoadByID(int intSuburbID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect([ "[SuburbID] = @SuburbID" ], [ CreateParam("@SuburbID", SqlDbType.Int, intSuburbID) ], null, scConnection, stTransaction))
            {
				return LoadFromCommand(scCommand);
            }
        }
		[DebuggerStepThrough()]
		public async static Task<DbSmsSuburb> LoadByIDAsync(int intSuburbID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect([ "[SuburbID] = @SuburbID" ], [ CreateParam("@SuburbID", SqlDbType.Int, intSuburbID) ], null, scConnection, stTransaction))
            {
				return await LoadFromCommandAsync(scCommand);
            }
        }
		/// <summary>
		/// Inserts when new, updates when dirty, and does nothing when neither flag is set. The
		/// flags are cleared only after the command finishes, so an exception leaves them set and a
		/// later Save tries again.
		/// </summary>
		public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(scCommand);
                    using (SqlDataReader drReader = scCommand.ExecuteReader())
					{
						try
						{
							if (drReader.Read())
                            {
                                // Assigning through the property raises PropertyChanged for the
                                // new identity value returned by the OUTPUT clause.
                                SuburbID = Conversions.ToInteger(drReader[0]);
                            }
						}
						finally
						{
							drReader.Close();
						}
					}
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
			else if (m_blnIsDirty)
			{
				using (SqlCommand scCommand = CreateUpdate(scConnection, stTransaction))
				{
					SetParamsUpdate(scCommand);
                    scCommand.ExecuteNonQuery();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
        }
		/// <summary>
		/// Same flow as Save, awaiting the reader, the read and the update command.
		/// </summary>
		[DebuggerStepThrough()]
		public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
            
			if (m_blnIsNew)
			{
				using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(scCommand);
                    using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
					{
						try
						{
							if (await drReader.ReadAsync())
                            {
                                SuburbID = Conversions.ToInteger(drReader[0]);
                            }
						}
						finally
						{
							drReader.Close();
						}
					}
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
			else if (m_blnIsDirty)
			{
				using (SqlCommand scCommand = CreateUpdate(scConnection, stTransaction))
				{
					SetParamsUpdate(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
        }
		/// <summary>
		/// A record that was never inserted sends no command. The flags are not changed after a
		/// delete.
		/// </summary>
		public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
            if (!m_blnIsNew)
			{
				using (SqlCommand scCommand = CreateDelete(scConnection, stTransaction))
				{
					SetParamsDelete(scCommand);
                    scCommand.ExecuteNonQuery();
				}
			}
        }
		[DebuggerStepThrough()]
		public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
            
			if (!m_blnIsNew)
			{
				using (SqlCommand scCommand = CreateDelete(scConnection, stTransaction))
				{
					SetParamsDelete(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
				}
			}
        }
		/// <summary>
		/// Only new or dirty records are sent, and merge deletes are off, so rows missing from the
		/// list stay. If nothing qualifies, the merge sees an empty [#Source] and all counts are 0.
		/// </summary>
		public static Changes Save(List<DbSmsSuburb> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
            var oRecordsToSave = new LinkedList<DbSmsSuburb>();
			foreach (DbSmsSuburb oRecord in lstRecords)
            {
				if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
                {
                    oRecordsToSave.AddLast(oRecord);
                }
            }

			return BulkMerge([ .. oRecordsToSave ], true, true, false, scConnection, stTransaction);
		}
		[DebuggerStepThrough()]
		public async static Task<Changes> SaveAsync(List<DbSmsSuburb> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
            var oRecordsToSave = new LinkedList<DbSmsSuburb>();
			foreach (DbSmsSuburb oRecord in lstRecords)
            {
				if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
                {
                    oRecordsToSave.AddLast(oRecord);
                }
            }
            
			return await BulkMergeAsync([ .. oRecordsToSave ], true, true, false, scConnection, stTransaction);
		}
		/// <summary>
		/// Sends every record with deletes on, so each [Suburb] row whose ID is not in the list is
		/// deleted. An empty list deletes every row.
		/// </summary>
		public static Changes Sync(List<DbSmsSuburb> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkMerge([ .. lstRecords ], true, true, true, scConnection, stTransaction);
		}
		[DebuggerStepThrough()]
		public async static Task<Changes> SyncAsync(List<DbSmsSuburb> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await BulkMergeAsync([ .. lstRecords ], true, true, true, scConnection, stTransaction);
		}
		/// <summary>
		/// Returns the row count reported by the DELETE join, which can differ from the list length
		/// when IDs are missing from the table or repeated in the list.
		/// </summary>
		public static int Delete(List<DbSmsSuburb> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkDelete([ .. lstRecords ], scConnection, stTransaction);
		}
		[DebuggerStepThrough()]
		public async static Task<int> DeleteAsync(List<DbSmsSuburb> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await BulkDeleteAsync([ .. lstRecords ], scConnection, stTransaction);
		}
		/// <summary>
		/// Steps must run in this order on one connection: create [#Source], upload rows, run the
		/// MERGE, drop the table. The error is caught so the drop can run first and is then thrown
		/// again.
		/// </summary>
		protected static Changes BulkMerge(DbSmsSuburb[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
            Changes oChanges = default;
            Exception oError = null;

			CreateMergeSourceTempTable(scConnection, stTransaction);
			try
			{
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    oChanges = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
                }
            }
			catch (Exception exc)
			{
                ProjectData.SetProjectError(exc);
                Exception oException = exc;
                oError = oException;
                ProjectData.ClearProjectError();
            }
			finally
			{
				// The table is dropped after success, or after a failure when no transaction was
				// passed. After a failure inside a caller's transaction the drop is skipped.
				if (oError is null || stTransaction is null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
			}

			if (oError is not null)
            {
                throw oError;
            }

			// Flags are cleared for every record passed in, not just those the MERGE touched, and
			// only when no error occurred.
			foreach (DbSmsSuburb oRecord in atRecords)
			{
				oRecord.m_blnIsNew = false;
				oRecord.m_blnIsDirty = false;
            }

            return oChanges;
        }
		/// <summary>
		/// Same sequence as BulkMerge with awaited creation, upload and merge, while the final drop
		/// runs synchronously.
		/// </summary>
		[DebuggerStepThrough()]
		protected async static Task<Changes> BulkMergeAsync(DbSmsSuburb[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			Exception oError = null;
			Changes oChanges = default;

			await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
			try
			{
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    oChanges = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
                }
            }
			catch (Exception ex)
			{
                ProjectData.SetProjectError(ex);
                Exception oException = ex;
                oError = oException;
                ProjectData.ClearProjectError();
            }
			finally
			{
				if (oError is null || stTransaction is null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
			}

			if (oError is not null)
            {
                throw oError;
            }

			foreach (DbSmsSuburb oRecord in atRecords)
			{
				oRecord.m_blnIsNew = false;
				oRecord.m_blnIsDirty = false;
            }

            return oChanges;
        }
		/// <summary>
		/// Uploads only the IDs to a one-column [#Source], then deletes the matching [Suburb] rows
		/// with a join. Temp table cleanup and error rethrow follow the same rules as BulkMerge.
		/// </summary>
		protected static int BulkDelete(DbSmsSuburb[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
            int intProcessed = 0;
            IEnumerator oEnumerator = default;
            DataRow drRow;
            Exception oError = null;

			CreateDeleteSourceTempTable(scConnection, stTransaction);
			try
			{
                DataTable dtRows = CreateBulkDeleteTable();
				try
				{
					foreach (DbSmsSuburb oRecord in atRecords)
					{
						drRow = dtRows.NewRow();
						oRecord.SetRowDelete(drRow);
						dtRows.Rows.Add(drRow);
					}
					using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						scBulkCopy.DestinationTableName = "#Source";
						try
						{
							// Columns are mapped by name, so each DataTable column name must match
							// a [#Source] column.
							oEnumerator = dtRows.Columns.GetEnumerator();
							while (oEnumerator.MoveNext())
							{
								DataColumn dcColumn = (DataColumn)oEnumerator.Current;
								scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
							}
						}
						finally
						{
							if (oEnumerator is IDisposable)
							{
								(oEnumerator as IDisposable).Dispose();
							}
						}
                        scBulkCopy.WriteToServer(dtRows);
                    }
				}
				finally
                {
                    if (dtRows is not null)
                    {
                        dtRows.Dispose();
                    }
                }
                using (SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction))
                {
                    intProcessed = scDelete.ExecuteNonQuery();
                }
            }
			catch (Exception exc)
			{
                ProjectData.SetProjectError(exc);
                Exception oException = exc;
                oError = oException;
                ProjectData.ClearProjectError();
            }
			finally
			{
				if (oError is null || stTransaction is null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
			}

			if (oError is not null)
            {
                throw oError;
            }

            return intProcessed;
        }
		/// <summary>
		/// Async form of BulkDelete using WriteToServerAsync and ExecuteNonQueryAsync; the drop in
		/// finally is synchronous.
		/// </summary>
		[DebuggerStepThrough()]
		protected async static Task<int> BulkDeleteAsync(DbSmsSuburb[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
            IEnumerator oEnumerator = default;
            DataRow drRow;
            Exception oError = null;

            int intProcessed = 0;

			await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
			try
			{
                DataTable dtRows = CreateBulkDeleteTable();
				try
				{
					foreach (DbSmsSuburb oRecord in atRecords)
					{
						drRow = dtRows.NewRow();
                        oRecord.SetRowDelete(drRow);
                        dtRows.Rows.Add(drRow);
					}
					using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						scBulkCopy.DestinationTableName = "#Source";
						try
						{
							oEnumerator = dtRows.Columns.GetEnumerator();
							while (oEnumerator.MoveNext())
							{
								DataColumn dcColumn = (DataColumn)oEnumerator.Current;
								scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
							}
						}
						finally
						{
							if (oEnumerator is IDisposable)
							{
								(oEnumerator as IDisposable).Dispose();
							}
						}
                        await scBulkCopy.WriteToServerAsync(dtRows);
                    }
				}
				finally
                {
                    if (dtRows is not null)
                    {
                        dtRows.Dispose();
                    }
                }
                using (SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction))
                {
                    intProcessed = await scDelete.ExecuteNonQueryAsync();
                }
            }
			catch (Exception ex)
			{
                ProjectData.SetProjectError(ex);
                Exception oException = ex;
                oError = oException;
                ProjectData.ClearProjectError();
            }
			finally
			{
				if (oError is null || stTransaction is null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
			}

			if (oError is not null)
            {
                throw oError;
            }

            return intProcessed;
        }
		/// <summary>
		/// Each output row holds the inserted ID, the $action text and the source row's
		/// __RecordIndex__. That index is the record's position in atRecords because identity
		/// numbering starts at 0 in upload order, so the third record gets index 2.
		/// </summary>
		protected static Changes ProcessMerge(DbSmsSuburb[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInserted = 0;
            int intUpdated = 0;
            int intDeleted = 0;

			using (var drResult = scMerge.ExecuteReader())
            {
				try
				{
					while (drResult.Read())
					{
						// Deleted target rows have no source row, so their index is NULL and no
						// record is touched. Updates write back the same ID, which the setter
						// ignores.
						if (!drResult.IsDBNull(2))
                        {
                            atRecords[Conversions.ToInteger(drResult[2])].SuburbID = Conversions.ToInteger(drResult[0]);
                        }
						// MERGE reports $action as INSERT, UPDATE or DELETE, lowercased here
						// before matching; any other text is counted nowhere.
						switch (Conversions.ToString(drResult[1]).ToLower()) 
                        {
                            case "insert":
                               intInserted++;
                               break;
                            case "update":
                               intUpdated++;
                               break;
                            case "delete":
                               intDeleted++;
                                break;
                        }
                    }
				}
				finally
				{
					drResult.Close();
				}
			}
		
			return new Changes(intInserted, intUpdated, intDeleted);
        }
		/// <summary>
		/// Same reading as ProcessMerge with awaited execution and reads.
		/// </summary>
		[DebuggerStepThrough()]
		protected async static Task<Changes> ProcessMergeAsync(DbSmsSuburb[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInserted = 0;
            int intUpdated = 0;
			int intDeleted = 0;

			using (var drResult = await scMerge.ExecuteReaderAsync())
			{
				try
				{
					while (await drResult.ReadAsync())
					{
						if (!drResult.IsDBNull(2))
							atRecords[Conversions.ToInteger(drResult[2])].SuburbID = Conversions.ToInteger(drResult[0]);
						switch (Conversions.ToString(drResult[1]).ToLower()) 
						{
							case "insert":
								intInserted++;
								break;
							case "update":
								intUpdated++;
								break;
							case "delete":
								intDeleted++;
								break;
						}
					}
				}
				finally
				{
					drResult.Close();
				}
			}

			return new Changes(intInserted, intUpdated, intDeleted);
		}
		/// <summary>
		/// Rows are added in array order, and the code relies on this order for the identity
		/// numbering that ProcessMerge uses to map output back to records.
		/// </summary>
		protected static void UploadMergeRecordsToTemp(DbSmsSuburb[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			DataRow drRow;

			using (DataTable dtRows = CreateBulkMergeTable())
			{
				foreach (DbSmsSuburb oRecord in atRecords)
				{
					drRow = dtRows.NewRow();
					oRecord.SetRowMerge(drRow);
					dtRows.Rows.Add(drRow);
				}
				using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					scBulkCopy.DestinationTableName = "#Source";
					// __RecordIndex__ has no DataTable column, so it gets no mapping and the
					// server fills it from its identity.
					foreach (DataColumn dcColumn in dtRows.Columns)
					{
						scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
					}
					scBulkCopy.WriteToServer(dtRows);
				}
			}
		}
		[DebuggerStepThrough()]
		protected async static Task UploadMergeRecordsToTempAsync(DbSmsSuburb[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			DataRow drRow;

			using (DataTable dtRows = CreateBulkMergeTable())
			{
				foreach (DbSmsSuburb oRecord in atRecords)
				{
					drRow = dtRows.NewRow();
					oRecord.SetRowMerge(drRow);
                    dtRows.Rows.Add(drRow);
				}
				using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					scBulkCopy.DestinationTableName = "#Source";
					foreach (DataColumn dcColumn in dtRows.Columns)
					{
						scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
				    }
					await scBulkCopy.WriteToServerAsync(dtRows);
				}
			}
        }
		/// <summary>
		/// [#Source] is a session temp table, so creation, upload, MERGE and drop must share this
		/// connection. Creating it again before a drop fails because the name is taken.
		/// </summary>
		protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// IDENTITY(0, 1) numbers uploaded rows 0, 1, 2 and so on, matching indexes into the
			// record array.
			string strQuery = "CREATE TABLE [#Source] ([SuburbID] INT, [SuburbName] VARCHAR(MAX), [SuburbPostcode] VARCHAR(MAX), [SuburbState] VARCHAR(MAX), [SuburbSync] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (SqlCommand scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				scCommand.ExecuteNonQuery();
			}
        }
		[DebuggerStepThrough()]
		protected async static Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strQuery = "CREATE TABLE [#Source] ([SuburbID] INT, [SuburbName] VARCHAR(MAX), [SuburbPostcode] VARCHAR(MAX), [SuburbState] VARCHAR(MAX), [SuburbSync] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (SqlCommand scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
			}
        }
		/// <summary>
		/// Holds only IDs, matching CreateBulkDeleteTable, and uses the same [#Source] name as the
		/// merge table.
		/// </summary>
		protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strQuery = "CREATE TABLE [#Source] ([SuburbID] INT)";
			using (SqlCommand scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				scCommand.ExecuteNonQuery();
			}
        }
		[DebuggerStepThrough()]
		protected async static Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strQuery = "CREATE TABLE [#Source] ([SuburbID] INT)";
			using (SqlCommand scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
			}
        }
		/// <summary>
		/// Called from the finally blocks of the bulk methods, passing the caller's transaction
		/// when there is one.
		/// </summary>
		protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strQuery = "DROP TABLE [#Source]";
			using (SqlCommand scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				scCommand.ExecuteNonQuery();
			}
        }
		[DebuggerStepThrough()]
		protected async static Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strQuery = "DROP TABLE [#Source]";
			using (SqlCommand scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
			}
        }
		/// <summary>
		/// Column names and order here must match both SetRowMerge's indexes and the [#Source]
		/// columns, since the bulk copy maps by name.
		/// </summary>
		protected static DataTable CreateBulkMergeTable()
		{
			return new DataTable("Suburb") {
				Columns = { { "SuburbID", typeof(int) }, { "SuburbName", typeof(string) }, { "SuburbPostcode", typeof(string) }, { "SuburbState", typeof(string) }, { "SuburbSync", typeof(bool) }, { BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) } }
			};
		}
		protected static DataTable CreateBulkDeleteTable()
		{
			return new DataTable("Suburb") {
				Columns = { { "SuburbID", typeof(int) } }
			};
		}
		protected static object LoadFromScalar(SqlCommand scCommand)
		{
			return scCommand.ExecuteScalar();
		}
		[DebuggerStepThrough()]
		protected async static Task<object> LoadFromScalarAsync(SqlCommand scCommand)
		{
			return await scCommand.ExecuteScalarAsync();
		}
		/// <summary>
		/// Reads only the first row, so a query with many matches still returns one record, and
		/// null when there are none.
		/// </summary>
		protected static DbSmsSuburb LoadFromCommand(SqlCommand scCommand)
		{
			DbSmsSuburb oRecord = null;
			using (SqlDataReader drReader = scCommand.ExecuteReader())
			{
				try
				{
					if (drReader.Read())
                    {
                        oRecord = new DbSmsSuburb(drReader);
                    }
				}
				finally
				{
					drReader.Close();
				}
			}
			return oRecord;
        }
		[DebuggerStepThrough()]
		protected async static Task<DbSmsSuburb> LoadFromCommandAsync(SqlCommand scCommand)
		{
			DbSmsSuburb oRecord = null;
			using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					if (await drReader.ReadAsync())
                    {
                        oRecord = new DbSmsSuburb(drReader);
                    }
				}
				finally
				{
					drReader.Close();
				}
			}
			return oRecord;
        }
		/// <summary>
		/// Builds one record per row with the positional constructor; an empty result gives an
		/// empty list, never null.
		/// </summary>
		protected static List<DbSmsSuburb> LoadFromCommandList(SqlCommand scCommand)
		{
			List<DbSmsSuburb> lstRecords = new List<DbSmsSuburb>();
			using (SqlDataReader drReader = scCommand.ExecuteReader())
			{
				try
				{
					while (drReader.Read())
                    {
                        lstRecords.Add(new DbSmsSuburb(drReader));
                    }
                }
				finally
				{
					drReader.Close();
				}
			}
			return lstRecords;
        }
		[DebuggerStepThrough()]
		protected async static Task<List<DbSmsSuburb>> LoadFromCommandListAsync(SqlCommand scCommand)
		{
			List<DbSmsSuburb> lstRecords = new List<DbSmsSuburb>();
			using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					while (await drReader.ReadAsync())
                    {
                        lstRecords.Add(new DbSmsSuburb(drReader));
                    }
                }
				finally
				{
					drReader.Close();
				}
			}
			return lstRecords;
        }
		/// <summary>
		/// RuntimeHelpers.GetObjectValue boxes a value-type value into a new object before it is
		/// stored in the parameter.
		/// </summary>
		protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
		{
			return new SqlParameter(strName, sdtType) {
				Value = RuntimeHelpers.GetObjectValue(objValue)
			};
		}
		/// <summary>
		/// Each WHERE fragment is wrapped in parentheses and joined with AND: ["A = 1", "B = 2"]
		/// becomes "WHERE (A = 1) AND (B = 2)". Parameters referenced by the fragments must be
		/// supplied in aspParams.
		/// </summary>
		protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			var strQuery = "SELECT COUNT(*)\r\nFROM [Suburb]";
			if (astrWhere is not null && astrWhere.Length > 0)
            {
                strQuery += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
			SqlCommand scCommand = new SqlCommand(strQuery, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;
			if (aspParams is not null && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
			return scCommand;
        }
		/// <summary>
		/// Passes -1 as the limit, meaning no TOP clause.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
		{
            string strQuery;
            // Any negative limit drops TOP, while 0 gives TOP (0), which returns no rows; a limit
            // of 10 yields "SELECT TOP (10) ".
            if (intLimit < 0)
            {
                strQuery = "SELECT ";
            }
            else
            {
                strQuery = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            }
            // Column order here fixes the positions the reader constructor reads.
            strQuery += "[SuburbID], [SuburbName], [SuburbPostcode], [SuburbState], [SuburbSync]\r\nFROM [Suburb]";
            if (astrWhere is not null && astrWhere.Length > 0)
            {
                strQuery += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
			if (astrSort is not null && astrSort.Length > 0)
            {
                strQuery += "\r\nORDER BY " + string.Join(", ", astrSort);
            }
			SqlCommand scCommand = new SqlCommand(strQuery, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams is not null && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
			return scCommand;
        }
		/// <summary>
		/// OUTPUT INTO a table variable followed by SELECT returns the new identity as a one-row
		/// result, which Save reads from column 0.
		/// </summary>
		protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strQuery = "DECLARE @Output TABLE([SuburbID] INT);\r\nINSERT INTO [Suburb] ([SuburbName], [SuburbPostcode], [SuburbState], [SuburbSync])\r\nOUTPUT INSERTED.[SuburbID] INTO @Output\r\nVALUES (@SuburbName, @SuburbPostcode, @SuburbState, @SuburbSync);\r\nSELECT * FROM @Output";
            return new SqlCommand(strQuery, scConnection, stTransaction) {
                CommandTimeout = SQLTIMEOUT,
                Parameters = { { "@SuburbName", SqlDbType.NVarChar }, { "@SuburbPostcode", SqlDbType.NVarChar }, { "@SuburbState", SqlDbType.NVarChar }, { "@SuburbSync", SqlDbType.Bit } }
            };
        }
		/// <summary>
		/// Parameters are matched by name in the SQL, but SetParamsUpdate fills them by index, so
		/// this list order must stay as it is.
		/// </summary>
		protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strQuery = "UPDATE [Suburb]\r\nSET [SuburbName] = @SuburbName, [SuburbPostcode] = @SuburbPostcode, [SuburbState] = @SuburbState, [SuburbSync] = @SuburbSync\r\nWHERE ([SuburbID] = @SuburbID)";
			return new SqlCommand(strQuery, scConnection, stTransaction) {
				CommandTimeout = SQLTIMEOUT,
				Parameters = { { "@SuburbID", SqlDbType.Int }, { "@SuburbName", SqlDbType.NVarChar }, { "@SuburbPostcode", SqlDbType.NVarChar }, { "@SuburbState", SqlDbType.NVarChar }, { "@SuburbSync", SqlDbType.Bit } }
			};
        }
		protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strQuery = "DELETE FROM [Suburb]\r\nWHERE [SuburbID] = @SuburbID";
			return new SqlCommand(strQuery, scConnection, stTransaction) {
				CommandTimeout = SQLTIMEOUT,
				Parameters = { { "@SuburbID", SqlDbType.Int } }
			};
        }
		/// <summary>
		/// The ON clause matches equal IDs or two NULL IDs. New records carry SuburbID 0 unless it
		/// was set, so with no target row of that ID they fall to WHEN NOT MATCHED BY TARGET and
		/// are inserted.
		/// </summary>
		protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strQuery = "DECLARE @Output TABLE([SuburbID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [Suburb] AS d\r\nUSING [#Source] AS s\r\nON (((d.[SuburbID] IS NOT NULL AND s.[SuburbID] IS NOT NULL AND d.[SuburbID] = s.[SuburbID]) OR (d.[SuburbID] IS NULL AND s.[SuburbID] IS NULL)))\r\n";
			if (astrPartitionFields is not null && astrPartitionFields.Length > 0)
            {
                // Each partition field adds an equality join; the field name ["Region"] would add
                // "AND (d.[Region] = s.[Region])" after the ON line.
                strQuery += "AND (" + string.Join(") AND (", astrPartitionFields.Select((string strField) => {
							return "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField); }).ToArray()) + ")\r\n";
            }
            if (blnInsert)
			{
				strQuery = strQuery + "WHEN NOT MATCHED BY TARGET\r\n";
                strQuery = strQuery + "    THEN INSERT ([SuburbName], [SuburbPostcode], [SuburbState], [SuburbSync])\r\n";
				strQuery = strQuery + "    VALUES (s.[SuburbName], s.[SuburbPostcode], s.[SuburbState], s.[SuburbSync])\r\n";
			}
			if (blnDelete)
			{
				// With partition fields, deletes are limited to target rows whose fields equal an
				// @field parameter of the same name, which the command must be given.
				if (astrPartitionFields is not null && astrPartitionFields.Length > 0)
                {
                    strQuery += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select((string strField) => {
                        return "d." + EscapeSqlName(strField) + " = @" + strField; }).ToArray()) + ")\r\n";
                }
                else
				{
					strQuery += "WHEN NOT MATCHED BY SOURCE\r\n";
				}
				strQuery = strQuery + "    THEN DELETE\r\n";
			}
			if (blnUpdate)
			{
                // Only source rows flagged as modified update their match, so clean records sent
                // by Sync leave their target rows unchanged.
                strQuery += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
                strQuery += "    THEN UPDATE SET d.[SuburbName] = s.[SuburbName], d.[SuburbPostcode] = s.[SuburbPostcode], d.[SuburbState] = s.[SuburbState], d.[SuburbSync] = s.[SuburbSync]\r\n";
            }
            // INSERTED.[SuburbID] is NULL for deleted rows, and s.[__RecordIndex__] is NULL when
            // there is no source row; ProcessMerge relies on the latter.
            strQuery += "OUTPUT INSERTED.[SuburbID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
            strQuery += "SELECT * FROM @Output";
			return new SqlCommand(strQuery, scConnection, stTransaction) {
				CommandTimeout = SQLTIMEOUT
			};
        }
		protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Uses the same ID-or-both-NULL match as the MERGE and returns the number of target
			// rows removed.
			string strQuery = "DELETE d\r\nFROM [Suburb] d\r\nINNER JOIN [#Source] s ON (((d.[SuburbID] IS NOT NULL AND s.[SuburbID] IS NOT NULL AND d.[SuburbID] = s.[SuburbID]) OR (d.[SuburbID] IS NULL AND s.[SuburbID] IS NULL)))";
			return new SqlCommand(strQuery, scConnection, stTransaction) {
				CommandTimeout = SQLTIMEOUT
			};
        }
		protected static string EscapeSqlName(string strName)
		{
			// Doubles any closing bracket before wrapping, so "a]b" becomes "[a]]b]".
			return "[" + strName.Replace("]", "]]") + "]";
        }


        /// <summary>
        /// Loads every row, then keys each by name and postcode. A key that is already present is
        /// skipped, so the first loaded record for a pair is kept.
        /// </summary>
        [DebuggerStepThrough()]
        public async static Task<SuburbDictionary<DbSmsSuburb>> LoadSuburbByPostcodeAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)

        {
            SuburbDictionary<DbSmsSuburb> suburbs = new();

            foreach (DbSmsSuburb records in await LoadAllAsync(scConnection, stTransaction))
            {
                var key = new SuburbKey(records.SuburbName, records.SuburbPostcode);
                if (!suburbs.ContainsKey(key))
                {
                    suburbs.Add(key, records);
                }
            }

            return suburbs;

        }

        [DebuggerStepThrough()]
        public async static Task<DbSmsSuburb> LoadSuburbByNameAsync(string strName, SqlConnection scConnection, SqlTransaction stTransaction = null)

        {
            // The query has no ORDER BY and LoadFromCommandAsync keeps only the first row, so when
            // several suburbs share a name, which one is returned is not fixed. Null is returned
            // when none match.
            using (SqlCommand scCommand = CreateSelect(new string[] { "SuburbName = @Name" }, null, null, scConnection, stTransaction))
            {
                scCommand.Parameters.Add("@Name", SqlDbType.NVarChar).Value = strName;
                return await LoadFromCommandAsync(scCommand);
            }
        }
    }
}

#pragma warning restore 1591
