/*
 * Maps rows of the CompanyStatus SQL Server table to change-tracked objects and moves them between
 * memory and the database. Single objects are read with SELECT and written with INSERT, UPDATE or
 * DELETE, and an IsNew and IsDirty flag pair decides which statement Save runs. Lists are written
 * in bulk: the records are copied with SqlBulkCopy into a session temp table #Source, and then a
 * MERGE or a joined DELETE runs against it. A MERGE reports each action it took, which puts new
 * identity values back into the matching objects and is counted into a Changes result. Every bulk
 * call creates #Source and then drops it, so only one bulk operation can run on a connection at a
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public class DbSmsCompanyStatus : INotifyPropertyChanged
{
	/// <summary>
	/// Row counts from one bulk merge, tallied from the actions the MERGE reports.
	/// </summary>
	public struct Changes
	{
		public int Total;

		public int Inserted;

		public int Updated;

		public int Deleted;

		/// <summary>
		/// Total is the sum of the three counts, for example 2 inserted, 1 updated and 0 deleted
		/// give 3; the checked addition throws OverflowException rather than wrapping.
		/// </summary>
		public Changes(int intInserted, int intUpdated, int intDeleted)
		{
			Total = checked(intInserted + intUpdated + intDeleted);
			Inserted = intInserted;
			Updated = intUpdated;
			Deleted = intDeleted;
		}
	}

	/// <summary>
	/// Column positions for a reader whose columns may come in any order or be missing, such as one
	/// from a joined query.
	/// </summary>
	public sealed class Ordinals
	{
		public int FieldCompanyStatusID;

		public int FieldCompanyStatusDescription;

		public int FieldCompanyStatusActive;

		/// <summary>
		/// Column names are lowered before matching, but the prefix is not, so a prefix must be
		/// given in lower case: with "cs_", a column named CS_CompanyStatusID matches
		/// "cs_companystatusid". A column that is not found gets the IndexOf result -1, and the
		/// matching constructor then leaves that field at its default.
		/// </summary>
		public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
		{
			List<string> lstFields = new List<string>();
			int loopTo = drReader.FieldCount - 1;
			for (int i = 0; i <= loopTo; i++)
			{
				lstFields.Add(drReader.GetName(i).ToLower());
			}
			FieldCompanyStatusID = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "companystatusid");
			FieldCompanyStatusDescription = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "companystatusdescription");
			FieldCompanyStatusActive = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "companystatusactive");
		}
	}

	/// <summary>
	/// Backing delegate for PropertyChanged; it is changed only through the compare-and-swap loops
	/// in the event accessors.
	/// </summary>
	private PropertyChangedEventHandler PropertyChangedEvent;

	/// <summary>
	/// SqlCommand.CommandTimeout is measured in seconds, so this stands for 30000 seconds. The
	/// commands below write the literal 30000 rather than this constant.
	/// </summary>
	public const int SQLTIMEOUT = 30000;

	/// <summary>
	/// The same flag column name also appears as a literal in the temp table DDL, in the merge
	/// DataTable and in the MERGE text, so a change here must be made in all of those places.
	/// </summary>
	protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

	/// <summary>
	/// The three arrays below are parallel and follow the table's column order: ID, description,
	/// active.
	/// </summary>
	public static readonly string[] EscapedSelectFields = new string[3] { "[CompanyStatusID]", "[CompanyStatusDescription]", "[CompanyStatusActive]" };

	/// <summary>
	/// A null entry means no length is recorded for that column; only the description carries one,
	/// 200.
	/// </summary>
	public static readonly int?[] FieldLengths = new int?[3] { null, 200, null };

	public static readonly int?[] FieldPrecisions = new int?[3] { null, null, null };

	public static readonly int FieldLength_CompanyStatusDescription = 200;

	private int m_intCompanyStatusID;

	private string m_strCompanyStatusDescription;

	private bool m_blnCompanyStatusActive;

	/// <summary>
	/// True from the public constructor until a successful save or bulk merge. Objects built from a
	/// reader start false, so saving them runs an UPDATE, not an INSERT.
	/// </summary>
	private bool m_blnIsNew;

	/// <summary>
	/// Set only by the description and active setters; it tells Save whether to run an UPDATE and
	/// is copied into the __MODIFIED__ column for bulk merges.
	/// </summary>
	private bool m_blnIsDirty;

	public int CompanyStatusID
	{
		get
		{
			return m_intCompanyStatusID;
		}
		// Changing the ID raises PropertyChanged but does not set the dirty flag, so an ID change
		// alone does not make Save write anything.
		set
		{
			if (!object.Equals(m_intCompanyStatusID, value))
			{
				m_intCompanyStatusID = value;
				RaisePropertyChanged("CompanyStatusID");
			}
		}
	}

	public string CompanyStatusDescription
	{
		get
		{
			return m_strCompanyStatusDescription;
		}
		set
		{
			// object.Equals treats null as equal to null, so assigning the value the property
			// already has neither marks the record dirty nor raises the event.
			if (!object.Equals(m_strCompanyStatusDescription, value))
			{
				m_strCompanyStatusDescription = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("CompanyStatusDescription");
			}
		}
	}

	public bool CompanyStatusActive
	{
		get
		{
			return m_blnCompanyStatusActive;
		}
		set
		{
			if (!object.Equals(m_blnCompanyStatusActive, value))
			{
				m_blnCompanyStatusActive = value;
				m_blnIsDirty = true;
				RaisePropertyChanged("CompanyStatusActive");
			}
		}
	}

	public event PropertyChangedEventHandler PropertyChanged
	{
		// Lock-free subscribe: combine onto the delegate that was read, then swap it in only if no
		// other thread replaced it in the meantime; otherwise retry with the newer value.
		add
		{
			PropertyChangedEventHandler current = PropertyChangedEvent;
			PropertyChangedEventHandler previous;
			do
			{
				previous = current;
				PropertyChangedEventHandler combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
				current = Interlocked.CompareExchange(ref PropertyChangedEvent, combined, previous);
			}
			while (current != previous);
		}
		// Same retry loop as add, using Delegate.Remove; removing a handler that was never added
		// leaves the delegate unchanged.
		remove
		{
			PropertyChangedEventHandler current = PropertyChangedEvent;
			PropertyChangedEventHandler previous;
			do
			{
				previous = current;
				PropertyChangedEventHandler reduced = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
				current = Interlocked.CompareExchange(ref PropertyChangedEvent, reduced, previous);
			}
			while (current != previous);
		}
	}

	/// <summary>
	/// A record built here is new, so its first Save inserts it and takes the generated ID from the
	/// database.
	/// </summary>
	public DbSmsCompanyStatus()
	{
		m_blnIsNew = true;
	}

	/// <summary>
	/// Reads by position 0, 1 and 2, which relies on the column order that CreateSelect produces:
	/// ID, description, active.
	/// </summary>
	protected DbSmsCompanyStatus(SqlDataReader drReader)
	{
		m_intCompanyStatusID = Conversions.ToInteger(drReader[0]);
		m_strCompanyStatusDescription = Conversions.ToString(drReader[1]);
		m_blnCompanyStatusActive = Conversions.ToBoolean(drReader[2]);
	}

	/// <summary>
	/// Each field is read only when its ordinal is found (not -1); fields whose columns are absent
	/// keep their defaults (0, null, false).
	/// </summary>
	public DbSmsCompanyStatus(SqlDataReader drReader, Ordinals oOrdinals)
	{
		if (oOrdinals.FieldCompanyStatusID > -1)
		{
			m_intCompanyStatusID = Conversions.ToInteger(drReader[oOrdinals.FieldCompanyStatusID]);
		}
		if (oOrdinals.FieldCompanyStatusDescription > -1)
		{
			m_strCompanyStatusDescription = Conversions.ToString(drReader[oOrdinals.FieldCompanyStatusDescription]);
		}
		if (oOrdinals.FieldCompanyStatusActive > -1)
		{
			m_blnCompanyStatusActive = Conversions.ToBoolean(drReader[oOrdinals.FieldCompanyStatusActive]);
		}
	}

	protected void RaisePropertyChanged(string strPropertyName)
	{
		// Copies the delegate to a local first, so a handler that unsubscribes on another thread
		// between the null check and the call cannot cause a null invocation.
		PropertyChangedEventHandler propertyChangedEvent = PropertyChangedEvent;
		if (propertyChangedEvent != null)
		{
			propertyChangedEvent(this, new PropertyChangedEventArgs(strPropertyName));
		}
	}

	/// <summary>
	/// Parameter positions follow the order in which CreateInsert adds them: description, then
	/// active. The ID is not sent because the database generates it.
	/// </summary>
	protected void SetParamsInsert(SqlCommand scCommand)
	{
		scCommand.Parameters[0].Value = m_strCompanyStatusDescription;
		scCommand.Parameters[1].Value = m_blnCompanyStatusActive;
	}

	/// <summary>
	/// Positions follow CreateUpdate: the ID used by the WHERE clause first, then the two SET
	/// values.
	/// </summary>
	protected void SetParamsUpdate(SqlCommand scCommand)
	{
		scCommand.Parameters[0].Value = m_intCompanyStatusID;
		scCommand.Parameters[1].Value = m_strCompanyStatusDescription;
		scCommand.Parameters[2].Value = m_blnCompanyStatusActive;
	}

	protected void SetParamsDelete(SqlCommand scCommand)
	{
		scCommand.Parameters[0].Value = m_intCompanyStatusID;
	}

	/// <summary>
	/// Positions follow CreateBulkMergeTable. The dirty flag goes into __MODIFIED__, which the
	/// MERGE checks before it updates a matched row.
	/// </summary>
	protected void SetRowMerge(DataRow drRow)
	{
		drRow[0] = m_intCompanyStatusID;
		drRow[1] = m_strCompanyStatusDescription;
		drRow[2] = m_blnCompanyStatusActive;
		drRow[3] = m_blnIsDirty;
	}

	protected void SetRowDelete(DataRow drRow)
	{
		drRow[0] = m_intCompanyStatusID;
	}

	/// <summary>
	/// With no WHERE clauses this counts every row in the table. ExecuteScalar returns the single
	/// COUNT(*) value.
	/// </summary>
	public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		using (SqlCommand sqlCommand = CreateCount(null, null, scConnection, stTransaction))
		{
			return Conversions.ToInteger(LoadFromScalar(sqlCommand));
		}
	}

	public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		using SqlCommand sqlCommand = CreateCount(null, null, scConnection, stTransaction);
		return Conversions.ToInteger(await LoadFromScalarAsync(sqlCommand));
	}

	/// <summary>
	/// No filter, sort or limit is given, so this returns every row, in whatever order the server
	/// returns them.
	/// </summary>
	public static List<DbSmsCompanyStatus> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		using (SqlCommand sqlCommand = CreateSelect(null, null, null, scConnection, stTransaction))
		{
			return LoadFromCommandList(sqlCommand);
		}
	}

	public static async Task<List<DbSmsCompanyStatus>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		using SqlCommand sqlCommand = CreateSelect(null, null, null, scConnection, stTransaction);
		return await LoadFromCommandListAsync(sqlCommand);
	}

	/// <summary>
	/// Returns null when no row has this ID; if more than one row matched, only the first would be
	/// used.
	/// </summary>
	public static DbSmsCompanyStatus LoadByID(int intCompanyStatusID, SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		using SqlCommand sqlCommand = CreateSelect(new string[1] { "[CompanyStatusID] = @CompanyStatusID" }, new SqlParameter[1]
		{
			CreateParam("@CompanyStatusID", SqlDbType.Int, intCompanyStatusID)
		}, null, scConnection, stTransaction);
		return LoadFromCommand(sqlCommand);
	}

	public static async Task<DbSmsCompanyStatus> LoadByIDAsync(int intCompanyStatusID, SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		using SqlCommand sqlCommand = CreateSelect(new string[1] { "[CompanyStatusID] = @CompanyStatusID" }, new SqlParameter[1]
		{
			CreateParam("@CompanyStatusID", SqlDbType.Int, intCompanyStatusID)
		}, null, scConnection, stTransaction);
		return await LoadFromCommandAsync(sqlCommand);
	}

	/// <summary>
	/// A new record is inserted; an existing one is updated only when it is dirty; a clean existing
	/// record causes no database call at all. The flags are reset only after the command succeeds,
	/// so a failed save can be retried.
	/// </summary>
	public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		if (m_blnIsNew)
		{
			using SqlCommand sqlCommand = CreateInsert(scConnection, stTransaction);
			SetParamsInsert(sqlCommand);
			using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
			{
				try
				{
					// The insert command returns the generated ID as a one-row result. Assigning
					// it through the property raises PropertyChanged for CompanyStatusID.
					if (sqlDataReader.Read())
					{
						CompanyStatusID = Conversions.ToInteger(sqlDataReader[0]);
					}
				}
				finally
				{
					sqlDataReader.Close();
				}
			}
			m_blnIsNew = false;
			m_blnIsDirty = false;
		}
		else if (m_blnIsDirty)
		{
			using SqlCommand sqlCommand2 = CreateUpdate(scConnection, stTransaction);
			SetParamsUpdate(sqlCommand2);
			sqlCommand2.ExecuteNonQuery();
			m_blnIsNew = false;
			m_blnIsDirty = false;
		}
	}

	/// <summary>
	/// Asynchronous form of Save with the same decisions and the same flag handling.
	/// </summary>
	public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		if (m_blnIsNew)
		{
			using SqlCommand sqlCommand = CreateInsert(scConnection, stTransaction);
			SetParamsInsert(sqlCommand);
			using (SqlDataReader sqlDataReader = await sqlCommand.ExecuteReaderAsync())
			{
				try
				{
					if (await sqlDataReader.ReadAsync())
					{
						CompanyStatusID = Conversions.ToInteger(sqlDataReader[0]);
					}
				}
				finally
				{
					sqlDataReader.Close();
				}
			}
			m_blnIsNew = false;
			m_blnIsDirty = false;
		}
		else if (m_blnIsDirty)
		{
			using SqlCommand sqlCommand2 = CreateUpdate(scConnection, stTransaction);
			SetParamsUpdate(sqlCommand2);
			await sqlCommand2.ExecuteNonQueryAsync();
			m_blnIsNew = false;
			m_blnIsDirty = false;
		}
	}

	/// <summary>
	/// A record that has never been saved has no row, so nothing is sent for it. The object's flags
	/// are left as they are after the delete.
	/// </summary>
	public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		if (!m_blnIsNew)
		{
			using SqlCommand sqlCommand = CreateDelete(scConnection, stTransaction);
			SetParamsDelete(sqlCommand);
			sqlCommand.ExecuteNonQuery();
		}
	}

	public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		if (!m_blnIsNew)
		{
			using SqlCommand sqlCommand = CreateDelete(scConnection, stTransaction);
			SetParamsDelete(sqlCommand);
			await sqlCommand.ExecuteNonQueryAsync();
		}
	}

	/// <summary>
	/// Only new or dirty records are sent, and they keep their list order. The array position of
	/// each record becomes its __RecordIndex__ in #Source, which is how generated IDs find their
	/// way back to the right object. Deletes are disabled, so rows missing from the list stay in
	/// the table.
	/// </summary>
	public static Changes Save(List<DbSmsCompanyStatus> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		LinkedList<DbSmsCompanyStatus> linkedList = new LinkedList<DbSmsCompanyStatus>();
		foreach (DbSmsCompanyStatus current in lstRecords)
		{
			if (current.m_blnIsNew || current.m_blnIsDirty)
			{
				linkedList.AddLast(current);
			}
		}
		return BulkMerge(linkedList.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
	}

	public static async Task<Changes> SaveAsync(List<DbSmsCompanyStatus> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		LinkedList<DbSmsCompanyStatus> linkedList = new LinkedList<DbSmsCompanyStatus>();
		foreach (DbSmsCompanyStatus current in lstRecords)
		{
			if (current.m_blnIsNew || current.m_blnIsDirty)
			{
				linkedList.AddLast(current);
			}
		}
		return await BulkMergeAsync(linkedList.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
	}

	/// <summary>
	/// Makes the table match the list: unmatched records are inserted, matched dirty ones are
	/// updated, and every table row whose ID is not in the list is deleted. An empty list therefore
	/// deletes every row. All records, including clean ones, are uploaded, and all have their flags
	/// reset on success.
	/// </summary>
	public static Changes Sync(List<DbSmsCompanyStatus> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		return BulkMerge(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
	}

	public static async Task<Changes> SyncAsync(List<DbSmsCompanyStatus> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		return await BulkMergeAsync(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
	}

	/// <summary>
	/// Deletes the rows whose IDs match the records and returns the number of rows removed; the
	/// objects' flags are not changed.
	/// </summary>
	public static int Delete(List<DbSmsCompanyStatus> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
	}

	public static async Task<int> DeleteAsync(List<DbSmsCompanyStatus> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
	{
		return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
	}

	/// <summary>
	/// Order matters: the temp table must exist before the upload, and the MERGE reads what the
	/// upload wrote. Creating the table happens outside the try, so if it fails there is nothing to
	/// drop. Any error is held until the finally block has run and is then rethrown.
	/// </summary>
	protected static Changes BulkMerge(DbSmsCompanyStatus[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		Changes result = default(Changes);
		Exception ex = null;
		CreateMergeSourceTempTable(scConnection, stTransaction);
		try
		{
			UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
			using SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction);
			result = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
		}
		catch (Exception ex3)
		{
			ProjectData.SetProjectError(ex3);
			Exception ex2 = ex3;
			ex = ex2;
			ProjectData.ClearProjectError();
		}
		finally
		{
			// The drop runs after success, or after a failure when no transaction was supplied.
			// After a failure inside a transaction it is skipped, and #Source is left to the
			// caller's handling of that transaction.
			if (ex == null || stTransaction == null)
			{
				DropSourceTempTable(scConnection, stTransaction);
			}
		}
		if (ex != null)
		{
			throw ex;
		}
		// Flags are cleared only after the whole merge succeeded, so after a failure every record
		// still reports itself as new or dirty and can be sent again.
		DbSmsCompanyStatus[] array = atRecords;
		foreach (DbSmsCompanyStatus obj in array)
		{
			obj.m_blnIsNew = false;
			obj.m_blnIsDirty = false;
		}
		return result;
	}

	/// <summary>
	/// Asynchronous form of BulkMerge with the same order of steps and the same drop and rethrow
	/// rules.
	/// </summary>
	protected static async Task<Changes> BulkMergeAsync(DbSmsCompanyStatus[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		Changes result = default(Changes);
		Exception ex = null;
		await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
		try
		{
			await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
			using SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction);
			result = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
		}
		catch (Exception ex3)
		{
			ProjectData.SetProjectError(ex3);
			Exception ex2 = ex3;
			ex = ex2;
			ProjectData.ClearProjectError();
		}
		finally
		{
			if (ex == null || stTransaction == null)
			{
				DropSourceTempTable(scConnection, stTransaction);
			}
		}
		if (ex != null)
		{
			throw ex;
		}
		DbSmsCompanyStatus[] array = atRecords;
		foreach (DbSmsCompanyStatus obj in array)
		{
			obj.m_blnIsNew = false;
			obj.m_blnIsDirty = false;
		}
		return result;
	}

	/// <summary>
	/// Uploads only the IDs into a one-column #Source and deletes the table rows joined to it. The
	/// result is the DELETE's affected-row count, so IDs with no row in the table add nothing to
	/// it.
	/// </summary>
	protected static int BulkDelete(DbSmsCompanyStatus[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		int result = default(int);
		IEnumerator enumerator = default(IEnumerator);
		DataRow dataRow = default(DataRow);
		Exception ex = null;
		CreateDeleteSourceTempTable(scConnection, stTransaction);
		try
		{
			DataTable deleteRow = CreateBulkDeleteTable();
			try
			{
				DbSmsCompanyStatus[] array = atRecords;
				foreach (DbSmsCompanyStatus dbSmsCompanyStatus in array)
				{
					dataRow = deleteRow.NewRow();
					dbSmsCompanyStatus.SetRowDelete(dataRow);
					deleteRow.Rows.Add(dataRow);
				}
				using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
				sqlBulkCopy.DestinationTableName = "#Source";
				try
				{
					// Columns are mapped by name, so column order in the DataTable does not
					// matter.
					enumerator = deleteRow.Columns.GetEnumerator();
					while (enumerator.MoveNext())
					{
						DataColumn dataColumn = (DataColumn)enumerator.Current;
						sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
					}
				}
				finally
				{
					if (enumerator is IDisposable)
					{
						(enumerator as IDisposable).Dispose();
					}
				}
				sqlBulkCopy.WriteToServer(deleteRow);
			}
			finally
			{
				if (deleteRow != null)
				{
					((IDisposable)deleteRow).Dispose();
				}
			}
			using SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction);
			result = scDelete.ExecuteNonQuery();
		}
		catch (Exception ex3)
		{
			ProjectData.SetProjectError(ex3);
			Exception ex2 = ex3;
			ex = ex2;
			ProjectData.ClearProjectError();
		}
		finally
		{
			if (ex == null || stTransaction == null)
			{
				DropSourceTempTable(scConnection, stTransaction);
			}
		}
		if (ex != null)
		{
			throw ex;
		}
		return result;
	}

	/// <summary>
	/// Asynchronous form of BulkDelete with the same steps, drop rule and rethrow.
	/// </summary>
	protected static async Task<int> BulkDeleteAsync(DbSmsCompanyStatus[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		int result = default(int);
		Exception ex = null;
		await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
		try
		{
			using (DataTable deleteTable = CreateBulkDeleteTable())
			{
				foreach (DbSmsCompanyStatus dbSmsCompanyStatus in atRecords)
				{
					DataRow dataRow = deleteTable.NewRow();
					dbSmsCompanyStatus.SetRowDelete(dataRow);
					deleteTable.Rows.Add(dataRow);
				}
				using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
				sqlBulkCopy.DestinationTableName = "#Source";
				foreach (DataColumn dataColumn in deleteTable.Columns)
				{
					sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
				}
				await sqlBulkCopy.WriteToServerAsync(deleteTable);
			}
			using SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction);
			result = await scDelete.ExecuteNonQueryAsync();
		}
		catch (Exception ex3)
		{
			ProjectData.SetProjectError(ex3);
			Exception ex2 = ex3;
			ex = ex2;
			ProjectData.ClearProjectError();
		}
		finally
		{
			if (ex == null || stTransaction == null)
			{
				DropSourceTempTable(scConnection, stTransaction);
			}
		}
		if (ex != null)
		{
			throw ex;
		}
		return result;
	}

	/// <summary>
	/// Each output row of the MERGE carries the resulting ID (column 0), the action name (column 1)
	/// and the source __RecordIndex__ (column 2). For example, with records [new, ID 5 dirty], the
	/// output (12, INSERT, 0) and (5, UPDATE, 1) sets the first record's ID to 12 and returns
	/// Changes(1, 1, 0).
	/// </summary>
	protected static Changes ProcessMerge(DbSmsCompanyStatus[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		int num = default(int);
		int num2 = default(int);
		int num3 = default(int);
		using (SqlDataReader sqlDataReader = scMerge.ExecuteReader())
		{
			try
			{
				while (sqlDataReader.Read())
				{
					// Delete rows come from table rows that have no source row, so their record
					// index is null and there is no object to update. Update rows write back the
					// ID the object already has.
					if (!sqlDataReader.IsDBNull(2))
					{
						atRecords[Conversions.ToInteger(sqlDataReader[2])].CompanyStatusID = Conversions.ToInteger(sqlDataReader[0]);
					}
					// $action yields upper-case INSERT, UPDATE or DELETE; lowering it makes the
					// comparison independent of case. Matched rows skipped because __MODIFIED__ is
					// 0 produce no output row and are not counted.
					string text = Conversions.ToString(sqlDataReader[1]).ToLower();
					if (!(text == "insert"))
					{
						if (!(text == "update"))
						{
							if (text == "delete")
							{
								checked
								{
									num3++;
									continue;
								}
							}
							continue;
						}
						checked
						{
							num2++;
							continue;
						}
					}
					checked
					{
						num++;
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
	/// Asynchronous form of ProcessMerge that reads the same three output columns and counts the
	/// actions the same way.
	/// </summary>
	protected static async Task<Changes> ProcessMergeAsync(DbSmsCompanyStatus[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		int num = default(int);
		int num2 = default(int);
		int num3 = default(int);
		using (SqlDataReader sqlDataReader = await scMerge.ExecuteReaderAsync())
		{
			try
			{
				while (await sqlDataReader.ReadAsync())
				{
					if (!sqlDataReader.IsDBNull(2))
					{
						atRecords[Conversions.ToInteger(sqlDataReader[2])].CompanyStatusID = Conversions.ToInteger(sqlDataReader[0]);
					}
					string text = Conversions.ToString(sqlDataReader[1]).ToLower();
					if (text == "insert")
					{
						num = checked(num + 1);
					}
					else if (text == "update")
					{
						num2 = checked(num2 + 1);
					}
					else if (text == "delete")
					{
						num3 = checked(num3 + 1);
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
	/// Builds one DataTable row per record in array order and bulk copies them into #Source.
	/// __RecordIndex__ is not in the DataTable; the IDENTITY(0, 1) column fills it as rows arrive,
	/// so the k-th uploaded row carries index k.
	/// </summary>
	protected static void UploadMergeRecordsToTemp(DbSmsCompanyStatus[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		DataRow dataRow = default(DataRow);
		DataTable dataTable = CreateBulkMergeTable();
		try
		{
			DbSmsCompanyStatus[] array = atRecords;
			foreach (DbSmsCompanyStatus dbSmsCompanyStatus in array)
			{
				dataRow = dataTable.NewRow();
				dbSmsCompanyStatus.SetRowMerge(dataRow);
				dataTable.Rows.Add(dataRow);
			}
			using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
			sqlBulkCopy.DestinationTableName = "#Source";
			IEnumerator enumerator = default(IEnumerator);
			try
			{
				enumerator = dataTable.Columns.GetEnumerator();
				while (enumerator.MoveNext())
				{
					DataColumn dataColumn = (DataColumn)enumerator.Current;
					sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
				}
			}
			finally
			{
				if (enumerator is IDisposable)
				{
					(enumerator as IDisposable).Dispose();
				}
			}
			// #Source must already exist; this method does not create it.
			sqlBulkCopy.WriteToServer(dataTable);
		}
		finally
		{
			if (dataTable != null)
			{
				((IDisposable)dataTable).Dispose();
			}
		}
	}

	/// <summary>
	/// Asynchronous form of the upload, with the same name-based column mapping.
	/// </summary>
	protected static async Task UploadMergeRecordsToTempAsync(DbSmsCompanyStatus[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		using DataTable dataTable = CreateBulkMergeTable();
		foreach (DbSmsCompanyStatus dbSmsCompanyStatus in atRecords)
		{
			DataRow dataRow = dataTable.NewRow();
			dbSmsCompanyStatus.SetRowMerge(dataRow);
			dataTable.Rows.Add(dataRow);
		}
		using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
		sqlBulkCopy.DestinationTableName = "#Source";
		foreach (DataColumn dataColumn in dataTable.Columns)
		{
			sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
		}
		await sqlBulkCopy.WriteToServerAsync(dataTable);
	}

	/// <summary>
	/// The temp table has the table's three columns, plus a 0-based row index used to map MERGE
	/// output back to array positions and the NOT NULL modified flag. CREATE fails if #Source
	/// already exists on this connection, for example when an earlier failed transaction left it in
	/// place.
	/// </summary>
	protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string cmdText = "CREATE TABLE [#Source] ([CompanyStatusID] INT, [CompanyStatusDescription] VARCHAR(MAX), [CompanyStatusActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
		using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		sqlCommand.CommandTimeout = 30000;
		sqlCommand.ExecuteNonQuery();
	}

	protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string cmdText = "CREATE TABLE [#Source] ([CompanyStatusID] INT, [CompanyStatusDescription] VARCHAR(MAX), [CompanyStatusActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
		using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		sqlCommand.CommandTimeout = 30000;
		await sqlCommand.ExecuteNonQueryAsync();
	}

	/// <summary>
	/// The delete variant needs only the ID column, because rows are matched on ID alone.
	/// </summary>
	protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string cmdText = "CREATE TABLE [#Source] ([CompanyStatusID] INT)";
		using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		sqlCommand.CommandTimeout = 30000;
		sqlCommand.ExecuteNonQuery();
	}

	protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string cmdText = "CREATE TABLE [#Source] ([CompanyStatusID] INT)";
		using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		sqlCommand.CommandTimeout = 30000;
		await sqlCommand.ExecuteNonQueryAsync();
	}

	/// <summary>
	/// Shared by both bulk paths because both name the temp table #Source.
	/// </summary>
	protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string cmdText = "DROP TABLE [#Source]";
		using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		sqlCommand.CommandTimeout = 30000;
		sqlCommand.ExecuteNonQuery();
	}

	/// <summary>
	/// Asynchronous form of the drop statement.
	/// </summary>
	protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string cmdText = "DROP TABLE [#Source]";
		using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		sqlCommand.CommandTimeout = 30000;
		await sqlCommand.ExecuteNonQueryAsync();
	}

	/// <summary>
	/// Column names must match the #Source columns exactly, because SqlBulkCopy is mapped by name.
	/// </summary>
	protected static DataTable CreateBulkMergeTable()
	{
		return new DataTable("CompanyStatus")
		{
			Columns = { 
			{
				"CompanyStatusID",
				typeof(int)
			},
			{
				"CompanyStatusDescription",
				typeof(string)
			},
			{
				"CompanyStatusActive",
				typeof(bool)
			},
			{
				"__MODIFIED__",
				typeof(bool)
			} }
		};
	}

	protected static DataTable CreateBulkDeleteTable()
	{
		return new DataTable("CompanyStatus")
		{
			Columns = { 
			{
				"CompanyStatusID",
				typeof(int)
			} }
		};
	}

	/// <summary>
	/// Returns the first column of the first row, or null when the command returns no rows.
	/// </summary>
	protected static object LoadFromScalar(SqlCommand scCommand)
	{
		return scCommand.ExecuteScalar();
	}

	protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
	{
		return await scCommand.ExecuteScalarAsync();
	}

	/// <summary>
	/// Returns null when the command yields no rows; any rows after the first are ignored.
	/// </summary>
	protected static DbSmsCompanyStatus LoadFromCommand(SqlCommand scCommand)
	{
		DbSmsCompanyStatus result = null;
		using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
		{
			try
			{
				if (sqlDataReader.Read())
				{
					result = new DbSmsCompanyStatus(sqlDataReader);
				}
			}
			finally
			{
				sqlDataReader.Close();
			}
		}
		return result;
	}

	protected static async Task<DbSmsCompanyStatus> LoadFromCommandAsync(SqlCommand scCommand)
	{
		DbSmsCompanyStatus result = null;
		using (SqlDataReader sqlDataReader = await scCommand.ExecuteReaderAsync())
		{
			try
			{
				if (await sqlDataReader.ReadAsync())
				{
					result = new DbSmsCompanyStatus(sqlDataReader);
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
	/// An empty result gives an empty list, not null.
	/// </summary>
	protected static List<DbSmsCompanyStatus> LoadFromCommandList(SqlCommand scCommand)
	{
		List<DbSmsCompanyStatus> list = new List<DbSmsCompanyStatus>();
		using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
		{
			try
			{
				while (sqlDataReader.Read())
				{
					list.Add(new DbSmsCompanyStatus(sqlDataReader));
				}
			}
			finally
			{
				sqlDataReader.Close();
			}
		}
		return list;
	}

	protected static async Task<List<DbSmsCompanyStatus>> LoadFromCommandListAsync(SqlCommand scCommand)
	{
		List<DbSmsCompanyStatus> list = new List<DbSmsCompanyStatus>();
		using (SqlDataReader sqlDataReader = await scCommand.ExecuteReaderAsync())
		{
			try
			{
				while (await sqlDataReader.ReadAsync())
				{
					list.Add(new DbSmsCompanyStatus(sqlDataReader));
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
	/// Creates a typed parameter with its value already set, for WHERE clauses that are passed into
	/// CreateSelect or CreateCount.
	/// </summary>
	protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
	{
		return new SqlParameter(strName, sdtType)
		{
			Value = RuntimeHelpers.GetObjectValue(objValue)
		};
	}

	/// <summary>
	/// The WHERE strings are inserted into the SQL text as they are; values must go through
	/// aspParams.
	/// </summary>
	protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string cmdText = "SELECT COUNT(*)\r\nFROM [CompanyStatus]";
		if (astrWhere != null && astrWhere.Length > 0)
		{
			cmdText = cmdText + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
		}
		SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
		sqlCommand.CommandTimeout = 30000;
		if (aspParams != null && aspParams.Length > 0)
		{
			sqlCommand.Parameters.AddRange(aspParams);
		}
		return sqlCommand;
	}

	/// <summary>
	/// A limit of -1 means no TOP clause.
	/// </summary>
	protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
	}

	/// <summary>
	/// Any limit of zero or more adds TOP, for example 10 gives "SELECT TOP (10) ". Where clauses
	/// are each wrapped in parentheses and joined with AND, so {"A", "B"} becomes WHERE (A) AND
	/// (B). Sort strings are joined with commas after ORDER BY.
	/// </summary>
	protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string text = ((intLimit >= 0) ? ("SELECT TOP (" + Conversions.ToString(intLimit) + ") ") : "SELECT ");
		text += "[CompanyStatusID], [CompanyStatusDescription], [CompanyStatusActive]\r\nFROM [CompanyStatus]";
		if (astrWhere != null && astrWhere.Length > 0)
		{
			text = text + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
		}
		if (astrSort != null && astrSort.Length > 0)
		{
			text = text + "\r\nORDER BY " + string.Join(", ", astrSort);
		}
		SqlCommand sqlCommand = new SqlCommand(text, scConnection, stTransaction);
		sqlCommand.CommandTimeout = 30000;
		if (aspParams != null && aspParams.Length > 0)
		{
			sqlCommand.Parameters.AddRange(aspParams);
		}
		return sqlCommand;
	}

	/// <summary>
	/// The generated ID is sent to a table variable through OUTPUT INTO and then selected, so Save
	/// can read it back as a result row.
	/// </summary>
	protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string cmdText = "DECLARE @Output TABLE([CompanyStatusID] INT);\r\nINSERT INTO [CompanyStatus] ([CompanyStatusDescription], [CompanyStatusActive])\r\nOUTPUT INSERTED.[CompanyStatusID] INTO @Output\r\nVALUES (@CompanyStatusDescription, @CompanyStatusActive);\r\nSELECT * FROM @Output";
		return new SqlCommand(cmdText, scConnection, stTransaction)
		{
			CommandTimeout = 30000,
			Parameters = 
			{
				{
					"@CompanyStatusDescription",
					SqlDbType.NVarChar
				},
				{
					"@CompanyStatusActive",
					SqlDbType.Bit
				}
			}
		};
	}

	/// <summary>
	/// Parameters are added in the order SetParamsUpdate fills them: ID, description, active.
	/// </summary>
	protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string cmdText = "UPDATE [CompanyStatus]\r\nSET [CompanyStatusDescription] = @CompanyStatusDescription, [CompanyStatusActive] = @CompanyStatusActive\r\nWHERE ([CompanyStatusID] = @CompanyStatusID)";
		return new SqlCommand(cmdText, scConnection, stTransaction)
		{
			CommandTimeout = 30000,
			Parameters = 
			{
				{
					"@CompanyStatusID",
					SqlDbType.Int
				},
				{
					"@CompanyStatusDescription",
					SqlDbType.NVarChar
				},
				{
					"@CompanyStatusActive",
					SqlDbType.Bit
				}
			}
		};
	}

	protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string cmdText = "DELETE FROM [CompanyStatus]\r\nWHERE [CompanyStatusID] = @CompanyStatusID";
		return new SqlCommand(cmdText, scConnection, stTransaction)
		{
			CommandTimeout = 30000,
			Parameters = 
			{
				{
					"@CompanyStatusID",
					SqlDbType.Int
				}
			}
		};
	}

	/// <summary>
	/// Builds a MERGE from #Source into CompanyStatus that matches rows on ID, where a NULL ID on
	/// both sides also counts as a match. Each enabled flag adds its clause: insert for unmatched
	/// source rows, delete for unmatched table rows, and update for matched rows flagged as
	/// modified. The OUTPUT clause collects the ID, the action and the source index, which are then
	/// selected for ProcessMerge.
	/// </summary>
	protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
	{
		// With partition fields, for example "Region", the ON clause also needs d.[Region] =
		// s.[Region]. The delete clause is then limited to rows where d.[Region] = @Region, and
		// this method adds no parameters for that, so the caller must add them.
		Func<string, string> selector = (string strField) => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField);
		Func<string, string> selector2 = (string strField) => "d." + EscapeSqlName(strField) + " = @" + strField;
		string cmdText = "DECLARE @Output TABLE([CompanyStatusID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [CompanyStatus] AS d\r\nUSING [#Source] AS s\r\nON (((d.[CompanyStatusID] IS NOT NULL AND s.[CompanyStatusID] IS NOT NULL AND d.[CompanyStatusID] = s.[CompanyStatusID]) OR (d.[CompanyStatusID] IS NULL AND s.[CompanyStatusID] IS NULL)))\r\n" + ((astrPartitionFields != null && astrPartitionFields.Length > 0) ? ("AND (" + string.Join(") AND (", astrPartitionFields.Select(selector).ToArray()) + ")\r\n") : "") + (blnInsert ? "WHEN NOT MATCHED BY TARGET\r\n    THEN INSERT ([CompanyStatusDescription], [CompanyStatusActive])\r\n    VALUES (s.[CompanyStatusDescription], s.[CompanyStatusActive])\r\n" : "") + (blnDelete ? (((astrPartitionFields != null && astrPartitionFields.Length > 0) ? ("WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(selector2).ToArray()) + ")\r\n") : "WHEN NOT MATCHED BY SOURCE\r\n") + "    THEN DELETE\r\n") : "") + (blnUpdate ? ("WHEN MATCHED AND " + EscapeSqlName("__MODIFIED__") + " = 1\r\n    THEN UPDATE SET d.[CompanyStatusDescription] = s.[CompanyStatusDescription], d.[CompanyStatusActive] = s.[CompanyStatusActive]\r\n") : "") + "OUTPUT INSERTED.[CompanyStatusID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
		cmdText += "SELECT * FROM @Output";
		return new SqlCommand(cmdText, scConnection, stTransaction)
		{
			CommandTimeout = 30000
		};
	}

	/// <summary>
	/// Deletes by an inner join on ID, so only table rows whose ID appears in #Source are removed.
	/// The IS NULL branch pairs null with null, but SetRowDelete always writes an int, so uploaded
	/// IDs are never null.
	/// </summary>
	protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
	{
		string cmdText = "DELETE d\r\nFROM [CompanyStatus] d\r\nINNER JOIN [#Source] s ON (((d.[CompanyStatusID] IS NOT NULL AND s.[CompanyStatusID] IS NOT NULL AND d.[CompanyStatusID] = s.[CompanyStatusID]) OR (d.[CompanyStatusID] IS NULL AND s.[CompanyStatusID] IS NULL)))";
		return new SqlCommand(cmdText, scConnection, stTransaction)
		{
			CommandTimeout = 30000
		};
	}

	/// <summary>
	/// Wraps a name in brackets and doubles any closing bracket, so "a]b" becomes "[a]]b]".
	/// </summary>
	protected static string EscapeSqlName(string strName)
	{
		return "[" + strName.Replace("]", "]]") + "]";
	}
}
