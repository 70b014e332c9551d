/*
 * Maps rows of the ProductType table to change-tracking objects and runs the SQL that reads, saves
 * and deletes them, one at a time or in bulk. Single loads build objects from a SqlDataReader,
 * either by fixed column position or by names looked up through Ordinals. Save and Delete then
 * issue parameterised INSERT, UPDATE or DELETE commands, chosen by the new and dirty flags. Bulk
 * saves copy records into the session temp table #Source with SqlBulkCopy and run one MERGE, whose
 * output rows write generated keys back into the array by upload position. The temp table is then
 * dropped, and public operations come in synchronous and async pairs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Data.SqlClient;


namespace Valtatia.SMSOrders
{
	/// <summary>Data object for the ProductType table.</summary>
	class DbSmsProductType : System.ComponentModel.INotifyPropertyChanged
	{
		#region [ Constants ]
		
		/// <summary>SQL command timeout</summary>
		public const int SQLTIMEOUT = 30000;
		
		/// <summary>Bulk merge modified flag.</summary>
		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__" + "MODIFIED" + "__";
		
		#endregion
		
		#region [ Private fields ]
		
		/// <summary>
		/// Backing delegate for PropertyChanged. The custom add and remove accessors swap it
		/// atomically, and RaisePropertyChanged reads it once before invoking it.
		/// </summary>
		System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;
		
		/// <summary>
		/// Primary key. On a new object it stays 0 until Save or a bulk merge writes back the
		/// identity value the database generated.
		/// </summary>
		int m_intProductTypeID;
		string m_strProductType;
		/// <summary>
		/// The nullable fields map to nullable columns: null is written as DBNull.Value, and a
		/// DBNull read back becomes null.
		/// </summary>
		int? m_intProductExoGroupID;
		bool? m_blnProductTypeInActive;
		bool? m_blnExcludeOrderSearch;
		bool m_blnIsDefaultSelection;
		/// <summary>
		/// True only for objects made by the parameterless constructor. Both reader constructors
		/// leave it false, so Save inserts new objects and updates loaded ones.
		/// </summary>
		bool m_blnIsNew;
		/// <summary>
		/// Set by every property setter except ProductTypeID when a value actually changes. While
		/// it is false, Save skips the UPDATE. SetRowMerge copies it into the __MODIFIED__ column,
		/// which gates the MERGE update branch.
		/// </summary>
		bool m_blnIsDirty;
		
		#endregion
		
		#region [ Public shared fields ]
		
		/// <summary>Escaped database field name list.</summary>
		public readonly static string[] EscapedSelectFields = new string[] {"[ProductTypeID]", "[ProductType]", "[ProductExoGroupID]", "[ProductTypeInActive]", "[ExcludeOrderSearch]", "[IsDefaultSelection]"};
		
		/// <summary>Maximum field data lengths.</summary>
		public readonly static int?[] FieldLengths = new int?[] {null, 50, null, null, null, null};
		
		/// <summary>Maximum field data precisions/scales.</summary>
		public readonly static int?[] FieldPrecisions = new int?[] {null, null, null, null, null, null};
		
		/// <summary>Maximum field data length of ProductType</summary>
		public readonly static int FieldLength_ProductType = 50;
		
		#endregion
		
		#region [ Events ]
		
		/// <summary>Property changed event.</summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
		{
			// Lock-free subscribe. It builds the combined delegate from a snapshot and installs it
			// with CompareExchange only if the field still holds that snapshot. If another thread
			// changed the field meanwhile, the loop retries with the value it found, so no
			// concurrent subscription is lost.
			add
			{
				PropertyChangedEventHandler eventHandler = this.PropertyChangedEvent;
				PropertyChangedEventHandler propertyChangedEventHandler;
				do
				{
					propertyChangedEventHandler = eventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler, value);
					eventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, value2, propertyChangedEventHandler);
				}
				while ((object)eventHandler != (object)propertyChangedEventHandler);
			}
			// Same compare-and-swap retry as add, but with Delegate.Remove. Removing a handler
			// that was never added returns the list unchanged, so the exchange succeeds and the
			// loop ends after one pass.
			remove
			{
				PropertyChangedEventHandler eventHandler = this.PropertyChangedEvent;
				PropertyChangedEventHandler propertyChangedEventHandler;
				do
				{
					propertyChangedEventHandler = eventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler, value);
					eventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, value2, propertyChangedEventHandler);
				}
				while ((object)eventHandler != (object)propertyChangedEventHandler);
			}
		}
		
		#endregion
		
		#region [ Contructors ]
		
		/// <summary>
		/// Creates an unsaved record: the first Save inserts it and takes the generated
		/// ProductTypeID.
		/// </summary>
		public DbSmsProductType() : base()
		{
			m_blnIsNew = true;
		}
		
		/// <summary>
		/// Reads by fixed position, so the reader's columns must follow CreateSelect's order: ID,
		/// ProductType, ProductExoGroupID, ProductTypeInActive, ExcludeOrderSearch,
		/// IsDefaultSelection. Only columns 2 to 4 are checked for DBNull. The resulting object
		/// counts as existing and clean.
		/// </summary>
		protected DbSmsProductType(SqlDataReader drReader)
		{
			m_intProductTypeID = Conversions.ToInteger(drReader[0]);
			m_strProductType = Conversions.ToString(drReader[1]);
			m_intProductExoGroupID = !drReader.IsDBNull(2) ? new int?(Conversions.ToInteger(drReader[2])) : default(int?);
			m_blnProductTypeInActive = !drReader.IsDBNull(3) ? new bool?(Conversions.ToBoolean(drReader[3])) : default(bool?);
			m_blnExcludeOrderSearch = !drReader.IsDBNull(4) ? new bool?(Conversions.ToBoolean(drReader[4])) : default(bool?);
			m_blnIsDefaultSelection = Conversions.ToBoolean(drReader[5]);
		}
		
		/// <summary>
		/// Reads by ordinals looked up by name, for readers whose column order or column set
		/// differs. A field whose ordinal is -1 (column absent) keeps its default of 0, null or
		/// false. As with the positional constructor, the result counts as an existing, clean
		/// record.
		/// </summary>
		public DbSmsProductType(SqlDataReader drReader, Ordinals oOrdinals)
		{
			if (oOrdinals.FieldProductTypeID > -1) m_intProductTypeID = Conversions.ToInteger(drReader[oOrdinals.FieldProductTypeID]);
			if (oOrdinals.FieldProductType > -1) m_strProductType = Conversions.ToString(drReader[oOrdinals.FieldProductType]);
			if (oOrdinals.FieldProductExoGroupID > -1) m_intProductExoGroupID = !drReader.IsDBNull(oOrdinals.FieldProductExoGroupID) ? new int?(Conversions.ToInteger(drReader[oOrdinals.FieldProductExoGroupID])) : default(int?);
			if (oOrdinals.FieldProductTypeInActive > -1) m_blnProductTypeInActive = !drReader.IsDBNull(oOrdinals.FieldProductTypeInActive) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldProductTypeInActive])) : default(bool?);
			if (oOrdinals.FieldExcludeOrderSearch > -1) m_blnExcludeOrderSearch = !drReader.IsDBNull(oOrdinals.FieldExcludeOrderSearch) ? new bool?(Conversions.ToBoolean(drReader[oOrdinals.FieldExcludeOrderSearch])) : default(bool?);
			if (oOrdinals.FieldIsDefaultSelection > -1) m_blnIsDefaultSelection = Conversions.ToBoolean(drReader[oOrdinals.FieldIsDefaultSelection]);
		}
		
		#endregion
		
		#region [ Protected methods ]
		
		/// <summary>
		/// Copies the delegate to a local first, so a handler removed on another thread between the
		/// null check and the call cannot leave a null to invoke.
		/// </summary>
		protected void RaisePropertyChanged(string strPropertyName)
		{
			PropertyChangedEventHandler eventPropertyChangedEvent = this.PropertyChangedEvent;
			if (eventPropertyChangedEvent != null)
			{
				eventPropertyChangedEvent(this, new PropertyChangedEventArgs(strPropertyName));
			}
		}
		
		#endregion
		
		#region [ Public properties ]
		
		/// <summary>
		/// The setter compares boxed values with object.Equals and raises PropertyChanged only on a
		/// real change. Unlike the other setters, it leaves m_blnIsDirty alone, so writing back a
		/// generated key after an insert or merge does not queue another update.
		/// </summary>
		public int ProductTypeID
		{
			get
			{
				return m_intProductTypeID;
			}
			set
			{
				if (!object.Equals(m_intProductTypeID, value))
				{
					m_intProductTypeID = value;
					RaisePropertyChanged("ProductTypeID");
				}
			}
		}
		
		/// <summary>
		/// Like the setters below it: when the new value differs (object.Equals treats two nulls as
		/// equal), it stores the value, marks the record dirty so the next Save issues an UPDATE,
		/// and raises PropertyChanged. Length is not checked here; FieldLength_ProductType holds
		/// the declared limit of 50.
		/// </summary>
		public string ProductType
		{
			get
			{
				return m_strProductType;
			}
			set
			{
				if (!object.Equals(m_strProductType, value))
				{
					m_strProductType = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductType");
				}
			}
		}
		
		/// <summary>
		/// A null here is sent to the database as DBNull.Value by SetParamsInsert, SetParamsUpdate
		/// and SetRowMerge.
		/// </summary>
		public int? ProductExoGroupID
		{
			get
			{
				return m_intProductExoGroupID;
			}
			set
			{
				if (!object.Equals(m_intProductExoGroupID, value))
				{
					m_intProductExoGroupID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductExoGroupID");
				}
			}
		}
		
		public bool? ProductTypeInActive
		{
			get
			{
				return m_blnProductTypeInActive;
			}
			set
			{
				if (!object.Equals(m_blnProductTypeInActive, value))
				{
					m_blnProductTypeInActive = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductTypeInActive");
				}
			}
		}
		
		public bool? ExcludeOrderSearch
		{
			get
			{
				return m_blnExcludeOrderSearch;
			}
			set
			{
				if (!object.Equals(m_blnExcludeOrderSearch, value))
				{
					m_blnExcludeOrderSearch = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ExcludeOrderSearch");
				}
			}
		}
		
		/// <summary>
		/// Non-nullable, so it is always written as a plain bit with no DBNull case.
		/// </summary>
		public bool IsDefaultSelection
		{
			get
			{
				return m_blnIsDefaultSelection;
			}
			set
			{
				if (!object.Equals(m_blnIsDefaultSelection, value))
				{
					m_blnIsDefaultSelection = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("IsDefaultSelection");
				}
			}
		}
		
		#endregion
		
		#region [ Private methods ]
		
		/// <summary>
		/// Fills parameters by index, so the order must match the Add calls in CreateInsert. The
		/// key is not sent because the database generates it. Each nullable field without a value
		/// becomes DBNull.Value; for example, a null ExcludeOrderSearch sets parameter 3 to DBNull.
		/// </summary>
		protected void SetParamsInsert(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_strProductType;
			var argValue = m_intProductExoGroupID;
			scCommand.Parameters[1].Value = argValue.HasValue ? (object)argValue.GetValueOrDefault() : DBNull.Value;
			var argValue1 = m_blnProductTypeInActive;
			scCommand.Parameters[2].Value = argValue1.HasValue ? (object)argValue1.GetValueOrDefault() : DBNull.Value;
			var argValue2 = m_blnExcludeOrderSearch;
			scCommand.Parameters[3].Value = argValue2.HasValue ? (object)argValue2.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[4].Value = m_blnIsDefaultSelection;
		}
		
		protected void SetParamsUpdate(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intProductTypeID;
			scCommand.Parameters[1].Value = m_strProductType;
			var argValue = m_intProductExoGroupID;
			scCommand.Parameters[2].Value = argValue.HasValue ? (object)argValue.GetValueOrDefault() : DBNull.Value;
			var argValue1 = m_blnProductTypeInActive;
			scCommand.Parameters[3].Value = argValue1.HasValue ? (object)argValue1.GetValueOrDefault() : DBNull.Value;
			var argValue2 = m_blnExcludeOrderSearch;
			scCommand.Parameters[4].Value = argValue2.HasValue ? (object)argValue2.GetValueOrDefault() : DBNull.Value;
			scCommand.Parameters[5].Value = m_blnIsDefaultSelection;
		}
		
		protected void SetParamsDelete(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_intProductTypeID;
		}
		
		/// <summary>
		/// Fills a row of the CreateBulkMergeTable layout by column position, ending with the dirty
		/// flag in __MODIFIED__. The MERGE updates a matched row only when that flag is 1. No
		/// record index is written here, since #Source numbers rows itself with an identity column.
		/// </summary>
		protected void SetRowMerge(DataRow drRow)
		{
			drRow[0] = m_intProductTypeID;
			drRow[1] = m_strProductType;
			var argValue = m_intProductExoGroupID;
			drRow[2] = argValue.HasValue ? (object)argValue.GetValueOrDefault() : DBNull.Value;
			var argValue1 = m_blnProductTypeInActive;
			drRow[3] = argValue1.HasValue ? (object)argValue1.GetValueOrDefault() : DBNull.Value;
			var argValue2 = m_blnExcludeOrderSearch;
			drRow[4] = argValue2.HasValue ? (object)argValue2.GetValueOrDefault() : DBNull.Value;
			drRow[5] = m_blnIsDefaultSelection;
			drRow[6] = m_blnIsDirty;
		}
		
		/// <summary>
		/// Fills the one-column row of CreateBulkDeleteTable with the key the bulk delete joins on.
		/// </summary>
		protected void SetRowDelete(DataRow drRow)
		{
			drRow[0] = m_intProductTypeID;
		}
		
		#endregion
		
		#region [ Public Shared methods ]
		
		/// <summary>
		/// Counts every row of ProductType with no filter and converts the scalar result to int.
		/// </summary>
		public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			int objReturn;
			using (var objCommand = CreateCount(null, null, scConnection, stTransaction))
			{
				objReturn = Conversions.ToInteger(LoadFromScalar(objCommand));
			}
			return objReturn;
		}
		
		/// <summary>
		/// Async twin of GetCount.
		/// </summary>
		public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			int objReturn = 0;
			using (var objCommand = CreateCount(null, null, scConnection, stTransaction))
			{
				objReturn = Conversions.ToInteger(await LoadFromScalarAsync(objCommand));
			}
			return objReturn;
		}
		
		/// <summary>
		/// Runs an unfiltered, unsorted SELECT with no row limit. Returns one object per row, or an
		/// empty list when the table has no rows.
		/// </summary>
		public static List<DbSmsProductType> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			List<DbSmsProductType> objReturn;
			using (var objCommand = CreateSelect(null, null, null, scConnection, stTransaction))
			{
				objReturn = LoadFromCommandList(objCommand);
			}
			return objReturn;
		}
		
		/// <summary>
		/// Async twin of LoadAll.
		/// </summary>
		public static async Task<List<DbSmsProductType>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			List<DbSmsProductType> objReturn = null;
			using (var objCommand = CreateSelect(null, null, null, scConnection, stTransaction))
			{
				objReturn = await LoadFromCommandListAsync(objCommand);
			}
			return objReturn;
		}
		
		public static DbSmsProductType LoadByID(int intProductTypeID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			DbSmsProductType objReturn;
			using (var objCommand = CreateSelect(new string[] {"[ProductTypeID] = @ProductTypeID"}, new SqlParameter[] {CreateParam("@ProductTypeID", SqlDbType.Int, intProductTypeID)}, null, scConnection, stTransaction))
			{
				objReturn = LoadFromCommand(objCommand);
			}
			return objReturn;
		}
		
		/// <summary>
		/// Async twin of LoadByID.
		/// </summary>
		public static async Task<DbSmsProductType> LoadByIDAsync(int intProductTypeID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			DbSmsProductType objReturn;
			using (var objCommand = CreateSelect(new string[] {"[ProductTypeID] = @ProductTypeID"}, new SqlParameter[] {CreateParam("@ProductTypeID", SqlDbType.Int, intProductTypeID)}, null, scConnection, stTransaction))
			{
				objReturn = await LoadFromCommandAsync(objCommand);
			}
			return objReturn;
		}
		
		#endregion
		
		#region [ Public methods ]
		
		/// <summary>
		/// Chooses the statement from the flags: a new record is inserted, an existing dirty one is
		/// updated, and a clean existing one causes no database call. The flags are cleared only
		/// after the command has run, so an exception leaves the record marked for another attempt.
		/// </summary>
		public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				using (var objCommand = CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(objCommand);
					// The insert batch ends by selecting from its @Output table, so the generated
					// key arrives as the first column of the first row.
					using (var drReader = objCommand.ExecuteReader())
					{
						try
						{
							if (drReader.Read())
							{
								// Goes through the property so subscribers hear about the new key;
								// that setter does not mark the record dirty.
								this.ProductTypeID = Conversions.ToInteger(drReader[0]);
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
				using (var objCommand = CreateUpdate(scConnection, stTransaction))
				{
					SetParamsUpdate(objCommand);
					objCommand.ExecuteNonQuery();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
		}
		
		/// <summary>
		/// Async twin of Save, with the same branches and flag handling.
		/// </summary>
		public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				using (var objCommand = CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(objCommand);
					using (var drReader = await objCommand.ExecuteReaderAsync())
					{
						try
						{
							if (await drReader.ReadAsync())
							{
								this.ProductTypeID = Conversions.ToInteger(drReader[0]);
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
				using (var objCommand = CreateUpdate(scConnection, stTransaction))
				{
					SetParamsUpdate(objCommand);
					await objCommand.ExecuteNonQueryAsync();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
		}

		/// <summary>
		/// Deletes only records that came from the database; a new record makes no call. The flags
		/// are left as they were after the delete.
		/// </summary>
		public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (!m_blnIsNew)
			{
				using (var objCommand = CreateDelete(scConnection, stTransaction))
				{
					SetParamsDelete(objCommand);
					objCommand.ExecuteNonQuery();
				}
			}
		}
		
		public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (!m_blnIsNew)
			{
				using (var objCommand = CreateDelete(scConnection, stTransaction))
				{
					SetParamsDelete(objCommand);
					await objCommand.ExecuteNonQueryAsync();
				}
			}
		}
		
		/// <summary>
		/// Uploads only new or dirty records and merges with insert and update on but delete off.
		/// With delete on, every table row missing from this partial upload would be removed.
		/// Example: of three loaded records, one edited, plus one created, two go to #Source; the
		/// edited one is updated and the new one is inserted and given its key.
		/// </summary>
		public static Changes Save(List<DbSmsProductType> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			LinkedList<DbSmsProductType> lstChanges = new LinkedList<DbSmsProductType>();
			foreach (var record in lstRecords)
			{
				if ((record.m_blnIsNew) || (record.m_blnIsDirty))
				{
					lstChanges.AddLast(record);
				}
			}
			return BulkMerge(lstChanges.ToArray(), true, true, false, scConnection, stTransaction);
		}
		
		/// <summary>
		/// Async twin of the static Save; it returns BulkMergeAsync's task without awaiting it.
		/// </summary>
		public static Task<Changes> SaveAsync(List<DbSmsProductType> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			LinkedList<DbSmsProductType> lstChanges = new LinkedList<DbSmsProductType>();
			foreach (var record in lstRecords)
			{
				if ((record.m_blnIsNew) || (record.m_blnIsDirty))
				{
					lstChanges.AddLast(record);
				}
			}
			return BulkMergeAsync(lstChanges.ToArray(), true, true, false, scConnection, stTransaction);
		}
		
		/// <summary>
		/// Uploads every record and merges with delete on, so afterwards the table holds just the
		/// list. Table rows with no matching key are deleted and unmatched records are inserted.
		/// Matched records are updated only where their dirty flag is set.
		/// </summary>
		public static Changes Sync(List<DbSmsProductType> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}
		
		public static Task<Changes> SyncAsync(List<DbSmsProductType> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}
		
		/// <summary>
		/// Deletes the rows whose keys appear in the list, using one bulk copy and a joined DELETE.
		/// Returns the number of rows removed.
		/// </summary>
		public static int Delete(List<DbSmsProductType> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
		}
		
		public static Task<int> DeleteAsync(List<DbSmsProductType> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
		}
		
		#endregion
		
		#region [ Protected methods ]
		
		/// <summary>
		/// Creates #Source before the try, so if that step fails there is no table to drop and the
		/// error propagates directly. The upload, MERGE and result reading run inside the try. Any
		/// error there is held and rethrown after cleanup. The flags are cleared only on success,
		/// so a failed merge leaves them marked for retry.
		/// </summary>
		protected static Changes BulkMerge(DbSmsProductType[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			Changes objReturn = default(Changes);
			Exception objException = null;
			CreateMergeSourceTempTable(scConnection, stTransaction);
			try
			{
				UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
				using (var objCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					objReturn = ProcessMerge(atRecords, objCommand, scConnection, stTransaction);
				}
			}
			catch (Exception objError)
			{
				// Records the error in the Visual Basic runtime's Err state and clears it again,
				// so only objException carries the error onward.
				ProjectData.SetProjectError(objError);
				objException = objError;
				ProjectData.ClearProjectError();
			}
			finally
			{
				// The temp table is dropped after success, or after a failure when there is no
				// caller transaction. After a failure inside a caller's transaction, the drop is
				// skipped, so no further statement runs on that transaction before the original
				// exception is rethrown.
				if ((objException == null) || (stTransaction == null))
				{
					DropSourceTempTable(scConnection, stTransaction);
				}
			}
			if (objException != null)
			{
				throw objException;
			}
			// Every uploaded record now counts as saved. The flags are reset even where the MERGE
			// took no action, such as matched clean rows in Sync.
			foreach (var record in atRecords)
			{
				record.m_blnIsNew = false;
				record.m_blnIsDirty = false;
			}
			return objReturn;
		}
		
		/// <summary>
		/// Async twin of BulkMerge, with the same create, upload, merge, conditional drop and
		/// rethrow order.
		/// </summary>
		protected static async Task<Changes> BulkMergeAsync(DbSmsProductType[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			Changes objReturn = default(Changes);
			Exception objException = null;
			await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
			try
			{
				await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
				using (var objCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					objReturn = await ProcessMergeAsync(atRecords, objCommand, scConnection, stTransaction);
				}
			}
			catch (Exception objError)
			{
				ProjectData.SetProjectError(objError);
				objException = objError;
				ProjectData.ClearProjectError();
			}
			finally
			{
				if ((objException == null) || (stTransaction == null))
				{
					DropSourceTempTable(scConnection, stTransaction);
				}
			}
			if (objException != null)
			{
				throw objException;
			}
			foreach (var record in atRecords)
			{
				record.m_blnIsNew = false;
				record.m_blnIsDirty = false;
			}
			return objReturn;
		}
		
		/// <summary>
		/// Same pattern as BulkMerge (create, try, conditional drop, rethrow), but #Source holds
		/// only keys. Returns the DELETE's affected row count. Keys with no table row add nothing,
		/// so the count can be lower than the array length.
		/// </summary>
		protected static int BulkDelete(DbSmsProductType[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intReturn = default(int);
			Exception objException = null;
			CreateDeleteSourceTempTable(scConnection, stTransaction);
			try
			{
				DataTable dtUpload = CreateBulkDeleteTable();
				try
				{
					foreach (var record in atRecords)
					{
						var argdrRow = dtUpload.NewRow();
						record.SetRowDelete(argdrRow);
						dtUpload.Rows.Add(argdrRow);
					}
					// Columns are mapped by name, so the DataTable column names must equal the
					// #Source column names.
					using (var objBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						objBulkCopy.DestinationTableName = "#Source";
						foreach (DataColumn objColumn in dtUpload.Columns)
						{
							objBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(objColumn.ColumnName, objColumn.ColumnName));
						}
						objBulkCopy.WriteToServer(dtUpload);
					}
				}
				finally
				{
					dtUpload?.Dispose();
				}
				using (var objDelete = CreateBulkDelete(scConnection, stTransaction))
				{
					intReturn = objDelete.ExecuteNonQuery();
				}
			}
			catch (Exception objError)
			{
				ProjectData.SetProjectError(objError);
				objException = objError;
				ProjectData.ClearProjectError();
			}
			finally
			{
				if ((objException == null) || (stTransaction == null))
				{
					DropSourceTempTable(scConnection, stTransaction);
				}
			}
			if (objException != null)
			{
				throw objException;
			}
			return intReturn;
		}
		
		/// <summary>
		/// Async twin of BulkDelete.
		/// </summary>
		protected static async Task<int> BulkDeleteAsync(DbSmsProductType[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intReturn = 0;
			Exception objException = null;
			await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
			try
			{
				DataTable dtUpload = CreateBulkDeleteTable();
				try
				{
					foreach (var record in atRecords)
					{
						var argdrRow = dtUpload.NewRow();
						record.SetRowDelete(argdrRow);
						dtUpload.Rows.Add(argdrRow);
					}
					using (var objBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						objBulkCopy.DestinationTableName = "#Source";
						foreach (DataColumn objColumn in dtUpload.Columns)
						{
							objBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(objColumn.ColumnName, objColumn.ColumnName));
						}
						await objBulkCopy.WriteToServerAsync(dtUpload);
					}
				}
				finally
				{
					dtUpload?.Dispose();
				}
				using (var objDelete = CreateBulkDelete(scConnection, stTransaction))
				{
					intReturn = await objDelete.ExecuteNonQueryAsync();
				}
			}
			catch (Exception objError)
			{
				ProjectData.SetProjectError(objError);
				objException = objError;
				ProjectData.ClearProjectError();
			}
			finally
			{
				if ((objException == null) || (stTransaction == null))
				{
					DropSourceTempTable(scConnection, stTransaction);
				}
			}
			if (objException != null)
			{
				throw objException;
			}
			return intReturn;
		}
		
		protected static Changes ProcessMerge(DbSmsProductType[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInserted = default(int), intUpdated = default(int), intDeleted = default(int);
			using (var drResults = scMerge.ExecuteReader())
			{
				try
				{
					while (drResults.Read())
					{
						if (!drResults.IsDBNull(2))
						{
							atRecords[Conversions.ToInteger(drResults[2])].ProductTypeID = Conversions.ToInteger(drResults[0]);
						}
						// MERGE reports its action in upper case, and lowering it lets the cases
						// match. Any other text is not counted.
						switch (Conversions.ToString(drResults[1]).ToLower())
						{
							case "insert":
							{
								intInserted++;
								break;
							}
							case "update":
							{
								intUpdated++;
								break;
							}
							case "delete":
							{
								intDeleted++;
								break;
							}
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
		/// Async twin of ProcessMerge.
		/// </summary>
		protected static async Task<Changes> ProcessMergeAsync(DbSmsProductType[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInserted = default(int), intUpdated = default(int), intDeleted = default(int);
			using (var drResults = await scMerge.ExecuteReaderAsync())
			{
				try
				{
					while (await drResults.ReadAsync())
					{
						if (!drResults.IsDBNull(2))
						{
							atRecords[Conversions.ToInteger(drResults[2])].ProductTypeID = Conversions.ToInteger(drResults[0]);
						}
						switch (Conversions.ToString(drResults[1]).ToLower())
						{
							case "insert":
							{
								intInserted++;
								break;
							}
							case "update":
							{
								intUpdated++;
								break;
							}
							case "delete":
							{
								intDeleted++;
								break;
							}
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
		/// Turns every record into a row through SetRowMerge and bulk-copies the rows into #Source
		/// in array order. ProcessMerge maps __RecordIndex__ back to array positions, so the array
		/// must stay unchanged between this upload and that call.
		/// </summary>
		protected static void UploadMergeRecordsToTemp(DbSmsProductType[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			DataTable dtUpload = CreateBulkMergeTable();
			try
			{
				foreach (var record in atRecords)
				{
					var argdrRow = dtUpload.NewRow();
					record.SetRowMerge(argdrRow);
					dtUpload.Rows.Add(argdrRow);
				}
				using (var objBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					objBulkCopy.DestinationTableName = "#Source";
					foreach (DataColumn objColumn in dtUpload.Columns)
					{
						objBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(objColumn.ColumnName, objColumn.ColumnName));
					}
					objBulkCopy.WriteToServer(dtUpload);
				}
			}
			finally
			{
				// The DataTable is disposed even when the copy fails.
				dtUpload?.Dispose();
			}
		}
		
		/// <summary>
		/// Async twin of UploadMergeRecordsToTemp.
		/// </summary>
		protected static async Task UploadMergeRecordsToTempAsync(DbSmsProductType[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			DataTable dtUpload = CreateBulkMergeTable();
			try
			{
				foreach (var record in atRecords)
				{
					var argdrRow = dtUpload.NewRow();
					record.SetRowMerge(argdrRow);
					dtUpload.Rows.Add(argdrRow);
				}
				using (var objBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					objBulkCopy.DestinationTableName = "#Source";
					foreach (DataColumn objColumn in dtUpload.Columns)
					{
						objBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(objColumn.ColumnName, objColumn.ColumnName));
					}
					await objBulkCopy.WriteToServerAsync(dtUpload);
				}
			}
			finally
			{
				dtUpload?.Dispose();
			}
		}
		
		/// <summary>
		/// The # prefix makes a local temp table visible only to this connection's session, so
		/// merges on other connections cannot collide. Two bulk operations cannot overlap on one
		/// connection, because both create #Source. __RecordIndex__ is an identity starting at 0
		/// with step 1, filled by the server. __MODIFIED__ receives each record's dirty flag.
		/// </summary>
		protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand = "CREATE" + " TABLE [#Source] (" + "[ProductTypeID] INT, " + "[ProductType] VARCHAR(MAX), " + "[ProductExoGroupID] INT, " + "[ProductTypeInActive] BIT, " + "[ExcludeOrderSearch] BIT, " + "[IsDefaultSelection] BIT, " + "[__" + "RecordIndex" + "__] BIGINT IDENTITY(0, 1), " + "[__" + "MODIFIED" + "__] BIT NOT NULL)";
			using (var objCommand = new SqlCommand(strCommand, scConnection, stTransaction))
			{
				objCommand.CommandTimeout = SQLTIMEOUT;
				objCommand.ExecuteNonQuery();
			}
		}
		
		protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand = "CREATE" + " TABLE [#Source] (" + "[ProductTypeID] INT, " + "[ProductType] VARCHAR(MAX), " + "[ProductExoGroupID] INT, " + "[ProductTypeInActive] BIT, " + "[ExcludeOrderSearch] BIT, " + "[IsDefaultSelection] BIT, " + "[__" + "RecordIndex" + "__] BIGINT IDENTITY(0, 1), " + "[__" + "MODIFIED" + "__] BIT NOT NULL)";
			using (var objCommand = new SqlCommand(strCommand, scConnection, stTransaction))
			{
				objCommand.CommandTimeout = SQLTIMEOUT;
				await objCommand.ExecuteNonQueryAsync();
			}
		}
		
		/// <summary>
		/// Holds only the key column that CreateBulkDelete joins on.
		/// </summary>
		protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand = "CREATE" + " TABLE [#Source] (" + "[ProductTypeID] INT)";
			using (var objCommand = new SqlCommand(strCommand, scConnection, stTransaction))
			{
				objCommand.CommandTimeout = SQLTIMEOUT;
				objCommand.ExecuteNonQuery();
			}
		}
		
		protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand = "CREATE" + " TABLE [#Source] (" + "[ProductTypeID] INT)";
			using (var objCommand = new SqlCommand(strCommand, scConnection, stTransaction))
			{
				objCommand.CommandTimeout = SQLTIMEOUT;
				await objCommand.ExecuteNonQueryAsync();
			}
		}
		
		/// <summary>
		/// Removes #Source so the same connection can create it again in a later bulk call.
		/// </summary>
		protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand = "DROP" + " TABLE [#Source]";
			using (var objCommand = new SqlCommand(strCommand, scConnection, stTransaction))
			{
				objCommand.CommandTimeout = SQLTIMEOUT;
				objCommand.ExecuteNonQuery();
			}
		}
		
		protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand = "DROP" + " TABLE [#Source]";
			using (var objCommand = new SqlCommand(strCommand, scConnection, stTransaction))
			{
				objCommand.CommandTimeout = SQLTIMEOUT;
				await objCommand.ExecuteNonQueryAsync();
			}
		}
		
		/// <summary>
		/// Column order matches SetRowMerge's positions, and column names match #Source, which
		/// SqlBulkCopy's name mappings depend on. There is no __RecordIndex__ column, so the server
		/// fills that identity in #Source.
		/// </summary>
		protected static DataTable CreateBulkMergeTable()
		{
			return new DataTable("ProductType")
			{
				Columns = 
				{
					{"ProductTypeID", typeof(int)},
					{"ProductType", typeof(string)},
					{"ProductExoGroupID", typeof(int)},
					{"ProductTypeInActive", typeof(bool)},
					{"ExcludeOrderSearch", typeof(bool)},
					{"IsDefaultSelection", typeof(bool)},
					{"__" + "MODIFIED" + "__", typeof(bool)}
				}
			};
		}
		
		/// <summary>
		/// Single key column, named to match the #Source column that CreateDeleteSourceTempTable
		/// defines.
		/// </summary>
		protected static DataTable CreateBulkDeleteTable()
		{
			return new DataTable("ProductType")
			{
				Columns = 
				{
					{"ProductTypeID", typeof(int)}
				}
			};
		}
		
		/// <summary>
		/// Returns the first column of the first row, as ExecuteScalar does; GetCount converts it
		/// to int.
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
		/// Reads at most one row through the positional constructor and ignores any further rows.
		/// Returns null when the command yields no rows.
		/// </summary>
		protected static DbSmsProductType LoadFromCommand(SqlCommand scCommand)
		{
			DbSmsProductType objReturn = null;
			using (var drReader = scCommand.ExecuteReader())
			{
				try
				{
					if (drReader.Read()) objReturn = new DbSmsProductType(drReader);
				}
				finally
				{
					drReader.Close();
				}
			}
			return objReturn;
		}
		
		protected static async Task<DbSmsProductType> LoadFromCommandAsync(SqlCommand scCommand)
		{
			DbSmsProductType objReturn = null;
			using (var drReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					if (await drReader.ReadAsync()) objReturn = new DbSmsProductType(drReader);
				}
				finally
				{
					drReader.Close();
				}
			}
			return objReturn;
		}
		
		/// <summary>
		/// Adds one object per row through the positional constructor, so the command's columns
		/// must follow CreateSelect's order.
		/// </summary>
		protected static List<DbSmsProductType> LoadFromCommandList(SqlCommand scCommand)
		{
			List<DbSmsProductType> lstReturn = new List<DbSmsProductType>();
			using (var drReader = scCommand.ExecuteReader())
			{
				try
				{
					while (drReader.Read()) lstReturn.Add(new DbSmsProductType(drReader));
				}
				finally
				{
					drReader.Close();
				}
			}
			return lstReturn;
		}
		
		protected static async Task<List<DbSmsProductType>> LoadFromCommandListAsync(SqlCommand scCommand)
		{
			List<DbSmsProductType> lstReturn = new List<DbSmsProductType>();
			using (var drReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					while (await drReader.ReadAsync()) lstReturn.Add(new DbSmsProductType(drReader));
				}
				finally
				{
					drReader.Close();
				}
			}
			return lstReturn;
		}
		
		/// <summary>
		/// Builds a parameter with an explicit SQL type instead of letting it be inferred from the
		/// value.
		/// </summary>
		protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
		{
			return new SqlParameter(strName, sdtType)
			{
				Value = objValue
			};
		}
		
		protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand = "SELECT" + " COUNT(*)\r\nFROM [ProductType]";
			if ((astrWhere != null) && (astrWhere.Length > 0)) strCommand += "\r\nWHERE (" + String.Join(")\r\nAND (", astrWhere) + ")";
			SqlCommand objCommand = new SqlCommand(strCommand, scConnection, stTransaction);
			objCommand.CommandTimeout = SQLTIMEOUT;
			if ((aspParams != null) && (aspParams.Length > 0)) objCommand.Parameters.AddRange(aspParams);
			return objCommand;
		}
		
		/// <summary>
		/// Overload with no row limit: passing -1 makes the full form leave out TOP.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
		}
		
		/// <summary>
		/// A negative intLimit leaves out TOP, while zero or more adds it: 10 yields SELECT TOP
		/// (10), and 0 returns no rows. Where strings are joined with AND as in CreateCount, and
		/// sort strings with commas after ORDER BY. The column list is fixed in the order the
		/// positional constructor reads.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand;
			if (intLimit < 0)
			{
				strCommand = "SELECT" + " ";
			}
			else
			{
				strCommand = "SELECT" + " " + "TOP" + " (" + Conversions.ToString(intLimit) + ") ";
			}
			strCommand += "[ProductTypeID], [ProductType], [ProductExoGroupID], [ProductTypeInActive], [ExcludeOrderSearch], [IsDefaultSelection]\r\nFROM [ProductType]";
			if ((astrWhere != null) && (astrWhere.Length > 0)) strCommand += "\r\nWHERE (" + String.Join(")\r\nAND (", astrWhere) + ")";
			if ((astrSort != null) && (astrSort.Length > 0)) strCommand += "\r\nORDER" + " " + "BY" + " " + String.Join(", ", astrSort);
			SqlCommand objCommand = new SqlCommand(strCommand, scConnection, stTransaction);
			objCommand.CommandTimeout = SQLTIMEOUT;
			if ((aspParams != null) && (aspParams.Length > 0)) objCommand.Parameters.AddRange(aspParams);
			return objCommand;
		}
		
		/// <summary>
		/// Captures the identity value with OUTPUT INTO a table variable and selects it afterwards,
		/// so Save reads the new key as a result row. Parameters are added in the order
		/// SetParamsInsert fills them by index.
		/// </summary>
		protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand = "DECLARE" + " @Output TABLE([ProductTypeID] INT);\r\n" + "INSERT" + " INTO [ProductType] ([ProductType], [ProductExoGroupID], [ProductTypeInActive], [ExcludeOrderSearch], [IsDefaultSelection])\r\nOUTPUT INSERTED.[ProductTypeID] INTO @Output\r\nVALUES (@" + "ProductType" + ", @" + "ProductExoGroupID" + ", @" + "ProductTypeInActive" + ", @" + "ExcludeOrderSearch" + ", @" + "IsDefaultSelection" + ");\r\n" + "SELECT" + " * FROM @Output";
			SqlCommand objCommand = new SqlCommand(strCommand, scConnection, stTransaction);
			objCommand.CommandTimeout = SQLTIMEOUT;
			objCommand.Parameters.Add("@" + "ProductType", SqlDbType.NVarChar);
			objCommand.Parameters.Add("@" + "ProductExoGroupID", SqlDbType.Int);
			objCommand.Parameters.Add("@" + "ProductTypeInActive", SqlDbType.Bit);
			objCommand.Parameters.Add("@" + "ExcludeOrderSearch", SqlDbType.Bit);
			objCommand.Parameters.Add("@" + "IsDefaultSelection", SqlDbType.Bit);
			return objCommand;
		}
		
		protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand = "UPDATE" + " [ProductType]\r\n" + "SET" + " [ProductType] = @" + "ProductType" + ", [ProductExoGroupID] = @" + "ProductExoGroupID" + ", [ProductTypeInActive] = @" + "ProductTypeInActive" + ", [ExcludeOrderSearch] = @" + "ExcludeOrderSearch" + ", [IsDefaultSelection] = @" + "IsDefaultSelection" + "\r\n" + "WHERE" + " ([ProductTypeID] = @" + "ProductTypeID" + ")";
			SqlCommand objCommand = new SqlCommand(strCommand, scConnection, stTransaction);
			objCommand.CommandTimeout = SQLTIMEOUT;
			objCommand.Parameters.Add("@" + "ProductTypeID", SqlDbType.Int);
			objCommand.Parameters.Add("@" + "ProductType", SqlDbType.NVarChar);
			objCommand.Parameters.Add("@" + "ProductExoGroupID", SqlDbType.Int);
			objCommand.Parameters.Add("@" + "ProductTypeInActive", SqlDbType.Bit);
			objCommand.Parameters.Add("@" + "ExcludeOrderSearch", SqlDbType.Bit);
			objCommand.Parameters.Add("@" + "IsDefaultSelection", SqlDbType.Bit);
			return objCommand;
		}
		
		/// <summary>
		/// The single parameter sits at index 0, where SetParamsDelete writes the key.
		/// </summary>
		protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand = "DELETE" + " FROM [ProductType]\r\n" + "WHERE" + " [ProductTypeID] = @" + "ProductTypeID";
			SqlCommand objCommand = new SqlCommand(strCommand, scConnection, stTransaction);
			objCommand.CommandTimeout = SQLTIMEOUT;
			objCommand.Parameters.Add("@" + "ProductTypeID", SqlDbType.Int);
			return objCommand;
		}
		
		protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand = "DECLARE" + " @Output TABLE([ProductTypeID] INT, [__" + "Action" + "__] NVARCHAR(10), [__" + "RecordIndex" + "__] BIGINT);\r\n" + "MERGE" + " INTO [ProductType] AS d\r\n" + "USING" + " [#Source] AS s\r\n" + "ON" + " (((d.[ProductTypeID] IS NOT NULL AND s.[ProductTypeID] IS NOT NULL AND d.[ProductTypeID] = s.[ProductTypeID]) OR (d.[ProductTypeID] IS NULL AND s.[ProductTypeID] IS NULL)))\r\n";
			// Partition fields narrow matching to rows that also agree on those columns. Every
			// call in this class passes null, so neither this branch nor the partition delete
			// below is taken here.
			if ((astrPartitionFields != null) && (astrPartitionFields.Length > 0)) strCommand += "AND (" + String.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField))) + ")\r\n";
			if (blnInsert)
			{
				strCommand += "WHEN NOT MATCHED BY TARGET\r\n";
				strCommand += "    THEN INSERT ([ProductType], [ProductExoGroupID], [ProductTypeInActive], [ExcludeOrderSearch], [IsDefaultSelection])\r\n";
				strCommand += "    VALUES (s.[ProductType], s.[ProductExoGroupID], s.[ProductTypeInActive], s.[ExcludeOrderSearch], s.[IsDefaultSelection])\r\n";
			}
			if (blnDelete)
			{
				if ((astrPartitionFields != null) && (astrPartitionFields.Length > 0))
				{
					strCommand += "WHEN NOT MATCHED BY SOURCE AND (" + String.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = @" + strField)) + ")\r\n";
				}
				else
				{
					strCommand += "WHEN NOT MATCHED BY SOURCE\r\n";
				}
				strCommand += "    THEN DELETE\r\n";
			}
			if (blnUpdate)
			{
				// The unqualified __MODIFIED__ column exists only in #Source, so it resolves to
				// the source row's flag.
				strCommand += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
				strCommand += "    THEN UPDATE SET d.[ProductType] = s.[ProductType], d.[ProductExoGroupID] = s.[ProductExoGroupID], d.[ProductTypeInActive] = s.[ProductTypeInActive], d.[ExcludeOrderSearch] = s.[ExcludeOrderSearch], d.[IsDefaultSelection] = s.[IsDefaultSelection]\r\n";
			}
			// For deleted rows, both the INSERTED columns and the source columns are null, which
			// ProcessMerge uses to skip the key write-back.
			strCommand += "OUTPUT INSERTED.[ProductTypeID], $" + "action" + ", s.[__" + "RecordIndex" + "__] INTO @" + "Output" + ";\r\n";
			strCommand += "SELECT" + " * FROM @" + "Output";
			SqlCommand objCommand = new SqlCommand(strCommand, scConnection, stTransaction);
			objCommand.CommandTimeout = SQLTIMEOUT;
			return objCommand;
		}
		
		/// <summary>
		/// Deletes through an inner join with #Source, using the same null-safe key match as the
		/// MERGE. Keys with no table row simply find nothing to join.
		/// </summary>
		protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCommand = "DELETE" + " d\r\n" + "FROM" + " [ProductType] d\r\n" + "INNER" + " JOIN [#Source] s ON (((d.[ProductTypeID] IS NOT NULL AND s.[ProductTypeID] IS NOT NULL AND d.[ProductTypeID] = s.[ProductTypeID]) OR (d.[ProductTypeID] IS NULL AND s.[ProductTypeID] IS NULL)))";
			SqlCommand objCommand = new SqlCommand(strCommand, scConnection, stTransaction);
			objCommand.CommandTimeout = SQLTIMEOUT;
			return objCommand;
		}
		
		/// <summary>
		/// Wraps a name in brackets and doubles any closing bracket inside it; example: a]b becomes
		/// [a]]b].
		/// </summary>
		protected static string EscapeSqlName(string strName)
		{
			return "[" + strName.Replace("]", "]]") + "]";
		}
		
		#endregion
		
		#region [ Nested data structures ]
		
		/// <summary>
		/// Column positions looked up by name, used by the ordinal constructor; a field holds -1
		/// when the reader has no such column.
		/// </summary>
		public sealed class Ordinals
		{
			public int FieldProductTypeID;
			public int FieldProductType;
			public int FieldProductExoGroupID;
			public int FieldProductTypeInActive;
			public int FieldExcludeOrderSearch;
			public int FieldIsDefaultSelection;
			
			/// <summary>
			/// Lower-cases every column name and searches for the prefix plus the lower-case field
			/// name. The prefix is used as given, so only a lower-case prefix can match. Example:
			/// with prefix pt_, a column PT_ProductType becomes pt_producttype and is found. Whole
			/// names are compared, so producttype never matches producttypeid. When names repeat,
			/// the first is taken.
			/// </summary>
			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
				List<string> lstFields = new List<string>();
				for (int intField = 0, loopTo = drReader.FieldCount - 1; intField <= loopTo; intField++) lstFields.Add(drReader.GetName(intField).ToLower());
				FieldProductTypeID = lstFields.IndexOf((strFieldPrefix ?? "") + "producttypeid");
				FieldProductType = lstFields.IndexOf((strFieldPrefix ?? "") + "producttype");
				FieldProductExoGroupID = lstFields.IndexOf((strFieldPrefix ?? "") + "productexogroupid");
				FieldProductTypeInActive = lstFields.IndexOf((strFieldPrefix ?? "") + "producttypeinactive");
				FieldExcludeOrderSearch = lstFields.IndexOf((strFieldPrefix ?? "") + "excludeordersearch");
				FieldIsDefaultSelection = lstFields.IndexOf((strFieldPrefix ?? "") + "isdefaultselection");
			}
		}
		
		/// <summary>
		/// Counts returned by bulk saves and syncs, taken from the MERGE's output rows.
		/// </summary>
		public struct Changes
		{
			public int Total;
			public int Inserted;
			public int Updated;
			public int Deleted;
			
			public Changes(int intInserted, int intUpdated, int intDeleted)
			{
				this = new Changes();
				// Total is the sum of the three counts; for example, 2 inserted, 1 updated and 0
				// deleted give a Total of 3.
				this.Total = intInserted + intUpdated + intDeleted;
				this.Inserted = intInserted;
				this.Updated = intUpdated;
				this.Deleted = intDeleted;
			}
		}
		
		#endregion
	}
}
