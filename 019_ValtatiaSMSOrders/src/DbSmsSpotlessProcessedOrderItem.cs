using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders {
    /// <summary>
    /// Each instance holds one row. Setting a property raises PropertyChanged, and the dirty flag
    /// decides whether single and list saves send the row at all.
    /// </summary>
    internal class DbSmsSpotlessProcessedOrderItem : INotifyPropertyChanged {
        /// <summary>
        /// This value goes into every command's CommandTimeout, which SqlCommand counts in seconds,
        /// so 30000 allows a little over eight hours.
        /// </summary>
        public const int SQLTIMEOUT = 30000;
        /// <summary>
        /// This is the same column name that the merge temp table, CreateBulkMergeTable and the
        /// MERGE's WHEN MATCHED filter spell out literally.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        /// <summary>
        /// Bracketed column names in the order the SELECT text lists them; FieldLengths and
        /// FieldPrecisions below follow this order by index.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[4] {
            "[SpotlessItemID]",
            "[OrderID]",
            "[ProductID]",
            "[LineNumber]"
        };
        /// <summary>
        /// Lengths parallel to EscapedSelectFields: only LineNumber (index 3) carries one, 20. Null
        /// means no length applies.
        /// </summary>
        public static readonly int?[] FieldLengths = new int?[4] {
            null,
            null,
            null,
            20
        };
        /// <summary>
        /// Precisions parallel to EscapedSelectFields; every entry is null.
        /// </summary>
        public static readonly int?[] FieldPrecisions = new int?[4] {
            null,
            null,
            null,
            null
        };
        /// <summary>
        /// The same length as FieldLengths[3], exposed separately for the LineNumber column.
        /// </summary>
        public static readonly int FieldLength_LineNumber = 20;
        /// <summary>
        /// Primary key value. It stays 0 on a new record until an insert or merge writes back the
        /// generated key.
        /// </summary>
        private int m_intSpotlessItemID;
        private int m_intOrderID;
        private int m_intProductID;
        private string m_strLineNumber;
        /// <summary>
        /// Set only by the public parameterless constructor and cleared after a successful save or
        /// merge. Delete skips records that are still new.
        /// </summary>
        private bool m_blnIsNew;
        private bool m_blnIsDirty;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The key property never marks the record dirty. Changing it therefore does not make Save
        /// issue an UPDATE, but a later save or merge uses the new value for matching.
        /// </summary>
        public int SpotlessItemID {
            get => m_intSpotlessItemID;
            set {
                int num = value;
                // Both values are boxed and compared with object.Equals, so assigning the value
                // already held (for example 7 over 7) raises no event.
                if (!Equals(RuntimeHelpers.GetObjectValue(m_intSpotlessItemID), RuntimeHelpers.GetObjectValue((object)num))) {
                    m_intSpotlessItemID = num;
                    RaisePropertyChanged("SpotlessItemID");
                }
            }
        }

        public int OrderID {
            get => m_intOrderID;
            set {
                int num = value;
                // Value comparison through boxing: when the new value equals the current one,
                // neither the dirty flag nor the event fires.
                if (!Equals(RuntimeHelpers.GetObjectValue(m_intOrderID), RuntimeHelpers.GetObjectValue((object)num))) {
                    m_intOrderID = num;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("OrderID");
                }
            }
        }

        public int ProductID {
            get => m_intProductID;
            set {
                int num = value;
                if (!Equals(RuntimeHelpers.GetObjectValue(m_intProductID), RuntimeHelpers.GetObjectValue((object)num))) {
                    m_intProductID = num;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductID");
                }
            }
        }

        public string LineNumber {
            get => m_strLineNumber;
            set {
                string strLineNumber = value;
                // For strings, Equals compares contents. Null against null counts as equal, and
                // null against "" counts as a change.
                if (!Equals(RuntimeHelpers.GetObjectValue(m_strLineNumber), RuntimeHelpers.GetObjectValue((object)strLineNumber))) {
                    m_strLineNumber = strLineNumber;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("LineNumber");
                }
            }
        }

        public DbSmsSpotlessProcessedOrderItem() => m_blnIsNew = true;

        protected DbSmsSpotlessProcessedOrderItem(SqlDataReader drReader) {
            m_intSpotlessItemID = Conversions.ToInteger(drReader[0]);
            m_intOrderID = Conversions.ToInteger(drReader[1]);
            m_intProductID = Conversions.ToInteger(drReader[2]);
            m_strLineNumber = Conversions.ToString(drReader[3]);
        }

        /// <summary>
        /// Reads columns by the positions found in Ordinals. A column missing from the reader has
        /// ordinal -1 and leaves its field at the default (0 or null), which lets this constructor
        /// work on joins or partial selects.
        /// </summary>
        public DbSmsSpotlessProcessedOrderItem(SqlDataReader drReader, Ordinals oOrdinals) {
            if (oOrdinals.FieldSpotlessItemID > -1)
                m_intSpotlessItemID = Conversions.ToInteger(drReader[oOrdinals.FieldSpotlessItemID]);
            if (oOrdinals.FieldOrderID > -1)
                m_intOrderID = Conversions.ToInteger(drReader[oOrdinals.FieldOrderID]);
            if (oOrdinals.FieldProductID > -1)
                m_intProductID = Conversions.ToInteger(drReader[oOrdinals.FieldProductID]);
            // The early return only skips the final column read; with no LineNumber column the
            // string stays null.
            if (oOrdinals.FieldLineNumber <= -1)
                return;
            m_strLineNumber = Conversions.ToString(drReader[oOrdinals.FieldLineNumber]);
        }

        /// <summary>
        /// Copies the delegate to a local first, so a handler detaching between the null check and
        /// the call cannot leave a null to invoke.
        /// </summary>
        protected void RaisePropertyChanged(string strPropertyName) {
            var propertyChangedEvent = PropertyChanged;
            if (propertyChangedEvent == null)
                return;
            propertyChangedEvent(this, new PropertyChangedEventArgs(strPropertyName));
        }

        protected void SetParamsInsert(SqlCommand scCommand) {
            scCommand.Parameters[0].Value = m_intOrderID;
            scCommand.Parameters[1].Value = m_intProductID;
            scCommand.Parameters[2].Value = (object)m_strLineNumber ?? DBNull.Value;
        }

        protected void SetParamsUpdate(SqlCommand scCommand) {
            scCommand.Parameters[0].Value = m_intSpotlessItemID;
            scCommand.Parameters[1].Value = m_intOrderID;
            scCommand.Parameters[2].Value = m_intProductID;
            scCommand.Parameters[3].Value = (object)m_strLineNumber ?? DBNull.Value;
        }

        protected void SetParamsDelete(SqlCommand scCommand) => scCommand.Parameters[0].Value = m_intSpotlessItemID;

        /// <summary>
        /// Column indexes follow CreateBulkMergeTable. Index 4 carries the dirty flag, which the
        /// MERGE reads as __MODIFIED__ to decide whether a matched row is updated.
        /// </summary>
        protected void SetRowMerge(DataRow drRow) {
            drRow[0] = m_intSpotlessItemID;
            drRow[1] = m_intOrderID;
            drRow[2] = m_intProductID;
            drRow[3] = m_strLineNumber;
            drRow[4] = m_blnIsDirty;
        }

        /// <summary>
        /// The delete table has only the key column, so only the key is copied.
        /// </summary>
        protected void SetRowDelete(DataRow drRow) => drRow[0] = m_intSpotlessItemID;

        /// <summary>
        /// Counts every row in the table: no filter is passed, and ExecuteScalar's COUNT(*) result
        /// is converted to int.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null) {
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
                return Conversions.ToInteger(LoadFromScalar(scCommand));
        }

        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null) {
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
                return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
        }

        /// <summary>
        /// Without a filter, sort or limit, this returns every row in server order as non-new,
        /// non-dirty instances.
        /// </summary>
        public static List<DbSmsSpotlessProcessedOrderItem> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null) {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
                return LoadFromCommandList(scCommand);
        }

        public static async Task<List<DbSmsSpotlessProcessedOrderItem>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null) {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
                return await LoadFromCommandListAsync(scCommand);
        }

        /// <summary>
        /// Returns null when no row has the key, and the first row read if several match.
        /// </summary>
        public static DbSmsSpotlessProcessedOrderItem LoadByID(int intSpotlessItemID, SqlConnection scConnection, SqlTransaction stTransaction = null) {
            using (SqlCommand scCommand = CreateSelect(new string[1] {
                "[SpotlessItemID] = @SpotlessItemID"
            }, new SqlParameter[1] {
                CreateParam("@SpotlessItemID", SqlDbType.Int, intSpotlessItemID)
            }, null, scConnection, stTransaction))
                return LoadFromCommand(scCommand);
        }

        public static async Task<DbSmsSpotlessProcessedOrderItem> LoadByIDAsync(int intSpotlessItemID, SqlConnection scConnection, SqlTransaction stTransaction = null) {
            using (SqlCommand scCommand = CreateSelect(new string[1] {
                "[SpotlessItemID] = @SpotlessItemID"
            }, new SqlParameter[1] {
                CreateParam("@SpotlessItemID", SqlDbType.Int, intSpotlessItemID)
            }, null, scConnection, stTransaction))
                return await LoadFromCommandAsync(scCommand);
        }

        /// <summary>
        /// Chooses INSERT for new records and UPDATE for dirty ones. A record that is neither new
        /// nor dirty returns without any database call.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null) {
            if (m_blnIsNew) {
                using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction)) {
                    SetParamsInsert(scCommand);
                    // The insert command ends with SELECT from its @Output table, so the first
                    // row's first column is the generated key.
                    using (SqlDataReader drReader = scCommand.ExecuteReader()) {
                        try {
                            // Assigning through the property raises PropertyChanged for the new
                            // key. If no row comes back, the key stays as it was.
                            if (drReader.Read())
                                SpotlessItemID = Conversions.ToInteger(drReader[0]);
                        } finally {
                            drReader.Close();
                        }
                    }
                    // The flags are cleared only after the command has run; an exception thrown by
                    // the command leaves the record new and dirty, so it can be saved again.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else {
                // A clean existing record needs no UPDATE.
                if (!m_blnIsDirty)
                    return;
                using (SqlCommand scCommand = CreateUpdate(scConnection, stTransaction)) {
                    SetParamsUpdate(scCommand);
                    scCommand.ExecuteNonQuery();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// Async twin of Save with the same INSERT/UPDATE choice and the same flag handling.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null) {
            if (m_blnIsNew) {
                using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction)) {
                    SetParamsInsert(scCommand);
                    using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync()) {
                        try {
                            if (await drReader.ReadAsync())
                                SpotlessItemID = Conversions.ToInteger(RuntimeHelpers.GetObjectValue(drReader[0]));
                        } finally {
                            drReader.Close();
                        }
                    }
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else {
                if (!m_blnIsDirty)
                    return;
                using (SqlCommand scCommand = CreateUpdate(scConnection, stTransaction)) {
                    SetParamsUpdate(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// New records are skipped because they have no stored row. A deleted record keeps its
        /// flags and key, so a later Save of it issues an UPDATE only if it is dirty.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null) {
            if (m_blnIsNew)
                return;
            using (SqlCommand scCommand = CreateDelete(scConnection, stTransaction)) {
                SetParamsDelete(scCommand);
                scCommand.ExecuteNonQuery();
            }
        }

        public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null) {
            if (m_blnIsNew)
                return;
            using (SqlCommand scCommand = CreateDelete(scConnection, stTransaction)) {
                SetParamsDelete(scCommand);
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Sends only new or dirty records to a merge that inserts and updates but never deletes.
        /// With three records of which one is dirty, one row is uploaded and only that record's
        /// flags are reset.
        /// </summary>
        public static Changes Save(List<DbSmsSpotlessProcessedOrderItem> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null) {
            LinkedList<DbSmsSpotlessProcessedOrderItem> linkedList = new LinkedList<DbSmsSpotlessProcessedOrderItem>();
            foreach (DbSmsSpotlessProcessedOrderItem record in lstRecords) {
                if (record.m_blnIsNew || record.m_blnIsDirty)
                    linkedList.AddLast(record);
            }
            // Insert and update are on, delete is off. Positions in this filtered array become the
            // __RecordIndex__ values that ProcessMerge uses to write keys back.
            return BulkMerge(linkedList.ToArray<DbSmsSpotlessProcessedOrderItem>(), true, true, false, scConnection, stTransaction);
        }

        public static async Task<Changes> SaveAsync(List<DbSmsSpotlessProcessedOrderItem> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null) {
            LinkedList<DbSmsSpotlessProcessedOrderItem> linkedList = new LinkedList<DbSmsSpotlessProcessedOrderItem>();
            foreach (DbSmsSpotlessProcessedOrderItem record in lstRecords) {
                if (record.m_blnIsNew || record.m_blnIsDirty)
                    linkedList.AddLast(record);
            }
            return await BulkMergeAsync(linkedList.ToArray<DbSmsSpotlessProcessedOrderItem>(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        /// Uploads every record and enables delete. Because no partition fields are passed, any
        /// table row whose key is absent from the list falls under WHEN NOT MATCHED BY SOURCE and
        /// is removed.
        /// </summary>
        public static Changes Sync(List<DbSmsSpotlessProcessedOrderItem> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null) => BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);

        public static async Task<Changes> SyncAsync(List<DbSmsSpotlessProcessedOrderItem> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null) => await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);

        /// <summary>
        /// Deletes the stored rows whose keys match the given records, whether or not a record is
        /// new, and returns the server's affected-row count. The records' flags are left unchanged.
        /// </summary>
        public static int Delete(List<DbSmsSpotlessProcessedOrderItem> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null) => BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);

        public static async Task<int> DeleteAsync(List<DbSmsSpotlessProcessedOrderItem> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null) => await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);

        /// <summary>
        /// Runs in a fixed order: create #Source, bulk-copy the records, run the MERGE, read its
        /// output, then drop #Source. Any exception is held until the drop decision is made and
        /// then rethrown.
        /// </summary>
        protected static Changes BulkMerge(DbSmsSpotlessProcessedOrderItem[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction) {
            Changes changes = new Changes();
            Exception exception = null;
            // This runs outside the try, so a failed CREATE TABLE throws at once and no drop is
            // attempted.
            CreateMergeSourceTempTable(scConnection, stTransaction);
            try {
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                    changes = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
            } catch (Exception ex) {
                ProjectData.SetProjectError(ex);
                Exception exception1 = ex;
                exception = exception1;
                ProjectData.ClearProjectError();
            } finally {
                // The non-short-circuit | evaluates both sides. The table is dropped when no error
                // occurred or when no transaction was given; after a failure inside a transaction,
                // the drop is skipped.
                if (exception == null | stTransaction == null)
                    DropSourceTempTable(scConnection, stTransaction);
            }
            if (exception != null)
                throw exception;
            // Flags are reset only after success, so a failed merge leaves every record ready to
            // be sent again.
            foreach (DbSmsSpotlessProcessedOrderItem atRecord in atRecords) {
                atRecord.m_blnIsNew = false;
                atRecord.m_blnIsDirty = false;
            }
            return changes;
        }

        /// <summary>
        /// Async counterpart of BulkMerge. Its cleanup calls the blocking DropSourceTempTable.
        /// </summary>
        protected static async Task<Changes> BulkMergeAsync(DbSmsSpotlessProcessedOrderItem[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction) {
            Changes changes = new Changes();
            Exception exception = null;
            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
            try {
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
                using (SqlCommand cmdCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                    changes = await ProcessMergeAsync(atRecords, cmdCommand, scConnection, stTransaction);
            } catch (Exception ex) {
                ProjectData.SetProjectError(ex);
                Exception exception1 = ex;
                exception = exception1;
                ProjectData.ClearProjectError();
            } finally {
                if (exception == null | stTransaction == null)
                    DropSourceTempTable(scConnection, stTransaction);
            }
            if (exception != null)
                throw exception;
            foreach (DbSmsSpotlessProcessedOrderItem atRecord in atRecords) {
                atRecord.m_blnIsNew = false;
                atRecord.m_blnIsDirty = false;
            }
            return changes;
        }

        /// <summary>
        /// Builds a one-column #Source of keys, bulk-copies them, and deletes the table rows that
        /// join on the key. The returned count is the DELETE's affected rows, not the number of
        /// records passed in.
        /// </summary>
        protected static int BulkDelete(DbSmsSpotlessProcessedOrderItem[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction) {
            int num = 0;
            Exception exception = null;
            CreateDeleteSourceTempTable(scConnection, stTransaction);
            try {
                // The DataTable is only a staging buffer for SqlBulkCopy and is disposed right
                // after the copy, before the DELETE runs.
                DataTable dataTable = CreateBulkDeleteTable();
                try {
                    foreach (DbSmsSpotlessProcessedOrderItem atRecord in atRecords) {
                        DataRow drRow = dataTable.NewRow();
                        atRecord.SetRowDelete(drRow);
                        dataTable.Rows.Add(drRow);
                    }
                    using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction)) {
                        sqlBulkCopy.DestinationTableName = "#Source";
                        // Columns are mapped by name, so DataTable column names must equal the
                        // #Source column names.
                        foreach (DataColumn column in dataTable.Columns)
                            sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                        sqlBulkCopy.WriteToServer(dataTable);
                    }
                } finally {
                    dataTable?.Dispose();
                }
                using (SqlCommand scCommand = CreateBulkDelete(scConnection, stTransaction))
                    num = scCommand.ExecuteNonQuery();
            } catch (Exception ex) {
                ProjectData.SetProjectError(ex);
                exception = ex;
                ProjectData.ClearProjectError();
            } finally {
                // The drop rule matches BulkMerge: drop when no error occurred or when no
                // transaction was given.
                if (exception == null | stTransaction == null)
                    DropSourceTempTable(scConnection, stTransaction);
            }
            if (exception != null)
                throw exception;
            return num;
        }

        /// <summary>
        /// Async counterpart of BulkDelete, with the same temp table, join and drop rule.
        /// </summary>
        protected static async Task<int> BulkDeleteAsync(DbSmsSpotlessProcessedOrderItem[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction) {
            int num1 = 0;
            Exception exception = null;
            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
            try {
                DataTable dataTable = CreateBulkDeleteTable();
                try {
                    foreach (DbSmsSpotlessProcessedOrderItem atRecord in atRecords) {
                        DataRow drRow = dataTable.NewRow();
                        atRecord.SetRowDelete(drRow);
                        dataTable.Rows.Add(drRow);
                    }
                    using (SqlBulkCopy bulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction)) {
                        bulkCopy.DestinationTableName = "#Source";
                        foreach (DataColumn column in dataTable.Columns)
                            bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                        await bulkCopy.WriteToServerAsync(dataTable);
                    }
                } finally {
                    dataTable?.Dispose();
                }
                using (SqlCommand cmdCommand = CreateBulkDelete(scConnection, stTransaction))
                    num1 = await cmdCommand.ExecuteNonQueryAsync();
            } catch (Exception ex) {
                ProjectData.SetProjectError(ex);
                exception = ex;
                ProjectData.ClearProjectError();
            } finally {
                if (exception == null | stTransaction == null)
                    DropSourceTempTable(scConnection, stTransaction);
            }
            if (exception != null)
                throw exception;
            return num1;
        }

        /// <summary>
        /// Reads the MERGE output rows (key, action, record index). It writes keys back to records
        /// and tallies actions into a Changes value.
        /// </summary>
        protected static Changes ProcessMerge(DbSmsSpotlessProcessedOrderItem[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction) {
            int num1 = 0;
            int num2 = 0;
            int num3 = 0;
            using (SqlDataReader sqlDataReader = scMerge.ExecuteReader()) {
                try {
                    while (sqlDataReader.Read()) {
                        if (!sqlDataReader.IsDBNull(2))
                            atRecords[Conversions.ToInteger(sqlDataReader[2])].SpotlessItemID = Conversions.ToInteger(sqlDataReader[0]);
                        // The action text is lowercased before a binary comparison, so "INSERT"
                        // counts as an insert. Any other text is read but not counted.
                        string strLower = Conversions.ToString(sqlDataReader[1]).ToLower();
                        if (Operators.CompareString(strLower, "insert", false) == 0)
                            checked { ++num1; }
                        else if (Operators.CompareString(strLower, "update", false) == 0)
                            checked { ++num2; }
                        else if (Operators.CompareString(strLower, "delete", false) == 0)
                            checked { ++num3; }
                    }
                } finally {
                    sqlDataReader.Close();
                }
            }
            // Total is computed inside the Changes constructor as the sum of the three counts.
            return new Changes(num1, num2, num3);
        }

        /// <summary>
        /// Async twin of ProcessMerge with the same index mapping and counting.
        /// </summary>
        protected static async Task<Changes> ProcessMergeAsync(DbSmsSpotlessProcessedOrderItem[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction) {
            int num1 = 0;
            int num2 = 0;
            int num3 = 0;
            using (SqlDataReader drReader = await scMerge.ExecuteReaderAsync()) {
                try {
                    while (await drReader.ReadAsync()) {
                        if (!drReader.IsDBNull(2))
                            atRecords[Conversions.ToInteger(RuntimeHelpers.GetObjectValue(drReader[2]))].SpotlessItemID = Conversions.ToInteger(RuntimeHelpers.GetObjectValue(drReader[0]));
                        string strLower = Conversions.ToString(RuntimeHelpers.GetObjectValue(drReader[1])).ToLower();
                        if (Operators.CompareString(strLower, "insert", false) == 0)
                            checked { ++num1; }
                        else if (Operators.CompareString(strLower, "update", false) == 0)
                            checked { ++num2; }
                        else if (Operators.CompareString(strLower, "delete", false) == 0)
                            checked { ++num3; }
                    }
                } finally {
                    drReader.Close();
                }
            }
            return new Changes(num1, num2, num3);
        }

        /// <summary>
        /// Turns each record into a merge row and bulk-copies the rows into #Source. The record's
        /// position in the array is the order in which #Source's IDENTITY(0,1) column assigns
        /// __RecordIndex__.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsSpotlessProcessedOrderItem[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction) {
            using (DataTable dataTable = CreateBulkMergeTable()) {
                foreach (DbSmsSpotlessProcessedOrderItem atRecord in atRecords) {
                    DataRow drRow = dataTable.NewRow();
                    atRecord.SetRowMerge(drRow);
                    dataTable.Rows.Add(drRow);
                }
                // Passing the connection and transaction makes the copy run in the same session,
                // so it can see the #Source temp table created there.
                using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction)) {
                    sqlBulkCopy.DestinationTableName = "#Source";
                    // Mapping by name leaves __RecordIndex__ unmapped, so the server fills it from
                    // the identity seed of 0 with a step of 1.
                    foreach (DataColumn column in dataTable.Columns)
                        sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                    sqlBulkCopy.WriteToServer(dataTable);
                }
            }
        }

        protected static async Task UploadMergeRecordsToTempAsync(DbSmsSpotlessProcessedOrderItem[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction) {
            using (DataTable dataTable = CreateBulkMergeTable()) {
                foreach (DbSmsSpotlessProcessedOrderItem atRecord in atRecords) {
                    DataRow drRow = dataTable.NewRow();
                    atRecord.SetRowMerge(drRow);
                    dataTable.Rows.Add(drRow);
                }
                using (SqlBulkCopy bulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction)) {
                    bulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn column in dataTable.Columns)
                        bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                    await bulkCopy.WriteToServerAsync(dataTable);
                }
            }
        }

        /// <summary>
        /// #Source belongs to this connection's session. A second create on the same connection
        /// fails while an earlier #Source still exists, which is why the bulk methods drop it
        /// afterwards.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction) {
            // __RecordIndex__ counts 0, 1, 2 in load order to link output rows back to array
            // positions. __MODIFIED__ is NOT NULL, so every uploaded row must carry the flag.
            string cmdText = "CREATE TABLE [#Source] ([SpotlessItemID] INT, [OrderID] INT, [ProductID] INT, [LineNumber] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction)) {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                sqlCommand.ExecuteNonQuery();
            }
        }

        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction) {
            string cmdText = "CREATE TABLE [#Source] ([SpotlessItemID] INT, [OrderID] INT, [ProductID] INT, [LineNumber] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction)) {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                await sqlCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// The delete variant needs only the key column to join against.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction) {
            string cmdText = "CREATE TABLE [#Source] ([SpotlessItemID] INT)";
            using (SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction)) {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                sqlCommand.ExecuteNonQuery();
            }
        }

        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction) {
            string cmdText = "CREATE TABLE [#Source] ([SpotlessItemID] INT)";
            using (SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction)) {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                await sqlCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Removes #Source whichever bulk operation created it; both variants use the same name.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction) {
            string cmdText = "DROP TABLE [#Source]";
            using (SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction)) {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                sqlCommand.ExecuteNonQuery();
            }
        }

        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction) {
            string cmdText = "DROP TABLE [#Source]";
            using (SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction)) {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                await sqlCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Column names must equal the #Source columns for the name-based bulk copy mappings.
        /// __RecordIndex__ is absent on purpose so the server generates it.
        /// </summary>
        protected static DataTable CreateBulkMergeTable() => new DataTable("SpotlessProcessedOrdersItems") {
            Columns = {
                {
                    "SpotlessItemID",
                    typeof (int)
                },
                {
                    "OrderID",
                    typeof (int)
                },
                {
                    "ProductID",
                    typeof (int)
                },
                {
                    "LineNumber",
                    typeof (string)
                },
                {
                    "__MODIFIED__",
                    typeof (bool)
                }
            }
        };

        /// <summary>
        /// One key column, matching CreateDeleteSourceTempTable.
        /// </summary>
        protected static DataTable CreateBulkDeleteTable() => new DataTable("SpotlessProcessedOrdersItems") {
            Columns = {
                {
                    "SpotlessItemID",
                    typeof (int)
                }
            }
        };

        /// <summary>
        /// Returns the first column of the first row, or null when the query yields no rows.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand) => scCommand.ExecuteScalar();

        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand) => await scCommand.ExecuteScalarAsync();

        /// <summary>
        /// Returns null when the reader has no rows; otherwise only the first row is materialised
        /// and the rest are ignored.
        /// </summary>
        protected static DbSmsSpotlessProcessedOrderItem LoadFromCommand(SqlCommand scCommand) {
            DbSmsSpotlessProcessedOrderItem command = null;
            using (SqlDataReader sqlDataReader = scCommand.ExecuteReader()) {
                try {
                    if (sqlDataReader.Read())
                        command = new DbSmsSpotlessProcessedOrderItem(sqlDataReader);
                } finally {
                    sqlDataReader.Close();
                }
            }
            return command;
        }

        protected static async Task<DbSmsSpotlessProcessedOrderItem> LoadFromCommandAsync(SqlCommand scCommand) {
            DbSmsSpotlessProcessedOrderItem command = null;
            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync()) {
                try {
                    if (await drReader.ReadAsync())
                        command = new DbSmsSpotlessProcessedOrderItem(drReader);
                } finally {
                    drReader.Close();
                }
            }
            return command;
        }

        /// <summary>
        /// Builds one instance per row with the positional constructor. An empty result gives an
        /// empty list, not null.
        /// </summary>
        protected static List<DbSmsSpotlessProcessedOrderItem> LoadFromCommandList(SqlCommand scCommand) {
            List<DbSmsSpotlessProcessedOrderItem> items = new List<DbSmsSpotlessProcessedOrderItem>();
            using (SqlDataReader sqlDataReader = scCommand.ExecuteReader()) {
                try {
                    while (sqlDataReader.Read())
                        items.Add(new DbSmsSpotlessProcessedOrderItem(sqlDataReader));
                } finally {
                    sqlDataReader.Close();
                }
            }
            return items;
        }

        protected static async Task<List<DbSmsSpotlessProcessedOrderItem>> LoadFromCommandListAsync(SqlCommand scCommand) {
            List<DbSmsSpotlessProcessedOrderItem> items = new List<DbSmsSpotlessProcessedOrderItem>();
            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync()) {
                try {
                    while (await drReader.ReadAsync())
                        items.Add(new DbSmsSpotlessProcessedOrderItem(drReader));
                } finally {
                    drReader.Close();
                }
            }
            return items;
        }

        /// <summary>
        /// Builds a typed parameter for CreateSelect and CreateCount, which add these parameters to
        /// the command as given.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue) => new SqlParameter(strName, sdtType) {
            Value = RuntimeHelpers.GetObjectValue(objValue)
        };

        /// <summary>
        /// Each WHERE fragment is wrapped in parentheses and joined with AND, so {"A = 1", "B = 2"}
        /// becomes WHERE (A = 1) AND (B = 2) across two lines. A null or empty array adds no WHERE.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction) {
            string cmdText = "SELECT COUNT(*)\r\nFROM [SpotlessProcessedOrdersItems]";
            if (astrWhere != null && astrWhere.Length > 0)
                cmdText = cmdText + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
                sqlCommand.Parameters.AddRange(aspParams);
            return sqlCommand;
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction) => CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);

        /// <summary>
        /// A negative limit omits TOP, and 5 gives SELECT TOP (5). The column list order is the one
        /// the positional constructor expects.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction) {
            string cmdText;
            if (intLimit < 0)
                cmdText = "SELECT ";
            else
                cmdText = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            string str = cmdText + "[SpotlessItemID], [OrderID], [ProductID], [LineNumber]\r\nFROM [SpotlessProcessedOrdersItems]";
            if (astrWhere != null && astrWhere.Length > 0)
                str = str + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            // Sort fragments are joined with commas as given, so callers supply any direction such
            // as "[LineNumber] DESC".
            if (astrSort != null && astrSort.Length > 0)
                str = str + "\r\nORDER BY " + string.Join(", ", astrSort);
            SqlCommand sqlCommand = new SqlCommand(str, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
                sqlCommand.Parameters.AddRange(aspParams);
            return sqlCommand;
        }

        /// <summary>
        /// OUTPUT ... INTO a table variable followed by SELECT returns the generated key as a
        /// one-row result, which Save reads through a reader.
        /// </summary>
        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction) {
            string str = "DECLARE @Output TABLE([SpotlessItemID] INT);\r\nINSERT INTO [SpotlessProcessedOrdersItems] ([OrderID], [ProductID], [LineNumber])\r\nOUTPUT INSERTED.[SpotlessItemID] INTO @Output\r\nVALUES (@OrderID, @ProductID, @LineNumber);\r\nSELECT * FROM @Output";
            SqlCommand insert = new SqlCommand(str, scConnection, stTransaction);
            insert.CommandTimeout = SQLTIMEOUT;
            // These parameters are added in the order SetParamsInsert fills them by index (0, 1,
            // 2).
            insert.Parameters.Add("@OrderID", SqlDbType.Int);
            insert.Parameters.Add("@ProductID", SqlDbType.Int);
            insert.Parameters.Add("@LineNumber", SqlDbType.NVarChar);
            return insert;
        }

        /// <summary>
        /// The key parameter is added first because SetParamsUpdate writes it at index 0.
        /// </summary>
        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction) {
            string str = "UPDATE [SpotlessProcessedOrdersItems]\r\nSET [OrderID] = @OrderID, [ProductID] = @ProductID, [LineNumber] = @LineNumber\r\nWHERE ([SpotlessItemID] = @SpotlessItemID)";
            SqlCommand update = new SqlCommand(str, scConnection, stTransaction);
            update.CommandTimeout = SQLTIMEOUT;
            update.Parameters.Add("@SpotlessItemID", SqlDbType.Int);
            update.Parameters.Add("@OrderID", SqlDbType.Int);
            update.Parameters.Add("@ProductID", SqlDbType.Int);
            update.Parameters.Add("@LineNumber", SqlDbType.NVarChar);
            return update;
        }

        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction) {
            string str = "DELETE FROM [SpotlessProcessedOrdersItems]\r\nWHERE [SpotlessItemID] = @SpotlessItemID";
            SqlCommand sqlCommand = new SqlCommand(str, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            sqlCommand.Parameters.Add("@SpotlessItemID", SqlDbType.Int);
            return sqlCommand;
        }

        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction) {
            // Rows match on equal keys or when both keys are NULL. New records upload key 0, which
            // never equals a NULL key, so they reach the insert branch unless a row with key 0
            // exists.
            string str1 = "DECLARE @Output TABLE([SpotlessItemID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [SpotlessProcessedOrdersItems] AS d\r\nUSING [#Source] AS s\r\nON (((d.[SpotlessItemID] IS NOT NULL AND s.[SpotlessItemID] IS NOT NULL AND d.[SpotlessItemID] = s.[SpotlessItemID]) OR (d.[SpotlessItemID] IS NULL AND s.[SpotlessItemID] IS NULL)))\r\n";
            // Partition fields narrow the match to rows that are also equal in those columns. Each
            // name is bracket-escaped.
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                str1 = str1 + "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
            if (blnInsert) {
                string str2 = str1 + "WHEN NOT MATCHED BY TARGET\r\n";
                str1 = str2 + "    THEN INSERT ([OrderID], [ProductID], [LineNumber])\r\n    VALUES (s.[OrderID], s.[ProductID], s.[LineNumber])\r\n";
            }
            if (blnDelete) {
                // With partition fields, only target rows whose partition columns equal parameters
                // named @ plus the field name are deleted. Callers in this file pass null, so they
                // take the branch that deletes every unmatched target row.
                if (astrPartitionFields != null && astrPartitionFields.Length > 0) {
                    string str2 = str1 + "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
                    str1 = str2;
                } else {
                    string str2 = str1 + "WHEN NOT MATCHED BY SOURCE\r\n";
                    str1 = str2;
                }
                str1 += "    THEN DELETE\r\n";
            }
            if (blnUpdate) {
                // __MODIFIED__ exists only in #Source, so the unqualified name resolves to the
                // source flag. Matched rows with a false flag are left untouched.
                string str2 = str1 + "WHEN MATCHED AND " + EscapeSqlName("__MODIFIED__") + " = 1\r\n";
                str1 = str2 + "    THEN UPDATE SET d.[OrderID] = s.[OrderID], d.[ProductID] = s.[ProductID], d.[LineNumber] = s.[LineNumber]\r\n";
            }
            string str3 = str1 + "OUTPUT INSERTED.[SpotlessItemID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
            string cmdText = str3 + "SELECT * FROM @Output";
            SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            return sqlCommand;
        }

        /// <summary>
        /// Joins on the same key condition as the MERGE, so only stored rows whose keys appear in
        /// #Source are deleted.
        /// </summary>
        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction) {
            string cmdText = "DELETE d\r\nFROM [SpotlessProcessedOrdersItems] d\r\nINNER JOIN [#Source] s ON (((d.[SpotlessItemID] IS NOT NULL AND s.[SpotlessItemID] IS NOT NULL AND d.[SpotlessItemID] = s.[SpotlessItemID]) OR (d.[SpotlessItemID] IS NULL AND s.[SpotlessItemID] IS NULL)))";
            SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            return sqlCommand;
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket, so "a]b" becomes "[a]]b]".
        /// </summary>
        protected static string EscapeSqlName(string strName) => "[" + strName.Replace("]", "]]") + "]";

        /// <summary>
        /// Returns every row with the given OrderID, or an empty list when there are none.
        /// </summary>
        public static List<DbSmsSpotlessProcessedOrderItem> LoadByOrderID(int intOrderID, SqlConnection scConnection, SqlTransaction stTransaction = null) {
            using (SqlCommand scCommand = CreateSelect(new string[1] {
                "[OrderID] = @OrderID"
            }, new SqlParameter[1] {
                CreateParam("@OrderID", SqlDbType.Int, intOrderID)
            }, null, scConnection, stTransaction))
                return LoadFromCommandList(scCommand);
        }

        public static async Task<List<DbSmsSpotlessProcessedOrderItem>> LoadByOrderIDAsync(int intOrderID, SqlConnection scConnection, SqlTransaction stTransaction = null) {
            using (SqlCommand scCommand = CreateSelect(new string[1] {
                "[OrderID] = @OrderID"
            }, new SqlParameter[1] {
                CreateParam("@OrderID", SqlDbType.Int, intOrderID)
            }, null, scConnection, stTransaction))
                return await LoadFromCommandListAsync(scCommand);
        }

        /// <summary>
        /// Resolves column positions by name once per reader, for use with the ordinal-based
        /// constructor. A column that is not found is stored as -1.
        /// </summary>
        public sealed class Ordinals {
            public int FieldSpotlessItemID;
            public int FieldOrderID;
            public int FieldProductID;
            public int FieldLineNumber;

            /// <summary>
            /// Reader column names are lowercased, but the prefix is added as given, so the prefix
            /// must be lowercase to match. For example, prefix "i_" finds a column named
            /// "I_OrderID", while prefix "I_" does not.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null) {
                List<string> stringList = new List<string>();
                int num = drReader.FieldCount - 1;
                for (int ordinal = 0; ordinal <= num; ++ordinal)
                    stringList.Add(drReader.GetName(ordinal).ToLower());
                // IndexOf returns the first match, so when duplicate names exist the earliest
                // column wins.
                FieldSpotlessItemID = stringList.IndexOf((strFieldPrefix ?? string.Empty) + "spotlessitemid");
                FieldOrderID = stringList.IndexOf((strFieldPrefix ?? string.Empty) + "orderid");
                FieldProductID = stringList.IndexOf((strFieldPrefix ?? string.Empty) + "productid");
                FieldLineNumber = stringList.IndexOf((strFieldPrefix ?? string.Empty) + "linenumber");
            }
        }

        /// <summary>
        /// Merge result counts. The default value, as used for BulkMerge's starting value, has all
        /// four fields at zero.
        /// </summary>
        public struct Changes {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted) {
                // The checked sum throws OverflowException if the counts together exceed
                // int.MaxValue. For example, 3 inserted, 2 updated and 1 deleted give a Total of
                // 6.
                Total = checked((intInserted + intUpdated) + intDeleted);
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
    }
}
