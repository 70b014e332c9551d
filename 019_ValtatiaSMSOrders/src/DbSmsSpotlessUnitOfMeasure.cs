/*
 * Maps one SQL Server table of unit-of-measure pairs to objects, and loads, counts, saves, deletes
 * and bulk-merges its rows over a caller-supplied connection and optional transaction. Single
 * records track whether they are new or dirty, so that Save picks INSERT or UPDATE and skips clean
 * rows. Bulk operations follow a fixed order: create the session temp table #Source, bulk-copy the
 * records into it, run one MERGE or DELETE join against it, then drop it. Merge results come back
 * as rows tagged with each record's upload index, which is used to write generated IDs back into
 * the caller's array and to count the changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
	/// <summary>
	/// Represents the [SpotlessUnitOfMeasure] database table.
	/// </summary>
	internal class DbSmsSpotlessUnitOfMeasure : INotifyPropertyChanged
	{
		/// <summary>
		/// Backing delegate for PropertyChanged; the add and remove accessors combine handlers into
		/// it, and RaisePropertyChanged reads it.
		/// </summary>
		private PropertyChangedEventHandler PropertyChangedEvent;
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEvent = (PropertyChangedEventHandler)Delegate.Combine(PropertyChangedEvent, value);
			}
			remove
			{
				PropertyChangedEvent = (PropertyChangedEventHandler)Delegate.Remove(PropertyChangedEvent, value);
			}
		}

		#region " Constants "
		/// <summary>
		/// Default command timeout (in seconds).
		/// </summary>
		public const int SQLTIMEOUT = 30000;

		/// <summary>
		/// Name of the flag column used to mark modified records in bulk merges.
		/// </summary>
		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
		#endregion

		#region " Escaped field names "
		/// <summary>
		/// List of escaped fields, used in SELECT queries.
		/// </summary>
		public readonly static string[] EscapedSelectFields = new string[]
			{
				"[SpotlessUnitOfMeasureID]",
				"[SmsUom]",
				"[SpotlessUom]"
			};
		#endregion

		#region " Field metadata "
		/// <summary>
		/// List of field maximum lengths.
		/// </summary>
		public readonly static int?[] FieldLengths = new int?[3]
			{
				null,
				20,
				10
			};

		/// <summary>
		/// List of field maximum precisions.
		/// </summary>
		public readonly static int?[] FieldPrecisions = new int?[3]
			{
				null,
				null,
				null
			};

		/// <summary>
		/// Same values as FieldLengths[1] and FieldLengths[2], kept as named fields for direct
		/// lookup.
		/// </summary>
		public readonly static int FieldLength_SmsUom = 20;
		public readonly static int FieldLength_SpotlessUom = 10;
		#endregion

		#region " Fields "
		private int m_intSpotlessUnitOfMeasureID;
		private string m_strSmsUom;
		private string m_strSpotlessUom;
		#endregion

		#region " Virtual Properties "
		/// <summary>
		/// Setting the ID raises PropertyChanged but leaves the dirty flag alone, so changing only
		/// the ID does not make Save issue an UPDATE.
		/// </summary>
		public int SpotlessUnitOfMeasureID
		{
			get
			{
				return m_intSpotlessUnitOfMeasureID;
			}
			set
			{
				// The change notification and dirty mark happen only when the value really
				// differs, so assigning the same value again has no effect.
				if (!object.Equals(m_intSpotlessUnitOfMeasureID, value))
				{
					m_intSpotlessUnitOfMeasureID = value;
					RaisePropertyChanged("SpotlessUnitOfMeasureID");
				}
			}
		}

		public string SmsUom
		{
			get
			{
				return m_strSmsUom;
			}
			set
			{
				if (!object.Equals(m_strSmsUom, value))
				{
					m_strSmsUom = value;
					// Marks the record for the UPDATE branch of Save and for the modified flag
					// sent in bulk merges.
					m_blnIsDirty = true;
					RaisePropertyChanged("SmsUom");
				}
			}
		}

		public string SpotlessUom
		{
			get
			{
				return m_strSpotlessUom;
			}
			set
			{
				if (!object.Equals(m_strSpotlessUom, value))
				{
					m_strSpotlessUom = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("SpotlessUom");
				}
			}
		}
		#endregion

		#region " Instance State "
		/// <summary>
		/// True only for instances built with the parameterless constructor, until a save succeeds;
		/// instances read from the database keep the default false.
		/// </summary>
		private bool m_blnIsNew;
		private bool m_blnIsDirty;
		#endregion

		#region " Constructor "
		/// <summary>
		/// A new record starts with ID 0 and no dirty mark; Save inserts it anyway because the new
		/// flag takes priority.
		/// </summary>
		public DbSmsSpotlessUnitOfMeasure() : base()
		{
			m_blnIsNew = true;
		}

		/// <summary>
		/// Initializes the instance with data read from a database query result.
		/// </summary>
		/// <param name="drReader">A valid SqlDataReader that must be positioned at a valid record.</param>
		protected DbSmsSpotlessUnitOfMeasure(SqlDataReader drReader) : base()
		{
			m_intSpotlessUnitOfMeasureID = Conversions.ToInteger(drReader[0]);
			m_strSmsUom = Conversions.ToString(drReader[1]);
			m_strSpotlessUom = Conversions.ToString(drReader[2]);
		}

		/// <summary>
		/// Initializes the instance with data read from a database query result.
		/// </summary>
		/// <param name="drReader">A valid SqlDataReader that must be positioned at a valid record.</param>
		public DbSmsSpotlessUnitOfMeasure(SqlDataReader drReader, Ordinals oOrdinals) : base()
		{
			// A -1 ordinal means the column was absent from the result, so that field keeps its
			// default value instead of throwing.
			if (oOrdinals.FieldSpotlessUnitOfMeasureID > -1)
			{
				this.m_intSpotlessUnitOfMeasureID = Conversions.ToInteger(drReader[oOrdinals.FieldSpotlessUnitOfMeasureID]);
			}

			if (oOrdinals.FieldSmsUom > -1)
			{
				this.m_strSmsUom = Conversions.ToString(drReader[oOrdinals.FieldSmsUom]);
			}

			if (oOrdinals.FieldSpotlessUom > -1)
			{
				this.m_strSpotlessUom = Conversions.ToString(drReader[oOrdinals.FieldSpotlessUom]);
			}
		}
		#endregion

		#region " Methods "
		protected void RaisePropertyChanged(string strPropertyName)
		{
			// Copying the delegate to a local first means a handler removed on another thread
			// between the null check and the call cannot leave a null to invoke.
			PropertyChangedEventHandler eventHandler = PropertyChangedEvent;
			if (eventHandler != null)
			{
				eventHandler(this, new PropertyChangedEventArgs(strPropertyName));
			}
		}

		protected void SetParamsInsert(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_strSmsUom;
			scCommand.Parameters[1].Value = m_strSpotlessUom;
		}

		protected void SetParamsUpdate(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intSpotlessUnitOfMeasureID;
			scCommand.Parameters[1].Value = m_strSmsUom;
			scCommand.Parameters[2].Value = m_strSpotlessUom;
		}

		protected void SetParamsDelete(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intSpotlessUnitOfMeasureID;
		}

		/// <summary>
		/// Column positions match CreateBulkMergeTable; index 3 carries the dirty flag, which the
		/// MERGE reads to decide whether a matched row is updated.
		/// </summary>
		protected void SetRowMerge(DataRow drRow)
		{
			drRow[0] = m_intSpotlessUnitOfMeasureID;
			drRow[1] = m_strSmsUom;
			drRow[2] = m_strSpotlessUom;
			drRow[3] = m_blnIsDirty;
		}

		protected void SetRowDelete(DataRow drRow)
		{
			drRow[0] = m_intSpotlessUnitOfMeasureID;
		}
		#endregion

		#region " Static Methods - Items "
		/// <summary>
		/// Passing no filter counts every row of the table.
		/// </summary>
		public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
				return Conversions.ToInteger(LoadFromScalar(scCommand));
		}

		public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
				return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
		}

		public static List<DbSmsSpotlessUnitOfMeasure> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
				return LoadFromCommandList(scCommand);
		}

		public static async Task<List<DbSmsSpotlessUnitOfMeasure>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
				return await LoadFromCommandListAsync(scCommand);
		}

		/// <summary>
		/// Returns null when no row has the given ID, because LoadFromCommand only builds a record
		/// after a successful Read.
		/// </summary>
		public static DbSmsSpotlessUnitOfMeasure LoadByID(int intSpotlessUnitOfMeasureID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(new[] { "[SpotlessUnitOfMeasureID] = @SpotlessUnitOfMeasureID" }, new[]{
				CreateParam("@SpotlessUnitOfMeasureID", SqlDbType.Int, intSpotlessUnitOfMeasureID)
			}, null, scConnection, stTransaction))
				return LoadFromCommand(scCommand);
		}

		public static async Task<DbSmsSpotlessUnitOfMeasure> LoadByIDAsync(int intSpotlessUnitOfMeasureID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(new[] { "[SpotlessUnitOfMeasureID] = @SpotlessUnitOfMeasureID" }, new[]{
				CreateParam("@SpotlessUnitOfMeasureID", SqlDbType.Int, intSpotlessUnitOfMeasureID)
			}, null, scConnection, stTransaction))
				return await LoadFromCommandAsync(scCommand);
		}
		#endregion

		#region " Items "
		/// <summary>
		/// New records are inserted and take the generated ID from the single-row result; existing
		/// records are updated only when dirty, and clean existing records cause no database call.
		/// </summary>
		public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(scCommand);
					using (var drReader = scCommand.ExecuteReader())
					{
						try
						{
							// When the insert yields no row, the ID stays at its old value but the
							// record is still marked saved.
							if (drReader.Read())
								SpotlessUnitOfMeasureID = Conversions.ToInteger(drReader[0]);
						}
						finally
						{
							drReader.Close();
						}
					}
					// Both flags are cleared only after the command ran without throwing, so a
					// failed insert leaves the record new for a retry.
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
			else
			{
				if (m_blnIsDirty)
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
		}

		public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(scCommand);
					using (var drReader = await scCommand.ExecuteReaderAsync())
					{
						try
						{
							if (await drReader.ReadAsync())
								SpotlessUnitOfMeasureID = Conversions.ToInteger(drReader[0]);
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
			else
			{
				if (m_blnIsDirty)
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
		}

		public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// A record never saved has no row to remove, so Delete does nothing for it and also
			// leaves its flags unchanged.
			if (!m_blnIsNew)
			{
				using (SqlCommand scCommand = CreateDelete(scConnection, stTransaction))
				{
					SetParamsDelete(scCommand);
					scCommand.ExecuteNonQuery();
				}
			}
		}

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
		#endregion

		#region " Merge "
		/// <summary>
		/// Inserts or updates multiple records; each record is inserted or updated only when needed.
		/// </summary>
		public static Changes Save(List<DbSmsSpotlessUnitOfMeasure> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// Clean records are left out of the upload. For example, with three records of which
			// one is new and one dirty, only two rows reach #Source.
			var lstNewOrDirtyRecords = new LinkedList<DbSmsSpotlessUnitOfMeasure>();
			foreach (var record in lstRecords)
			{
				if (record.m_blnIsNew || record.m_blnIsDirty)
					lstNewOrDirtyRecords.AddLast(record);
			}

			// Deletion is off here, so table rows missing from the list are left alone; compare
			// Sync.
			return BulkMerge(lstNewOrDirtyRecords.ToArray(), true, true, false, scConnection, stTransaction);
		}

		/// <summary>
		/// Inserts or updates multiple records; each record is inserted or updated only when needed.
		/// </summary>
		public static Task<Changes> SaveAsync(List<DbSmsSpotlessUnitOfMeasure> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			var lstNewOrDirtyRecords = new LinkedList<DbSmsSpotlessUnitOfMeasure>();
			foreach (var record in lstRecords)
			{
				if (record.m_blnIsNew || record.m_blnIsDirty)
					lstNewOrDirtyRecords.AddLast(record);
			}

			return BulkMergeAsync(lstNewOrDirtyRecords.ToArray(), true, true, false, scConnection, stTransaction);
		}

		/// <summary>
		/// Inserts, updates or deletes matching records, as needed.
		/// </summary>
		public static Changes Sync(List<DbSmsSpotlessUnitOfMeasure> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// Sends every record and enables deletion, so any table row whose ID is not in the
			// list is removed. For example, with IDs 1, 2 and 3 in the table and records for 1 and
			// 3, row 2 is deleted.
			return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}

		/// <summary>
		/// Inserts, updates or deletes matching records, as needed.
		/// </summary>
		public static async Task<Changes> SyncAsync(List<DbSmsSpotlessUnitOfMeasure> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}
		#endregion

		#region " Delete "
		/// <summary>
		/// Deletes a list of matching records.
		/// </summary>
		public static int Delete(List<DbSmsSpotlessUnitOfMeasure> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// Returns the number of table rows actually deleted, which can be fewer than the list
			// length when some IDs no longer exist.
			return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
		}

		/// <summary>
		/// Deletes a list of matching records.
		/// </summary>
		public static async Task<int> DeleteAsync(List<DbSmsSpotlessUnitOfMeasure> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
		}
		#endregion

		#region " Merge (protected) "
		/// <summary>
		/// Call this method to insert or update the provided array of records.
		/// </summary>
		protected static Changes BulkMerge(DbSmsSpotlessUnitOfMeasure[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Exceptions are caught and held so the finally block can decide whether to drop
			// #Source before the error is rethrown.
			var oChanges = default(Changes);
			Exception oDelayedException = null;

			// Created outside the try block, so if creation itself fails there is no table to drop
			// and the error propagates directly.
			CreateMergeSourceTempTable(scConnection, stTransaction);
			try
			{
				UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

				using (SqlCommand scCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					oChanges = ProcessMerge(atRecords, scCommand, scConnection, stTransaction);
				}
			}
			catch (Exception ex)
			{
				oDelayedException = ex;
			}
			finally
			{
				// Without a transaction, or after success, the temp table is dropped; when a
				// transaction is active and something failed, the drop is skipped and the table is
				// left to the caller's rollback or connection.
				if (oDelayedException == null || stTransaction == null)
				{
					DropSourceTempTable(scConnection, stTransaction);
				}
			}

			if (oDelayedException != null)
				throw oDelayedException;

			// Flags are cleared for every record in the array only after the merge succeeded,
			// including records whose matched row was not updated.
			foreach (DbSmsSpotlessUnitOfMeasure oRecord in atRecords)
			{
				oRecord.m_blnIsNew = false;
				oRecord.m_blnIsDirty = false;
			}

			return oChanges;
		}

		/// <summary>
		/// Call this method to insert or update the provided array of records.
		/// </summary>
		protected async static Task<Changes> BulkMergeAsync(DbSmsSpotlessUnitOfMeasure[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			var oChanges = default(Changes);
			Exception oDelayedException = null;

			await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
			try
			{
				await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);

				using (SqlCommand scCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					oChanges = await ProcessMergeAsync(atRecords, scCommand, scConnection, stTransaction);
				}
			}
			catch (Exception ex)
			{
				oDelayedException = ex;
			}
			finally
			{
				if (oDelayedException == null || stTransaction == null)
				{
					DropSourceTempTable(scConnection, stTransaction);
				}
			}

			if (oDelayedException != null)
				throw oDelayedException;

			foreach (DbSmsSpotlessUnitOfMeasure oRecord in atRecords)
			{
				oRecord.m_blnIsNew = false;
				oRecord.m_blnIsDirty = false;
			}

			return oChanges;
		}
		#endregion

		#region " Delete (protected) "
		/// <summary>
		/// Call this method to delete the provided array of records.
		/// </summary>
		protected static int BulkDelete(DbSmsSpotlessUnitOfMeasure[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int nResults = default(int);
			Exception oDelayedException = null;

			// Uses the single-column #Source layout, which holds only the IDs to delete.
			CreateDeleteSourceTempTable(scConnection, stTransaction);
			try
			{
				using (var oBulkData = CreateBulkDeleteTable())
				{
					DataRow oRow;
					foreach (DbSmsSpotlessUnitOfMeasure oRecord in atRecords)
					{
						oRow = oBulkData.NewRow();
						oRecord.SetRowDelete(oRow);
						oBulkData.Rows.Add(oRow);
					}

					using (var bcBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						// Columns are mapped by name so that the temp table's column layout, not
						// the DataTable's positions, decides where each value goes.
						bcBulkCopy.DestinationTableName = "#Source";
						foreach (DataColumn oColumn in oBulkData.Columns)
							bcBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));
						bcBulkCopy.WriteToServer(oBulkData);
					}
				}
				using (SqlCommand scCommand = CreateBulkDelete(scConnection, stTransaction))
				{
					// The DELETE join removes every table row whose ID appears in #Source; the
					// affected row count becomes the result.
					nResults = scCommand.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				oDelayedException = ex;
			}
			finally
			{
				if (oDelayedException == null || stTransaction == null)
				{
					DropSourceTempTable(scConnection, stTransaction);
				}
			}

			if (oDelayedException != null)
				throw oDelayedException;

			return nResults;
		}

		/// <summary>
		/// Call this method to delete the provided array of records.
		/// </summary>
		protected static async Task<int> BulkDeleteAsync(DbSmsSpotlessUnitOfMeasure[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int nResults = default(int);
			Exception oDelayedException = null;

			await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
			try
			{
				using (var oBulkData = CreateBulkDeleteTable())
				{
					DataRow oRow;
					foreach (DbSmsSpotlessUnitOfMeasure oRecord in atRecords)
					{
						oRow = oBulkData.NewRow();
						oRecord.SetRowDelete(oRow);
						oBulkData.Rows.Add(oRow);
					}

					using (var bcBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						bcBulkCopy.DestinationTableName = "#Source";
						foreach (DataColumn oColumn in oBulkData.Columns)
							bcBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));
						await bcBulkCopy.WriteToServerAsync(oBulkData);
					}
				}
				using (SqlCommand scCommand = CreateBulkDelete(scConnection, stTransaction))
				{
					nResults = await scCommand.ExecuteNonQueryAsync();
				}
			}
			catch (Exception ex)
			{
				oDelayedException = ex;
			}
			finally
			{
				if (oDelayedException == null || stTransaction == null)
				{
					DropSourceTempTable(scConnection, stTransaction);
				}
			}

			if (oDelayedException != null)
				throw oDelayedException;

			return nResults;
		}
		#endregion

		#region " ProcessMerge (protected) "
		protected static Changes ProcessMerge(DbSmsSpotlessUnitOfMeasure[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int nInserted = default(int);
			int nUpdated = default(int);
			int nDeleted = default(int);

			using (var drReader = scMerge.ExecuteReader())
			{
				try
				{
					while (drReader.Read())
					{
						// Column 2 is the upload index, null for rows deleted by the merge because
						// they have no source row; insert and update rows map back to the record
						// at that array index, which receives the ID from column 0.
						if (!drReader.IsDBNull(2))
							atRecords[Conversions.ToInteger(drReader[2])].SpotlessUnitOfMeasureID = Conversions.ToInteger(drReader[0]);

						// Column 1 is the MERGE $action text. For example, output rows insert,
						// insert, update give Changes(2, 1, 0) with Total 3.
						switch (Conversions.ToString(drReader[1]).ToLower())
						{
							case "insert":
								nInserted += 1;
								break;

							case "update":
								nUpdated += 1;
								break;

							case "delete":
								nDeleted += 1;
								break;
						}
					}
				}
				finally
				{
					drReader.Close();
				}
			}

			return new Changes(nInserted, nUpdated, nDeleted);
		}

		protected async static Task<Changes> ProcessMergeAsync(DbSmsSpotlessUnitOfMeasure[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int nInserted = default(int);
			int nUpdated = default(int);
			int nDeleted = default(int);

			using (var drReader = await scMerge.ExecuteReaderAsync())
			{
				try
				{
					while (await drReader.ReadAsync())
					{
						if (!drReader.IsDBNull(2))
							atRecords[Conversions.ToInteger(drReader[2])].SpotlessUnitOfMeasureID = Conversions.ToInteger(drReader[0]);

						switch (Conversions.ToString(drReader[1]).ToLower())
						{
							case "insert":
								nInserted += 1;
								break;

							case "update":
								nUpdated += 1;
								break;

							case "delete":
								nDeleted += 1;
								break;
						}
					}
				}
				finally
				{
					drReader.Close();
				}
			}

			return new Changes(nInserted, nUpdated, nDeleted);
		}
		#endregion

		#region " UploadMergeRecordsToTemp (protected) "
		/// <summary>
		/// Each record becomes one DataTable row through SetRowMerge, and the whole table is
		/// bulk-copied into #Source in array order.
		/// </summary>
		protected static void UploadMergeRecordsToTemp(DbSmsSpotlessUnitOfMeasure[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			DataRow oRow;
			using (var oBulkData = CreateBulkMergeTable())
			{
				foreach (DbSmsSpotlessUnitOfMeasure oRecord in atRecords)
				{
					oRow = oBulkData.NewRow();
					oRecord.SetRowMerge(oRow);
					oBulkData.Rows.Add(oRow);
				}

				using (var bcBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					bcBulkCopy.DestinationTableName = "#Source";
					// The __RecordIndex__ identity column is not mapped, so the server numbers
					// rows from 0 in upload order, matching each record's array index.
					foreach (DataColumn oColumn in oBulkData.Columns)
						bcBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));
					bcBulkCopy.WriteToServer(oBulkData);
				}
			}
		}

		protected async static Task UploadMergeRecordsToTempAsync(DbSmsSpotlessUnitOfMeasure[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			DataRow oRow;
			using (var oBulkData = CreateBulkMergeTable())
			{
				foreach (DbSmsSpotlessUnitOfMeasure oRecord in atRecords)
				{
					oRow = oBulkData.NewRow();
					oRecord.SetRowMerge(oRow);
					oBulkData.Rows.Add(oRow);
				}

				using (var bcBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					bcBulkCopy.DestinationTableName = "#Source";
					foreach (DataColumn oColumn in oBulkData.Columns)
						bcBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));
					await bcBulkCopy.WriteToServerAsync(oBulkData);
				}
			}
		}
		#endregion

		#region " CreateMergeSourceTempTable (protected) "
		protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// __RecordIndex__ is IDENTITY(0, 1), so the first uploaded record gets 0, the second
			// 1, and so on; this lets merge output be traced back to atRecords.
			string strSQL = "CREATE TABLE [#Source] ([SpotlessUnitOfMeasureID] INT, [SmsUom] VARCHAR(MAX), [SpotlessUom] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (SqlCommand scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				scCommand.ExecuteNonQuery();
			}
		}

		protected async static Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = "CREATE TABLE [#Source] ([SpotlessUnitOfMeasureID] INT, [SmsUom] VARCHAR(MAX), [SpotlessUom] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (SqlCommand scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				await scCommand.ExecuteNonQueryAsync();
			}
		}
		#endregion

		#region " CreateDeleteSourceTempTable (protected) "
		protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The delete variant needs only the key column, because the bulk DELETE joins on the
			// ID alone.
			string strSQL = "CREATE TABLE [#Source] ([SpotlessUnitOfMeasureID] INT)";
			using (SqlCommand scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				scCommand.ExecuteNonQuery();
			}
		}

		protected async static Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = "CREATE TABLE [#Source] ([SpotlessUnitOfMeasureID] INT)";
			using (SqlCommand scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				await scCommand.ExecuteNonQueryAsync();
			}
		}
		#endregion

		#region " DropSourceTempTable (protected) "
		protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Both bulk paths create a table named #Source, so dropping it here before another
			// bulk operation on the same connection lets the next CREATE succeed.
			string strSQL = "DROP TABLE [#Source]";
			using (SqlCommand scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				scCommand.ExecuteNonQuery();
			}
		}

		protected async static Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = "DROP TABLE [#Source]";
			using (SqlCommand scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				await scCommand.ExecuteNonQueryAsync();
			}
		}
		#endregion

		#region " Support Code "
		protected static DataTable CreateBulkMergeTable()
		{
			// Column names must equal the #Source column names, because bulk copy maps them by
			// name; the column order matches SetRowMerge's indices.
			return new DataTable("SpotlessUnitOfMeasure") {
				Columns =
					{
						{ "SpotlessUnitOfMeasureID", typeof(int) },
						{ "SmsUom", typeof(string) },
						{ "SpotlessUom", typeof(string) },
						{ BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) }
					}
			};
		}

		protected static DataTable CreateBulkDeleteTable()
		{
			return new DataTable("SpotlessUnitOfMeasure") {
				Columns =
					{
						{ "SpotlessUnitOfMeasureID", typeof(int) }
					}
			};
		}
		#endregion

		#region " Other Support Code "
		protected static object LoadFromScalar(SqlCommand scCommand)
		{
			return scCommand.ExecuteScalar();
		}

		protected static Task<object> LoadFromScalarAsync(SqlCommand scCommand)
		{
			return scCommand.ExecuteScalarAsync();
		}

		/// <summary>
		/// Reads at most one row; further rows are ignored and an empty result returns null.
		/// </summary>
		protected static DbSmsSpotlessUnitOfMeasure LoadFromCommand(SqlCommand scCommand)
		{
			DbSmsSpotlessUnitOfMeasure oRecord = null;

			using (var drReader = scCommand.ExecuteReader())
			{
				try
				{
					if (drReader.Read())
					{
						oRecord = new DbSmsSpotlessUnitOfMeasure(drReader);
					}
				}
				finally
				{
					drReader.Close();
				}
			}

			return oRecord;
		}

		protected async static Task<DbSmsSpotlessUnitOfMeasure> LoadFromCommandAsync(SqlCommand scCommand)
		{
			DbSmsSpotlessUnitOfMeasure oRecord = null;

			using (var drReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					if (await drReader.ReadAsync())
					{
						oRecord = new DbSmsSpotlessUnitOfMeasure(drReader);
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
		/// Returns an empty list, not null, when the command yields no rows.
		/// </summary>
		protected static List<DbSmsSpotlessUnitOfMeasure> LoadFromCommandList(SqlCommand scCommand)
		{
			var oRecords = new List<DbSmsSpotlessUnitOfMeasure>();

			using (var drReader = scCommand.ExecuteReader())
			{
				try
				{
					while (drReader.Read())
					{
						oRecords.Add(new DbSmsSpotlessUnitOfMeasure(drReader));
					}
				}
				finally
				{
					drReader.Close();
				}
			}

			return oRecords;
		}

		protected async static Task<List<DbSmsSpotlessUnitOfMeasure>> LoadFromCommandListAsync(SqlCommand scCommand)
		{
			var oRecords = new List<DbSmsSpotlessUnitOfMeasure>();

			using (var drReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					while (await drReader.ReadAsync())
					{
						oRecords.Add(new DbSmsSpotlessUnitOfMeasure(drReader));
					}
				}
				finally
				{
					drReader.Close();
				}
			}

			return oRecords;
		}

		protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
		{
			return new SqlParameter(strName, sdtType) { Value = objValue };
		}
		#endregion

		#region " CreateCommand (protected) "
		protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Filters are joined with AND, each wrapped in parentheses. For example, {"a = 1", "b
			// = 2"} gives WHERE (a = 1) AND (b = 2).
			string strSQL = "SELECT COUNT(*)\r\nFROM [SpotlessUnitOfMeasure]";
			if (astrWhere != null && astrWhere.Length > 0)
				strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";

			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;
			if (aspParams != null && aspParams.Length > 0)
				scCommand.Parameters.AddRange(aspParams);

			return scCommand;
		}

		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// A limit of -1 selects all rows without TOP.
			return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
		}

		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL;
			// Any negative limit omits TOP; a limit of 5 produces "SELECT TOP (5) ", and 0
			// produces TOP (0), which returns no rows.
			if (intLimit < 0)
				strSQL = "SELECT ";
			else
				strSQL = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
			// The column order here is the order the positional reader constructor relies on.
			strSQL += "[SpotlessUnitOfMeasureID], [SmsUom], [SpotlessUom]\r\nFROM [SpotlessUnitOfMeasure]";
			if (astrWhere != null && astrWhere.Length > 0)
				strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			if (astrSort != null && astrSort.Length > 0)
				strSQL += "\r\nORDER BY " + string.Join(", ", astrSort);

			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;
			if (aspParams != null && aspParams.Length > 0)
				scCommand.Parameters.AddRange(aspParams);

			return scCommand;
		}

		protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The new ID is captured with OUTPUT INTO a table variable and then selected, which
			// SQL Server allows even when the target table has triggers; this select is the single
			// row that Save reads.
			string strSQL = "DECLARE @Output TABLE([SpotlessUnitOfMeasureID] INT);\r\nINSERT INTO [SpotlessUnitOfMeasure] ([SmsUom], [SpotlessUom])\r\nOUTPUT INSERTED.[SpotlessUnitOfMeasureID] INTO @Output\r\nVALUES (@SmsUom, @SpotlessUom);\r\nSELECT * FROM @Output";

			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;
			// Parameters are added without values; SetParamsInsert fills them by position before
			// execution.
			scCommand.Parameters.AddRange(new SqlParameter[] {
				new SqlParameter("@SmsUom", SqlDbType.NVarChar),
				new SqlParameter("@SpotlessUom", SqlDbType.NVarChar)
			});

			return scCommand;
		}

		protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = "UPDATE [SpotlessUnitOfMeasure]\r\nSET [SmsUom] = @SmsUom, [SpotlessUom] = @SpotlessUom\r\nWHERE ([SpotlessUnitOfMeasureID] = @SpotlessUnitOfMeasureID)";

			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;
			scCommand.Parameters.AddRange(new SqlParameter[] {
				new SqlParameter("@SpotlessUnitOfMeasureID", SqlDbType.Int),
				new SqlParameter("@SmsUom", SqlDbType.NVarChar),
				new SqlParameter("@SpotlessUom", SqlDbType.NVarChar)
			});

			return scCommand;
		}

		protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = "DELETE FROM [SpotlessUnitOfMeasure]\r\nWHERE [SpotlessUnitOfMeasureID] = @SpotlessUnitOfMeasureID";

			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;
			scCommand.Parameters.AddRange(new SqlParameter[] {
				new SqlParameter("@SpotlessUnitOfMeasureID", SqlDbType.Int)
			});

			return scCommand;
		}
		#endregion

		#region " CreateAction (protected) "
		protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL;
			// The ON clause matches equal non-null IDs or two null IDs. A new record uploads ID 0,
			// so it is inserted unless a table row with ID 0 exists.
			strSQL = "DECLARE @Output TABLE([SpotlessUnitOfMeasureID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n" +
				"MERGE INTO [SpotlessUnitOfMeasure] AS d\r\n" +
				"USING [#Source] AS s\r\n" +
				"ON (((d.[SpotlessUnitOfMeasureID] IS NOT NULL AND s.[SpotlessUnitOfMeasureID] IS NOT NULL AND d.[SpotlessUnitOfMeasureID] = s.[SpotlessUnitOfMeasureID]) OR (d.[SpotlessUnitOfMeasureID] IS NULL AND s.[SpotlessUnitOfMeasureID] IS NULL)))\r\n";
			// Optional partition fields narrow the match to rows with equal values in each named
			// column; all callers in this class pass null.
			if (astrPartitionFields != null && astrPartitionFields.Length > 0)
				strSQL += "AND (" + string.Join(") AND (", (from strField in astrPartitionFields select $"d.{EscapeSqlName(strField)} = s.{EscapeSqlName(strField)}").ToArray()) + ")\r\n";
			if (blnInsert)
			{
				// Unmatched source rows are inserted whatever their modified flag is, which is why
				// new records get inserted even when they are not dirty.
				strSQL += "WHEN NOT MATCHED BY TARGET\r\n";
				strSQL += "    THEN INSERT ([SmsUom], [SpotlessUom])\r\n";
				strSQL += "    VALUES (s.[SmsUom], s.[SpotlessUom])\r\n";
			}
			// With partition fields, only target rows inside the partition are deleted, compared
			// against @ parameters that the caller's command must supply.
			if (blnDelete)
			{
				if (astrPartitionFields != null && astrPartitionFields.Length > 0)
					strSQL += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", (from strField in astrPartitionFields select $"d.{EscapeSqlName(strField)} = @{strField}").ToArray()) + ")\r\n";
				else
					strSQL += "WHEN NOT MATCHED BY SOURCE\r\n";
				strSQL += "    THEN DELETE\r\n";
			}
			if (blnUpdate)
			{
				// Matched rows are updated only when the uploaded modified flag is 1, so clean
				// records sent by Sync produce no UPDATE and no output row.
				strSQL += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
				strSQL += "    THEN UPDATE SET d.[SmsUom] = s.[SmsUom], d.[SpotlessUom] = s.[SpotlessUom]\r\n";
			}
			// Emits the inserted or updated ID, the action name and the source upload index for
			// each affected row; ProcessMerge reads these by position 0, 1 and 2.
			strSQL += "OUTPUT INSERTED.[SpotlessUnitOfMeasureID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
			strSQL += "SELECT * FROM @Output";

			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;

			return scCommand;
		}

		protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL;
			// Uses the same null-aware ID match as the MERGE, joining table rows to the IDs
			// uploaded into #Source.
			strSQL = "DELETE d\r\n" +
				"FROM [SpotlessUnitOfMeasure] d\r\n" +
				"INNER JOIN [#Source] s ON (((d.[SpotlessUnitOfMeasureID] IS NOT NULL AND s.[SpotlessUnitOfMeasureID] IS NOT NULL AND d.[SpotlessUnitOfMeasureID] = s.[SpotlessUnitOfMeasureID]) OR (d.[SpotlessUnitOfMeasureID] IS NULL AND s.[SpotlessUnitOfMeasureID] IS NULL)))";

			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;

			return scCommand;
		}
		#endregion

		#region " CreateActionItem "
		protected static string EscapeSqlName(string strName)
		{
			// Wraps the name in brackets and doubles any closing bracket inside it. For example,
			// a]b becomes [a]]b].
			return "[" + strName.Replace("]", "]]") + "]";
		}
		#endregion

		#region Additional
		public static Dictionary<string, string> LoadSpotlessToSmsDictionaryUpper(
	SqlConnection scConnection,
	SqlTransaction stTransaction = null)
		{
			var dict = new Dictionary<string, string>();

			using (var scCommand = CreateSelect(
				null,
				null,
				null,
				scConnection,
				stTransaction))
			{
				foreach (var record in LoadFromCommandList(scCommand))
				{
					dict[record.SpotlessUom.ToUpper()] = record.SmsUom.ToUpper();
				}
			}

			return dict;
		}


		public static async Task<Dictionary<string, string>> LoadSpotlessToSmsDictionaryUpperAsync(
	SqlConnection scConnection,
	SqlTransaction stTransaction = null)
		{
			var dict = new Dictionary<string, string>();

			using (var scCommand = CreateSelect(
				null,
				null,
				null,
				scConnection,
				stTransaction))
			{
				var records = await LoadFromCommandListAsync(scCommand);

				foreach (var record in records)
				{
					dict[record.SpotlessUom.ToUpper()] =
						record.SmsUom.ToUpper();
				}
			}

			return dict;
		}
		#endregion


		#region " Ordinals Type "
		/// <summary>
		/// Finds the ordinal of each column by name, so the reader constructor can read results
		/// whose columns are in any order or are missing.
		/// </summary>
		public sealed class Ordinals
		{
			public int FieldSpotlessUnitOfMeasureID;
			public int FieldSmsUom;
			public int FieldSpotlessUom;

			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
				var lstFieldNames = new List<string>();

				// Names are lowercased so the lookups below are case-insensitive for the column
				// name part.
				for (int intIndex = 0, loopTo = drReader.FieldCount - 1; intIndex <= loopTo; intIndex++)
					lstFieldNames.Add(drReader.GetName(intIndex).ToLower());

				// IndexOf returns -1 when no column has the prefixed name, which the reader
				// constructor treats as "column absent". For example, with prefix "u_", a column
				// U_SmsUom is found as "u_smsuom".
				FieldSpotlessUnitOfMeasureID = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "spotlessunitofmeasureid");
				FieldSmsUom = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "smsuom");
				FieldSpotlessUom = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "spotlessuom");
			}
		}
		#endregion
		#region " Nested Types "
		/// <summary>
		/// Counts per MERGE action, returned by the bulk save and sync methods; the default value
		/// reports all zeros.
		/// </summary>
		public struct Changes
		{
			public int Total;
			public int Inserted;
			public int Updated;
			public int Deleted;

			public Changes(int intInserted, int intUpdated, int intDeleted)
			{
				// Total is fixed at construction as the sum of the three counts, for example 2 + 1
				// + 0 = 3, and is not recomputed if a field is changed later.
				Total = intInserted + intUpdated + intDeleted;
				this.Inserted = intInserted;
				this.Updated = intUpdated;
				this.Deleted = intDeleted;
			}
		}
		#endregion
	}
}
