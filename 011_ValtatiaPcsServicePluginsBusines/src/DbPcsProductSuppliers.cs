/*
 * Maps rows of the [ProductSuppliers] SQL Server table to change-tracked objects and moves them to
 * and from the database through ADO.NET. Objects are built from a SqlDataReader, either by fixed
 * column position (the column order CreateSelect emits) or by names resolved in Ordinals. A
 * parameterless construction starts as new with a fresh GUID. Single objects are written with
 * per-row INSERT, UPDATE or DELETE commands chosen by the m_blnIsNew and m_blnIsDirty flags. Lists
 * are written in bulk: records are copied into the session temp table [#Source] with SqlBulkCopy,
 * a MERGE or joined DELETE runs against it, and the table is then dropped. Commands run on the
 * caller's open connection and optional transaction, and each sync method has an async twin with
 * the same steps.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	/// <summary>
	/// Holds one row's values plus two flags. m_blnIsNew chooses INSERT over UPDATE. m_blnIsDirty
	/// decides whether an UPDATE is sent at all, and whether a bulk MERGE updates a matched row.
	/// </summary>
	public class DbPcsProductSuppliers : INotifyPropertyChanged
	{
		#region "Public Property"
		/// <summary>
		/// Assigned to SqlCommand.CommandTimeout, which counts seconds, so each command may run up
		/// to 30000 s, about 8 hours 20 minutes, before the client stops waiting.
		/// </summary>
		public const int SQLTIMEOUT = 30000;
		/// <summary>
		/// Name of the extra bit column in the bulk-merge source; it carries each record's dirty
		/// flag and gates the MERGE update branch. The same name is written literally in the CREATE
		/// TABLE text of CreateMergeSourceTempTable, so both must change together.
		/// </summary>
		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
		/// <summary>
		/// Bracketed column names in the same order as the SELECT list, the positional reader
		/// constructor and the parameter indexes 0 to 6.
		/// </summary>
		public static readonly string[] EscapedSelectFields = new string[] {
			"[ProductSuppliersID]",
			"[fldProductCode]",
			"[fldSupplierCode]",
			"[ProductSuppliersOrder]",
			"[ProductSuppliersCode]",
			"[ProductSuppliersIsActive]",
			"[fldProductSupplierPrice]"
		};
		/// <summary>
		/// Parallel to EscapedSelectFields: entry i gives a length for column i, with null where
		/// none is given. For example, index 1, [fldProductCode], is 50 and index 6,
		/// [fldProductSupplierPrice], is 18.
		/// </summary>
		public static readonly int? [] FieldLengths = new int? [] {
			null,
			50,
			50,
			null,
			50,
			null,
			18
		};
		/// <summary>
		/// Also parallel to EscapedSelectFields; only index 6, the price column, has a value, 4.
		/// </summary>
		public static readonly int? [] FieldPrecisions = new int? [] {
			null,
			null,
			null,
			null,
			null,
			null,
			4
		};
		/// <summary>
		/// Single-column copies of values held in FieldLengths and FieldPrecisions. The bulk temp
		/// table declares NVARCHAR(MAX) and DECIMAL(29,9), so these numbers do not limit what is
		/// staged there.
		/// </summary>
		public static readonly int FieldLength_fldProductCode = 50;
		public static readonly int FieldLength_fldSupplierCode = 50;
		public static readonly int FieldLength_ProductSuppliersCode = 50;
		public static readonly int FieldLength_fldProductSupplierPrice = 18;
		public static readonly int FieldPrecision_fldProductSupplierPrice = 4;
		#endregion
		#region "Members Variable"
		/// <summary>
		/// Key used in every single-row WHERE clause and as the MERGE and bulk DELETE match column.
		/// </summary>
		private Guid m_gProductSuppliersID;
		private string m_strfldProductCode;
		private string m_strfldSupplierCode;
		private int? m_intProductSuppliersOrder;
		private string m_strProductSuppliersCode;
		private bool? m_blnProductSuppliersIsActive;
		private decimal? m_decfldProductSupplierPrice;
		/// <summary>
		/// True from the parameterless constructor until a Save or bulk merge succeeds;
		/// reader-built objects start false. The single-row Save and Delete both branch on it.
		/// </summary>
		private bool m_blnIsNew;
		/// <summary>
		/// Set by every property setter except ProductSuppliersID when the value changes; cleared
		/// after a successful Save or bulk merge, and copied into the __MODIFIED__ column for bulk
		/// merges.
		/// </summary>
		private bool m_blnIsDirty;
		#endregion
	
		#region "Properties"
		/// <summary>
		/// Changing the key raises PropertyChanged but does not mark the record dirty, so on an
		/// existing record Save sends no UPDATE for a key change alone. When an UPDATE does go out,
		/// the current key is the one matched in its WHERE clause.
		/// </summary>
		public Guid ProductSuppliersID
		{
			get
			{
				return m_gProductSuppliersID;
			}
			set
			{
				// object.Equals compares the boxed values, so assigning the current value changes
				// nothing and raises no event.
				if (!object.Equals(m_gProductSuppliersID, value))
				{
					m_gProductSuppliersID = value;
					RaisePropertyChanged("ProductSuppliersID");
				}
			}
		}
		public string fldProductCode
		{
			get
			{
				return m_strfldProductCode;
			}
			set
			{
				// Strings compare by value and null equals null, but null and the empty string
				// differ, so replacing one with the other marks the record dirty.
				if (!object.Equals(m_strfldProductCode, value))
				{
					m_strfldProductCode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("fldProductCode");
				}
			}
		}
		public string fldSupplierCode
		{
			get
			{
				return m_strfldSupplierCode;
			}
			set
			{
				if (!object.Equals(m_strfldSupplierCode, value))
				{
					m_strfldSupplierCode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("fldSupplierCode");
				}
			}
		}
		public int? ProductSuppliersOrder
		{
			get
			{
				return m_intProductSuppliersOrder;
			}
			set
			{
				// A null and a number differ, so setting 5 to null or null to 5 marks the record
				// dirty; null to null does not.
				if (!object.Equals(m_intProductSuppliersOrder, value))
				{
					m_intProductSuppliersOrder = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductSuppliersOrder");
				}
			}
		}
		public string ProductSuppliersCode
		{
			get
			{
				return m_strProductSuppliersCode;
			}
			set
			{
				if (!object.Equals(m_strProductSuppliersCode, value))
				{
					m_strProductSuppliersCode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductSuppliersCode");
				}
			}
		}
		public bool? ProductSuppliersIsActive
		{
			get
			{
				return m_blnProductSuppliersIsActive;
			}
			set
			{
				if (!object.Equals(m_blnProductSuppliersIsActive, value))
				{
					m_blnProductSuppliersIsActive = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductSuppliersIsActive");
				}
			}
		}
		public decimal? fldProductSupplierPrice
		{
			get
			{
				return m_decfldProductSupplierPrice;
			}
			set
			{
				// Decimal equality ignores trailing zeros, so replacing 1.50 with 1.5 counts as no
				// change and leaves the dirty flag untouched.
				if (!object.Equals(m_decfldProductSupplierPrice, value))
				{
					m_decfldProductSupplierPrice = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("fldProductSupplierPrice");
				}
			}
		}
		#endregion
	
		#region "Constructors"
		/// <summary>
		/// A new record gets a client-side GUID at once, so its key is known before the INSERT.
		/// Every other field starts null and the dirty flag stays false, yet Save still inserts
		/// because the new flag is checked first.
		/// </summary>
		public DbPcsProductSuppliers()
		{
			m_gProductSuppliersID = Guid.NewGuid();
			m_blnIsNew = true;
		}
	
		/// <summary>
		/// Reads columns purely by position 0 to 6, so the reader must follow CreateSelect's column
		/// order. Column 0 is cast straight to Guid, so a NULL key fails the cast; other NULLs
		/// become null fields. The object starts neither new nor dirty.
		/// </summary>
		protected DbPcsProductSuppliers(SqlDataReader drReader)
		{
			m_gProductSuppliersID = (Guid)drReader[0];
			m_strfldProductCode = Conversions.ToString((drReader.IsDBNull(1) ? null : drReader[1]));
			m_strfldSupplierCode = Conversions.ToString((drReader.IsDBNull(2) ? null : drReader[2]));
			m_intProductSuppliersOrder = (drReader.IsDBNull(3)) ? null : (int?)Conversions.ToInteger(drReader[3]);
			m_strProductSuppliersCode = Conversions.ToString((drReader.IsDBNull(4) ? null : drReader[4]));
			m_blnProductSuppliersIsActive = (drReader.IsDBNull(5)) ? null : (bool?)Conversions.ToBoolean(drReader[5]);
			m_decfldProductSupplierPrice = (drReader.IsDBNull(6)) ? null : (decimal?)Conversions.ToDecimal(drReader[6]);
		}
	
		/// <summary>
		/// Reads columns at the ordinals resolved once in oOrdinals, so the reader may hold extra
		/// columns or prefixed names. A field whose ordinal is -1 is skipped and keeps its default
		/// value. The key column has no NULL check, as in the positional constructor.
		/// </summary>
		public DbPcsProductSuppliers(SqlDataReader drReader, Ordinals oOrdinals)
		{
			if (oOrdinals.FieldProductSuppliersID > -1)
			{
				m_gProductSuppliersID = (Guid)drReader[oOrdinals.FieldProductSuppliersID];
			}
			if (oOrdinals.FieldfldProductCode > -1)
			{
				m_strfldProductCode = Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldfldProductCode) ? null : drReader[oOrdinals.FieldfldProductCode]));
			}
			if (oOrdinals.FieldfldSupplierCode > -1)
			{
				m_strfldSupplierCode = Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldfldSupplierCode) ? null : drReader[oOrdinals.FieldfldSupplierCode]));
			}
			if (oOrdinals.FieldProductSuppliersOrder > -1)
			{
				m_intProductSuppliersOrder = (drReader.IsDBNull(oOrdinals.FieldProductSuppliersOrder)) ? null : (int?)Conversions.ToInteger(drReader[oOrdinals.FieldProductSuppliersOrder]);
			}
			if (oOrdinals.FieldProductSuppliersCode > -1)
			{
				m_strProductSuppliersCode = Conversions.ToString((drReader.IsDBNull(oOrdinals.FieldProductSuppliersCode) ? null : drReader[oOrdinals.FieldProductSuppliersCode]));
			}
			if (oOrdinals.FieldProductSuppliersIsActive > -1)
			{
				m_blnProductSuppliersIsActive = (drReader.IsDBNull(oOrdinals.FieldProductSuppliersIsActive)) ? null : (bool?)Conversions.ToBoolean(drReader[oOrdinals.FieldProductSuppliersIsActive]);
			}
			if (oOrdinals.FieldfldProductSupplierPrice > -1)
			{
				m_decfldProductSupplierPrice = (drReader.IsDBNull(oOrdinals.FieldfldProductSupplierPrice)) ? null : (decimal?)Conversions.ToDecimal(drReader[oOrdinals.FieldfldProductSupplierPrice]);
			}
		}
		#endregion
	
		#region "Methods"
		/// <summary>
		/// Invokes the handlers attached through the PropertyChanged accessors; with none attached
		/// nothing happens.
		/// </summary>
		protected void RaisePropertyChanged(string strPropertyName)
		{
			if ((PropertyChangedEvent != null))
			{
				PropertyChangedEvent(this, new PropertyChangedEventArgs(strPropertyName));
			}
		}
	
		/// <summary>
		/// Fills parameters by index, so positions 0 to 6 must match the Parameters list in
		/// CreateInsert. Null fields are sent as DBNull.Value, because a parameter whose Value is
		/// null is not sent as SQL NULL.
		/// </summary>
		protected void SetParamsInsert(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_gProductSuppliersID;
			scCommand.Parameters[1].Value = (m_strfldProductCode ?? (object)DBNull.Value);
			scCommand.Parameters[2].Value = (m_strfldSupplierCode ?? (object)DBNull.Value);
			scCommand.Parameters[3].Value = (m_intProductSuppliersOrder == null) ? (object)DBNull.Value : m_intProductSuppliersOrder;
			scCommand.Parameters[4].Value = (m_strProductSuppliersCode ?? (object)DBNull.Value);
			scCommand.Parameters[5].Value = (m_blnProductSuppliersIsActive == null) ? (object)DBNull.Value : m_blnProductSuppliersIsActive;
			scCommand.Parameters[6].Value = (m_decfldProductSupplierPrice == null) ? (object)DBNull.Value : m_decfldProductSupplierPrice;
		}
	
		/// <summary>
		/// Same index mapping as SetParamsInsert. In CreateUpdate, index 0 feeds the WHERE clause
		/// and indexes 1 to 6 feed the SET list.
		/// </summary>
		protected void SetParamsUpdate(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_gProductSuppliersID;
			scCommand.Parameters[1].Value = (m_strfldProductCode ?? (object)DBNull.Value);
			scCommand.Parameters[2].Value = (m_strfldSupplierCode ?? (object)DBNull.Value);
			scCommand.Parameters[3].Value = (m_intProductSuppliersOrder == null) ? (object)DBNull.Value : m_intProductSuppliersOrder;
			scCommand.Parameters[4].Value = (m_strProductSuppliersCode ?? (object)DBNull.Value);
			scCommand.Parameters[5].Value = (m_blnProductSuppliersIsActive == null) ? (object)DBNull.Value : m_blnProductSuppliersIsActive;
			scCommand.Parameters[6].Value = (m_decfldProductSupplierPrice == null) ? (object)DBNull.Value : m_decfldProductSupplierPrice;
		}
	
		protected void SetParamsDelete(SqlCommand scCommand)
		{
			scCommand.Parameters[0].Value = m_gProductSuppliersID;
		}
	
		/// <summary>
		/// Fills a row of CreateBulkMergeTable by index: 0 to 6 are the field values and 7 is the
		/// __MODIFIED__ flag copied from m_blnIsDirty. That flag, not m_blnIsNew, decides whether a
		/// matched row is updated by the MERGE.
		/// </summary>
		protected void SetRowMerge(DataRow drRow)
		{
			drRow[0] = m_gProductSuppliersID;
			drRow[1] = m_strfldProductCode ?? (object)DBNull.Value;
			drRow[2] = m_strfldSupplierCode ?? (object)DBNull.Value;
			drRow[3] = (m_intProductSuppliersOrder == null) ? (object)DBNull.Value : m_intProductSuppliersOrder;
			drRow[4] = m_strProductSuppliersCode ?? (object)DBNull.Value;
			drRow[5] = (m_blnProductSuppliersIsActive == null) ? (object)DBNull.Value : m_blnProductSuppliersIsActive;
			drRow[6] = (m_decfldProductSupplierPrice == null) ? (object)DBNull.Value : m_decfldProductSupplierPrice;
			drRow[7] = m_blnIsDirty;
		}
	
		protected void SetRowDelete(DataRow drRow)
		{
			drRow[0] = m_gProductSuppliersID;
		}

		/// <summary>
		/// Counts every row of the table; passing no WHERE fragments makes CreateCount leave out
		/// the WHERE part.
		/// </summary>
		public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand cmdSelect = CreateCount((string[])null, (SqlParameter[])null, scConnection, stTransaction))
			{
				return Conversions.ToInteger(LoadFromScalar(cmdSelect));
			}
		}

		public static async System.Threading.Tasks.Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand cmdSelect = CreateCount((string[])null, (SqlParameter[])null, scConnection, stTransaction))
			{
				return Conversions.ToInteger(await LoadFromScalarAsync(cmdSelect));
			}
		}

		/// <summary>
		/// Loads every row with no filter and no ORDER BY, so list order is whatever the server
		/// returns; an empty table gives an empty list.
		/// </summary>
		public static List<DbPcsProductSuppliers> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand cmdSelect = CreateSelect((string[])null, (SqlParameter[])null, (string[])null, scConnection, stTransaction))
			{
				return LoadFromCommandList(cmdSelect);
			}
		}

		public static async System.Threading.Tasks.Task<List<DbPcsProductSuppliers>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand cmdSelect = CreateSelect((string[])null, (SqlParameter[])null, (string[])null, scConnection, stTransaction))
			{
				return await LoadFromCommandListAsync(cmdSelect);
			}
		}

		/// <summary>
		/// Returns the row with this key, or null when none exists. The key travels as a
		/// UniqueIdentifier parameter, never in the SQL text.
		/// </summary>
		public static DbPcsProductSuppliers LoadByID(System.Guid gProductSuppliersID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand cmdLoad = CreateSelect(new string[] { "[ProductSuppliersID] = @ProductSuppliersID" }, new SqlParameter[] { CreateParam("@ProductSuppliersID", SqlDbType.UniqueIdentifier, gProductSuppliersID) }, (string[])null, scConnection, stTransaction))
			{
				return LoadFromCommand(cmdLoad);
			}
		}

		public static async System.Threading.Tasks.Task<DbPcsProductSuppliers> LoadByIDAsync(System.Guid gProductSuppliersID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand cmdLoad = CreateSelect(new string[] { "[ProductSuppliersID] = @ProductSuppliersID" }, new SqlParameter[] { CreateParam("@ProductSuppliersID", SqlDbType.UniqueIdentifier, gProductSuppliersID) }, (string[])null, scConnection, stTransaction))
			{
				return await LoadFromCommandAsync(cmdLoad);
			}
		}

		/// <summary>
		/// Chooses INSERT for a new record, otherwise UPDATE only when dirty, otherwise sends
		/// nothing. Flags are cleared only after ExecuteNonQuery returns, so if the command throws,
		/// the record keeps its flags and a retry repeats the same statement. The affected-row
		/// count is not read, so an UPDATE that matches no row still clears the flags.
		/// </summary>
		public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				using (SqlCommand cmdInsert = CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(cmdInsert);
					cmdInsert.ExecuteNonQuery();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
			else if (m_blnIsDirty)
			{
				using (SqlCommand cmdUpdate = CreateUpdate(scConnection, stTransaction))
				{
					SetParamsUpdate(cmdUpdate);
					cmdUpdate.ExecuteNonQuery();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
		}

		public async System.Threading.Tasks.Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				using (SqlCommand cmdInsert = CreateInsert(scConnection, stTransaction))
				{
					SetParamsInsert(cmdInsert);
					await cmdInsert.ExecuteNonQueryAsync();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
			else if (m_blnIsDirty)
			{
				using (SqlCommand cmdUpdate = CreateUpdate(scConnection, stTransaction))
				{
					SetParamsUpdate(cmdUpdate);
					await cmdUpdate.ExecuteNonQueryAsync();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
		}

		/// <summary>
		/// A record never saved is skipped without touching the database. Otherwise the row with
		/// this key is deleted; the affected count is not checked, so deleting a row that is
		/// already gone is silent.
		/// </summary>
		public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (!m_blnIsNew)
			{
				using (SqlCommand cmdDelete = CreateDelete(scConnection, stTransaction))
				{
					SetParamsDelete(cmdDelete);
					cmdDelete.ExecuteNonQuery();
				}
			}
		}

		public async System.Threading.Tasks.Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (!m_blnIsNew)
			{
				using (SqlCommand cmdDelete = CreateDelete(scConnection, stTransaction))
				{
					SetParamsDelete(cmdDelete);
					await cmdDelete.ExecuteNonQueryAsync();
				}
			}
		}

		/// <summary>
		/// Stages only new or dirty records, then merges with inserts and updates on and deletes
		/// off, so table rows missing from the list stay. Example: one loaded unchanged record, one
		/// loaded and edited, one newly built gives two staged rows and Inserted 1, Updated 1 when
		/// the new key is absent from the table. An empty list stages nothing and returns all-zero
		/// counts.
		/// </summary>
		public static Changes Save(List<DbPcsProductSuppliers> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			var listModified = new LinkedList<DbPcsProductSuppliers>();
			foreach (DbPcsProductSuppliers tRecord in lstRecords)
			{
				if (tRecord.m_blnIsNew || tRecord.m_blnIsDirty)
				{
					listModified.AddLast(tRecord);
				}
			}
			return BulkMerge(listModified.ToArray(), true, true, false, scConnection, stTransaction);
		}

		public static async System.Threading.Tasks.Task<Changes> SaveAsync(List<DbPcsProductSuppliers> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			var listModified = new LinkedList<DbPcsProductSuppliers>();
			foreach (DbPcsProductSuppliers tRecord in lstRecords)
			{
				if (tRecord.m_blnIsNew || tRecord.m_blnIsDirty)
				{
					listModified.AddLast(tRecord);
				}
			}
			return await BulkMergeAsync(listModified.ToArray(), true, true, false, scConnection, stTransaction);
		}

		/// <summary>
		/// Stages every record and merges with deletes on, which removes each table row whose key
		/// is absent from the list. Example: table keys A, B, C and list A (edited) and D (new)
		/// gives A updated, D inserted, B and C deleted, so Inserted 1, Updated 1, Deleted 2, Total
		/// 4. An empty list deletes every row. Unchanged matched records are staged but not
		/// updated, because their __MODIFIED__ bit is 0.
		/// </summary>
		public static Changes Sync(List<DbPcsProductSuppliers> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}

		public static async System.Threading.Tasks.Task<Changes> SyncAsync(List<DbPcsProductSuppliers> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}

		/// <summary>
		/// Deletes the table rows whose keys appear in the list and returns the affected row count.
		/// A key listed twice still deletes its row once, and an empty list returns 0.
		/// </summary>
		public static int Delete(List<DbPcsProductSuppliers> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
		}

		public static async System.Threading.Tasks.Task<int> DeleteAsync(List<DbPcsProductSuppliers> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
		}

		/// <summary>
		/// Runs the staged merge: create [#Source], bulk copy the records, run the MERGE, then
		/// count its OUTPUT rows. Any exception from the upload or merge is held until the finally
		/// block has run and is then rethrown. If creating the temp table throws, that happens
		/// before the try block, so no drop is attempted.
		/// </summary>
		protected static Changes BulkMerge(DbPcsProductSuppliers[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			Changes tuReturn = default(Changes);
			Exception eException = null;
			CreateMergeSourceTempTable(scConnection, stTransaction);
			try
			{
				UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
				using (SqlCommand cmdMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					tuReturn = ProcessMerge(atRecords, cmdMerge, scConnection, stTransaction);
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception e = ex;
				eException = e;
				ProjectData.ClearProjectError();
			}
			finally
			{
				// The drop runs on success, and on failure only when no transaction was passed; a
				// failure inside a transaction is rethrown without another command being sent.
				if (eException == null || stTransaction == null)
				{
					DropSourceTempTable(scConnection, stTransaction);
				}
			}
			if (eException != null)
			{
				throw eException;
			}
			// Reached only on success. Every passed record, staged or not, is marked saved,
			// including rows the MERGE matched but left unchanged.
			foreach (DbPcsProductSuppliers tRecord in atRecords)
			{
				tRecord.m_blnIsNew = false;
				tRecord.m_blnIsDirty = false;
			}
			return tuReturn;
		}

		/// <summary>
		/// Same steps as BulkMerge, with the creation, upload and merge awaited; the drop in the
		/// finally block runs synchronously.
		/// </summary>
		protected static async System.Threading.Tasks.Task<Changes> BulkMergeAsync(DbPcsProductSuppliers[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			Changes tuReturn = default(Changes);
			Exception eException = null;
			await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
			try
			{
				await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
				using (SqlCommand cmdMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					tuReturn = await ProcessMergeAsync(atRecords, cmdMerge, scConnection, stTransaction);
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception e = ex;
				eException = e;
				ProjectData.ClearProjectError();
			}
			finally
			{
				if (eException == null || stTransaction == null)
				{
					DropSourceTempTable(scConnection, stTransaction);
				}
			}
			if (eException != null)
			{
				throw eException;
			}
			foreach (DbPcsProductSuppliers tRecord in atRecords)
			{
				tRecord.m_blnIsNew = false;
				tRecord.m_blnIsDirty = false;
			}
			return tuReturn;
		}

		/// <summary>
		/// Same staging and drop pattern as BulkMerge, using a one-column [#Source] of keys
		/// followed by a joined DELETE. It returns the DELETE's affected row count and leaves the
		/// records' flags as they are.
		/// </summary>
		protected static int BulkDelete(DbPcsProductSuppliers[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intReturn = default(int);
			Exception eException = null;
			CreateDeleteSourceTempTable(scConnection, stTransaction);
			try
			{
				using (DataTable dtBulkDelete = CreateBulkDeleteTable())
				{
					foreach (DbPcsProductSuppliers tRecord in atRecords)
					{
						DataRow drNew = dtBulkDelete.NewRow();
						tRecord.SetRowDelete(drNew);
						dtBulkDelete.Rows.Add(drNew);
					}
					// Column mappings are added by name, so each DataTable column name must exist
					// in the temp table.
					using (SqlBulkCopy bcInsert = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						bcInsert.DestinationTableName = "#Source";
						foreach (DataColumn dcColumn in dtBulkDelete.Columns)
						{
							bcInsert.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
						}
						bcInsert.WriteToServer(dtBulkDelete);
					}
				}
				using (SqlCommand cmdDelete = CreateBulkDelete(scConnection, stTransaction))
				{
					intReturn = cmdDelete.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception e = ex;
				eException = e;
				ProjectData.ClearProjectError();
			}
			finally
			{
				if (eException == null || stTransaction == null)
				{
					DropSourceTempTable(scConnection, stTransaction);
				}
			}
			if (eException != null)
			{
				throw eException;
			}
			return intReturn;
		}

		protected static async System.Threading.Tasks.Task<int> BulkDeleteAsync(DbPcsProductSuppliers[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intReturn = default(int);
			Exception eException = null;
			await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
			try
			{
				using (DataTable dtBulkDelete = CreateBulkDeleteTable())
				{
					foreach (DbPcsProductSuppliers tRecord in atRecords)
					{
						DataRow drNew = dtBulkDelete.NewRow();
						tRecord.SetRowDelete(drNew);
						dtBulkDelete.Rows.Add(drNew);
					}
					using (SqlBulkCopy bcInsert = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
					{
						bcInsert.DestinationTableName = "#Source";
						foreach (DataColumn dcColumn in dtBulkDelete.Columns)
						{
							bcInsert.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
						}
						await bcInsert.WriteToServerAsync(dtBulkDelete);
					}
				}
				using (SqlCommand cmdDelete = CreateBulkDelete(scConnection, stTransaction))
				{
					intReturn = await cmdDelete.ExecuteNonQueryAsync();
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Exception e = ex;
				eException = e;
				ProjectData.ClearProjectError();
			}
			finally
			{
				if (eException == null || stTransaction == null)
				{
					DropSourceTempTable(scConnection, stTransaction);
				}
			}
			if (eException != null)
			{
				throw eException;
			}
			return intReturn;
		}

		protected static Changes ProcessMerge(DbPcsProductSuppliers[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInserted = default(int);
			int intUpdated = default(int);
			int intDeleted = default(int);
			using (SqlDataReader drMerge = scMerge.ExecuteReader())
			{
				try
				{
					while (drMerge.Read())
					{
						switch (Conversions.ToString(drMerge[0]).ToLower())
						{
							case "insert":
								++intInserted;
								break;
							case "update":
								++intUpdated;
								break;
							case "delete":
								++intDeleted;
								break;
						}
					}
				}
				finally
				{
					drMerge.Close();
				}
			}
			return new Changes(intInserted, intUpdated, intDeleted);
		}

		protected static async System.Threading.Tasks.Task<Changes> ProcessMergeAsync(DbPcsProductSuppliers[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			int intInserted = default(int);
			int intUpdated = default(int);
			int intDeleted = default(int);
			using (SqlDataReader drMerge = await scMerge.ExecuteReaderAsync())
			{
				try
				{
					while (await drMerge.ReadAsync())
					{
						switch (Conversions.ToString(drMerge[0]).ToLower())
						{
							case "insert":
								++intInserted;
								break;
							case "update":
								++intUpdated;
								break;
							case "delete":
								++intDeleted;
								break;
						}
					}
				}
				finally
				{
					drMerge.Close();
				}
			}
			return new Changes(intInserted, intUpdated, intDeleted);
		}

		/// <summary>
		/// Builds an in-memory copy of all records and bulk copies it into [#Source]. The
		/// [__RecordIndex__] identity column is absent from the DataTable and so is not mapped,
		/// letting the server number staged rows 0, 1, 2 in copy order. The MERGE OUTPUT returns
		/// that number with each action.
		/// </summary>
		protected static void UploadMergeRecordsToTemp(DbPcsProductSuppliers[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			using (DataTable dtBulkMerge = CreateBulkMergeTable())
			{
				foreach (DbPcsProductSuppliers tRecord in atRecords)
				{
					DataRow drNew = dtBulkMerge.NewRow();
					tRecord.SetRowMerge(drNew);
					dtBulkMerge.Rows.Add(drNew);
				}
				using (SqlBulkCopy bcInsert = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					bcInsert.DestinationTableName = "#Source";
					foreach (DataColumn dcColumn in dtBulkMerge.Columns)
					{
						bcInsert.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
					}
					bcInsert.WriteToServer(dtBulkMerge);
					return;
				}
			}
		}

		protected static async System.Threading.Tasks.Task UploadMergeRecordsToTempAsync(DbPcsProductSuppliers[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			using (DataTable dtBulkMerge = CreateBulkMergeTable())
			{
				foreach (DbPcsProductSuppliers tRecord in atRecords)
				{
					DataRow drNew = dtBulkMerge.NewRow();
					tRecord.SetRowMerge(drNew);
					dtBulkMerge.Rows.Add(drNew);
				}
				using (SqlBulkCopy bcInsert = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
				{
					bcInsert.DestinationTableName = "#Source";
					foreach (DataColumn dcColumn in dtBulkMerge.Columns)
					{
						bcInsert.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
					}
					await bcInsert.WriteToServerAsync(dtBulkMerge);
				}
			}
		}

		/// <summary>
		/// Creates the session temp table [#Source] for merges. [__MODIFIED__] is NOT NULL, which
		/// SetRowMerge always fills. Because merges and bulk deletes both use the name [#Source],
		/// only one such table can exist on a connection at a time, and a second CREATE fails.
		/// </summary>
		protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd = "CREATE TABLE [#Source] ([ProductSuppliersID] UNIQUEIDENTIFIER, [fldProductCode] NVARCHAR(MAX), [fldSupplierCode] NVARCHAR(MAX), [ProductSuppliersOrder] INT, [ProductSuppliersCode] NVARCHAR(MAX), [ProductSuppliersIsActive] BIT, [fldProductSupplierPrice] DECIMAL(29,9), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (SqlCommand cmdCreateTable = new SqlCommand(strCmd, scConnection, stTransaction))
			{
				cmdCreateTable.CommandTimeout = SQLTIMEOUT;
				cmdCreateTable.ExecuteNonQuery();
			}
		}

		protected static async System.Threading.Tasks.Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd = "CREATE TABLE [#Source] ([ProductSuppliersID] UNIQUEIDENTIFIER, [fldProductCode] NVARCHAR(MAX), [fldSupplierCode] NVARCHAR(MAX), [ProductSuppliersOrder] INT, [ProductSuppliersCode] NVARCHAR(MAX), [ProductSuppliersIsActive] BIT, [fldProductSupplierPrice] DECIMAL(29,9), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (SqlCommand cmdCreateTable = new SqlCommand(strCmd, scConnection, stTransaction))
			{
				cmdCreateTable.CommandTimeout = SQLTIMEOUT;
				await cmdCreateTable.ExecuteNonQueryAsync();
			}
		}

		/// <summary>
		/// Key-only form of [#Source], filled by BulkDelete.
		/// </summary>
		protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd = "CREATE TABLE [#Source] ([ProductSuppliersID] UNIQUEIDENTIFIER)";
			using (SqlCommand cmdCreateTable = new SqlCommand(strCmd, scConnection, stTransaction))
			{
				cmdCreateTable.CommandTimeout = SQLTIMEOUT;
				cmdCreateTable.ExecuteNonQuery();
			}
		}

		protected static async System.Threading.Tasks.Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd = "CREATE TABLE [#Source] ([ProductSuppliersID] UNIQUEIDENTIFIER)";
			using (SqlCommand cmdCreateTable = new SqlCommand(strCmd, scConnection, stTransaction))
			{
				cmdCreateTable.CommandTimeout = SQLTIMEOUT;
				await cmdCreateTable.ExecuteNonQueryAsync();
			}
		}

		/// <summary>
		/// Drops [#Source]; SQL Server raises an error if the table does not exist on this
		/// connection.
		/// </summary>
		protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd = "DROP TABLE [#Source]";
			using (SqlCommand cmdDropTable = new SqlCommand(strCmd, scConnection, stTransaction))
			{
				cmdDropTable.CommandTimeout = SQLTIMEOUT;
				cmdDropTable.ExecuteNonQuery();
			}
		}

		protected static async System.Threading.Tasks.Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd = "DROP TABLE [#Source]";
			using (SqlCommand cmdDropTable = new SqlCommand(strCmd, scConnection, stTransaction))
			{
				cmdDropTable.CommandTimeout = SQLTIMEOUT;
				await cmdDropTable.ExecuteNonQueryAsync();
			}
		}

		/// <summary>
		/// Column names and order match [#Source] apart from [__RecordIndex__], and SetRowMerge
		/// writes to them by index 0 to 7. Null fields are stored as DBNull in these typed columns.
		/// </summary>
		protected static DataTable CreateBulkMergeTable()
		{
			return new DataTable("ProductSuppliers")
			{
				Columns =
				{
					{ "ProductSuppliersID", typeof(Guid) },
					{ "fldProductCode", typeof(string) },
					{ "fldSupplierCode", typeof(string) },
					{ "ProductSuppliersOrder", typeof(int) },
					{ "ProductSuppliersCode", typeof(string) },
					{ "ProductSuppliersIsActive", typeof(bool) },
					{ "fldProductSupplierPrice", typeof(decimal) },
					{ BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) }
				}
			};
		}

		protected static DataTable CreateBulkDeleteTable()
		{
			return new DataTable("ProductSuppliers")
			{
				Columns =
				{
					{ "ProductSuppliersID", typeof(Guid) }
				}
			};
		}

		/// <summary>
		/// Returns the first column of the first row, or null when the result has no rows; COUNT(*)
		/// always yields exactly one row.
		/// </summary>
		protected static object LoadFromScalar(SqlCommand scCommand)
		{
			return scCommand.ExecuteScalar();
		}

		protected static async System.Threading.Tasks.Task<object> LoadFromScalarAsync(SqlCommand scCommand)
		{
			return await scCommand.ExecuteScalarAsync();
		}

		/// <summary>
		/// Builds a record from the first row only and ignores any further rows; returns null when
		/// the reader is empty. The positional constructor ties this method to CreateSelect's
		/// column order.
		/// </summary>
		protected static DbPcsProductSuppliers LoadFromCommand(SqlCommand scCommand)
		{
			DbPcsProductSuppliers tReturn = null;
			using (SqlDataReader drCommand = scCommand.ExecuteReader())
			{
				try
				{
					if (drCommand.Read())
					{
						tReturn = new DbPcsProductSuppliers(drCommand);
					}
				}
				finally
				{
					drCommand.Close();
				}
			}
			return tReturn;
		}

		protected static async System.Threading.Tasks.Task<DbPcsProductSuppliers> LoadFromCommandAsync(SqlCommand scCommand)
		{
			DbPcsProductSuppliers tReturn = null;
			using (SqlDataReader drCommand = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					if (await drCommand.ReadAsync())
					{
						tReturn = new DbPcsProductSuppliers(drCommand);
					}
				}
				finally
				{
					drCommand.Close();
				}
			}
			return tReturn;
		}

		/// <summary>
		/// Builds one record per row in reader order; an empty result gives an empty list, never
		/// null.
		/// </summary>
		protected static List<DbPcsProductSuppliers> LoadFromCommandList(SqlCommand scCommand)
		{
			List<DbPcsProductSuppliers> lstReturn = new List<DbPcsProductSuppliers>();
			using (SqlDataReader drCommand = scCommand.ExecuteReader())
			{
				try
				{
					while (drCommand.Read())
					{
						lstReturn.Add(new DbPcsProductSuppliers(drCommand));
					}
				}
				finally
				{
					drCommand.Close();
				}
			}
			return lstReturn;
		}

		protected static async System.Threading.Tasks.Task<List<DbPcsProductSuppliers>> LoadFromCommandListAsync(SqlCommand scCommand)
		{
			List<DbPcsProductSuppliers> lstReturn = new List<DbPcsProductSuppliers>();
			using (SqlDataReader drCommand = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					while ((await drCommand.ReadAsync()))
					{
						lstReturn.Add(new DbPcsProductSuppliers(drCommand));
					}
				}
				finally
				{
					drCommand.Close();
				}
			}
			return lstReturn;
		}

		/// <summary>
		/// Creates a typed parameter with its value already set, as used for the key lookup's WHERE
		/// parameter.
		/// </summary>
		protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
		{
			return new SqlParameter(strName, sdtType) { Value = objValue };
		}

		protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd = "SELECT COUNT(*)\r\nFROM [ProductSuppliers]";
			if (((astrWhere != null) && (astrWhere.Length > 0)))
			{
				strCmd += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			}
			SqlCommand cmdReturn = new SqlCommand(strCmd, scConnection, stTransaction);
			cmdReturn.CommandTimeout = SQLTIMEOUT;
			if (((aspParams != null) && (aspParams.Length > 0)))
			{
				cmdReturn.Parameters.AddRange(aspParams);
			}
			return cmdReturn;
		}

		/// <summary>
		/// Overload without a row limit; -1 means no TOP clause.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
		}

		/// <summary>
		/// A negative intLimit gives a plain SELECT; zero or more adds TOP, so 10 gives SELECT TOP
		/// (10) and 0 returns no rows. The column list is in the order the positional reader
		/// constructor expects. Sort fragments are joined with commas and inserted verbatim, like
		/// the WHERE fragments.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd;
			if (intLimit < 0)
			{
				strCmd = "SELECT ";
			}
			else
			{
				strCmd = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
			}
			strCmd += "[ProductSuppliersID], [fldProductCode], [fldSupplierCode], [ProductSuppliersOrder], [ProductSuppliersCode], [ProductSuppliersIsActive], [fldProductSupplierPrice]\r\nFROM [ProductSuppliers]";
			if (((astrWhere != null) && (astrWhere.Length > 0)))
			{
				strCmd += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
			}
			if (((astrSort != null) && (astrSort.Length > 0)))
			{
				strCmd += "\r\nORDER BY " + string.Join(", ", astrSort);
			}
			SqlCommand cmdReturn = new SqlCommand(strCmd, scConnection, stTransaction);
			cmdReturn.CommandTimeout = SQLTIMEOUT;
			if (((aspParams != null) && (aspParams.Length > 0)))
			{
				cmdReturn.Parameters.AddRange(aspParams);
			}
			return cmdReturn;
		}

		/// <summary>
		/// Parameters are declared by name and type without values. SetParamsInsert later fills
		/// them by index, so this list's order must stay in step with it.
		/// </summary>
		protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd = "INSERT INTO [ProductSuppliers] ([ProductSuppliersID], [fldProductCode], [fldSupplierCode], [ProductSuppliersOrder], [ProductSuppliersCode], [ProductSuppliersIsActive], [fldProductSupplierPrice])\r\nVALUES (@ProductSuppliersID, @fldProductCode, @fldSupplierCode, @ProductSuppliersOrder, @ProductSuppliersCode, @ProductSuppliersIsActive, @fldProductSupplierPrice)";
			return new SqlCommand(strCmd, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
				Parameters =
				{
					{ "@ProductSuppliersID", SqlDbType.UniqueIdentifier },
					{ "@fldProductCode", SqlDbType.NVarChar },
					{ "@fldSupplierCode", SqlDbType.NVarChar },
					{ "@ProductSuppliersOrder", SqlDbType.Int },
					{ "@ProductSuppliersCode", SqlDbType.NVarChar },
					{ "@ProductSuppliersIsActive", SqlDbType.Bit },
					{ "@fldProductSupplierPrice", SqlDbType.Decimal }
				}
			};
		}

		/// <summary>
		/// Index 0, the key, is used only in the WHERE clause. All six other columns are
		/// overwritten every time, not just the ones that changed.
		/// </summary>
		protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd = "UPDATE [ProductSuppliers]\r\nSET [fldProductCode] = @fldProductCode, [fldSupplierCode] = @fldSupplierCode, [ProductSuppliersOrder] = @ProductSuppliersOrder, [ProductSuppliersCode] = @ProductSuppliersCode, [ProductSuppliersIsActive] = @ProductSuppliersIsActive, [fldProductSupplierPrice] = @fldProductSupplierPrice\r\nWHERE ([ProductSuppliersID] = @ProductSuppliersID)";
			return new SqlCommand(strCmd, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
				Parameters =
				{
					{ "@ProductSuppliersID", SqlDbType.UniqueIdentifier },
					{ "@fldProductCode", SqlDbType.NVarChar },
					{ "@fldSupplierCode", SqlDbType.NVarChar },
					{ "@ProductSuppliersOrder", SqlDbType.Int },
					{ "@ProductSuppliersCode", SqlDbType.NVarChar },
					{ "@ProductSuppliersIsActive", SqlDbType.Bit },
					{ "@fldProductSupplierPrice", SqlDbType.Decimal }
				}
			};
		}

		/// <summary>
		/// The single key parameter at index 0 is filled by SetParamsDelete.
		/// </summary>
		protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd = "DELETE FROM [ProductSuppliers]\r\nWHERE [ProductSuppliersID] = @ProductSuppliersID";
			return new SqlCommand(strCmd, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT,
				Parameters =
				{
					{ "@ProductSuppliersID", SqlDbType.UniqueIdentifier }
				}
			};
		}

		/// <summary>
		/// Builds a MERGE from [#Source] into the table, matched on the key, where two NULL keys
		/// also count as a match. Each enabled branch adds one clause: insert unmatched source
		/// rows, delete unmatched target rows, update matched rows whose [__MODIFIED__] is 1.
		/// OUTPUT stores each action with the source [__RecordIndex__] in a table variable, which
		/// the final SELECT returns; a delete has no source row, so its index is NULL.
		/// </summary>
		protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd = "DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [ProductSuppliers] AS d\r\nUSING [#Source] AS s\r\nON (((d.[ProductSuppliersID] IS NOT NULL AND s.[ProductSuppliersID] IS NOT NULL AND d.[ProductSuppliersID] = s.[ProductSuppliersID]) OR (d.[ProductSuppliersID] IS NULL AND s.[ProductSuppliersID] IS NULL)))\r\n";
			// Partition fields add an equality test on each named column to the match. BulkMerge
			// and BulkMergeAsync pass null, so they produce neither this clause nor the
			// partitioned delete clause.
			if (((astrPartitionFields != null) && (astrPartitionFields.Length > 0)))
			{
				strCmd += "AND (" + String.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
			}
			if (blnInsert)
			{
				strCmd += "WHEN NOT MATCHED BY TARGET\r\n";
				strCmd += "    THEN INSERT ([ProductSuppliersID], [fldProductCode], [fldSupplierCode], [ProductSuppliersOrder], [ProductSuppliersCode], [ProductSuppliersIsActive], [fldProductSupplierPrice])\r\n";
				strCmd += "    VALUES (s.[ProductSuppliersID], s.[fldProductCode], s.[fldSupplierCode], s.[ProductSuppliersOrder], s.[ProductSuppliersCode], s.[ProductSuppliersIsActive], s.[fldProductSupplierPrice])\r\n";
			}
			if (blnDelete)
			{
				if (((astrPartitionFields != null) && (astrPartitionFields.Length > 0)))
				{
					strCmd += "WHEN NOT MATCHED BY SOURCE AND (" + String.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
				}
				else
				{
					strCmd += "WHEN NOT MATCHED BY SOURCE\r\n";
				}
				strCmd += "    THEN DELETE\r\n";
			}
			if (blnUpdate)
			{
				// Matched rows with [__MODIFIED__] = 0 take no action and produce no OUTPUT row,
				// so they are not counted in Changes.
				strCmd += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
				strCmd += "    THEN UPDATE SET d.[fldProductCode] = s.[fldProductCode], d.[fldSupplierCode] = s.[fldSupplierCode], d.[ProductSuppliersOrder] = s.[ProductSuppliersOrder], d.[ProductSuppliersCode] = s.[ProductSuppliersCode], d.[ProductSuppliersIsActive] = s.[ProductSuppliersIsActive], d.[fldProductSupplierPrice] = s.[fldProductSupplierPrice]\r\n";
			}
			strCmd += "OUTPUT $action, s.[__RecordIndex__] INTO @Output;\r\n";
			strCmd += "SELECT * FROM @Output";
			return new SqlCommand(strCmd, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT
			};
		}

		/// <summary>
		/// Deletes every table row whose key appears in [#Source], using the same NULL-equals-NULL
		/// match rule as the MERGE.
		/// </summary>
		protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strCmd = "DELETE d\r\nFROM [ProductSuppliers] d\r\nINNER JOIN [#Source] s ON (((d.[ProductSuppliersID] IS NOT NULL AND s.[ProductSuppliersID] IS NOT NULL AND d.[ProductSuppliersID] = s.[ProductSuppliersID]) OR (d.[ProductSuppliersID] IS NULL AND s.[ProductSuppliersID] IS NULL)))";
			return new SqlCommand(strCmd, scConnection, stTransaction)
			{
				CommandTimeout = SQLTIMEOUT
			};
		}

		/// <summary>
		/// Wraps a name in brackets and doubles each closing bracket, so a]b becomes [a]]b] and
		/// cannot end the identifier early.
		/// </summary>
		protected static string EscapeSqlName(string strName)
		{
			return "[" + strName.Replace("]", "]]") + "]";
		}
		#endregion
	
		#region "Events"
		/// <summary>
		/// Updates the handler field without a lock. Each pass combines the handler with a snapshot
		/// of the field and writes the result back only if the field still holds that snapshot,
		/// retrying when another thread changed it in between.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler tHandler = PropertyChangedEvent;
				PropertyChangedEventHandler tComparand;
				do
				{
					tComparand = tHandler;
					PropertyChangedEventHandler tNewHandler = (PropertyChangedEventHandler)System.Delegate.Combine(tComparand, value);
					tHandler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, tNewHandler, tComparand);
				}
				while (((object)tHandler != (object)tComparand));
			}
			remove
			{
				PropertyChangedEventHandler tHandler = PropertyChangedEvent;
				PropertyChangedEventHandler tComparand;
				do
				{
					tComparand = tHandler;
					PropertyChangedEventHandler tNewHandler = (PropertyChangedEventHandler)System.Delegate.Remove(tComparand, value);
					tHandler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, tNewHandler, tComparand);
				}
				while (((object)tHandler != (object)tComparand));
			}
		}

		/// <summary>
		/// Backing delegate for PropertyChanged; null while no handler is attached.
		/// </summary>
		private PropertyChangedEventHandler PropertyChangedEvent;
		#endregion
	
		#region "Sub Class"
		/// <summary>
		/// Column positions resolved by name once per reader, so the ordinal constructor can read
		/// many rows without name lookups; -1 marks a column the reader lacks.
		/// </summary>
		public sealed class Ordinals
		{
			public int FieldProductSuppliersID;
			public int FieldfldProductCode;
			public int FieldfldSupplierCode;
			public int FieldProductSuppliersOrder;
			public int FieldProductSuppliersCode;
			public int FieldProductSuppliersIsActive;
			public int FieldfldProductSupplierPrice;
		
			/// <summary>
			/// Reader names are lowercased before the search but the prefix is not, so the prefix
			/// must be given in lower case. Example: columns ps_ProductSuppliersID and
			/// ps_fldProductCode with prefix ps_ give ordinals 0 and 1, and -1 for the rest.
			/// IndexOf returns the first match when two columns share a name.
			/// </summary>
			public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
			{
				List<string> lstFields = new List<string>();
				for (int i = 0, loopTo = (drReader.FieldCount - 1); i <= loopTo; i++)
				{
					lstFields.Add(drReader.GetName(i).ToLower());
				}
				this.FieldProductSuppliersID = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "productsuppliersid");
				this.FieldfldProductCode = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "fldproductcode");
				this.FieldfldSupplierCode = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "fldsuppliercode");
				this.FieldProductSuppliersOrder = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "productsuppliersorder");
				this.FieldProductSuppliersCode = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "productsupplierscode");
				this.FieldProductSuppliersIsActive = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "productsuppliersisactive");
				this.FieldfldProductSupplierPrice = lstFields.IndexOf((strFieldPrefix ?? string.Empty) + "fldproductsupplierprice");
			}
		}

		/// <summary>
		/// Tally of MERGE actions returned by the bulk Save and Sync methods; default(Changes) has
		/// every count at zero.
		/// </summary>
		public struct Changes
		{
			public int Total;
			public int Inserted;
			public int Updated;
			public int Deleted;
			public Changes(int intInserted, int intUpdated, int intDeleted)
			{
				// checked makes an int overflow of the sum throw OverflowException instead of
				// wrapping round.
				Total = checked(intInserted + intUpdated + intDeleted);
				Inserted = intInserted;
				Updated = intUpdated;
				Deleted = intDeleted;
			}
		}
		#endregion
	}
}
