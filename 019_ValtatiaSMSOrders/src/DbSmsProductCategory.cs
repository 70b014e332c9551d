/*
 * Maps rows of the [ProductCategory] SQL Server table to change-tracked objects and back. Single
 * records are read from data readers into instances and written with a parameterized INSERT,
 * UPDATE or DELETE, chosen by the new and dirty flags that the constructors and property setters
 * keep. Lists are written in bulk: records are copied into the session temp table #Source with
 * SqlBulkCopy, then one MERGE or joined DELETE runs against it, and the MERGE's output rows are
 * counted into a Changes value. Each bulk step must use the same connection and transaction,
 * because #Source exists only in that session. Sync and async variants run the same steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// One instance stands for one [ProductCategory] row. m_blnIsNew decides between INSERT and
    /// UPDATE, and m_blnIsDirty decides whether an existing row needs writing at all.
    /// </summary>
    internal class DbSmsProductCategory : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for the PropertyChanged event; the explicit add and remove accessors
        /// below combine handlers into it and take them out again.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// Assigned to every command's CommandTimeout, which SqlCommand measures in seconds.
        /// </summary>
        public const int SQLTIMEOUT = 30000;
        /// <summary>
        /// Name of the extra bit column that carries each record's dirty flag into #Source. The
        /// MERGE updates a matched row only when this column is 1. It must match the column name in
        /// the CREATE TABLE text of CreateMergeSourceTempTable and in CreateBulkMergeTable.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        /// <summary>
        /// Bracketed column names in the same order as the SELECT list, the reader ordinals 0 to 3
        /// and the command parameters.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[] { "[ProductCategoryID]", "[ProductCategoryDescription]", "[ProductID]",
            "[ProductCategoryActive]" };
        /// <summary>
        /// Parallel to EscapedSelectFields, holding one entry per column; null where no length is
        /// given. FieldPrecisions follows the same order.
        /// </summary>
        public static readonly int?[] FieldLengths = new int?[] { null, 100, 18, null };
        public static readonly int?[] FieldPrecisions = new int?[] { null, null, 0, null };
        public static readonly int FieldLength_ProductCategoryDescription = 100;
        public static readonly int FieldLength_ProductID = 18;
        public static readonly int FieldPrecision_ProductID = 0;

        /// <summary>
        /// Primary key. A new instance gets a fresh Guid, so the key is known before the row is
        /// inserted.
        /// </summary>
        private Guid m_gProductCategoryID;
        private string m_strProductCategoryDescription;
        private decimal? m_decProductID;
        private bool? m_blnProductCategoryActive;

        /// <summary>
        /// True only for instances made by the public parameterless constructor, until a Save or
        /// bulk merge succeeds; Delete skips such records because no row exists yet.
        /// </summary>
        private bool m_blnIsNew;
        /// <summary>
        /// Set by the three data property setters whenever a value actually changes; cleared only
        /// after a successful save.
        /// </summary>
        private bool m_blnIsDirty;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { PropertyChangedEvent = (PropertyChangedEventHandler)Delegate.Combine(PropertyChangedEvent, value); }
            remove { PropertyChangedEvent = (PropertyChangedEventHandler)Delegate.Remove(PropertyChangedEvent, value); }
        }



        /// <summary>
        /// Changing the key raises PropertyChanged but does not mark the record dirty. An existing
        /// record whose only change is its ID is therefore not written by Save, and an UPDATE it
        /// does send matches rows by the current ID.
        /// </summary>
        public Guid ProductCategoryID
        {
            get { return m_gProductCategoryID; }
            set
            {
                // object.Equals stops repeated assignments of the same value from raising events
                // or marking the record dirty.
                if (!object.Equals(m_gProductCategoryID, value))
                {
                    m_gProductCategoryID = value;
                    RaisePropertyChanged("ProductCategoryID");
                }
            }
        }

        public string ProductCategoryDescription
        {
            get { return m_strProductCategoryDescription; }
            set
            {
                // Equal strings compare by value, so assigning an equal string leaves the dirty
                // flag unchanged; null to null is also no change.
                if (!object.Equals(m_strProductCategoryDescription, value))
                {
                    m_strProductCategoryDescription = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductCategoryDescription");
                }
            }
        }

        public decimal? ProductID
        {
            get { return m_decProductID; }
            set
            {
                // Both sides box to decimal or null, so assigning the current value again,
                // including null, is not a change.
                if (!object.Equals(m_decProductID, value))
                {
                    m_decProductID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductID");
                }
            }
        }

        public bool? ProductCategoryActive
        {
            get { return m_blnProductCategoryActive; }
            set
            {
                if (!object.Equals(m_blnProductCategoryActive, value))
                {
                    m_blnProductCategoryActive = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductCategoryActive");
                }
            }
        }



        /// <summary>
        /// Builds a record that exists only in memory. The generated key and m_blnIsNew make the
        /// next Save run an INSERT.
        /// </summary>
        public DbSmsProductCategory()
        {
            m_gProductCategoryID = Guid.NewGuid();

            m_blnIsNew = true;
        }

        /// <summary>
        /// Reads columns by fixed position 0 to 3, so the reader must come from CreateSelect's
        /// column order. Both flags stay false, so a loaded record is only written again after a
        /// property change. DBNull in columns 1 to 3 becomes null.
        /// </summary>
        protected DbSmsProductCategory(SqlDataReader drReader)
        {
            m_gProductCategoryID = (Guid)(drReader[0] ?? default(Guid));
            m_strProductCategoryDescription = Conversions.ToString(drReader.IsDBNull(1) ? null : drReader[1]);
            m_decProductID = (drReader.IsDBNull(2) ? ((decimal?)null) : Conversions.ToDecimal(drReader[2]));
            m_blnProductCategoryActive = (drReader.IsDBNull(3) ? ((bool?)null) : Conversions.ToBoolean(drReader[3]));
        }

        /// <summary>
        /// Reads columns by the positions found by Ordinals, so the reader may have any column
        /// order or extra columns. A field whose ordinal is -1 is not in the result set and keeps
        /// its default: Guid.Empty for the key, null for the others.
        /// </summary>
        public DbSmsProductCategory(SqlDataReader drReader, Ordinals oOrdinals)
        {
            if (oOrdinals.FieldProductCategoryID > -1) m_gProductCategoryID = (Guid)(drReader[oOrdinals.FieldProductCategoryID] ?? default(Guid));
            if (oOrdinals.FieldProductCategoryDescription > -1) m_strProductCategoryDescription = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductCategoryDescription) ? null : drReader[oOrdinals.FieldProductCategoryDescription]);
            if (oOrdinals.FieldProductID > -1) m_decProductID = (drReader.IsDBNull(oOrdinals.FieldProductID) ? ((decimal?)null) : Conversions.ToDecimal(drReader[oOrdinals.FieldProductID]));
            if (oOrdinals.FieldProductCategoryActive > -1) m_blnProductCategoryActive = (drReader.IsDBNull(oOrdinals.FieldProductCategoryActive) ? ((bool?)null) : Conversions.ToBoolean(drReader[oOrdinals.FieldProductCategoryActive]));
        }

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        protected void RaisePropertyChanged(string strPropertyName)
        {
            if (PropertyChangedEvent != null) PropertyChangedEvent(this, new PropertyChangedEventArgs(strPropertyName));
        }



        /// <summary>
        /// Fills parameters by position, which relies on CreateInsert declaring them as ID,
        /// description, product ID, active. Null values are sent as DBNull.Value, because a
        /// parameter left at null would not send an SQL NULL.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_gProductCategoryID;
            scCommand.Parameters[1].Value = RuntimeHelpers.GetObjectValue((object)m_strProductCategoryDescription ?? DBNull.Value);
            scCommand.Parameters[2].Value = RuntimeHelpers.GetObjectValue((object)m_decProductID ?? DBNull.Value);
            scCommand.Parameters[3].Value = RuntimeHelpers.GetObjectValue((object)m_blnProductCategoryActive ?? DBNull.Value);
        }

        /// <summary>
        /// CreateUpdate declares its parameters in the same order as CreateInsert, so the same
        /// positions apply; parameter 0 feeds the WHERE clause.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_gProductCategoryID;
            scCommand.Parameters[1].Value = RuntimeHelpers.GetObjectValue((object)m_strProductCategoryDescription ?? DBNull.Value);
            scCommand.Parameters[2].Value = RuntimeHelpers.GetObjectValue((object)m_decProductID ?? DBNull.Value);
            scCommand.Parameters[3].Value = RuntimeHelpers.GetObjectValue((object)m_blnProductCategoryActive ?? DBNull.Value);
        }

        /// <summary>
        /// CreateDelete has one parameter, the key.
        /// </summary>
        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_gProductCategoryID;
        }

        /// <summary>
        /// Column order follows CreateBulkMergeTable; column 4 is the __MODIFIED__ flag, which the
        /// MERGE reads to decide whether a matched row is updated.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = m_gProductCategoryID;
            drRow[1] = RuntimeHelpers.GetObjectValue((object)m_strProductCategoryDescription ?? DBNull.Value);
            drRow[2] = RuntimeHelpers.GetObjectValue((object)m_decProductID ?? DBNull.Value);
            drRow[3] = RuntimeHelpers.GetObjectValue((object)m_blnProductCategoryActive ?? DBNull.Value);
            drRow[4] = m_blnIsDirty;
        }

        /// <summary>
        /// The delete table holds only the key column.
        /// </summary>
        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = m_gProductCategoryID;
        }



        /// <summary>
        /// COUNT(*) over the whole table, since no filter is passed; the scalar is converted to
        /// int.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction)) return Conversions.ToInteger(
                LoadFromScalar(scCommand));
        }

        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction)) return Conversions.ToInteger(
                await LoadFromScalarAsync(scCommand));
        }

        /// <summary>
        /// Returns every row in no set order, each as a clean record; an empty table gives an empty
        /// list.
        /// </summary>
        public static List<DbSmsProductCategory> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction)) return LoadFromCommandList(scCommand);
        }

        public static async Task<List<DbSmsProductCategory>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction)) return await LoadFromCommandListAsync(scCommand);
        }

        /// <summary>
        /// Filters on the key through a parameter and returns the first row read, or null when no
        /// row has that ID.
        /// </summary>
        public static DbSmsProductCategory LoadByID(Guid gProductCategoryID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new string[] { "[ProductCategoryID] = @ProductCategoryID" },
                new SqlParameter[] { CreateParam("@ProductCategoryID", SqlDbType.UniqueIdentifier, gProductCategoryID) },
                null, scConnection, stTransaction)) return LoadFromCommand(scCommand);
        }

        public static async Task<DbSmsProductCategory> LoadByIDAsync(Guid gProductCategoryID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new string[] { "[ProductCategoryID] = @ProductCategoryID" },
                new SqlParameter[] { CreateParam("@ProductCategoryID", SqlDbType.UniqueIdentifier, gProductCategoryID) },
                null, scConnection, stTransaction)) return await LoadFromCommandAsync(scCommand);
        }



        /// <summary>
        /// New records are inserted and existing dirty ones updated; clean existing records send
        /// nothing. Both flags are cleared only after ExecuteNonQuery returns, so a failed write
        /// leaves the record flagged for another try.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);
                    scCommand.ExecuteNonQuery();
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
        /// Same branching and flag handling as Save, with the command awaited.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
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
        /// Records never saved are skipped because they have no row. The flags are left unchanged,
        /// so a later Save of a deleted record runs an UPDATE, not an INSERT.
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
        /// Uploads only new or dirty records and merges with insert and update allowed but no
        /// delete. For example, a list of 5 with 1 new and 2 dirty uploads 3 rows. With nothing to
        /// save the merge still runs against an empty #Source and returns all-zero Changes.
        /// </summary>
        public static Changes Save(List<DbSmsProductCategory> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            LinkedList<DbSmsProductCategory> lstLinked = new LinkedList<DbSmsProductCategory>();

            // The LinkedList is only a buffer for the filtered records; it is turned into an array
            // for BulkMerge.
            foreach (DbSmsProductCategory dbsproductcategory in lstRecords) if (dbsproductcategory.m_blnIsNew || dbsproductcategory.m_blnIsDirty) lstLinked.AddLast(dbsproductcategory);

            return BulkMerge(lstLinked.ToArray(), true, true, false, scConnection, stTransaction);
        }

        public static async Task<Changes> SaveAsync(List<DbSmsProductCategory> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            LinkedList<DbSmsProductCategory> lstLinked = new LinkedList<DbSmsProductCategory>();

            foreach (DbSmsProductCategory dbsproductcategory in lstRecords) if (dbsproductcategory.m_blnIsNew || dbsproductcategory.m_blnIsDirty) lstLinked.AddLast(dbsproductcategory);

            return await BulkMergeAsync(lstLinked.ToArray(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        /// Makes the table match the list: every record is uploaded, rows present in the table but
        /// missing from the list are deleted, and matched rows are updated only where the record is
        /// dirty. The merge has no partition fields, so the whole table is compared and an empty
        /// list deletes every row.
        /// </summary>
        public static Changes Sync(List<DbSmsProductCategory> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        public static async Task<Changes> SyncAsync(List<DbSmsProductCategory> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        /// <summary>
        /// Deletes the rows whose keys appear in the list and returns how many table rows the
        /// joined DELETE removed; keys with no row add nothing. The records' flags are not changed.
        /// </summary>
        public static int Delete(List<DbSmsProductCategory> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }

        public static async Task<int> DeleteAsync(List<DbSmsProductCategory> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }



        /// <summary>
        /// Creates #Source, uploads the records, runs the MERGE and counts its output, then drops
        /// #Source. The create runs before the try, so if it fails there is nothing to drop and its
        /// exception propagates directly. Any later exception is held in exThrow so the finally
        /// block can decide on the drop before it is rethrown.
        /// </summary>
        protected static Changes BulkMerge(DbSmsProductCategory[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete,
            SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes cResult = default(Changes);
            Exception exThrow = null;

            CreateMergeSourceTempTable(scConnection, stTransaction);

            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    cResult = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                // ProjectData calls set and clear the Visual Basic Err state and leave the
                // captured exception unchanged.
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                exThrow = ex2;
                ProjectData.ClearProjectError();
            }
            finally
            {
                // The drop runs on success, or on failure when no transaction was passed. On
                // failure inside a transaction it is skipped and only the original exception is
                // rethrown.
                if (exThrow == null || stTransaction == null) DropSourceTempTable(scConnection, stTransaction);
            }

            // Rethrowing with throw exThrow starts a new stack trace at this line.
            if (exThrow != null) throw exThrow;

            // Runs only after a successful merge. Every record passed in is marked saved,
            // including unchanged records uploaded by Sync.
            foreach (DbSmsProductCategory dbsproductcategory in atRecords)
            {
                dbsproductcategory.m_blnIsNew = false;
                dbsproductcategory.m_blnIsDirty = false;
            }

            return cResult;
        }

        /// <summary>
        /// Async form of BulkMerge with the same order of steps and the same drop and rethrow
        /// rules; the drop itself runs synchronously inside the finally block.
        /// </summary>
        protected static async Task<Changes> BulkMergeAsync(DbSmsProductCategory[] atRecords, bool blnInsert, bool blnUpdate,
            bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes cResult = default(Changes);
            Exception exThrow = null;

            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);

            try
            {
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);

                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    cResult = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                exThrow = ex2;
                ProjectData.ClearProjectError();
            }
            finally
            {
                if (exThrow == null || stTransaction == null) DropSourceTempTable(scConnection, stTransaction);
            }

            if (exThrow != null) throw exThrow;

            foreach (DbSmsProductCategory dbsproductcategory in atRecords)
            {
                dbsproductcategory.m_blnIsNew = false;
                dbsproductcategory.m_blnIsDirty = false;
            }

            return cResult;
        }

        /// <summary>
        /// Same create, upload, execute and drop pattern as BulkMerge, but #Source holds only keys
        /// and a joined DELETE replaces the MERGE. The result is the DELETE's affected-row count.
        /// </summary>
        protected static int BulkDelete(DbSmsProductCategory[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intResult = 0;
            Exception exThrow = null;

            CreateDeleteSourceTempTable(scConnection, stTransaction);

            try
            {
                using (DataTable dt = CreateBulkDeleteTable())
                {
                    foreach (DbSmsProductCategory dbsproductcategory in atRecords)
                    {
                        DataRow drRow = dt.NewRow();
                        dbsproductcategory.SetRowDelete(drRow);
                        dt.Rows.Add(drRow);
                    }

                    // Uses the caller's transaction, so the copied rows are visible to the DELETE
                    // that follows on the same connection.
                    using (SqlBulkCopy sbcTemp = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        sbcTemp.DestinationTableName = "#Source";

                        // Columns are mapped by name, so DataTable column order does not have to
                        // match #Source.
                        foreach (DataColumn dcColumn in dt.Columns) sbcTemp.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

                        sbcTemp.WriteToServer(dt);
                    }
                }
                // ExecuteNonQuery returns the number of [ProductCategory] rows removed by the
                // join.
                using (SqlCommand scMerge = CreateBulkDelete(scConnection, stTransaction))
                {
                    intResult = scMerge.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                exThrow = ex2;
                ProjectData.ClearProjectError();
            }
            finally
            {
                if (exThrow == null || stTransaction == null) DropSourceTempTable(scConnection, stTransaction);
            }

            if (exThrow != null) throw exThrow;

            return intResult;
        }

        /// <summary>
        /// Async form of BulkDelete; the drop in finally runs synchronously.
        /// </summary>
        protected static async Task<int> BulkDeleteAsync(DbSmsProductCategory[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intResult = 0;
            Exception exThrow = null;

            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);

            try
            {
                using (DataTable dt = CreateBulkDeleteTable())
                {
                    foreach (DbSmsProductCategory dbsproductcategory in atRecords)
                    {
                        DataRow drRow = dt.NewRow();
                        dbsproductcategory.SetRowDelete(drRow);
                        dt.Rows.Add(drRow);
                    }

                    using (SqlBulkCopy sbcTemp = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        sbcTemp.DestinationTableName = "#Source";

                        foreach (DataColumn dcColumn in dt.Columns) sbcTemp.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

                        await sbcTemp.WriteToServerAsync(dt);
                    }
                }
                using (SqlCommand scMerge = CreateBulkDelete(scConnection, stTransaction))
                {
                    intResult = await scMerge.ExecuteNonQueryAsync();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                exThrow = ex2;
                ProjectData.ClearProjectError();
            }
            finally
            {
                if (exThrow == null || stTransaction == null) DropSourceTempTable(scConnection, stTransaction);
            }

            if (exThrow != null) throw exThrow;

            return intResult;
        }



        /// <summary>
        /// Reads one row per action the MERGE took and counts them by the text in column 0, the
        /// $action value. The record index in column 1 is not read. For example, two new records
        /// and one changed record give Changes(2, 1, 0) with Total 3.
        /// </summary>
        protected static Changes ProcessMerge(DbSmsProductCategory[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInsertCount = 0;
            int intUpdateCount = 0;
            int intDeleteCount = 0;

            using (SqlDataReader drReader = scMerge.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                    {
                        // $action yields INSERT, UPDATE or DELETE; lowering the case lets the
                        // switch compare against lower-case labels. Any other text falls through
                        // uncounted.
                        string strAction = Conversions.ToString(drReader[0]).ToLower();

                        switch (strAction)
                        {
                            case "insert":
                                intInsertCount += 1;
                                break;
                            case "update":
                                intUpdateCount += 1;
                                break;
                            case "delete":
                                intDeleteCount += 1;
                                break;
                        }
                    }
                }
                finally
                {
                    // Closes the reader before the command is disposed so the connection is free
                    // for the DROP that follows.
                    drReader.Close();
                }
            }

            return new Changes(intInsertCount, intUpdateCount, intDeleteCount);
        }

        /// <summary>
        /// Async form of ProcessMerge with the same counting.
        /// </summary>
        protected static async Task<Changes> ProcessMergeAsync(DbSmsProductCategory[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInsertCount = 0;
            int intUpdateCount = 0;
            int intDeleteCount = 0;

            using (SqlDataReader drReader = await scMerge.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                    {
                        string strAction = Conversions.ToString(drReader[0]).ToLower();

                        switch (strAction)
                        {
                            case "insert":
                                intInsertCount += 1;
                                break;
                            case "update":
                                intUpdateCount += 1;
                                break;
                            case "delete":
                                intDeleteCount += 1;
                                break;
                        }
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return new Changes(intInsertCount, intUpdateCount, intDeleteCount);
        }



        /// <summary>
        /// Builds an in-memory table with one row per record, in array order, and bulk-copies it
        /// into #Source. The server fills #Source's identity column __RecordIndex__ with 0, 1, 2
        /// and so on in copy order, because that column is not in the DataTable and KeepIdentity is
        /// not set.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsProductCategory[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (DataTable dt = CreateBulkMergeTable())
            {
                foreach (DbSmsProductCategory dbsproductcategory in atRecords)
                {
                    DataRow drRow = dt.NewRow();
                    dbsproductcategory.SetRowMerge(drRow);
                    dt.Rows.Add(drRow);
                }

                using (SqlBulkCopy sbcTemp = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    sbcTemp.DestinationTableName = "#Source";

                    // Mapping by name skips __RecordIndex__ in #Source and binds __MODIFIED__ to
                    // the dirty flag column.
                    foreach (DataColumn dcColumn in dt.Columns) sbcTemp.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

                    sbcTemp.WriteToServer(dt);
                }
            }
        }

        /// <summary>
        /// Async form of UploadMergeRecordsToTemp.
        /// </summary>
        protected static async Task UploadMergeRecordsToTempAsync(DbSmsProductCategory[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (DataTable dt = CreateBulkMergeTable())
            {
                foreach (DbSmsProductCategory dbsproductcategory in atRecords)
                {
                    DataRow drRow = dt.NewRow();
                    dbsproductcategory.SetRowMerge(drRow);
                    dt.Rows.Add(drRow);
                }

                using (SqlBulkCopy sbcTemp = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    sbcTemp.DestinationTableName = "#Source";

                    foreach (DataColumn dcColumn in dt.Columns) sbcTemp.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));

                    await sbcTemp.WriteToServerAsync(dt);
                }
            }
        }



        /// <summary>
        /// A single-# table is local to this connection's session. It must be created, filled, used
        /// and dropped on the same connection, and only one #Source can exist per session at a
        /// time. __MODIFIED__ is NOT NULL, so every uploaded row must carry a flag, which
        /// SetRowMerge always writes.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "CREATE TABLE [#Source] ([ProductCategoryID] UNIQUEIDENTIFIER, [ProductCategoryDescription] NVARCHAR(MAX), [ProductID] DECIMAL(29,9), [ProductCategoryActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

            using (SqlCommand scTemp = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scTemp.CommandTimeout = SQLTIMEOUT;
                scTemp.ExecuteNonQuery();
            }
        }

        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "CREATE TABLE [#Source] ([ProductCategoryID] UNIQUEIDENTIFIER, [ProductCategoryDescription] NVARCHAR(MAX), [ProductID] DECIMAL(29,9), [ProductCategoryActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

            using (SqlCommand scTemp = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scTemp.CommandTimeout = SQLTIMEOUT;
                await scTemp.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// The delete source needs only the key column to join on.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "CREATE TABLE [#Source] ([ProductCategoryID] UNIQUEIDENTIFIER)";

            using (SqlCommand scTemp = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scTemp.CommandTimeout = SQLTIMEOUT;
                scTemp.ExecuteNonQuery();
            }
        }

        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "CREATE TABLE [#Source] ([ProductCategoryID] UNIQUEIDENTIFIER)";

            using (SqlCommand scTemp = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scTemp.CommandTimeout = SQLTIMEOUT;
                await scTemp.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Removes #Source so the next bulk call on this connection can create it again.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "DROP TABLE [#Source]";

            using (SqlCommand scTemp = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scTemp.CommandTimeout = SQLTIMEOUT;
                scTemp.ExecuteNonQuery();
            }
        }

        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "DROP TABLE [#Source]";

            using (SqlCommand scTemp = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scTemp.CommandTimeout = SQLTIMEOUT;
                await scTemp.ExecuteNonQueryAsync();
            }
        }



        /// <summary>
        /// Column names must match #Source because the bulk copy maps by name; ProductID is a
        /// decimal column so nullable values arrive as DBNull or decimal.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            DataTable dt = new DataTable("ProductCategory");

            dt.Columns.Add("ProductCategoryID", typeof(Guid));
            dt.Columns.Add("ProductCategoryDescription", typeof(string));
            dt.Columns.Add("ProductID", typeof(decimal));
            dt.Columns.Add("ProductCategoryActive", typeof(bool));
            dt.Columns.Add(BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool));

            return dt;
        }

        protected static DataTable CreateBulkDeleteTable()
        {
            DataTable dt = new DataTable("ProductCategory");

            dt.Columns.Add("ProductCategoryID", typeof(Guid));

            return dt;
        }

        /// <summary>
        /// Returns the first column of the first row, or null when there is no row.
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
        /// Reads at most one row through the fixed-position constructor; any further rows are
        /// ignored, and null is returned when there are none.
        /// </summary>
        protected static DbSmsProductCategory LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsProductCategory dbsproductcategory = null;

            using (SqlDataReader drReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (drReader.Read()) dbsproductcategory = new DbSmsProductCategory(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }

            return dbsproductcategory;
        }

        /// <summary>
        /// Async form of LoadFromCommand.
        /// </summary>
        protected static async Task<DbSmsProductCategory> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsProductCategory dbsproductcategory = null;

            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await drReader.ReadAsync()) dbsproductcategory = new DbSmsProductCategory(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }

            return dbsproductcategory;
        }

        /// <summary>
        /// Builds one record per row in reader order, using the fixed-position constructor, so the
        /// command must select the four columns in CreateSelect's order.
        /// </summary>
        protected static List<DbSmsProductCategory> LoadFromCommandList(SqlCommand scCommand)
        {
            List<DbSmsProductCategory> lstResult = new List<DbSmsProductCategory>();

            using (SqlDataReader drReader = scCommand.ExecuteReader())
            {
                // An empty result gives an empty list, not null.
                try
                {
                    while (drReader.Read()) lstResult.Add(new DbSmsProductCategory(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }

            return lstResult;
        }

        /// <summary>
        /// Async form of LoadFromCommandList.
        /// </summary>
        protected static async Task<List<DbSmsProductCategory>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            List<DbSmsProductCategory> lstResult = new List<DbSmsProductCategory>();

            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
            {
                // Each row is read asynchronously; the record constructor itself reads the current
                // row synchronously.
                try
                {
                    while (await drReader.ReadAsync()) lstResult.Add(new DbSmsProductCategory(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }

            return lstResult;
        }



        /// <summary>
        /// Creates a typed parameter with its value set; callers pass the value as it should be
        /// sent, so null must already be DBNull.Value if an SQL NULL is wanted.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            return new SqlParameter(strName, sdtType) { Value = RuntimeHelpers.GetObjectValue(objValue) };
        }

        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "SELECT COUNT(*)\r\nFROM [ProductCategory]";

            if (astrWhere != null && astrWhere.Length > 0) strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";

            SqlCommand scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;

            if (aspParams != null && aspParams.Length > 0) scCommand.Parameters.AddRange(aspParams);

            return scCommand;
        }

        /// <summary>
        /// A limit of -1 means no TOP clause.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// Any negative limit omits TOP; 0 or more adds TOP (n). For example, a limit of 10 gives
        /// SELECT TOP (10). Sort entries are raw SQL joined with commas.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL;

            if (intLimit < 0) strSQL = "SELECT ";
            else strSQL = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";

            // This column order is what the fixed-position constructor and LoadFromCommand expect.
            strSQL += "[ProductCategoryID], [ProductCategoryDescription], [ProductID], [ProductCategoryActive]\r\nFROM [ProductCategory]";

            if (astrWhere != null && astrWhere.Length > 0) strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            if (astrSort != null && astrSort.Length > 0) strSQL += "\r\nORDER BY " + string.Join(", ", astrSort);

            SqlCommand scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;

            if (aspParams != null && aspParams.Length > 0) scCommand.Parameters.AddRange(aspParams);

            return scCommand;
        }

        /// <summary>
        /// Parameters are declared without values; SetParamsInsert fills them by position before
        /// execution, so the declared order must stay in line with it.
        /// </summary>
        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "INSERT INTO [ProductCategory] ([ProductCategoryID], [ProductCategoryDescription], [ProductID], [ProductCategoryActive])\r\nVALUES (@ProductCategoryID, @ProductCategoryDescription, @ProductID, @ProductCategoryActive)";

            // The returned command is owned by the caller, which disposes it with a using block.
            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters = { { "@ProductCategoryID", SqlDbType.UniqueIdentifier }, { "@ProductCategoryDescription", SqlDbType.NVarChar }, { "@ProductID", SqlDbType.Decimal }, { "@ProductCategoryActive", SqlDbType.Bit } }
            };
        }

        /// <summary>
        /// Same parameter order as CreateInsert, so SetParamsUpdate can fill by the same positions;
        /// the key only selects the row and is not changed.
        /// </summary>
        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "UPDATE [ProductCategory]\r\nSET [ProductCategoryDescription] = @ProductCategoryDescription, [ProductID] = @ProductID, [ProductCategoryActive] = @ProductCategoryActive\r\nWHERE ([ProductCategoryID] = @ProductCategoryID)";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters = { { "@ProductCategoryID", SqlDbType.UniqueIdentifier }, { "@ProductCategoryDescription", SqlDbType.NVarChar }, { "@ProductID", SqlDbType.Decimal }, { "@ProductCategoryActive", SqlDbType.Bit } }
            };
        }

        /// <summary>
        /// One key parameter, filled by SetParamsDelete.
        /// </summary>
        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "DELETE FROM [ProductCategory]\r\nWHERE [ProductCategoryID] = @ProductCategoryID";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters = { { "@ProductCategoryID", SqlDbType.UniqueIdentifier } }
            };
        }

        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [ProductCategory] AS d\r\nUSING [#Source] AS s\r\nON (((d.[ProductCategoryID] IS NOT NULL AND s.[ProductCategoryID] IS NOT NULL AND d.[ProductCategoryID] = s.[ProductCategoryID]) OR (d.[ProductCategoryID] IS NULL AND s.[ProductCategoryID] IS NULL)))\r\n";

            // Partition fields add equality conditions to the match. Every caller here passes
            // null, so the whole table is compared.
            if (astrPartitionFields != null && astrPartitionFields.Length > 0) strSQL += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";

            if (blnInsert)
            {
                strSQL += "WHEN NOT MATCHED BY TARGET\r\n";
                strSQL += "    THEN INSERT ([ProductCategoryID], [ProductCategoryDescription], [ProductID], [ProductCategoryActive])\r\n";
                strSQL += "    VALUES (s.[ProductCategoryID], s.[ProductCategoryDescription], s.[ProductID], s.[ProductCategoryActive])\r\n";
            }
            if (blnDelete)
            {
                // With partition fields, unmatched table rows are deleted only where each field
                // equals a parameter named @ plus the raw field name. This method adds no
                // parameters, so a caller passing fields must add them to the command.
                if (astrPartitionFields != null && astrPartitionFields.Length > 0) strSQL += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
                else strSQL += "WHEN NOT MATCHED BY SOURCE\r\n";

                strSQL += "    THEN DELETE\r\n";
            }
            // Only rows whose uploaded __MODIFIED__ is 1 are updated. A record whose key already
            // exists but whose dirty flag is false, including a new record that never had a
            // property set, is matched and left unchanged, so it is neither inserted nor updated.
            if (blnUpdate)
            {
                strSQL += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
                strSQL += "    THEN UPDATE SET d.[ProductCategoryDescription] = s.[ProductCategoryDescription], d.[ProductID] = s.[ProductID], d.[ProductCategoryActive] = s.[ProductCategoryActive]\r\n";
            }

            // For deleted rows there is no source row, so the record index in the output is NULL;
            // ProcessMerge reads only the action.
            strSQL += "OUTPUT $action, s.[__RecordIndex__] INTO @Output;\r\n";
            strSQL += "SELECT * FROM @Output";

            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Deletes table rows whose key appears in #Source, using the same null-aware key match as
        /// the MERGE.
        /// </summary>
        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "DELETE d\r\nFROM [ProductCategory] d\r\nINNER JOIN [#Source] s ON (((d.[ProductCategoryID] IS NOT NULL AND s.[ProductCategoryID] IS NOT NULL AND d.[ProductCategoryID] = s.[ProductCategoryID]) OR (d.[ProductCategoryID] IS NULL AND s.[ProductCategoryID] IS NULL)))";

            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket inside it, e.g. a]b becomes
        /// [a]]b].
        /// </summary>
        protected static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }



        /// <summary>
        /// Finds where each field sits in a reader's columns so the matching constructor can read
        /// result sets of any shape, such as joins whose columns carry a prefix.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldProductCategoryID;
            public int FieldProductCategoryDescription;
            public int FieldProductID;
            public int FieldProductCategoryActive;

            /// <summary>
            /// Column names are lowered before the search, but the prefix is added as given, so a
            /// prefix with capital letters finds nothing. A missing column gives -1, and when a
            /// name occurs twice the first position is used.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                List<string> lstNames = new List<string>();

                for (int intIndex = 0, loopTo = drReader.FieldCount - 1; intIndex <= loopTo; intIndex += 1) lstNames.Add(drReader.GetName(intIndex).ToLower());

                FieldProductCategoryID = lstNames.IndexOf((strFieldPrefix ?? "") + "productcategoryid");
                FieldProductCategoryDescription = lstNames.IndexOf((strFieldPrefix ?? "") + "productcategorydescription");
                FieldProductID = lstNames.IndexOf((strFieldPrefix ?? "") + "productid");
                FieldProductCategoryActive = lstNames.IndexOf((strFieldPrefix ?? "") + "productcategoryactive");
            }
        }

        /// <summary>
        /// Counts of rows the MERGE inserted, updated and deleted, as read from its output.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            /// <summary>
            /// Total is fixed at construction as the sum of the three counts; changing a field
            /// later does not update it.
            /// </summary>
            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                Total = intInserted + intUpdated + intDeleted;
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
    }
}
