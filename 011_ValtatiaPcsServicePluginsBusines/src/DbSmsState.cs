/*
 * Maps rows of the [State] table (StateID, StateName) to objects and reads, counts, inserts,
 * updates and deletes them, with a blocking and an awaitable form of each operation. Single
 * records go through Save and Delete, which choose an INSERT or an UPDATE from the new and dirty
 * flags and fill the command parameters with the SetParams helpers. Lists go through a bulk path:
 * a session temp table [#Source] is created, filled by SqlBulkCopy from a DataTable, joined to
 * [State] by a MERGE or a DELETE, and then dropped. For merges, the rows the MERGE outputs are
 * read back to copy generated IDs onto the array entries and to count inserts, updates and
 * deletes. Every command runs on the caller's connection and optional transaction, so the
 * connection must already be open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Transactions;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	/// <summary>
	/// One instance holds one [State] row plus two flags: IsNew decides between INSERT and UPDATE,
	/// and IsDirty decides whether an existing row needs writing at all. Instances built from a
	/// reader start with both flags false, and the parameterless constructor starts with IsNew
	/// true.
	/// </summary>
	public class DbSmsState : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Assigned to SqlCommand.CommandTimeout, which is measured in seconds, so every command
		/// here may run for 30000 seconds (about 8.3 hours) before it times out.
		/// </summary>
		public const Int32 SQLTIMEOUT = 30000;

		/// <summary>
		/// Name of the bit column that carries each record's dirty flag into [#Source]. The MERGE
		/// updates a matched row only where this column is 1.
		/// </summary>
		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

		/// <summary>
		/// These three arrays are parallel by index with the select column order: entry 0 is
		/// StateID, entry 1 is StateName.
		/// </summary>
		public static readonly string[] EscapedSelectFields = new string[2] {
			"[StateID]", "[StateName]"
		};

		/// <summary>
		/// Maximum character length per column, where null means no length applies. StateName is
		/// capped at 50, the same value as FieldLength_StateName.
		/// </summary>
		public static readonly int?[] FieldLengths = new int?[2] {
			null,
			50
		};

		public static readonly int?[] FieldPrecisions = new int?[2] {
			null,
			null
		};

		public static readonly int FieldLength_StateName = 50;

		/// <summary>
		/// Resolves column positions by name for readers whose column order is not fixed, such as
		/// joins that prefix column names. A position of -1 means the column is absent, and the
		/// matching constructor then skips that field.
		/// </summary>
		public sealed class Ordinals
		{
			public int FieldStateID;
			public int FieldStateName;

			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
				// Names are lowered so the match ignores case on the reader side. The prefix is
				// prepended exactly as given, so with prefix "s_" the lookup targets "s_stateid".
				List<string> lstFieldNames = new List<string>();

				for(int intField = 0, loopTo = drReader.FieldCount - 1;intField <= loopTo;intField++)
					lstFieldNames.Add(drReader.GetName(intField).ToLower());

				FieldStateID = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "stateid");
				FieldStateName = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "statename");
			}
		}

		/// <summary>
		/// Counts returned by a bulk merge. Total is fixed at construction as the sum of the three
		/// parts; for example, 2 inserted, 1 updated and 0 deleted gives a Total of 3.
		/// </summary>
		public struct Changes
		{
			public int Total;
			public int Inserted;
			public int Updated;
			public int Deleted;

			public Changes(int intInserted, int intUpdated, int intDeleted)
			{
				Total = intInserted + intUpdated + intDeleted;
				Inserted = intInserted;
				Updated = intUpdated;
				Deleted = intDeleted;
			}
		}

		private int m_intStateID;
		private string m_strStateName;

		/// <summary>
		/// True until the record has been inserted or merged. While it is true, Save inserts, and
		/// Delete does nothing.
		/// </summary>
		private bool m_blnIsNew;
		/// <summary>
		/// Set only by the StateName setter. Cleared after a successful save or merge.
		/// </summary>
		private bool m_blnIsDirty;

		/// <summary>
		/// Changing the ID raises PropertyChanged but does not mark the record dirty, so Save on a
		/// record that is not new will not write an ID change alone.
		/// </summary>
		public int StateID
		{
			get => m_intStateID;
			set
			{
				// object.Equals boxes both values and compares them, so assigning the current
				// value raises no event and sets no flag.
				if (!object.Equals(m_intStateID, value))
				{
					m_intStateID = value;
					RaisePropertyChanged("StateID");
				}
			}
		}

		public string StateName
		{
			get => m_strStateName;
			set
			{
				// For strings this is a value comparison: assigning an equal string leaves the
				// dirty flag and the event untouched, and null equals only null.
				if (!object.Equals(m_strStateName, value))
				{
					m_strStateName = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("StateName");
				}
			}
		}

		/// <summary>
		/// A record created here counts as new, so its first Save runs an INSERT and takes the
		/// generated StateID from the database.
		/// </summary>
		public DbSmsState() : base()
		{
			m_blnIsNew = true;
		}

		/// <summary>
		/// Reads by position, so it relies on the reader's first two columns being StateID and
		/// StateName, which is the order CreateSelect produces.
		/// </summary>
		protected DbSmsState(SqlDataReader drReader) : base()
		{
			m_intStateID = Conversions.ToInteger(drReader[0]);
			m_strStateName = Conversions.ToString(drReader[1]);
		}

		/// <summary>
		/// Fields whose ordinal is -1 keep their defaults: 0 for the ID and null for the name.
		/// </summary>
		public DbSmsState(SqlDataReader drReader, Ordinals oOrdinals) : base()
		{
			if (oOrdinals.FieldStateID > -1)
				m_intStateID = Conversions.ToInteger(drReader[oOrdinals.FieldStateID]);
			if (oOrdinals.FieldStateName > -1)
				m_strStateName = Conversions.ToString(drReader[oOrdinals.FieldStateName]);
		}

		protected void RaisePropertyChanged(string strPropertyName)
		{
			// Nothing is raised when no handler is attached.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
		}

		/// <summary>
		/// Parameter indexes follow the order they are declared in CreateInsert, CreateUpdate and
		/// CreateDelete, so the builders and these setters must change together.
		/// </summary>
		protected void SetParamsInsert(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_strStateName;
		}

		protected void SetParamsUpdate(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intStateID;
			scCommand.Parameters[1].Value = m_strStateName;
		}

		protected void SetParamsDelete(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intStateID;
		}

		/// <summary>
		/// Fills the columns in the order CreateBulkMergeTable defines them. The third value
		/// becomes __MODIFIED__, which gates the update branch of the MERGE.
		/// </summary>
		protected void SetRowMerge(DataRow drRow)
		{
			drRow[0] = m_intStateID;
			drRow[1] = m_strStateName;
			drRow[2] = m_blnIsDirty;
		}

		protected void SetRowDelete(DataRow drRow)
		{
			drRow[0] = m_intStateID;
		}

		public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// No filter is passed, so this counts every row in [State].
			using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
				return Conversions.ToInteger(LoadFromScalar(scCommand));
		}
		public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
				return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
		}

		public static List<DbSmsState> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
				return LoadFromCommandList(scCommand);
		}
		public static async Task<List<DbSmsState>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
				return await LoadFromCommandListAsync(scCommand);
		}

		public static DbSmsState LoadByID(int intStateID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// Returns null when no row has the given ID, because LoadFromCommand only builds a
			// record after a successful Read.
			using (SqlCommand scCommand = CreateSelect(new string[1] { "[StateID] = @StateID" }, new SqlParameter[1] { CreateParam("@StateID", SqlDbType.Int, intStateID) }, null, scConnection, stTransaction))
				return LoadFromCommand(scCommand);
		}
		public static async Task<DbSmsState> LoadByIDAsync(int intStateID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand scCommand = CreateSelect(new string[1] { "[StateID] = @StateID" }, new SqlParameter[1] { CreateParam("@StateID", SqlDbType.Int, intStateID) }, null, scConnection, stTransaction))
				return await LoadFromCommandAsync(scCommand);
		}

		public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// New records are inserted, existing dirty ones are updated, and records that are
			// neither send nothing to the database.
			if (m_blnIsNew)
			{
				using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(scCommand);
					// The insert command selects the identity captured by OUTPUT, so the first
					// column of the first row is the new StateID. Assigning it through the
					// property also raises PropertyChanged.
					using (SqlDataReader drReader = scCommand.ExecuteReader())
					{
						try
						{
							if (drReader.Read())
								StateID = Conversions.ToInteger(drReader[0]);
						}

						finally
						{
							drReader.Close();
						}
					}

					// The flags are cleared only after the reader block completes without an
					// exception, so a failed insert leaves the record still marked new.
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
								StateID = Conversions.ToInteger(drReader[0]);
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

		public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// A record never saved has no row to remove, so nothing is sent. The flags are left
			// unchanged after a delete.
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

		/// <summary>
		/// Only new or dirty records are sent, and the merge runs with insert and update enabled
		/// and delete disabled, so rows in [State] that are not in the list stay untouched. An
		/// unchanged list still creates and drops the temp table, and the result is a Changes with
		/// all counts 0.
		/// </summary>
		public static Changes Save(List<DbSmsState> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			DbSmsState[] atRecords;
			LinkedList<DbSmsState> llChanges = new LinkedList<DbSmsState>();

			foreach (DbSmsState oRecord in lstRecords)
			{
				if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
					llChanges.AddLast(oRecord);
			}

			atRecords = llChanges.ToArray();
			return BulkMerge(atRecords, true, true, false, scConnection, stTransaction);
		}
		public static async Task<Changes> SaveAsync(List<DbSmsState> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			DbSmsState[] atRecords;
			LinkedList<DbSmsState> llChanges = new LinkedList<DbSmsState>();

			foreach (DbSmsState oRecord in lstRecords)
			{
				if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
					llChanges.AddLast(oRecord);
			}

			atRecords = llChanges.ToArray();
			return await BulkMergeAsync(atRecords, true, true, false, scConnection, stTransaction);
		}

		/// <summary>
		/// Sends every record with delete enabled, so after the merge [State] holds only rows that
		/// match a list entry. Rows absent from the list are deleted and counted in Deleted.
		/// </summary>
		public static Changes Sync(List<DbSmsState> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}
		public static async Task<Changes> SyncAsync(List<DbSmsState> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}

		/// <summary>
		/// Deletes every [State] row whose StateID matches a list entry and returns the number of
		/// rows removed. The flags of the passed records are not touched.
		/// </summary>
		public static int Delete(List<DbSmsState> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
		}
		public static async Task<int> DeleteAsync(List<DbSmsState> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
		}

		/// <summary>
		/// The steps must run in this order: create [#Source], upload the records, run the MERGE
		/// and read its output, then drop the table. The temp table belongs to the session, so a
		/// second bulk call on the same connection fails while one still exists.
		/// </summary>
		protected static Changes BulkMerge(DbSmsState[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			Changes chResult = new Changes();
			Exception exCatched = null;

			CreateMergeSourceTempTable(scConnection, stTransaction);

			try
			{
				UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
				{
					using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
						chResult = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
				}
			}

			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				var ex2 = ex;
				exCatched = ex2;
				ProjectData.ClearProjectError();
			}

			finally
			{
				// The table is dropped after success, or after a failure when no transaction was
				// passed. After a failure inside a caller's transaction it is left in place, and
				// the exception is rethrown below.
				if (exCatched is null || stTransaction is null)
					DropSourceTempTable(scConnection, stTransaction);
			}

			if (exCatched is not null)
				throw exCatched;
			{
				// Runs only after the merge succeeds. It clears the flags on every record sent,
				// including matched records the MERGE did not change.
				var withBlock = atRecords;
				for (int i = 0; i < withBlock.Length; i++)
				{
					DbSmsState record = withBlock[i];
					record.m_blnIsNew = false;
					record.m_blnIsDirty = false;
				}

				return chResult;
			}
		}
		protected static async Task<Changes> BulkMergeAsync(DbSmsState[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			Changes chResult = new Changes();
			Exception exCatched = null;

			await CreateMergeSourceTempTableAsync(scConnection, stTransaction);

			try
			{
				await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
				{
					using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
						chResult = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
				}
			}

			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				var ex2 = ex;
				exCatched = ex2;
				ProjectData.ClearProjectError();
			}

			finally
			{
				if (exCatched is null || stTransaction is null)
					DropSourceTempTable(scConnection, stTransaction);
			}

			if (exCatched is not null)
				throw exCatched;
			{
				var withBlock = atRecords;
				for (int i = 0; i < withBlock.Length; i++)
				{
					DbSmsState record = withBlock[i];
					record.m_blnIsNew = false;
					record.m_blnIsDirty = false;
				}

				return chResult;
			}
		}

		/// <summary>
		/// Same create, upload, execute, drop sequence as BulkMerge, but the temp table has a
		/// single StateID column and the final command is a joined DELETE.
		/// </summary>
		protected static int BulkDelete(DbSmsState[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intCount = default;

			CreateDeleteSourceTempTable(scConnection, stTransaction);

			Exception exCatched = null;

			try
			{
				using (DataTable dtSource = CreateBulkDeleteTable())
				{
					foreach (DbSmsState oRecord in atRecords)
					{
						DataRow drRecord = dtSource.NewRow();
						oRecord.SetRowDelete(drRecord);
						dtSource.Rows.Add(drRecord);
					}

					using (SqlBulkCopy sbcUpload = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						// The '#' prefix names the session temp table created just before, which
						// is visible on this connection only.
						sbcUpload.DestinationTableName = "#Source";

						// Columns are mapped by name. This matters for the merge table, whose
						// [__RecordIndex__] identity column has no source column and is filled by
						// the server.
						foreach (DataColumn oColumn in dtSource.Columns)
							sbcUpload.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));

						sbcUpload.WriteToServer(dtSource);
					}
				}

				using (SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction))
					intCount = scDelete.ExecuteNonQuery();
			}

			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				var ex2 = ex;
				exCatched = ex2;
				ProjectData.ClearProjectError();
			}

			finally
			{
				if (exCatched is null || stTransaction is null)
					DropSourceTempTable(scConnection, stTransaction);
			}

			if (exCatched is not null)
				throw exCatched;
			return intCount;
		}
		protected static async Task<int> BulkDeleteAsync(DbSmsState[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intCount = default;

			await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
			Exception exCatched = null;

			try
			{
				using (DataTable dtSource = CreateBulkDeleteTable())
				{
					foreach (DbSmsState oRecord in atRecords)
					{
						DataRow drRecord = dtSource.NewRow();
						oRecord.SetRowDelete(drRecord);
						dtSource.Rows.Add(drRecord);
					}

					using (SqlBulkCopy sbcUpload = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						sbcUpload.DestinationTableName = "#Source";

						foreach (DataColumn oColumn in dtSource.Columns)
							sbcUpload.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));

						await sbcUpload.WriteToServerAsync(dtSource);
					}
				}

				using (SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction))
					intCount = await scDelete.ExecuteNonQueryAsync();
			}

			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				var ex2 = ex;
				exCatched = ex2;
				ProjectData.ClearProjectError();
			}

			finally
			{
				if (exCatched is null || stTransaction is null)
					DropSourceTempTable(scConnection, stTransaction);
			}

			if (exCatched is not null)
				throw exCatched;
			return intCount;
		}

		/// <summary>
		/// Reads the rows emitted by the MERGE OUTPUT clause: column 0 is INSERTED.StateID, column
		/// 1 is $action, and column 2 is the source row's [__RecordIndex__].
		/// </summary>
		protected static Changes ProcessMerge(DbSmsState[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInserted = default;
			int intUpdated = default;
			int intDeleted = default;

			using (SqlDataReader drResults = scMerge.ExecuteReader())
			{
				try
				{
					while (drResults.Read())
					{
						// Deleted rows have no source row, so their record index is NULL and no
						// array entry is touched. For an insert, the index points back to the
						// array entry: for example, index 0 and new ID 12 set atRecords[0].StateID
						// to 12. The index stays in step with the array only if the bulk copy
						// assigns identity values in upload order.
						if (!drResults.IsDBNull(2))
							atRecords[Conversions.ToInteger(drResults[2])].StateID = Conversions.ToInteger(drResults[0]);
						{
							// $action comes back as INSERT, UPDATE or DELETE and is lowered before
							// comparison. Any other value is not counted.
							var withBlock = Conversions.ToString(drResults[1]).ToLower();
							if (Operators.CompareString(withBlock, "insert", false) == 0)
								intInserted += 1;
							else if (Operators.CompareString(withBlock, "update", false) == 0)
								intUpdated += 1;
							else if (Operators.CompareString(withBlock, "delete", false) == 0)
								intDeleted += 1;
						}
					}
				}

				finally
				{
					drResults.Close();
				}
			}

			return new Changes(intInserted, intUpdated, intDeleted);
		}
		protected static async Task<Changes> ProcessMergeAsync(DbSmsState[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInserted = default;
			int intUpdated = default;
			int intDeleted = default;

			using (SqlDataReader drResults = await scMerge.ExecuteReaderAsync())
			{
				try
				{
					while (await drResults.ReadAsync())
					{
						if (!drResults.IsDBNull(2))
							atRecords[Conversions.ToInteger(drResults[2])].StateID = Conversions.ToInteger(drResults[0]);
						{
							var withBlock = Conversions.ToString(drResults[1]).ToLower();
							if (Operators.CompareString(withBlock, "insert", false) == 0)
								intInserted += 1;
							else if (Operators.CompareString(withBlock, "update", false) == 0)
								intUpdated += 1;
							else if (Operators.CompareString(withBlock, "delete", false) == 0)
								intDeleted += 1;
						}
					}
				}

				finally
				{
					drResults.Close();
				}
			}

			return new Changes(intInserted, intUpdated, intDeleted);
		}

		/// <summary>
		/// Rows are added in array order, so [__RecordIndex__], which starts at 0 and steps by 1,
		/// gives each uploaded row the position of its record.
		/// </summary>
		protected static void UploadMergeRecordsToTemp(DbSmsState[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			using (DataTable dtSource = CreateBulkMergeTable())
			{
				foreach (DbSmsState oRecord in atRecords)
				{
					DataRow drRecord = dtSource.NewRow();
					oRecord.SetRowMerge(drRecord);
					dtSource.Rows.Add(drRecord);
				}

				using (SqlBulkCopy sbcUpload = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					sbcUpload.DestinationTableName = "#Source";

					foreach (DataColumn oColumn in dtSource.Columns)
						sbcUpload.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));

					sbcUpload.WriteToServer(dtSource);
				}
			}
		}
		protected static async Task UploadMergeRecordsToTempAsync(DbSmsState[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			using (DataTable dtSource = CreateBulkMergeTable())
			{
				foreach (DbSmsState oRecord in atRecords)
				{
					DataRow drRecord = dtSource.NewRow();
					oRecord.SetRowMerge(drRecord);
					dtSource.Rows.Add(drRecord);
				}

				using (SqlBulkCopy scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					scBulkCopy.DestinationTableName = "#Source";

					foreach (DataColumn dcColumn in dtSource.Columns)
						scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

					await scBulkCopy.WriteToServerAsync(dtSource);
				}
			}
		}

		protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql;
			// [__RecordIndex__] is an identity column starting at 0, and [__MODIFIED__] is NOT
			// NULL, so every uploaded row must carry a dirty flag value.
			strSql = "CREATE TABLE [#Source] ([StateID] INT, [StateName] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

			using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				scCommand.ExecuteNonQuery();
			}
		}
		protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql;
			strSql = "CREATE TABLE [#Source] ([StateID] INT, [StateName] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

			using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				await scCommand.ExecuteNonQueryAsync();
			}
		}

		protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql;
			// Only the key is needed, because CreateBulkDelete joins on StateID alone.
			strSql = "CREATE TABLE [#Source] ([StateID] INT)";

			using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				scCommand.ExecuteNonQuery();
			}
		}
		protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql;
			strSql = "CREATE TABLE [#Source] ([StateID] INT)";

			using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				await scCommand.ExecuteNonQueryAsync();
			}
		}

		/// <summary>
		/// Drops the shared [#Source] table. Both the merge and the delete paths call it, since
		/// they use the same table name.
		/// </summary>
		protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = "DROP TABLE [#Source]";

			using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				scCommand.ExecuteNonQuery();
			}
		}
		protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = "DROP TABLE [#Source]";

			using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
			{
				scCommand.CommandTimeout = SQLTIMEOUT;
				await scCommand.ExecuteNonQueryAsync();
			}
		}

		protected static DataTable CreateBulkMergeTable()
		{
			// Column names must match the [#Source] columns exactly, because the bulk copy maps
			// columns by name.
			return new DataTable("State") {
				Columns = {
					{ "StateID", typeof(int) },
					{ "StateName", typeof(string) },
					{ BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) }
				}
			};
		}

		protected static DataTable CreateBulkDeleteTable()
		{
			return new DataTable("State") {
				Columns = {
					{ "StateID", typeof(int) }
				}
			};
		}

		protected static object LoadFromScalar(SqlCommand scCommand)
		{
			// Returns the first column of the first row, and discards any other values the query
			// returns.
			return scCommand.ExecuteScalar();
		}
		protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
		{
			return await scCommand.ExecuteScalarAsync();
		}

		/// <summary>
		/// Reads at most one row. Any further rows are ignored, and an empty result gives null.
		/// </summary>
		protected static DbSmsState LoadFromCommand(SqlCommand scCommand)
		{
			DbSmsState oRecord = default;

			using (SqlDataReader drReader = scCommand.ExecuteReader())
			{
				try
				{
					if (drReader.Read())
						oRecord = new DbSmsState(drReader);
				}

				finally
				{
					drReader.Close();
				}
			}

			return oRecord;
		}
		protected static async Task<DbSmsState> LoadFromCommandAsync(SqlCommand scCommand)
		{
			DbSmsState oRecord = default;

			using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					if (await drReader.ReadAsync())
						oRecord = new DbSmsState(drReader);
				}

				finally
				{
					drReader.Close();
				}
			}

			return oRecord;
		}

		protected static List<DbSmsState> LoadFromCommandList(SqlCommand scCommand)
		{
			List<DbSmsState> lstRecords = new List<DbSmsState>();

			using (SqlDataReader drReader = scCommand.ExecuteReader())
			{
				try
				{
					while (drReader.Read())
						lstRecords.Add(new DbSmsState(drReader));
				}

				finally
				{
					drReader.Close();
				}
			}

			return lstRecords;
		}
		protected static async Task<List<DbSmsState>> LoadFromCommandListAsync(SqlCommand scCommand)
		{
			List<DbSmsState> lstRecords = new List<DbSmsState>();

			using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					while (await drReader.ReadAsync())
						lstRecords.Add(new DbSmsState(drReader));
				}

				finally
				{
					drReader.Close();
				}
			}

			return lstRecords;
		}

		protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
		{
			return new SqlParameter(strName, sdtType) { Value = objValue };
		}

		protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Each where clause is wrapped in parentheses and joined with AND. For example, {"a =
			// 1", "b = 2"} becomes WHERE (a = 1) AND (b = 2).
			string strSql = "SELECT COUNT(*)\r\n" + 
				"FROM [State]";

			if (astrWhere is not null && astrWhere.Length > 0)
				strSql += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";

			SqlCommand scResult = new SqlCommand(strSql, scConnection, stTransaction);
			scResult.CommandTimeout = SQLTIMEOUT;

			if (aspParams is not null && aspParams.Length > 0)
				scResult.Parameters.AddRange(aspParams);

			return scResult;
		}

		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// A limit of -1 means no TOP clause.
			return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
		}
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql;

			// A negative limit returns all rows. A limit of 5 gives "SELECT TOP (5) ", and 0 gives
			// a query that returns no rows.
			if (intLimit < 0)
				strSql = "SELECT ";
			else
				strSql = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";

			strSql += "[StateID], [StateName]\r\n" + 
				"FROM [State]";

			if (astrWhere is not null && astrWhere.Length > 0)
				strSql += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";

			// Sort terms are inserted as raw SQL and joined by commas, for example {"[StateName]
			// DESC"}.
			if (astrSort is not null && astrSort.Length > 0)
				strSql += "\r\nORDER BY " + string.Join(", ", astrSort);

			SqlCommand scResult = new SqlCommand(strSql, scConnection, stTransaction);
			scResult.CommandTimeout = SQLTIMEOUT;

			if (aspParams is not null && aspParams.Length > 0)
				scResult.Parameters.AddRange(aspParams);

			return scResult;
		}

		protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The generated ID is captured with OUTPUT into a table variable and then selected,
			// which gives Save a one-row result holding the new StateID. StateID itself is not
			// inserted.
			string strSql = "DECLARE @Output TABLE([StateID] INT);\r\n" + 
				"INSERT INTO [State] ([StateName])\r\n" + 
				"OUTPUT INSERTED.[StateID] INTO @Output\r\n" + 
				"VALUES (@StateName);\r\n" + 
				"SELECT * FROM @Output";

			return new SqlCommand(strSql, scConnection, stTransaction) {
				CommandTimeout = SQLTIMEOUT,
				Parameters = {
					{ "@StateName", SqlDbType.NVarChar }
				}
			};
		}

		protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = "UPDATE [State]\r\n" + 
				"SET [StateName] = @StateName\r\n" + 
				"WHERE ([StateID] = @StateID)";

			return new SqlCommand(strSql, scConnection, stTransaction) {
				CommandTimeout = SQLTIMEOUT,
				Parameters = {
					{ "@StateID", SqlDbType.Int },
					{ "@StateName", SqlDbType.NVarChar }
				}
			};
		}

		protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSql = "DELETE FROM [State]\r\n" + 
				"WHERE [StateID] = @StateID";

			return new SqlCommand(strSql, scConnection, stTransaction) {
				CommandTimeout = SQLTIMEOUT,
				Parameters = {
					{ "@StateID", SqlDbType.Int }
				}
			};
		}

		protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The ON clause treats two NULL IDs as equal as well as two matching ones. A new
			// record carries ID 0 rather than NULL, so it matches only an existing row whose ID is
			// 0; otherwise it falls to the insert branch.
			string strSql = "DECLARE @Output TABLE([StateID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n" + 
				"MERGE INTO [State] AS d\r\n" + 
				"USING [#Source] AS s\r\n" + 
				"ON (((d.[StateID] IS NOT NULL AND s.[StateID] IS NOT NULL AND d.[StateID] = s.[StateID]) OR (d.[StateID] IS NULL AND s.[StateID] IS NULL)))\r\n";

			// Partition fields add an equality per field to the join. The callers shown here pass
			// null, so this branch and the partitioned delete condition are not used.
			if (astrPartitionFields is not null && astrPartitionFields.Length > 0)
				strSql += @"AND (" + string.Join(@") AND (", astrPartitionFields.Select(strField => @"d." + EscapeSqlName(strField) + @" = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";

			if (blnInsert)
			{
				strSql += "WHEN NOT MATCHED BY TARGET\r\n";
				strSql += "    THEN INSERT ([StateName])\r\n";
				strSql += "    VALUES (s.[StateName])\r\n";
			}

			if (blnDelete)
			{
				if (astrPartitionFields is not null && astrPartitionFields.Length > 0)
					strSql += @"WHEN NOT MATCHED BY SOURCE AND (" + string.Join(@") AND (", astrPartitionFields.Select(strField => @"d." + EscapeSqlName(strField) + @" = @" + strField).ToArray()) + ")\r\n";
				else
					strSql += "WHEN NOT MATCHED BY SOURCE\r\n";

				strSql += "    THEN DELETE\r\n";
			}

			if (blnUpdate)
			{
				// Only matched rows flagged as modified are updated. Unflagged matches produce no
				// output row and are not counted.
				strSql += @"WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
				strSql += "    THEN UPDATE SET d.[StateName] = s.[StateName]\r\n";
			}

			// Writing the OUTPUT into a table variable and selecting it afterwards gives
			// ProcessMerge a plain result set in the column order it reads.
			strSql += "OUTPUT INSERTED.[StateID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
			strSql += "SELECT * FROM @Output";

			return new SqlCommand(strSql, scConnection, stTransaction) {
				CommandTimeout = SQLTIMEOUT
			};
		}

		protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Removes the target rows whose StateID matches a [#Source] row, with NULL matching
			// NULL as in the merge.
			string strSql = "DELETE d\r\n" + 
				"FROM [State] d\r\n" + 
				"INNER JOIN [#Source] s ON (((d.[StateID] IS NOT NULL AND s.[StateID] IS NOT NULL AND d.[StateID] = s.[StateID]) OR (d.[StateID] IS NULL AND s.[StateID] IS NULL)))";

			return new SqlCommand(strSql, scConnection, stTransaction) {
				CommandTimeout = SQLTIMEOUT
			};
		}

		protected static string EscapeSqlName(string strName)
		{
			// Wraps a name in brackets and doubles any closing bracket, so "a]b" becomes "[a]]b]".
			return "[" + strName.Replace("]", "]]") + "]";
		}

		/// <summary>
		/// Keys are trimmed names, and blank names are skipped. When two rows trim to the same
		/// name, the first row loaded wins. The dictionary's default comparer is case-sensitive, so
		/// "Open" and "open" are separate keys.
		/// </summary>
		public static async Task<Dictionary<string, DbSmsState>> LoadStateByNameAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			Dictionary<string, DbSmsState> dicStates = new Dictionary<string, DbSmsState>();
			foreach (DbSmsState oState in await LoadAllAsync(scConnection, stTransaction))
			{
				if(string.IsNullOrWhiteSpace(oState.StateName) == false)
				{
					string strName = oState.StateName.Trim();
					if (dicStates.ContainsKey(strName) == false)
						dicStates.Add(strName, oState);
				}
			}
			return dicStates;
		}

		public static async Task<DbSmsState> LoadStateNameAsync(string strName, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// Compares the stored name to the argument exactly, without trimming, and returns the
			// first matching row or null.
			using (SqlCommand scCommand = CreateSelect(new string[1] { "StateName = @Name" }, null, null, scConnection, stTransaction))
			{
				scCommand.Parameters.Add("@Name", SqlDbType.NVarChar).Value = strName;
				return await LoadFromCommandAsync(scCommand);
			}
		}
	}
}
