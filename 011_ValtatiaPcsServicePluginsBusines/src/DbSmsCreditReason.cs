/*
 * Maps rows of the [CreditReason] SQL Server table to change-tracking objects and writes them
 * back, either one record at a time or in bulk. Reads build SQL text with CreateSelect or
 * CreateCount, and the LoadFrom helpers turn each reader row into an instance. Property setters
 * mark an instance dirty, and Save chooses between INSERT and UPDATE from the new and dirty flags.
 * List saves, syncs and deletes upload records into a [#Source] temp table with SqlBulkCopy, then
 * run a MERGE or a joined DELETE against it, then drop the table. The create, upload, run and drop
 * steps must happen in that order on one connection. Most database methods come as sync and async
 * pairs that run the same steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	/// <summary>
	/// Each instance holds one row, and PropertyChanged tells bound listeners when a property value
	/// changes.
	/// </summary>
	public class DbSmsCreditReason : INotifyPropertyChanged
	{
		/// <summary>
		/// Every command built in this class sets CommandTimeout to this same literal value, and
		/// ADO.NET measures CommandTimeout in seconds.
		/// </summary>
		public const int SQLTIMEOUT = 30000;
		/// <summary>
		/// Names the bit column in [#Source] that the MERGE's WHEN MATCHED clause checks, so only
		/// rows flagged 1 get updated.
		/// </summary>
		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
		/// <summary>
		/// Bracketed column names, in the same order as the reader ordinals used by the protected
		/// reader constructor.
		/// </summary>
		public static readonly string[] EscapedSelectFields;
		/// <summary>
		/// Maximum text lengths per column, indexed like EscapedSelectFields; null marks a non-text
		/// column (50 for the description, 250 for the email).
		/// </summary>
		public static readonly int?[] FieldLengths;
		/// <summary>
		/// Numeric precision per column, in the same order; the static constructor leaves every
		/// entry null.
		/// </summary>
		public static readonly int?[] FieldPrecisions;
		public static readonly int FieldLength_CreditReasonDescription;
		public static readonly int FieldLength_CreditReasonNotificationEmail;
		private int m_intCreditReasonID;
		private string m_strCreditReasonDescription;
		private bool m_blnCreditReasonActive;
		private string m_strCreditReasonNotificationEmail;
		/// <summary>
		/// Nullable because the column can hold NULL, which the reader constructors map to null and
		/// the parameter setters map back to DBNull.
		/// </summary>
		private bool? m_blnCreditReasonNotificationActive;
		/// <summary>
		/// True for a record that has not been inserted yet. It decides INSERT versus UPDATE in
		/// Save, and it makes Delete do nothing.
		/// </summary>
		private bool m_blnIsNew;
		/// <summary>
		/// Set by every setter except the ID setter. Save skips the UPDATE while this is false, and
		/// a save or bulk merge that succeeds clears it.
		/// </summary>
		private bool m_blnIsDirty;
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Fills the per-column metadata arrays once, before first use, by index. Index 1 is the
		/// description and index 3 is the email; all other slots stay null.
		/// </summary>
		static DbSmsCreditReason()
		{
			EscapedSelectFields = new[] { "[CreditReasonID]", "[CreditReasonDescription]", "[CreditReasonActive]", "[CreditReasonNotificationEmail]", "[CreditReasonNotificationActive]" };
			int?[] array = new int?[5];
			int? num = default(int?);
			array[0] = num;
			array[1] = 50;
			int?[] array2 = array;
			num = default(int?);
			array2[2] = num;
			array2[3] = 250;
			array2 = array;
			num = default(int?);
			array2[4] = num;
			FieldLengths = array;
			array = new int?[5];
			var array3 = 0;
			num = default(int?);
			array[array3] = num;
			var array4 = array;
			var num2 = 1;
			num = default(int?);
			array4[num2] = num;
			var array5 = array;
			var num3 = 2;
			num = default(int?);
			array5[num3] = num;
			var array6 = array;
			var num4 = 3;
			num = default(int?);
			array6[num4] = num;
			var array7 = array;
			var num5 = 4;
			num = default(int?);
			array7[num5] = num;
			FieldPrecisions = array;
			FieldLength_CreditReasonDescription = 50;
			FieldLength_CreditReasonNotificationEmail = 250;
		}
		public int CreditReasonID
		{
			get { return m_intCreditReasonID; }
			// The ID setter raises PropertyChanged but leaves the dirty flag alone. Changing only
			// the ID therefore makes a later Save on an existing record return without running an
			// UPDATE.
			set
			{
				if (!object.Equals(m_intCreditReasonID, value))
				{
					m_intCreditReasonID = value;
					RaisePropertyChanged("CreditReasonID");
				}
			}
		}
		public string CreditReasonDescription
		{
			get { return m_strCreditReasonDescription; }
			set
			{
				// object.Equals treats two nulls as equal, so assigning null over null raises no
				// event and leaves the dirty flag unchanged.
				if (!object.Equals(m_strCreditReasonDescription, value))
				{
					m_strCreditReasonDescription = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CreditReasonDescription");
				}
			}
		}
		public bool CreditReasonActive
		{
			get { return m_blnCreditReasonActive; }
			set
			{
				if (!object.Equals(m_blnCreditReasonActive, value))
				{
					m_blnCreditReasonActive = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CreditReasonActive");
				}
			}
		}
		public string CreditReasonNotificationEmail
		{
			get { return m_strCreditReasonNotificationEmail; }
			set
			{
				if (!object.Equals(m_strCreditReasonNotificationEmail, value))
				{
					m_strCreditReasonNotificationEmail = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CreditReasonNotificationEmail");
				}
			}
		}
		public bool? CreditReasonNotificationActive
		{
			get { return m_blnCreditReasonNotificationActive; }
			set
			{
				if (!object.Equals(m_blnCreditReasonNotificationActive, value))
				{
					m_blnCreditReasonNotificationActive = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CreditReasonNotificationActive");
				}
			}
		}
		/// <summary>
		/// A record created in code starts as new with ID 0. Its first Save runs an INSERT, and the
		/// generated ID is then read back.
		/// </summary>
		public DbSmsCreditReason()
		{
			m_blnIsNew = true;
		}
		/// <summary>
		/// Reads by fixed ordinal, so the reader's columns must come in the order CreateSelect
		/// emits them. Only the last two columns are checked for DBNull.
		/// </summary>
		protected DbSmsCreditReason(SqlDataReader drReader)
		{
			m_intCreditReasonID = Conversions.ToInteger(drReader[0]);
			m_strCreditReasonDescription = Conversions.ToString(drReader[1]);
			m_blnCreditReasonActive = Conversions.ToBoolean(drReader[2]);
			// Conversions.ToString(null) returns null, so a DBNull email stays null rather than
			// becoming an empty string.
			m_strCreditReasonNotificationEmail = Conversions.ToString(drReader.IsDBNull(3) ? null : drReader[3]);
			m_blnCreditReasonNotificationActive = drReader.IsDBNull(4) ? ((bool?)null) : new bool?(Conversions.ToBoolean(drReader[4]));
		}
		/// <summary>
		/// Reads only the columns that Ordinals found. A field whose ordinal is -1 keeps its
		/// default (0, null or false). This lets queries that return a subset of columns, or
		/// prefixed column names, fill an instance.
		/// </summary>
		public DbSmsCreditReason(SqlDataReader drReader, Ordinals oOrdinals)
		{
			if (oOrdinals.FieldCreditReasonID > -1)
			{
				m_intCreditReasonID = Conversions.ToInteger(drReader[oOrdinals.FieldCreditReasonID]);
			}
			if (oOrdinals.FieldCreditReasonDescription > -1)
			{
				m_strCreditReasonDescription = Conversions.ToString(drReader[oOrdinals.FieldCreditReasonDescription]);
			}
			if (oOrdinals.FieldCreditReasonActive > -1)
			{
				m_blnCreditReasonActive = Conversions.ToBoolean(drReader[oOrdinals.FieldCreditReasonActive]);
			}
			if (oOrdinals.FieldCreditReasonNotificationEmail > -1)
			{
				m_strCreditReasonNotificationEmail = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCreditReasonNotificationEmail) ? null : drReader[oOrdinals.FieldCreditReasonNotificationEmail]);
			}
			// Written as an early return. The nullable notification flag is read only when its
			// column is present, the same as the other fields.
			if (oOrdinals.FieldCreditReasonNotificationActive <= -1)
			{
				return;
			}
			m_blnCreditReasonNotificationActive = drReader.IsDBNull(oOrdinals.FieldCreditReasonNotificationActive) ? ((bool?)null) : new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldCreditReasonNotificationActive]));
		}
		/// <summary>
		/// Copies the delegate to a local first, so a handler removed between the null check and
		/// the call cannot cause a null invocation.
		/// </summary>
		protected void RaisePropertyChanged(string strPropertyName)
		{
			PropertyChangedEventHandler duplicate = PropertyChanged;
			if (duplicate == null)
			{
				return;
			}
			duplicate(this, new PropertyChangedEventArgs(strPropertyName));
		}
		/// <summary>
		/// Parameter indexes must match the order CreateInsert adds them: description, active,
		/// email, notification active. The ID is left out because the table generates it.
		/// </summary>
		protected void SetParamsInsert(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_strCreditReasonDescription;
			scCommand.Parameters[1].Value = m_blnCreditReasonActive;
			var arg4 = scCommand.Parameters[2];
			object objNotificationEmail = m_strCreditReasonNotificationEmail;
			// A null .NET value is swapped for DBNull.Value, which ADO.NET sends as SQL NULL.
			if (objNotificationEmail == null)
			{
				objNotificationEmail = DBNull.Value;
			}
			arg4.Value = RuntimeHelpers.GetObjectValue(objNotificationEmail);
			var arg5 = scCommand.Parameters[3];
			bool? blnNotificationActive = m_blnCreditReasonNotificationActive;
			// A nullable bool with no value becomes DBNull; otherwise the boxed bool is sent.
			arg5.Value = RuntimeHelpers.GetObjectValue(blnNotificationActive.HasValue ? (object)blnNotificationActive.GetValueOrDefault() : DBNull.Value);
		}
		protected void SetParamsUpdate(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intCreditReasonID;
			scCommand.Parameters[1].Value = m_strCreditReasonDescription;
			scCommand.Parameters[2].Value = m_blnCreditReasonActive;
			var arg6 = scCommand.Parameters[3];
			object objNotificationEmail = m_strCreditReasonNotificationEmail;
			if (objNotificationEmail == null)
			{
				objNotificationEmail = DBNull.Value;
			}
			arg6.Value = RuntimeHelpers.GetObjectValue(objNotificationEmail);
			var arg7 = scCommand.Parameters[4];
			bool? blnNotificationActive = m_blnCreditReasonNotificationActive;
			arg7.Value = RuntimeHelpers.GetObjectValue(blnNotificationActive.HasValue ? (object)blnNotificationActive.GetValueOrDefault() : DBNull.Value);
		}
		protected void SetParamsDelete(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intCreditReasonID;
		}
		/// <summary>
		/// Column indexes follow CreateBulkMergeTable: ID, description, active, email, notification
		/// active, then the modified flag at 5.
		/// </summary>
		protected void SetRowMerge(DataRow drRow)
		{
			drRow[0] = m_intCreditReasonID;
			drRow[1] = m_strCreditReasonDescription;
			drRow[2] = m_blnCreditReasonActive;
			var arg6 = drRow;
			var arg7 = 3;
			object objNotificationEmail = m_strCreditReasonNotificationEmail;
			if (objNotificationEmail == null)
			{
				objNotificationEmail = DBNull.Value;
			}
			arg6[arg7] = RuntimeHelpers.GetObjectValue(objNotificationEmail);
			var arg8 = drRow;
			var arg9 = 4;
			bool? blnNotificationActive = m_blnCreditReasonNotificationActive;
			arg8[arg9] = RuntimeHelpers.GetObjectValue(blnNotificationActive.HasValue ? (object)blnNotificationActive.GetValueOrDefault() : DBNull.Value);
			// Carries the dirty flag into [#Source] so the MERGE updates only matched rows that
			// actually changed. New records also send their flag, but they normally fall into the
			// insert branch instead.
			drRow[5] = m_blnIsDirty;
		}
		protected void SetRowDelete(DataRow drRow)
		{
			drRow[0] = m_intCreditReasonID;
		}
		/// <summary>
		/// Passes no WHERE filter, so the result is the total row count of [CreditReason],
		/// converted from the scalar COUNT(*).
		/// </summary>
		public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			int result;
			using (var sqlCommand = DbSmsCreditReason.CreateCount(null, null, scConnection, stTransaction))
			{
				result = Conversions.ToInteger(DbSmsCreditReason.LoadFromScalar(sqlCommand));
			}
			return result;
		}
		public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			int result;
			using (SqlCommand sqlCommand = DbSmsCreditReason.CreateCount(null, null, scConnection, stTransaction))
			{
				result = Conversions.ToInteger(await DbSmsCreditReason.LoadFromScalarAsync(sqlCommand));
			}
			return result;
		}
		/// <summary>
		/// No filter, no sort and no limit, so rows come back in whatever order the server returns
		/// them.
		/// </summary>
		public static List<DbSmsCreditReason> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			List<DbSmsCreditReason> result;
			using (var sqlCommand = DbSmsCreditReason.CreateSelect(null, null, null, scConnection, stTransaction))
			{
				result = DbSmsCreditReason.LoadFromCommandList(sqlCommand);
			}
			return result;
		}
		public static async Task<List<DbSmsCreditReason>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			List<DbSmsCreditReason> result;
			using (SqlCommand sqlCommand = DbSmsCreditReason.CreateSelect(null, null, null, scConnection, stTransaction))
			{
				result = await DbSmsCreditReason.LoadFromCommandListAsync(sqlCommand);
			}
			return result;
		}
		/// <summary>
		/// The ID is passed as an Int parameter rather than pasted into the SQL text. It returns
		/// null when no row matches.
		/// </summary>
		public static DbSmsCreditReason LoadByID(int intCreditReasonID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			DbSmsCreditReason result;
			using (var sqlCommand = DbSmsCreditReason.CreateSelect(new[] { "[CreditReasonID] = @CreditReasonID" }, new[] { DbSmsCreditReason.CreateParam("@CreditReasonID", SqlDbType.Int, intCreditReasonID) }, null, scConnection, stTransaction))
			{
				result = DbSmsCreditReason.LoadFromCommand(sqlCommand);
			}
			return result;
		}
		public static async Task<DbSmsCreditReason> LoadByIDAsync(int intCreditReasonID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			DbSmsCreditReason result;
			using (SqlCommand sqlCommand = DbSmsCreditReason.CreateSelect(new[] { "[CreditReasonID] = @CreditReasonID" }, new[] { DbSmsCreditReason.CreateParam("@CreditReasonID", SqlDbType.Int, intCreditReasonID) }, null, scConnection, stTransaction))
			{
				result = await DbSmsCreditReason.LoadFromCommandAsync(sqlCommand);
			}
			return result;
		}
		/// <summary>
		/// Either inserts or updates; it never does both. An existing record that is not dirty
		/// causes no database call at all.
		/// </summary>
		public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				// The insert command's OUTPUT clause returns the generated ID as a one-row result
				// set, which is why ExecuteReader is used here instead of ExecuteNonQuery.
				using (var sqlCommand = DbSmsCreditReason.CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(sqlCommand);
					using (var sqlDataReader = sqlCommand.ExecuteReader())
					{
						try
						{
							if (sqlDataReader.Read())
							{
								// Assigning through the property raises PropertyChanged for the
								// new ID. The flags are cleared right after.
								CreditReasonID = Conversions.ToInteger(sqlDataReader[0]);
							}
						}
						finally
						{
							sqlDataReader.Close();
						}
					}
					// The flags change only after the insert succeeds. If the command throws, the
					// record stays new and can be saved again.
					m_blnIsNew = false;
					m_blnIsDirty = false;
					return;
				}
			}
			// An existing record with no tracked changes is left alone.
			if (!m_blnIsDirty)
			{
				return;
			}
			using (var sqlCommand = DbSmsCreditReason.CreateUpdate(scConnection, stTransaction))
			{
				SetParamsUpdate(sqlCommand);
				sqlCommand.ExecuteNonQuery();
				m_blnIsNew = false;
				m_blnIsDirty = false;
			}
		}
		/// <summary>
		/// Async twin of Save with the same flag handling. Awaiting the reader and the command
		/// keeps the calling thread free during I/O.
		/// </summary>
		public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				using (SqlCommand sqlCommand = DbSmsCreditReason.CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(sqlCommand);
					using (SqlDataReader sqlDataReader = await sqlCommand.ExecuteReaderAsync())
					{
						try
						{
							if (await sqlDataReader.ReadAsync())
							{
								CreditReasonID = Conversions.ToInteger(sqlDataReader[0]);
							}
						}
						finally
						{
							sqlDataReader.Close();
						}
					}
					m_blnIsNew = false;
					m_blnIsDirty = false;
					return;
				}
			}
			if (!m_blnIsDirty)
			{
				return;
			}
			using (SqlCommand sqlCommand2 = DbSmsCreditReason.CreateUpdate(scConnection, stTransaction))
			{
				SetParamsUpdate(sqlCommand2);
				await sqlCommand2.ExecuteNonQueryAsync();
				m_blnIsNew = false;
				m_blnIsDirty = false;
			}
		}
		/// <summary>
		/// Does not reset the new or dirty flags after deleting. Calling Save on the same instance
		/// later would therefore run an UPDATE against a row that is gone.
		/// </summary>
		public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			// A record that was never inserted has no row, so nothing is sent.
			if (m_blnIsNew)
			{
				return;
			}
			using (var sqlCommand = DbSmsCreditReason.CreateDelete(scConnection, stTransaction))
			{
				SetParamsDelete(sqlCommand);
				sqlCommand.ExecuteNonQuery();
			}
		}
		public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				return;
			}
			using (SqlCommand sqlCommand = DbSmsCreditReason.CreateDelete(scConnection, stTransaction))
			{
				SetParamsDelete(sqlCommand);
				await sqlCommand.ExecuteNonQueryAsync();
			}
		}
		/// <summary>
		/// Sends only the records that are new or dirty to a MERGE with insert and update on and
		/// delete off. Example: a list of 5 with 2 new and 1 dirty uploads 3 rows, so untouched and
		/// unlisted table rows are left as they are.
		/// </summary>
		public static Changes Save(List<DbSmsCreditReason> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			var linkedList = new LinkedList<DbSmsCreditReason>();
			checked
			{
				List<DbSmsCreditReason>.Enumerator enumerator = default(List<DbSmsCreditReason>.Enumerator);
				try
				{
					enumerator = lstRecords.GetEnumerator();
					while (enumerator.MoveNext())
					{
						var dbSmsCreditReason = enumerator.Current;
						if (dbSmsCreditReason.m_blnIsNew || dbSmsCreditReason.m_blnIsDirty)
						{
							linkedList.AddLast(dbSmsCreditReason);
						}
					}
				}
				finally
				{
					enumerator.Dispose();
				}
				// The array's order defines the __RecordIndex__ values that ProcessMerge later
				// uses to write generated IDs back into this array.
				return DbSmsCreditReason.BulkMerge(linkedList.ToArray<DbSmsCreditReason>(), true, true, false, scConnection, stTransaction);
			}
		}
		public static async Task<Changes> SaveAsync(List<DbSmsCreditReason> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			checked
			{
				LinkedList<DbSmsCreditReason> trueGroup = new LinkedList<DbSmsCreditReason>();
				List<DbSmsCreditReason>.Enumerator enumerator = default(List<DbSmsCreditReason>.Enumerator);
				try
				{
					enumerator = lstRecords.GetEnumerator();
					while (enumerator.MoveNext())
					{
						DbSmsCreditReason record = enumerator.Current;
						if (record.m_blnIsNew || record.m_blnIsDirty)
						{
							trueGroup.AddLast(record);
						}
					}
				}
				finally
				{
					enumerator.Dispose();
				}
				return await DbSmsCreditReason.BulkMergeAsync(trueGroup.ToArray(), true, true, false, scConnection, stTransaction);
			}
		}
		/// <summary>
		/// Uploads every record and turns on the delete branch, so any table row whose ID is absent
		/// from the list is deleted. Matched rows are still updated only when their modified flag
		/// is set.
		/// </summary>
		public static Changes Sync(List<DbSmsCreditReason> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return DbSmsCreditReason.BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}
		public static async Task<Changes> SyncAsync(List<DbSmsCreditReason> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await DbSmsCreditReason.BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}
		/// <summary>
		/// Returns the number of table rows removed, which is the affected-row count of the joined
		/// DELETE.
		/// </summary>
		public static int Delete(List<DbSmsCreditReason> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return DbSmsCreditReason.BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
		}
		public static async Task<int> DeleteAsync(List<DbSmsCreditReason> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await DbSmsCreditReason.BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
		}
		/// <summary>
		/// Order matters: create [#Source], fill it, run the MERGE, then drop the table. The temp
		/// table lives on this connection, so all four steps share scConnection and stTransaction.
		/// </summary>
		protected static Changes BulkMerge(DbSmsCreditReason[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			var process = default(Changes);
			Exception ex = null;
			// Called outside the try, so if creating the table fails there is nothing to drop and
			// the exception passes straight out.
			DbSmsCreditReason.CreateMergeSourceTempTable(scConnection, stTransaction);
			try
			{
				DbSmsCreditReason.UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
				// The null argument means no partition fields, so the MERGE matches on the ID
				// alone.
				using (var sqlCommand = DbSmsCreditReason.CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					process = DbSmsCreditReason.ProcessMerge(atRecords, sqlCommand, scConnection, stTransaction);
				}
			}
			catch (Exception ex2)
			{
				ProjectData.SetProjectError(ex2);
				Exception ex3 = ex2;
				ex = ex3;
				ProjectData.ClearProjectError();
			}
			finally
			{
				// The temp table is dropped on success, or on failure when no transaction was
				// supplied. After a failure inside a caller's transaction the drop is skipped.
				if (ex == null || stTransaction == null)
				{
					DbSmsCreditReason.DropSourceTempTable(scConnection, stTransaction);
				}
			}
			// The captured exception is thrown again only after the cleanup in finally has run.
			if (ex != null)
			{
				throw ex;
			}
			checked
			{
				// Runs only when the merge succeeded. It marks every uploaded record as saved,
				// including rows whose modified flag stopped the update branch.
				var array = atRecords;
				for (var i = 0; i < array.Length; i++)
				{
					var dbSmsCreditReason = array[i];
					dbSmsCreditReason.m_blnIsNew = false;
					dbSmsCreditReason.m_blnIsDirty = false;
				}
				return process;
			}
		}
		/// <summary>
		/// Async twin of BulkMerge with the same order of steps, the same cleanup rule and the same
		/// flag reset.
		/// </summary>
		protected static async Task<Changes> BulkMergeAsync(DbSmsCreditReason[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			Changes process = default(Changes);
			Exception ex = null;
			await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
			try
			{
				await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
				using (SqlCommand sqlCommand = DbSmsCreditReason.CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					process = await ProcessMergeAsync(atRecords, sqlCommand, scConnection, stTransaction);
				}
			}
			catch (Exception ex2)
			{
				ProjectData.SetProjectError(ex2);
				ex = ex2;
				ProjectData.ClearProjectError();
			}
			finally
			{
				if (ex == null || stTransaction == null)
				{
					DbSmsCreditReason.DropSourceTempTable(scConnection, stTransaction);
				}
			}
			if (ex != null)
			{
				throw ex;
			}
			checked
			{
				DbSmsCreditReason[] array = atRecords;
				for (var i = 0; i < array.Length; i++)
				{
					var dbSmsCreditReason = array[i];
					dbSmsCreditReason.m_blnIsNew = false;
					dbSmsCreditReason.m_blnIsDirty = false;
				}
				return process;
			}
		}
		/// <summary>
		/// Uploads only the IDs into a one-column [#Source], then deletes every table row that
		/// joins to it. Duplicate IDs in the list do not raise the count, because each table row is
		/// deleted once.
		/// </summary>
		protected static int BulkDelete(DbSmsCreditReason[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int result = default(int);
			Exception ex = null;
			DbSmsCreditReason.CreateDeleteSourceTempTable(scConnection, stTransaction);
			try
			{
				// The DataTable's single ID column matches the temp table created just above, and
				// the name mapping below pairs them.
				var dt = DbSmsCreditReason.CreateBulkDeleteTable();
				try
				{
					DbSmsCreditReason[] array = atRecords;
					checked
					{
						for (var i = 0; i < array.Length; i++)
						{
							var dbSmsCreditReason = array[i];
							var drRow = dt.NewRow();
							dbSmsCreditReason.SetRowDelete(drRow);
							dt.Rows.Add(drRow);
						}
						// Passing the caller's transaction is needed when one is active, so the
						// bulk copy runs inside it on the same connection.
						using (var sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
						{
							sqlBulkCopy.DestinationTableName = "#Source";
							IEnumerator enumerator = null;
							try
							{
								// Maps each DataTable column to the [#Source] column of the same
								// name, so the copy does not depend on column order.
								enumerator = dt.Columns.GetEnumerator();
								while (enumerator.MoveNext())
								{
									var dataColumn = ((DataColumn)enumerator.Current);
									sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
								}
							}
							finally
							{
								if (enumerator is IDisposable)
								{
									((IDisposable)(object)enumerator).Dispose();
								}
							}
							sqlBulkCopy.WriteToServer(dt);
						}
					}
				}
				finally
				{
					if (dt != null)
					{
						((IDisposable)dt).Dispose();
					}
				}
				using (var sqlCommand = DbSmsCreditReason.CreateBulkDelete(scConnection, stTransaction))
				{
					result = sqlCommand.ExecuteNonQuery();
				}
			}
			catch (Exception ex2)
			{
				ProjectData.SetProjectError(ex2);
				Exception ex3 = ex2;
				ex = ex3;
				ProjectData.ClearProjectError();
			}
			finally
			{
				// Same cleanup rule as BulkMerge: the drop is skipped only when an error occurred
				// and a transaction was supplied.
				if (ex == null || stTransaction == null)
				{
					DbSmsCreditReason.DropSourceTempTable(scConnection, stTransaction);
				}
			}
			if (ex != null)
			{
				throw ex;
			}
			return result;
		}
		/// <summary>
		/// Async twin of BulkDelete with the same steps and cleanup.
		/// </summary>
		protected static async Task<int> BulkDeleteAsync(DbSmsCreditReason[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int process = default(int);
			Exception ex = null;
			await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
			try
			{
				var dt = DbSmsCreditReason.CreateBulkDeleteTable();
				try
				{
					DbSmsCreditReason[] array = atRecords;
					checked
					{
						for (var i = 0; i < array.Length; i++)
						{
							var dbSmsCreditReason = array[i];
							var drRow = dt.NewRow();
							dbSmsCreditReason.SetRowDelete(drRow);
							dt.Rows.Add(drRow);
						}
						using (var sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
						{
							sqlBulkCopy.DestinationTableName = "#Source";
							IEnumerator enumerator = null;
							try
							{
								enumerator = dt.Columns.GetEnumerator();
								while (enumerator.MoveNext())
								{
									var dataColumn = ((DataColumn)enumerator.Current);
									sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
								}
							}
							finally
							{
								if (enumerator is IDisposable)
								{
									((IDisposable)(object)enumerator).Dispose();
								}
							}
							await sqlBulkCopy.WriteToServerAsync(dt);
						}
					}
				}
				finally
				{
					if (dt != null)
					{
						((IDisposable)dt).Dispose();
					}
				}
				using (SqlCommand sqlCommand = DbSmsCreditReason.CreateBulkDelete(scConnection, stTransaction))
				{
					process = await sqlCommand.ExecuteNonQueryAsync();
				}
			}
			catch (Exception ex2)
			{
				ProjectData.SetProjectError(ex2);
				ex = ex2;
				ProjectData.ClearProjectError();
			}
			finally
			{
				if (ex == null || stTransaction == null)
				{
					DbSmsCreditReason.DropSourceTempTable(scConnection, stTransaction);
				}
			}
			if (ex != null)
			{
				throw ex;
			}
			return process;
		}
		/// <summary>
		/// Reads the MERGE's OUTPUT rows as (ID, action, record index) and counts each action.
		/// Column 2 is NULL for deletes because no source row exists; for inserts and updates it
		/// holds the upload index.
		/// </summary>
		protected static Changes ProcessMerge(DbSmsCreditReason[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			var num = default(int);
			var num2 = default(int);
			var num3 = default(int);
			using (var sqlDataReader = scMerge.ExecuteReader())
			{
				try
				{
					while (sqlDataReader.Read())
					{
						// Example: the third uploaded record is new, gets index 2 and is inserted
						// as ID 41, so atRecords[2].CreditReasonID becomes 41. An updated row
						// writes back its existing ID unchanged.
						if (!sqlDataReader.IsDBNull(2))
						{
							atRecords[Conversions.ToInteger(sqlDataReader[2])].CreditReasonID = Conversions.ToInteger(sqlDataReader[0]);
						}
						// SQL Server reports $action in upper case, such as INSERT, so it is
						// lowered before it is compared.
						var text = Conversions.ToString(sqlDataReader[1]).ToLower();
						switch (text)
						{
						case "insert":
							checked
							{
								num++;
								break;
							}
						case "update":
							checked
							{
								num2++;
								break;
							}
						case "delete":
							checked
							{
								num3++;
								break;
							}
						default:
							// An action text other than the three known ones is skipped without
							// being counted.
							continue;
						}
					}
				}
				finally
				{
					sqlDataReader.Close();
				}
			}
			return new Changes(num, num2, num3);
		}
		/// <summary>
		/// Async twin of ProcessMerge. The counters sit in a checked block, so an overflow throws
		/// instead of wrapping.
		/// </summary>
		protected static async Task<Changes> ProcessMergeAsync(DbSmsCreditReason[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			checked
			{
				int inserts = default(int);
				int updates = default(int);
				int deletes = default(int);
				using (SqlDataReader reader = await scMerge.ExecuteReaderAsync())
				{
					try
					{
						while (await reader.ReadAsync())
						{
							if (!reader.IsDBNull(2))
							{
								atRecords[Conversions.ToInteger(reader[2])].CreditReasonID = Conversions.ToInteger(reader[0]);
							}
							string acttype = Conversions.ToString(reader[1]).ToLower();
							switch (acttype)
							{
							case "insert":
								inserts++;
								break;
							case "update":
								updates++;
								break;
							case "delete":
								deletes++;
								break;
							default:
								continue;
							}
						}
					}
					finally
					{
						reader.Close();
					}
				}
				return new Changes(inserts, updates, deletes);
			}
		}
		/// <summary>
		/// Builds one DataRow per record in array order and bulk copies them into [#Source]. The
		/// server then gives __RecordIndex__ values 0, 1, 2 and so on, and the code relies on that
		/// numbering following the array order.
		/// </summary>
		protected static void UploadMergeRecordsToTemp(DbSmsCreditReason[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			checked
			{
				// This table has no __RecordIndex__ column, so no mapping is made for it and the
				// server generates the identity.
				var dataTable = DbSmsCreditReason.CreateBulkMergeTable();
				try
				{
					var array = atRecords;
					for (var i = 0; i < array.Length; i++)
					{
						var dbSmsCreditReason = array[i];
						var drRow = dataTable.NewRow();
						dbSmsCreditReason.SetRowMerge(drRow);
						dataTable.Rows.Add(drRow);
					}
					using (var sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						// Refers to the temp table created earlier on the same connection. Running
						// this without CreateMergeSourceTempTable first fails.
						sqlBulkCopy.DestinationTableName = "#Source";
						IEnumerator enumerator = null;
						try
						{
							enumerator = dataTable.Columns.GetEnumerator();
							while (enumerator.MoveNext())
							{
								var dataColumn = ((DataColumn)enumerator.Current);
								sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
							}
						}
						finally
						{
							if (enumerator is IDisposable)
							{
								((IDisposable)(object)enumerator).Dispose();
							}
						}
						// Writes all rows in one bulk operation. An empty array writes nothing,
						// and the MERGE then sees an empty source.
						sqlBulkCopy.WriteToServer(dataTable);
					}
				}
				finally
				{
					if (dataTable != null)
					{
						((IDisposable)dataTable).Dispose();
					}
				}
			}
		}
		/// <summary>
		/// Async twin of UploadMergeRecordsToTemp, with the DataTable disposed by a using block.
		/// </summary>
		protected static async Task UploadMergeRecordsToTempAsync(DbSmsCreditReason[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			checked
			{
				using (DataTable dt = DbSmsCreditReason.CreateBulkMergeTable())
				{
					DbSmsCreditReason[] array = atRecords;
					for (var i = 0; i < array.Length; i++)
					{
						var dbSmsCreditReason = array[i];
						DataRow drRow = dt.NewRow();
						dbSmsCreditReason.SetRowMerge(drRow);
						dt.Rows.Add(drRow);
					}
					using (var sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						sqlBulkCopy.DestinationTableName = "#Source";
						IEnumerator enumerator = null;
						try
						{
							enumerator = dt.Columns.GetEnumerator();
							while (enumerator.MoveNext())
							{
								var dataColumn = ((DataColumn)enumerator.Current);
								sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
							}
						}
						finally
						{
							if (enumerator is IDisposable)
							{
								((IDisposable)(object)enumerator).Dispose();
							}
						}
						await sqlBulkCopy.WriteToServerAsync(dt);
					}
				}
			}
		}
		protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Text columns use VARCHAR(MAX) so no length is enforced at this stage. IDENTITY(0, 1)
			// numbers uploaded rows from 0 so they line up with array indexes, and __MODIFIED__
			// must always be filled.
			string cmdText = "CREATE TABLE [#Source] ([CreditReasonID] INT, [CreditReasonDescription] VARCHAR(MAX), [CreditReasonActive] BIT, [CreditReasonNotificationEmail] VARCHAR(MAX), [CreditReasonNotificationActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (var sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction))
			{
				sqlCommand.CommandTimeout = 30000;
				sqlCommand.ExecuteNonQuery();
			}
		}
		protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string cmdText = "CREATE TABLE [#Source] ([CreditReasonID] INT, [CreditReasonDescription] VARCHAR(MAX), [CreditReasonActive] BIT, [CreditReasonNotificationEmail] VARCHAR(MAX), [CreditReasonNotificationActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction))
			{
				sqlCommand.CommandTimeout = 30000;
				await sqlCommand.ExecuteNonQueryAsync();
			}
		}
		/// <summary>
		/// The delete variant needs only the key column. It shares the [#Source] name, so it cannot
		/// coexist with a merge table on the same connection.
		/// </summary>
		protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string cmdText = "CREATE TABLE [#Source] ([CreditReasonID] INT)";
			using (var sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction))
			{
				sqlCommand.CommandTimeout = 30000;
				sqlCommand.ExecuteNonQuery();
			}
		}
		protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string cmdText = "CREATE TABLE [#Source] ([CreditReasonID] INT)";
			using (SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction))
			{
				sqlCommand.CommandTimeout = 30000;
				await sqlCommand.ExecuteNonQueryAsync();
			}
		}
		/// <summary>
		/// Both bulk paths call this, so a leftover [#Source] from an earlier failure inside a
		/// transaction makes the next CREATE TABLE on that connection fail.
		/// </summary>
		protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string cmdText = "DROP TABLE [#Source]";
			using (var sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction))
			{
				sqlCommand.CommandTimeout = 30000;
				sqlCommand.ExecuteNonQuery();
			}
		}
		protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string cmdText = "DROP TABLE [#Source]";
			using (SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction))
			{
				sqlCommand.CommandTimeout = 30000;
				await sqlCommand.ExecuteNonQueryAsync();
			}
		}
		/// <summary>
		/// Column names must match [#Source] exactly, because the bulk copy maps columns by name.
		/// </summary>
		protected static DataTable CreateBulkMergeTable()
		{
			var dataTable = new DataTable("CreditReason");
		    DataColumnCollection columns = dataTable.Columns;
		    columns.Add("CreditReasonID", typeof(int));
		    columns.Add("CreditReasonDescription", typeof(string));
		    columns.Add("CreditReasonActive", typeof(bool));
		    columns.Add("CreditReasonNotificationEmail", typeof(string));
		    columns.Add("CreditReasonNotificationActive", typeof(bool));
		    // Filled from each record's dirty flag by SetRowMerge.
		    columns.Add("__MODIFIED__", typeof(bool));
		    return dataTable;
		}
		protected static DataTable CreateBulkDeleteTable()
		{
			var dataTable = new DataTable("CreditReason");
			dataTable.Columns.Add("CreditReasonID", typeof(int));
			return dataTable;
		}
		/// <summary>
		/// Returns the single value from the first column of the first row, with any boxed value
		/// type copied by GetObjectValue.
		/// </summary>
		protected static object LoadFromScalar(SqlCommand scCommand)
		{
			return RuntimeHelpers.GetObjectValue(scCommand.ExecuteScalar());
		}
		protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
		{
			return RuntimeHelpers.GetObjectValue(await scCommand.ExecuteScalarAsync());
		}
		/// <summary>
		/// Reads at most one row. Extra rows are ignored, and an empty result gives null.
		/// </summary>
		protected static DbSmsCreditReason LoadFromCommand(SqlCommand scCommand)
		{
			DbSmsCreditReason result = null;
			using (var sqlDataReader = scCommand.ExecuteReader())
			{
				try
				{
					// Uses the fixed-ordinal constructor, so the command must select columns in
					// CreateSelect's order.
					if (sqlDataReader.Read())
					{
						result = new DbSmsCreditReason(sqlDataReader);
					}
				}
				finally
				{
					sqlDataReader.Close();
				}
			}
			return result;
		}
		protected static async Task<DbSmsCreditReason> LoadFromCommandAsync(SqlCommand scCommand)
		{
			DbSmsCreditReason result = null;
			using (var sqlDataReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					if (await sqlDataReader.ReadAsync())
					{
						result = new DbSmsCreditReason(sqlDataReader);
					}
				}
				finally
				{
					sqlDataReader.Close();
				}
			}
			return result;
		}
		/// <summary>
		/// Turns every row into an instance marked as not new, so Save on these records runs an
		/// UPDATE.
		/// </summary>
		protected static List<DbSmsCreditReason> LoadFromCommandList(SqlCommand scCommand)
		{
			var list = new List<DbSmsCreditReason>();
			using (var sqlDataReader = scCommand.ExecuteReader())
			{
				try
				{
					while (sqlDataReader.Read())
					{
						list.Add(new DbSmsCreditReason(sqlDataReader));
					}
				}
				finally
				{
					sqlDataReader.Close();
				}
			}
			return list;
		}
		protected static async Task<List<DbSmsCreditReason>> LoadFromCommandListAsync(SqlCommand scCommand)
		{
			List<DbSmsCreditReason> list = new List<DbSmsCreditReason>();
			using (var sqlDataReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					while (await sqlDataReader.ReadAsync())
					{
						list.Add(new DbSmsCreditReason(sqlDataReader));
					}
				}
				finally
				{
					sqlDataReader.Close();
				}
			}
			return list;
		}
		/// <summary>
		/// Sets the parameter type explicitly instead of letting ADO.NET infer it from the value.
		/// </summary>
		protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
		{
			return new SqlParameter(strName, sdtType)
			{
				Value = RuntimeHelpers.GetObjectValue(objValue)
			};
		}
		/// <summary>
		/// The WHERE fragments are joined with AND, and each one is wrapped in parentheses so any
		/// OR inside a fragment stays grouped.
		/// </summary>
		protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strExpression = "SELECT COUNT(*)\r\nFROM [CreditReason]";
			if (astrWhere != null && astrWhere.Length > 0)
			{
				// Example: {"A = 1", "B = 2"} gives WHERE (A = 1) AND (B = 2), on separate lines.
				// Null or empty arrays add no WHERE clause.
				strExpression = strExpression + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			}
			var sqlCommand = new SqlCommand(strExpression, scConnection, stTransaction);
			sqlCommand.CommandTimeout = 30000;
			if (aspParams != null && aspParams.Length > 0)
			{
				sqlCommand.Parameters.AddRange(aspParams);
			}
			return sqlCommand;
		}
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			return DbSmsCreditReason.CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
		}
		/// <summary>
		/// Any negative limit means no TOP clause. Example: 10 gives SELECT TOP (10) followed by
		/// the column list.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strExpression = (intLimit >= 0) ? ("SELECT TOP (" + Conversions.ToString(intLimit) + ") ") : "SELECT ";
			strExpression += "[CreditReasonID], [CreditReasonDescription], [CreditReasonActive], [CreditReasonNotificationEmail], [CreditReasonNotificationActive]\r\nFROM [CreditReason]";
			if (astrWhere != null && astrWhere.Length > 0)
			{
				strExpression = strExpression + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			}
			if (astrSort != null && astrSort.Length > 0)
			{
				// Sort expressions are joined with commas exactly as given, so each one may carry
				// its own ASC or DESC.
				strExpression = strExpression + "\r\nORDER BY " + string.Join(", ", astrSort);
			}
			var sqlCommand = new SqlCommand(strExpression, scConnection, stTransaction);
			sqlCommand.CommandTimeout = 30000;
			if (aspParams != null && aspParams.Length > 0)
			{
				sqlCommand.Parameters.AddRange(aspParams);
			}
			return sqlCommand;
		}
		protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The OUTPUT goes into a table variable and is selected afterwards. Save then reads
			// that one-row result to learn the generated ID.
			string cmdText = "DECLARE @Output TABLE([CreditReasonID] INT);\r\nINSERT INTO [CreditReason] ([CreditReasonDescription], [CreditReasonActive], [CreditReasonNotificationEmail], [CreditReasonNotificationActive])\r\nOUTPUT INSERTED.[CreditReasonID] INTO @Output\r\nVALUES (@CreditReasonDescription, @CreditReasonActive, @CreditReasonNotificationEmail, @CreditReasonNotificationActive);\r\nSELECT * FROM @Output";
			return new SqlCommand(cmdText, scConnection, stTransaction)
			{
				CommandTimeout = 30000,
				Parameters = 
				{
					{
						"@CreditReasonDescription",
						SqlDbType.NVarChar
					},
					{
						"@CreditReasonActive",
						SqlDbType.Bit
					},
					{
						"@CreditReasonNotificationEmail",
						SqlDbType.NVarChar
					},
					{
						"@CreditReasonNotificationActive",
						SqlDbType.Bit
					}
				}
			};
		}
		protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string cmdText = "UPDATE [CreditReason]\r\nSET [CreditReasonDescription] = @CreditReasonDescription, [CreditReasonActive] = @CreditReasonActive, [CreditReasonNotificationEmail] = @CreditReasonNotificationEmail, [CreditReasonNotificationActive] = @CreditReasonNotificationActive\r\nWHERE ([CreditReasonID] = @CreditReasonID)";
			return new SqlCommand(cmdText, scConnection, stTransaction)
			{
				CommandTimeout = 30000,
				Parameters = 
				{
					{
						"@CreditReasonID",
						SqlDbType.Int
					},
					{
						"@CreditReasonDescription",
						SqlDbType.NVarChar
					},
					{
						"@CreditReasonActive",
						SqlDbType.Bit
					},
					{
						"@CreditReasonNotificationEmail",
						SqlDbType.NVarChar
					},
					{
						"@CreditReasonNotificationActive",
						SqlDbType.Bit
					}
				}
			};
		}
		/// <summary>
		/// Removes the single row with the record's ID; SetParamsDelete fills the one parameter.
		/// </summary>
		protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string cmdText = "DELETE FROM [CreditReason]\r\nWHERE [CreditReasonID] = @CreditReasonID";
			return new SqlCommand(cmdText, scConnection, stTransaction)
			{
				CommandTimeout = 30000,
				Parameters = 
				{
					{
						"@CreditReasonID",
						SqlDbType.Int
					}
				}
			};
		}
		/// <summary>
		/// Builds the MERGE text from flags: each enabled branch adds its WHEN clause. The OUTPUT
		/// clause feeds the table variable that ProcessMerge reads.
		/// </summary>
		protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The ON clause matches equal IDs, or two NULL IDs. A new record carries ID 0, so it
			// matches only a row whose ID is 0 and otherwise goes to the insert branch.
			var text = "DECLARE @Output TABLE([CreditReasonID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [CreditReason] AS d\r\nUSING [#Source] AS s\r\nON (((d.[CreditReasonID] IS NOT NULL AND s.[CreditReasonID] IS NOT NULL AND d.[CreditReasonID] = s.[CreditReasonID]) OR (d.[CreditReasonID] IS NULL AND s.[CreditReasonID] IS NULL)))\r\n";
			// Partition fields narrow the match to rows whose named columns are equal on both
			// sides. Names are bracket-escaped.
			if (astrPartitionFields != null && astrPartitionFields.Length > 0)
			{
			    string text2 = text;
			    string[] array = astrPartitionFields;
			    Func<string, string> selector = strField => "d." + DbSmsCreditReason.EscapeSqlName(strField) + " = s." + DbSmsCreditReason.EscapeSqlName(strField);
			    text = text2 + "AND (" + string.Join(") AND (", array.Select(selector).ToArray()) + ")\r\n";
			}
			// The insert leaves out the ID, so the table generates it, and OUTPUT INSERTED reports
			// it back.
			if (blnInsert)
			{
				text += "WHEN NOT MATCHED BY TARGET\r\n";
				text += "    THEN INSERT ([CreditReasonDescription], [CreditReasonActive], [CreditReasonNotificationEmail], [CreditReasonNotificationActive])\r\n";
				text += "    VALUES (s.[CreditReasonDescription], s.[CreditReasonActive], s.[CreditReasonNotificationEmail], s.[CreditReasonNotificationActive])\r\n";
			}
			if (blnDelete)
			{
				if (astrPartitionFields != null && astrPartitionFields.Length > 0)
				{
				    string text3 = text;
				    string[] array2 = astrPartitionFields;
				    // Limits deletes to target rows in the partition. Each field is compared with
				    // a parameter named @ plus the raw field name, so the command needs such
				    // parameters added before it runs.
				    Func<string, string> selector2 = strField => "d." + DbSmsCreditReason.EscapeSqlName(strField) + " = @" + strField;
				    text = text3 + "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", array2.Select(selector2).ToArray()) + ")\r\n";
				}
				else
				{
					text += "WHEN NOT MATCHED BY SOURCE\r\n";
				}
				text += "    THEN DELETE\r\n";
			}
			// This branch is added last, after the insert and delete branches.
			if (blnUpdate)
			{
				// __MODIFIED__ exists only in the source table, so the unqualified name resolves
				// to s.__MODIFIED__.
				text = text + "WHEN MATCHED AND " + DbSmsCreditReason.EscapeSqlName("__MODIFIED__") + " = 1\r\n";
				text += "    THEN UPDATE SET d.[CreditReasonDescription] = s.[CreditReasonDescription], d.[CreditReasonActive] = s.[CreditReasonActive], d.[CreditReasonNotificationEmail] = s.[CreditReasonNotificationEmail], d.[CreditReasonNotificationActive] = s.[CreditReasonNotificationActive]\r\n";
			}
			// For deleted rows both INSERTED.[CreditReasonID] and s.[__RecordIndex__] are NULL.
			// ProcessMerge relies on that NULL index to skip the ID write-back.
			text += "OUTPUT INSERTED.[CreditReasonID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
			text += "SELECT * FROM @Output";
			return new SqlCommand(text, scConnection, stTransaction)
			{
				CommandTimeout = 30000
			};
		}
		protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// Uses the same NULL-aware key match as the MERGE, joining against the uploaded IDs.
			string cmdText = "DELETE d\r\nFROM [CreditReason] d\r\nINNER JOIN [#Source] s ON (((d.[CreditReasonID] IS NOT NULL AND s.[CreditReasonID] IS NOT NULL AND d.[CreditReasonID] = s.[CreditReasonID]) OR (d.[CreditReasonID] IS NULL AND s.[CreditReasonID] IS NULL)))";
			return new SqlCommand(cmdText, scConnection, stTransaction)
			{
				CommandTimeout = 30000
			};
		}
		/// <summary>
		/// Wraps a name in brackets and doubles any closing bracket. Example: a]b becomes [a]]b].
		/// </summary>
		protected static string EscapeSqlName(string strName)
		{
			return "[" + strName.Replace("]", "]]") + "]";
		}
		/// <summary>
		/// Holds the reader ordinal of each known column, or -1 when the reader lacks it, for use
		/// by the public reader constructor.
		/// </summary>
		public sealed class Ordinals
		{
			public int FieldCreditReasonID;
			public int FieldCreditReasonDescription;
			public int FieldCreditReasonActive;
			public int FieldCreditReasonNotificationEmail;
			public int FieldCreditReasonNotificationActive;
			/// <summary>
			/// Column names are lowered before the lookup, so the match ignores case. Example: with
			/// prefix "cr_", a column named CR_CreditReasonID matches. If a name appears twice,
			/// IndexOf returns the first one.
			/// </summary>
			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
			    var lstFields = new List<string>();
			    checked
			    {
			        var loopTo = drReader.FieldCount - 1;
			        var i = 0;
			        while (true)
			        {
			            if (i > loopTo)
			            {
			                // Runs once, after every name has been collected. The prefix is
			                // compared in lower case too, so a prefix containing capitals never
			                // matches.
			                FieldCreditReasonID = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "creditreasonid");
			                FieldCreditReasonDescription = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "creditreasondescription");
			                FieldCreditReasonActive = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "creditreasonactive");
			                FieldCreditReasonNotificationEmail = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "creditreasonnotificationemail");
			                FieldCreditReasonNotificationActive = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "creditreasonnotificationactive");
			                break;
			            }
			            // Collects the names in ordinal order, so a list index equals the reader
			            // ordinal.
			            lstFields.Add(drReader.GetName(i).ToLower());
			            i++;
			        }
			    }
			}
		}
		/// <summary>
		/// Counts of inserted, updated and deleted rows reported by a bulk merge, plus their sum.
		/// </summary>
		public struct Changes
		{
			public int Total;
			public int Inserted;
			public int Updated;
			public int Deleted;
			public Changes(int intInserted, int intUpdated, int intDeleted)
			{
				this = default(Changes);
				// The sum is checked, so an overflowing total throws instead of wrapping to a
				// negative value.
				Total = checked(intInserted + intUpdated + intDeleted);
				Inserted = intInserted;
				Updated = intUpdated;
				Deleted = intDeleted;
			}
		}
	}
}
