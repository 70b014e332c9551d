/*
 * Maps rows of the PosLoyaltyCards table to objects and back, with single-row reads and writes and
 * set-based bulk operations. Objects come either from the public constructor, which gives a new
 * GUID and the new flag, or from a SqlDataReader, and property setters mark them dirty so that
 * Save chooses between INSERT, UPDATE or nothing. Bulk saves and syncs copy the records into a
 * session temp table named #Source with SqlBulkCopy, run one MERGE against it and count the
 * actions it reports. They then drop the table and clear each record's flags. Bulk deletes follow
 * the same create, upload, execute and drop order with a one-column #Source.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

public partial class DbPcsPosLoyaltyCard : INotifyPropertyChanged
{
	/// <summary>
	/// Applied to every command this class builds; SqlCommand.CommandTimeout is measured in
	/// seconds, so each command may run for up to 30000 seconds.
	/// </summary>
	public const int SQLTIMEOUT = 30000;

	#region Public classes
	/// <summary>
	/// Column positions found by name in a reader, so rows can be read from result sets whose
	/// column order or naming differs from CreateSelect; a value of -1 means the column is absent.
	/// </summary>
	public sealed class Ordinals
	{
		public int FieldCardID;
		public int FieldCardNumber;
		public int FieldCardActive;
		public int FieldCardBalance;
		public int FieldCardCreatedDate;
		public int FieldCardIssuedDate;
		public int FieldCustomerID;
		public int FieldNotes;

		/// <summary>
		/// Lowercases every column name and looks up each expected name with the optional prefix in
		/// front. With prefix "lc_" and columns (LC_CardID, Notes), FieldCardID becomes 0 and
		/// FieldNotes becomes -1, because only "lc_notes" would match. The prefix itself is not
		/// lowercased, so only a lowercase prefix can match, and where two columns share a
		/// lowercased name IndexOf returns the first.
		/// </summary>
		public Ordinals(SqlDataReader reader, string fieldPrefix = null)
		{
			List<string> lstFields = new List<string>();
			for (int index = 0; index < reader.FieldCount; index++)
				lstFields.Add(reader.GetName(index).ToLower());

			FieldCardID = lstFields.IndexOf((fieldPrefix ?? string.Empty) + "cardid");
			FieldCardNumber = lstFields.IndexOf((fieldPrefix ?? string.Empty) + "cardnumber");
			FieldCardActive = lstFields.IndexOf((fieldPrefix ?? string.Empty) + "cardactive");
			FieldCardBalance = lstFields.IndexOf((fieldPrefix ?? string.Empty) + "cardbalance");
			FieldCardCreatedDate = lstFields.IndexOf((fieldPrefix ?? string.Empty) + "cardcreateddate");
			FieldCardIssuedDate = lstFields.IndexOf((fieldPrefix ?? string.Empty) + "cardissueddate");
			FieldCustomerID = lstFields.IndexOf((fieldPrefix ?? string.Empty) + "customerid");
			FieldNotes = lstFields.IndexOf((fieldPrefix ?? string.Empty) + "notes");
		}
	}

	/// <summary>
	/// Per-action counts from a bulk merge; Total is their sum, so 2 inserted, 3 updated and 0
	/// deleted give a Total of 5.
	/// </summary>
	public struct Changes
	{
		public readonly int Total;
		public readonly int Inserted;
		public readonly int Updated;
		public readonly int Deleted;

		public Changes(int insertedCount, int updatedCount, int deletedCount)
		{
			Total = insertedCount + updatedCount + deletedCount;
			Inserted = insertedCount;
			Updated = updatedCount;
			Deleted = deletedCount;
		}
	}
	#endregion

	#region Public static fields
	/// <summary>
	/// Bracketed column names in the same order as the SELECT list and the positional reader
	/// constructor; FieldLengths and FieldPrecisions are index-aligned with it, so index 1,
	/// CardNumber, carries the length 50.
	/// </summary>
	public static readonly string[] EscapedSelectFields = { "[CardID]", "[CardNumber]", "[CardActive]", "[CardBalance]", "[CardCreatedDate]", "[CardIssuedDate]", "[CustomerID]", "[Notes]" };

	public static readonly int?[] FieldLengths = { null, 50, null, null, null, null, null, null };
	public static readonly int?[] FieldPrecisions = { null, null, null, null, null, null, null, null };

	public static readonly int FieldLength_CardNumber = 50;
	#endregion

	#region Private fields
	/// <summary>
	/// Backing values for the properties; the SetParams and SetRow methods write them to SQL
	/// parameters and merge rows by fixed position.
	/// </summary>
	private Guid _paramCardID;
	private string _paramCardNumber;
	private bool _paramCardActive;
	private Int64 _paramCardBalance;
	private DateTime _paramCardCreatedDate;
	private DateTime? _paramCardIssuedDate;
	private Int64? _paramCustomerID;
	private string _paramNotes;

	/// <summary>
	/// True until Save, SaveAsync or a bulk merge has written the record; the instance Delete does
	/// nothing while it is set.
	/// </summary>
	private bool _isNew;
	/// <summary>
	/// Set by the setters when a value actually changes; Save issues an UPDATE only while it is
	/// true, and bulk merges copy it into the __MODIFIED__ column.
	/// </summary>
	private bool _isDirty;
	#endregion

	#region Constructors
	/// <summary>
	/// A new record gets a fresh GUID as CardID and is marked new, so its first Save inserts it;
	/// the other fields keep their default values, such as null strings, false, 0 and
	/// DateTime.MinValue.
	/// </summary>
	public DbPcsPosLoyaltyCard()
	{
		_paramCardID = Guid.NewGuid();

		_isNew = true;
	}
	
	/// <summary>
	/// Reads the columns by position 0 to 7, which relies on the column order CreateSelect emits.
	/// The record starts neither new nor dirty, so Save does nothing until a property changes. Only
	/// CardIssuedDate and CustomerID are checked for DBNull.
	/// </summary>
	protected DbPcsPosLoyaltyCard(SqlDataReader reader)
	{
		_paramCardID = (Guid)reader[0];
		_paramCardNumber = (string)reader[1];
		_paramCardActive = (bool)reader[2];
		_paramCardBalance = (Int64)reader[3];
		_paramCardCreatedDate = (DateTime)reader[4];
		_paramCardIssuedDate = reader.IsDBNull(5) ? null : (DateTime?)reader[5];
		_paramCustomerID = reader.IsDBNull(6) ? null : (Int64?)reader[6];
		_paramNotes = (string)reader[7];
	}

	/// <summary>
	/// Reads only the columns that the Ordinals found; fields for absent columns keep their
	/// defaults. The record starts neither new nor dirty.
	/// </summary>
	public DbPcsPosLoyaltyCard(SqlDataReader reader, DbPcsPosLoyaltyCard.Ordinals ords)
	{
		if (ords.FieldCardID > -1)
			_paramCardID = (Guid)reader[ords.FieldCardID];

		if (ords.FieldCardNumber > -1)
			_paramCardNumber = (string)reader[ords.FieldCardNumber];

		if (ords.FieldCardActive > -1)
			_paramCardActive = (bool)reader[ords.FieldCardActive];

		if (ords.FieldCardBalance > -1)
			_paramCardBalance = (Int64)reader[ords.FieldCardBalance];

		if (ords.FieldCardCreatedDate > -1)
			_paramCardCreatedDate = (DateTime)reader[ords.FieldCardCreatedDate];

		if (ords.FieldCardIssuedDate > -1)
			_paramCardIssuedDate = reader.IsDBNull(ords.FieldCardIssuedDate) ? null : (DateTime?)reader[ords.FieldCardIssuedDate];

		if (ords.FieldCustomerID > -1)
			_paramCustomerID = reader.IsDBNull(ords.FieldCustomerID) ? null : (Int64?)reader[ords.FieldCustomerID];

		if (ords.FieldNotes > -1)
			_paramNotes = (string)reader[ords.FieldNotes];
	}
	#endregion

	#region Public properties
	public Guid CardID
	{
		get { return _paramCardID; }
		set { if (!object.Equals(_paramCardID, value)) { _paramCardID = value; RaisePropertyChanged("CardID"); } }
	}

	/// <summary>
	/// Each setter compares with object.Equals first, so assigning the current value neither marks
	/// the record dirty nor raises PropertyChanged.
	/// </summary>
	public string CardNumber
	{
		get { return _paramCardNumber; }
		set { if (!object.Equals(_paramCardNumber, value)) { _paramCardNumber = value; _isDirty = true; RaisePropertyChanged("CardNumber"); } }
	}

	public bool CardActive
	{
		get { return _paramCardActive; }
		set { if (!object.Equals(_paramCardActive, value)) { _paramCardActive = value; _isDirty = true; RaisePropertyChanged("CardActive"); } }
	}

	public Int64 CardBalance
	{
		get { return _paramCardBalance; }
		set { if (!object.Equals(_paramCardBalance, value)) { _paramCardBalance = value; _isDirty = true; RaisePropertyChanged("CardBalance"); } }
	}

	public DateTime CardCreatedDate
	{
		get { return _paramCardCreatedDate; }
		set { if (!object.Equals(_paramCardCreatedDate, value)) { _paramCardCreatedDate = value; _isDirty = true; RaisePropertyChanged("CardCreatedDate"); } }
	}

	public DateTime? CardIssuedDate
	{
		get { return _paramCardIssuedDate; }
		set { if (!object.Equals(_paramCardIssuedDate, value)) { _paramCardIssuedDate = value; _isDirty = true; RaisePropertyChanged("CardIssuedDate"); } }
	}

	public Int64? CustomerID
	{
		get { return _paramCustomerID; }
		set { if (!object.Equals(_paramCustomerID, value)) { _paramCustomerID = value; _isDirty = true; RaisePropertyChanged("CustomerID"); } }
	}

	public string Notes
	{
		get { return _paramNotes; }
		set { if (!object.Equals(_paramNotes, value)) { _paramNotes = value; _isDirty = true; RaisePropertyChanged("Notes"); } }
	}
	#endregion

	#region Internal and protected methods
	/// <summary>
	/// The null-conditional call skips raising the event when nothing is subscribed.
	/// </summary>
	protected void RaisePropertyChanged(string propertyName)
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}

	/// <summary>
	/// Fills the parameters by index, so this order must match the parameter list in CreateInsert;
	/// null nullable fields are sent as DBNull.Value.
	/// </summary>
	protected void SetParamsInsert(SqlCommand cmd)
	{
		cmd.Parameters[0].Value = _paramCardID;
		cmd.Parameters[1].Value = _paramCardNumber;
		cmd.Parameters[2].Value = _paramCardActive;
		cmd.Parameters[3].Value = _paramCardBalance;
		cmd.Parameters[4].Value = _paramCardCreatedDate;
		cmd.Parameters[5].Value = (object)_paramCardIssuedDate ?? DBNull.Value;
		cmd.Parameters[6].Value = (object)_paramCustomerID ?? DBNull.Value;
		cmd.Parameters[7].Value = _paramNotes;
	}

	protected void SetParamsUpdate(SqlCommand cmd)
	{
		cmd.Parameters[0].Value = _paramCardID;
		cmd.Parameters[1].Value = _paramCardNumber;
		cmd.Parameters[2].Value = _paramCardActive;
		cmd.Parameters[3].Value = _paramCardBalance;
		cmd.Parameters[4].Value = _paramCardCreatedDate;
		cmd.Parameters[5].Value = (object)_paramCardIssuedDate ?? DBNull.Value;
		cmd.Parameters[6].Value = (object)_paramCustomerID ?? DBNull.Value;
		cmd.Parameters[7].Value = _paramNotes;
	}

	protected void SetParamsDelete(SqlCommand cmd)
	{
		cmd.Parameters[0].Value = _paramCardID;
	}

	/// <summary>
	/// Fills one row of the table from CreateBulkMergeTable by position. Index 8 is the
	/// __MODIFIED__ column, taken from _isDirty so the MERGE updates only rows flagged as changed.
	/// </summary>
	protected void SetRowMerge(DataRow row)
	{
		row[0] = _paramCardID;
		row[1] = _paramCardNumber;
		row[2] = _paramCardActive;
		row[3] = _paramCardBalance;
		row[4] = _paramCardCreatedDate;
		row[5] = (object)_paramCardIssuedDate ?? DBNull.Value;
		row[6] = (object)_paramCustomerID ?? DBNull.Value;
		row[7] = _paramNotes;
		row[8] = _isDirty;
	}

	/// <summary>
	/// Fills the single CardID column of the table from CreateBulkDeleteTable.
	/// </summary>
	protected void SetRowDelete(DataRow row)
	{
		row[0] = _paramCardID;
	}
	#endregion

	#region Public static methods
	/// <summary>
	/// Counts the whole table with no filter; the scalar from COUNT(*) is cast straight to int.
	/// </summary>
	public static int GetCount(SqlConnection conn, SqlTransaction trans = null)
	{
		using (SqlCommand cmd = CreateCount(
			null,
			null,
			conn, trans))
		{
			return (int)LoadFromScalar(cmd);
		}
	}

	public static async Task<int> GetCountAsync(SqlConnection conn, SqlTransaction trans = null)
	{
		using (SqlCommand cmd = CreateCount(
			null,
			null,
			conn, trans))
		{
			return (int)await LoadFromScalarAsync(cmd);
		}
	}

	/// <summary>
	/// Reads every row, without ordering or a limit, into a new list, which is empty when the table
	/// is.
	/// </summary>
	public static List<DbPcsPosLoyaltyCard> LoadAll(SqlConnection conn, SqlTransaction trans = null)
	{
		using (SqlCommand cmd = CreateSelect(
			null,
			null,
			null,
			conn, trans))
		{
			return LoadFromCommandList(cmd);
		}
	}

	public static async Task<List<DbPcsPosLoyaltyCard>> LoadAllAsync(SqlConnection conn, SqlTransaction trans = null)
	{
		using (SqlCommand cmd = CreateSelect(
			null,
			null,
			null,
			conn, trans))
		{
			return await LoadFromCommandListAsync(cmd);
		}
	}

	/// <summary>
	/// Filters on CardID through a typed parameter and returns the first matching row, or null when
	/// none matches.
	/// </summary>
	public static DbPcsPosLoyaltyCard LoadByID(Guid paramCardID, SqlConnection conn, SqlTransaction trans = null)
	{
		using (SqlCommand cmd = CreateSelect(
			new string[] { "[CardID] = @CardID" },
			new SqlParameter[] { CreateParam("@CardID", SqlDbType.UniqueIdentifier, paramCardID) },
			null,
			conn, trans))
		{
			return LoadFromCommand(cmd);
		}
	}

	public static async Task<DbPcsPosLoyaltyCard> LoadByIDAsync(Guid paramCardID, SqlConnection conn, SqlTransaction trans = null)
	{
		using (SqlCommand cmd = CreateSelect(
			new string[] { "[CardID] = @CardID" },
			new SqlParameter[] { CreateParam("@CardID", SqlDbType.UniqueIdentifier, paramCardID) },
			null,
			conn, trans))
		{
			return await LoadFromCommandAsync(cmd);
		}
	}
	#endregion

	#region Public methods
	/// <summary>
	/// Inserts a new record, updates a dirty one and otherwise sends nothing. The flags are reset
	/// only after ExecuteNonQuery returns, so if the command throws the record stays new or dirty
	/// and a later Save tries again.
	/// </summary>
	public void Save(SqlConnection conn, SqlTransaction trans = null)
	{
		if (_isNew)
		{
			using (SqlCommand cmd = CreateInsert(conn, trans))
			{
				SetParamsInsert(cmd);
				cmd.ExecuteNonQuery();

				_isNew = false;
				_isDirty = false;
			}
		}
		else if (_isDirty)
		{
			using (SqlCommand cmd = CreateUpdate(conn, trans))
			{
				SetParamsUpdate(cmd);
				cmd.ExecuteNonQuery();

				_isNew = false;
				_isDirty = false;
			}
		}
	}

	/// <summary>
	/// Same choice and flag handling as Save, with the command awaited.
	/// </summary>
	public async Task SaveAsync(SqlConnection conn, SqlTransaction trans = null)
	{
		if (_isNew)
		{
			using (SqlCommand cmd = CreateInsert(conn, trans))
			{
				SetParamsInsert(cmd);
				await cmd.ExecuteNonQueryAsync();

				_isNew = false;
				_isDirty = false;
			}
		}
		else if (_isDirty)
		{
			using (SqlCommand cmd = CreateUpdate(conn, trans))
			{
				SetParamsUpdate(cmd);
				await cmd.ExecuteNonQueryAsync();

				_isNew = false;
				_isDirty = false;
			}
		}
	}

	/// <summary>
	/// Deletes by CardID only when the record is not new, so a record that was never saved or
	/// loaded is skipped without a call to the database. The flags are left as they are afterwards.
	/// </summary>
	public void Delete(SqlConnection conn, SqlTransaction trans = null)
	{
		if (!_isNew)
		{
			using (SqlCommand cmd = CreateDelete(conn, trans))
			{
				SetParamsDelete(cmd);
				cmd.ExecuteNonQuery();
			}
		}
	}

	/// <summary>
	/// Awaited form of Delete, with the same skip for new records.
	/// </summary>
	public async Task DeleteAsync(SqlConnection conn, SqlTransaction trans = null)
	{
		if (!_isNew)
		{
			using (SqlCommand cmd = CreateDelete(conn, trans))
			{
				SetParamsDelete(cmd);
				await cmd.ExecuteNonQueryAsync();
			}
		}
	}
	#endregion

	#region Public static methods

	/// <summary>
	/// Passes only new or dirty records to a merge that inserts and updates but does not delete, so
	/// table rows missing from the list are left alone. An empty selection still creates, fills and
	/// drops #Source and returns zero counts.
	/// </summary>
	public static Changes Save(List<DbPcsPosLoyaltyCard> records, SqlConnection conn, SqlTransaction trans = null)
	{
		LinkedList<DbPcsPosLoyaltyCard> lstRecords = new LinkedList<DbPcsPosLoyaltyCard>();

		foreach (DbPcsPosLoyaltyCard record in records)
		{
			if (record._isNew || record._isDirty)
				lstRecords.AddLast(record);
		}

		// ToArray fixes the order of the records, and that order gives each record its
		// __RecordIndex__ in #Source.
		return BulkMerge(lstRecords.ToArray(), true, true, false, conn, trans);
	}

	public static async Task<Changes> SaveAsync(List<DbPcsPosLoyaltyCard> records, SqlConnection conn, SqlTransaction trans = null)
	{
		LinkedList<DbPcsPosLoyaltyCard> lstRecords = new LinkedList<DbPcsPosLoyaltyCard>();

		foreach (DbPcsPosLoyaltyCard record in records)
		{
			if (record._isNew || record._isDirty)
				lstRecords.AddLast(record);
		}

		return await BulkMergeAsync(lstRecords.ToArray(), true, true, false, conn, trans);
	}

	/// <summary>
	/// Makes the table match the given records: it inserts missing ones, updates those flagged
	/// dirty and deletes each table row whose CardID is not among them. An empty sequence therefore
	/// deletes every row of PosLoyaltyCards.
	/// </summary>
	public static Changes Sync(IEnumerable<DbPcsPosLoyaltyCard> records, SqlConnection conn, SqlTransaction trans = null)
	{
		return BulkMerge(records.ToArray(), true, true, true, conn, trans);
	}

	public static async Task<Changes> SyncAsync(IEnumerable<DbPcsPosLoyaltyCard> records, SqlConnection conn, SqlTransaction trans = null)
	{
		return await BulkMergeAsync(records.ToArray(), true, true, true, conn, trans);
	}

	/// <summary>
	/// Deletes the rows whose CardID matches any of the given records and returns the affected row
	/// count; unlike the instance Delete, it does not check whether a record is new.
	/// </summary>
	public static int Delete(IEnumerable<DbPcsPosLoyaltyCard> records, SqlConnection conn, SqlTransaction trans = null)
	{
		return BulkDelete(records.ToArray(), conn, trans);
	}

	public static async Task<int> DeleteAsync(IEnumerable<DbPcsPosLoyaltyCard> records, SqlConnection conn, SqlTransaction trans = null)
	{
		return await BulkDeleteAsync(records.ToArray(), conn, trans);
	}
	#endregion

	#region Protected static constants
	/// <summary>
	/// Name of the extra column in the merge DataTable and in #Source that carries each record's
	/// dirty flag into the MERGE's update condition.
	/// </summary>
	protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
	#endregion

	#region Protected static methods
	/// <summary>
	/// Creates #Source, uploads the records, runs the MERGE and counts its actions. Any failure is
	/// caught and thrown again after cleanup, and the records' flags are cleared only on success,
	/// so a failed merge leaves them as they were.
	/// </summary>
	protected static Changes BulkMerge(DbPcsPosLoyaltyCard[] records, bool enableInsert, bool enableUpdate, bool enableDelete, SqlConnection conn, SqlTransaction trans)
	{
		Changes result = default(Changes);

		Exception exception = null;

		// Runs before the try, so if creating the table fails nothing is dropped and the exception
		// propagates directly.
		CreateMergeSourceTempTable(conn, trans);
		try
		{
			// Must run after #Source exists and before the MERGE reads it.
			UploadMergeRecordsToTemp(records, conn, trans);
			using (SqlCommand cmd = CreateBulkMerge(enableInsert, enableUpdate, enableDelete, null, conn, trans))
			{
				result = ProcessMerge(records, cmd, conn, trans);
			}
		}
		catch (Exception ex)
		{
			exception = ex;
		}
		finally
		{
			// The temp table is dropped after success, or after a failure when no transaction was
			// given; with a transaction and a failure the drop is not attempted.
			if ((exception == null) || (trans == null))
				DropSourceTempTable(conn, trans);
		}

		if (exception != null)
			throw exception;

		// Every record passed in is marked as saved and clean, including those the MERGE matched
		// but did not update.
		foreach (DbPcsPosLoyaltyCard record in records)
		{
			record._isNew = false;
			record._isDirty = false;
		}

		return result;
	}

	/// <summary>
	/// Awaited form of BulkMerge with the same order and cleanup rule; the drop in finally still
	/// runs synchronously.
	/// </summary>
	protected static async Task<Changes> BulkMergeAsync(DbPcsPosLoyaltyCard[] records, bool enableInsert, bool enableUpdate, bool enableDelete, SqlConnection conn, SqlTransaction trans)
	{
		Changes result = default(Changes);

		Exception exception = null;

		await CreateMergeSourceTempTableAsync(conn, trans);
		try
		{
			await UploadMergeRecordsToTempAsync(records, conn, trans);
			using (SqlCommand cmd = CreateBulkMerge(enableInsert, enableUpdate, enableDelete, null, conn, trans))
			{
				result = await ProcessMergeAsync(records, cmd, conn, trans);
			}
		}
		catch (Exception ex)
		{
			exception = ex;
		}
		finally
		{
			if ((exception == null) || (trans == null))
				DropSourceTempTable(conn, trans);
		}

		if (exception != null)
			throw exception;

		foreach (DbPcsPosLoyaltyCard record in records)
		{
			record._isNew = false;
			record._isDirty = false;
		}

		return result;
	}

	/// <summary>
	/// Uploads each record's CardID into a one-column #Source and deletes the joined rows in one
	/// statement, returning the DELETE's affected row count. Cleanup follows the same rule as
	/// BulkMerge.
	/// </summary>
	protected static int BulkDelete(DbPcsPosLoyaltyCard[] records, SqlConnection conn, SqlTransaction trans)
	{
		int count = 0;

		Exception exception = null;

		CreateDeleteSourceTempTable(conn, trans);
		try
		{
			using (DataTable table = CreateBulkDeleteTable())
			{
				foreach (DbPcsPosLoyaltyCard record in records)
				{
					DataRow row = table.NewRow();
					record.SetRowDelete(row);
					table.Rows.Add(row);
				}

				// Maps the columns by name, so the DataTable column CardID lands in the #Source
				// column of the same name.
				using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn, SqlBulkCopyOptions.Default, trans))
				{
					bulkCopy.DestinationTableName = "#Source";
					foreach (DataColumn column in table.Columns)
						bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));

					bulkCopy.WriteToServer(table);
				}
			}

			using (SqlCommand cmd = CreateBulkDelete(conn, trans))
			{
				count = cmd.ExecuteNonQuery();
			}
		}
		catch (Exception ex)
		{
			exception = ex;
		}
		finally
		{
			if ((exception == null) || (trans == null))
				DropSourceTempTable(conn, trans);
		}

		if (exception != null)
			throw exception;

		return count;
	}

	/// <summary>
	/// Awaited form of BulkDelete with the same cleanup rule.
	/// </summary>
	protected static async Task<int> BulkDeleteAsync(DbPcsPosLoyaltyCard[] records, SqlConnection conn, SqlTransaction trans)
	{
		int count = 0;

		Exception exception = null;

		await CreateDeleteSourceTempTableAsync(conn, trans);
		try
		{
			using (DataTable table = CreateBulkDeleteTable())
			{
				foreach (DbPcsPosLoyaltyCard record in records)
				{
					DataRow row = table.NewRow();
					record.SetRowDelete(row);
					table.Rows.Add(row);
				}

				using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn, SqlBulkCopyOptions.Default, trans))
				{
					bulkCopy.DestinationTableName = "#Source";
					foreach (DataColumn column in table.Columns)
						bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));

					await bulkCopy.WriteToServerAsync(table);
				}
			}

			using (SqlCommand cmd = CreateBulkDelete(conn, trans))
			{
				count = await cmd.ExecuteNonQueryAsync();
			}
		}
		catch (Exception ex)
		{
			exception = ex;
		}
		finally
		{
			if ((exception == null) || (trans == null))
				DropSourceTempTable(conn, trans);
		}

		if (exception != null)
			throw exception;

		return count;
	}

	/// <summary>
	/// Reads the rows that the MERGE's OUTPUT clause collected and counts them by action. The first
	/// column holds $action, which SQL Server reports as INSERT, UPDATE or DELETE, so it is
	/// lowercased before matching, and any other value is ignored.
	/// </summary>
	protected static Changes ProcessMerge(DbPcsPosLoyaltyCard[] records, SqlCommand cmd, SqlConnection conn, SqlTransaction trans)
	{
		int insertedCount = 0;
		int updatedCount = 0;
		int deletedCount = 0;

		using (SqlDataReader reader = cmd.ExecuteReader())
		{
			try
			{
				while (reader.Read())
				{
					switch (((string)reader[0]).ToLower())
					{
						case "insert":
							insertedCount++;
							break;

						case "update":
							updatedCount++;
							break;

						case "delete":
							deletedCount++;
							break;
					}
				}
			}
			finally
			{
				reader.Close();
			}
		}

		return new Changes(insertedCount, updatedCount, deletedCount);
	}

	/// <summary>
	/// Awaited form of ProcessMerge with the same counting.
	/// </summary>
	protected static async Task<Changes> ProcessMergeAsync(DbPcsPosLoyaltyCard[] records, SqlCommand cmd, SqlConnection conn, SqlTransaction trans)
	{
		int insertedCount = 0;
		int updatedCount = 0;
		int deletedCount = 0;

		using (SqlDataReader reader = await cmd.ExecuteReaderAsync())
		{
			try
			{
				while (await reader.ReadAsync())
				{
					switch (((string)reader[0]).ToLower())
					{
						case "insert":
							insertedCount++;
							break;

						case "update":
							updatedCount++;
							break;

						case "delete":
							deletedCount++;
							break;
					}
				}
			}
			finally
			{
				reader.Close();
			}
		}

		return new Changes(insertedCount, updatedCount, deletedCount);
	}

	/// <summary>
	/// Builds one DataRow per record in array order and bulk-copies the rows into #Source. The
	/// identity column __RecordIndex__ is not mapped, so SQL Server fills it as rows arrive,
	/// starting at 0.
	/// </summary>
	protected static void UploadMergeRecordsToTemp(DbPcsPosLoyaltyCard[] records, SqlConnection conn, SqlTransaction trans)
	{
		using (DataTable table = CreateBulkMergeTable())
		{
			foreach (DbPcsPosLoyaltyCard record in records)
			{
				DataRow row = table.NewRow();
				record.SetRowMerge(row);
				table.Rows.Add(row);
			}

			using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn, SqlBulkCopyOptions.Default, trans))
			{
				bulkCopy.DestinationTableName = "#Source";
				foreach (DataColumn column in table.Columns)
					bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));

				bulkCopy.WriteToServer(table);
			}
		}
	}

	/// <summary>
	/// Awaited form of UploadMergeRecordsToTemp.
	/// </summary>
	protected static async Task UploadMergeRecordsToTempAsync(DbPcsPosLoyaltyCard[] records, SqlConnection conn, SqlTransaction trans)
	{
		using (DataTable table = CreateBulkMergeTable())
		{
			foreach (DbPcsPosLoyaltyCard record in records)
			{
				DataRow row = table.NewRow();
				record.SetRowMerge(row);
				table.Rows.Add(row);
			}

			using (SqlBulkCopy bulkCopy = new SqlBulkCopy(conn, SqlBulkCopyOptions.Default, trans))
			{
				bulkCopy.DestinationTableName = "#Source";
				foreach (DataColumn column in table.Columns)
					bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));

				await bulkCopy.WriteToServerAsync(table);
			}
		}
	}

	/// <summary>
	/// Creates the session temp table #Source with the eight data columns, an identity record index
	/// seeded at 0 and a modified flag that cannot be null. It must exist before the upload and the
	/// MERGE, and creating it again on the same connection before it is dropped fails because the
	/// name is fixed.
	/// </summary>
	protected static void CreateMergeSourceTempTable(SqlConnection conn, SqlTransaction trans)
	{
		const string SQL_CREATE_TABLE = "CREATE TABLE [#Source] ([CardID] UNIQUEIDENTIFIER, [CardNumber] VARCHAR(MAX), [CardActive] BIT, [CardBalance] BIGINT, [CardCreatedDate] DATETIME, [CardIssuedDate] DATETIME, [CustomerID] BIGINT, [Notes] NVARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

		using (SqlCommand cmd = new SqlCommand(SQL_CREATE_TABLE, conn, trans))
		{
			cmd.CommandTimeout = SQLTIMEOUT;
			cmd.ExecuteNonQuery();
		}
	}

	protected static async Task CreateMergeSourceTempTableAsync(SqlConnection conn, SqlTransaction trans)
	{
		const string SQL_CREATE_TABLE = "CREATE TABLE [#Source] ([CardID] UNIQUEIDENTIFIER, [CardNumber] VARCHAR(MAX), [CardActive] BIT, [CardBalance] BIGINT, [CardCreatedDate] DATETIME, [CardIssuedDate] DATETIME, [CustomerID] BIGINT, [Notes] NVARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

		using (SqlCommand cmd = new SqlCommand(SQL_CREATE_TABLE, conn, trans))
		{
			cmd.CommandTimeout = SQLTIMEOUT;
			await cmd.ExecuteNonQueryAsync();
		}
	}

	/// <summary>
	/// One-column form of #Source for BulkDelete, holding only CardIDs.
	/// </summary>
	protected static void CreateDeleteSourceTempTable(SqlConnection conn, SqlTransaction trans)
	{
		const string SQL_CREATE_TABLE = "CREATE TABLE [#Source] ([CardID] UNIQUEIDENTIFIER)";

		using (SqlCommand cmd = new SqlCommand(SQL_CREATE_TABLE, conn, trans))
		{
			cmd.CommandTimeout = SQLTIMEOUT;
			cmd.ExecuteNonQuery();
		}
	}

	protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection conn, SqlTransaction trans)
	{
		const string SQL_CREATE_TABLE = "CREATE TABLE [#Source] ([CardID] UNIQUEIDENTIFIER)";

		using (SqlCommand cmd = new SqlCommand(SQL_CREATE_TABLE, conn, trans))
		{
			cmd.CommandTimeout = SQLTIMEOUT;
			await cmd.ExecuteNonQueryAsync();
		}
	}

	/// <summary>
	/// Drops #Source; the bulk methods call it from their finally blocks.
	/// </summary>
	protected static void DropSourceTempTable(SqlConnection conn, SqlTransaction trans)
	{
		const string SQL_DROP_TABLE = "DROP TABLE [#Source]";

		using (SqlCommand cmd = new SqlCommand(SQL_DROP_TABLE, conn, trans))
		{
			cmd.CommandTimeout = SQLTIMEOUT;
			cmd.ExecuteNonQuery();
		}
	}

	protected static async Task DropSourceTempTableAsync(SqlConnection conn, SqlTransaction trans)
	{
		const string SQL_DROP_TABLE = "DROP TABLE [#Source]";

		using (SqlCommand cmd = new SqlCommand(SQL_DROP_TABLE, conn, trans))
		{
			cmd.CommandTimeout = SQLTIMEOUT;
			await cmd.ExecuteNonQueryAsync();
		}
	}

	/// <summary>
	/// Column names and order match #Source and the indexes SetRowMerge writes, with the dirty flag
	/// last. CardIssuedDate and CustomerID are typed as non-nullable, yet the rows hold
	/// DBNull.Value for missing values.
	/// </summary>
	protected static DataTable CreateBulkMergeTable()
	{
		return new DataTable("PosLoyaltyCards")
		{
			Columns =
			{
				{ "CardID", typeof(Guid) },
				{ "CardNumber", typeof(string) },
				{ "CardActive", typeof(bool) },
				{ "CardBalance", typeof(Int64) },
				{ "CardCreatedDate", typeof(DateTime) },
				{ "CardIssuedDate", typeof(DateTime) },
				{ "CustomerID", typeof(Int64) },
				{ "Notes", typeof(string) },
				{ BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) }
			}
		};
	}

	/// <summary>
	/// Single CardID column, matching the delete form of #Source and SetRowDelete.
	/// </summary>
	protected static DataTable CreateBulkDeleteTable()
	{
		return new DataTable("PosLoyaltyCards")
		{
			Columns =
			{
				{ "CardID", typeof(Guid) }
			}
		};
	}
	#endregion

	#region Protected static methods

	/// <summary>
	/// Returns the first column of the first row, as ExecuteScalar produces it.
	/// </summary>
	protected static object LoadFromScalar(SqlCommand cmd)
	{
		return cmd.ExecuteScalar();
	}

	protected static Task<object> LoadFromScalarAsync(SqlCommand cmd)
	{
		return cmd.ExecuteScalarAsync();
	}

	/// <summary>
	/// Reads at most the first row through the positional constructor and returns null when the
	/// command yields no rows; any later rows are not read.
	/// </summary>
	protected static DbPcsPosLoyaltyCard LoadFromCommand(SqlCommand cmd)
	{
		DbPcsPosLoyaltyCard result = null;

		using (SqlDataReader reader = cmd.ExecuteReader())
		{
			try
			{
				if (reader.Read())
					result = new DbPcsPosLoyaltyCard(reader);
			}
			finally
			{
				reader.Close();
			}
		}

		return result;
	}

	protected static async Task<DbPcsPosLoyaltyCard> LoadFromCommandAsync(SqlCommand cmd)
	{
		DbPcsPosLoyaltyCard output = null;

		using (SqlDataReader reader = await cmd.ExecuteReaderAsync())
		{
			try
			{
				if (await reader.ReadAsync())
					output = new DbPcsPosLoyaltyCard(reader);
			}
			finally
			{
				reader.Close();
			}
		}

		return output;
	}

	/// <summary>
	/// Builds one record per row in the reader's order; an empty result gives an empty list.
	/// </summary>
	protected static List<DbPcsPosLoyaltyCard> LoadFromCommandList(SqlCommand cmd)
	{
		List<DbPcsPosLoyaltyCard> lstRecords = new List<DbPcsPosLoyaltyCard>();

		using (SqlDataReader reader = cmd.ExecuteReader())
		{
			try
			{
				while (reader.Read())
					lstRecords.Add(new DbPcsPosLoyaltyCard(reader));
			}
			finally
			{
				reader.Close();
			}
		}

		return lstRecords;
	}

	protected static async Task<List<DbPcsPosLoyaltyCard>> LoadFromCommandListAsync(SqlCommand cmd)
	{
		List<DbPcsPosLoyaltyCard> output = new List<DbPcsPosLoyaltyCard>();

		using (SqlDataReader reader = await cmd.ExecuteReaderAsync())
		{
			try
			{
				while (await reader.ReadAsync())
					output.Add(new DbPcsPosLoyaltyCard(reader));
			}
			finally
			{
				reader.Close();
			}
		}

		return output;
	}

	/// <summary>
	/// Wraps a typed parameter and its value; callers pass the name with its @ prefix.
	/// </summary>
	protected static SqlParameter CreateParam(string name, SqlDbType type, object value)
	{
		return new SqlParameter(name, type) { Value = value };
	}

	/// <summary>
	/// Builds SELECT COUNT(*) with each where clause wrapped in parentheses and joined with AND,
	/// and adds no WHERE for a null or empty array. The command is returned undisposed for the
	/// caller's using block.
	/// </summary>
	protected static SqlCommand CreateCount(string[] whereClauses, SqlParameter[] sqlParams, SqlConnection conn, SqlTransaction trans)
	{
		string strSql = "SELECT COUNT(*)\r\nFROM [PosLoyaltyCards]";

		// For example, { "A = 1", "B = 2" } becomes WHERE (A = 1) AND (B = 2), with the AND on a
		// new line.
		if ((whereClauses != null) && (whereClauses.Length > 0))
			strSql += "\r\nWHERE (" + string.Join(")\r\nAND (", whereClauses) + ")";

		SqlCommand cmd = new SqlCommand(strSql, conn, trans);
		cmd.CommandTimeout = SQLTIMEOUT;

		if ((sqlParams != null) && (sqlParams.Length > 0))
			cmd.Parameters.AddRange(sqlParams);

		return cmd;
	}

	/// <summary>
	/// Passes -1 as the limit, which leaves TOP out.
	/// </summary>
	protected static SqlCommand CreateSelect(string[] whereClauses, SqlParameter[] sqlParams, string[] sortClauses, SqlConnection conn, SqlTransaction trans)
	{
		return CreateSelect(whereClauses, sqlParams, sortClauses, -1, conn, trans);
	}

	/// <summary>
	/// Builds the SELECT in the fixed column order that the positional reader constructor relies
	/// on. A negative limit omits TOP, while 0 gives TOP (0) and so returns no rows; sort clauses
	/// are joined with commas as given.
	/// </summary>
	protected static SqlCommand CreateSelect(string[] whereClauses, SqlParameter[] sqlParams, string[] sortClauses, int recordLimit, SqlConnection conn, SqlTransaction trans)
	{
		string strSql;

		if (recordLimit < 0)
			strSql = "SELECT ";
		else
			strSql = $"SELECT TOP ({recordLimit}) ";

		strSql += "[CardID], [CardNumber], [CardActive], [CardBalance], [CardCreatedDate], [CardIssuedDate], [CustomerID], [Notes]\r\nFROM [PosLoyaltyCards]";

		if ((whereClauses != null) && (whereClauses.Length > 0))
			strSql += "\r\nWHERE (" + string.Join(")\r\nAND (", whereClauses) + ")";

		if ((sortClauses != null) && (sortClauses.Length > 0))
			strSql += "\r\nORDER BY " + string.Join(", ", sortClauses);

		SqlCommand cmd = new SqlCommand(strSql, conn, trans);
		cmd.CommandTimeout = SQLTIMEOUT;

		if ((sqlParams != null) && (sqlParams.Length > 0))
			cmd.Parameters.AddRange(sqlParams);

		return cmd;
	}

	/// <summary>
	/// Declares the eight parameters in the order SetParamsInsert fills them by index; their values
	/// are left unset here.
	/// </summary>
	protected static SqlCommand CreateInsert(SqlConnection conn, SqlTransaction trans)
	{
		const string SQL_INSERT = "INSERT INTO [PosLoyaltyCards] ([CardID], [CardNumber], [CardActive], [CardBalance], [CardCreatedDate], [CardIssuedDate], [CustomerID], [Notes])\r\nVALUES (@CardID, @CardNumber, @CardActive, @CardBalance, @CardCreatedDate, @CardIssuedDate, @CustomerID, @Notes)";
		return new SqlCommand(SQL_INSERT, conn, trans)
		{
			CommandTimeout = SQLTIMEOUT,
			Parameters =
			{
				{ "@CardID", SqlDbType.UniqueIdentifier },
				{ "@CardNumber", SqlDbType.NVarChar },
				{ "@CardActive", SqlDbType.Bit },
				{ "@CardBalance", SqlDbType.BigInt },
				{ "@CardCreatedDate", SqlDbType.DateTime },
				{ "@CardIssuedDate", SqlDbType.DateTime },
				{ "@CustomerID", SqlDbType.BigInt },
				{ "@Notes", SqlDbType.NVarChar }
			}
		};
	}

	protected static SqlCommand CreateUpdate(SqlConnection conn, SqlTransaction trans)
	{
		const string SQL_UPDATE = "UPDATE [PosLoyaltyCards]\r\nSET [CardNumber] = @CardNumber, [CardActive] = @CardActive, [CardBalance] = @CardBalance, [CardCreatedDate] = @CardCreatedDate, [CardIssuedDate] = @CardIssuedDate, [CustomerID] = @CustomerID, [Notes] = @Notes\r\nWHERE ([CardID] = @CardID)";
		return new SqlCommand(SQL_UPDATE, conn, trans)
		{
			CommandTimeout = SQLTIMEOUT,
			Parameters =
			{
				{ "@CardID", SqlDbType.UniqueIdentifier },
				{ "@CardNumber", SqlDbType.NVarChar },
				{ "@CardActive", SqlDbType.Bit },
				{ "@CardBalance", SqlDbType.BigInt },
				{ "@CardCreatedDate", SqlDbType.DateTime },
				{ "@CardIssuedDate", SqlDbType.DateTime },
				{ "@CustomerID", SqlDbType.BigInt },
				{ "@Notes", SqlDbType.NVarChar }
			}
		};
	}

	protected static SqlCommand CreateDelete(SqlConnection conn, SqlTransaction trans)
	{
		const string SQL_DELETE = "DELETE FROM [PosLoyaltyCards]\r\nWHERE [CardID] = @CardID";
		return new SqlCommand(SQL_DELETE, conn, trans)
		{
			CommandTimeout = SQLTIMEOUT,
			Parameters =
			{
				{ "@CardID", SqlDbType.UniqueIdentifier }
			}
		};
	}

	/// <summary>
	/// Builds a MERGE of #Source into PosLoyaltyCards whose clauses depend on the three flags. Rows
	/// match on equal CardID, and two NULL CardIDs also count as a match. Each action and the
	/// source row's __RecordIndex__ go into a table variable, which the final SELECT returns for
	/// ProcessMerge to count.
	/// </summary>
	protected static SqlCommand CreateBulkMerge(bool enableInsert, bool enableUpdate, bool enableDelete, string[] astrPartitionFields, SqlConnection conn, SqlTransaction trans)
	{
		string strSql = @"DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);
MERGE INTO [PosLoyaltyCards] AS d
USING [#Source] AS s
ON (((d.[CardID] IS NOT NULL AND s.[CardID] IS NOT NULL AND d.[CardID] = s.[CardID]) OR (d.[CardID] IS NULL AND s.[CardID] IS NULL)))
";

		// Each partition field adds an equality to the join; for example, "StoreID" gives AND
		// (d.[StoreID] = s.[StoreID]).
		if ((astrPartitionFields != null) && (astrPartitionFields.Length > 0))
			strSql += @"AND (" + string.Join(@") AND (", astrPartitionFields.Select(x => @"d." + EscapeSqlName(x) + @" = s." + EscapeSqlName(x))) + @")" + "\r\n";

		if (enableInsert)
		{
			strSql += "WHEN NOT MATCHED BY TARGET\r\n";
			strSql += "    THEN INSERT ([CardID], [CardNumber], [CardActive], [CardBalance], [CardCreatedDate], [CardIssuedDate], [CustomerID], [Notes])\r\n";
			strSql += "    VALUES (s.[CardID], s.[CardNumber], s.[CardActive], s.[CardBalance], s.[CardCreatedDate], s.[CardIssuedDate], s.[CustomerID], s.[Notes])\r\n";
		}

		if (enableDelete)
		{
			// With partition fields, deletion is limited to target rows whose field equals a
			// parameter named after it, such as d.[StoreID] = @StoreID; this method adds no such
			// parameters to the command.
			if ((astrPartitionFields != null) && (astrPartitionFields.Length > 0))
				strSql += @"WHEN NOT MATCHED BY SOURCE AND (" + string.Join(@") AND (", astrPartitionFields.Select(x => "d." + EscapeSqlName(x) + " = @" + x)) + @")" + "\r\n";
			else
				strSql += @"WHEN NOT MATCHED BY SOURCE" + "\r\n";

			strSql += @"    THEN DELETE" + "\r\n";
		}

		if (enableUpdate)
		{
			// Matched rows are updated only when their uploaded dirty flag is 1, so clean records
			// passed to Sync leave their rows untouched.
			strSql += @"WHEN MATCHED AND [__MODIFIED__] = 1" + "\r\n";
			strSql += @"    THEN UPDATE SET d.[CardNumber] = s.[CardNumber], d.[CardActive] = s.[CardActive], d.[CardBalance] = s.[CardBalance], d.[CardCreatedDate] = s.[CardCreatedDate], d.[CardIssuedDate] = s.[CardIssuedDate], d.[CustomerID] = s.[CustomerID], d.[Notes] = s.[Notes]" + "\r\n";
		}

		// Sending OUTPUT into a table variable and then selecting from it returns the actions as
		// an ordinary result set.
		strSql += "OUTPUT $action, s.[__RecordIndex__] INTO @Output;\r\n";
		strSql += "SELECT * FROM @Output";

		return new SqlCommand(strSql, conn, trans)
		{
			CommandTimeout = SQLTIMEOUT
		};
	}

	/// <summary>
	/// Deletes each table row joined to a CardID in #Source, using the same match as the MERGE,
	/// where NULL equals NULL.
	/// </summary>
	protected static SqlCommand CreateBulkDelete(SqlConnection conn, SqlTransaction trans)
	{
		const string SQL_DELETE = "DELETE d\r\nFROM [PosLoyaltyCards] d\r\nINNER JOIN [#Source] s ON (((d.[CardID] IS NOT NULL AND s.[CardID] IS NOT NULL AND d.[CardID] = s.[CardID]) OR (d.[CardID] IS NULL AND s.[CardID] IS NULL)))";
		return new SqlCommand(SQL_DELETE, conn, trans)
		{
			CommandTimeout = SQLTIMEOUT
		};
	}

	/// <summary>
	/// Brackets a name and doubles any closing bracket inside it, so a]b becomes [a]]b].
	/// </summary>
	protected static string EscapeSqlName(string name)
	{
		return @"[" + name.Replace(@"]", @"]]") + @"]";
	}

	#endregion

	#region Public events
	/// <summary>
	/// Raised by each property setter after a real change of value.
	/// </summary>
	public event PropertyChangedEventHandler PropertyChanged;
	#endregion

}
