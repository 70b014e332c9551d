/*
 * Maps rows of the ProductGroup table to in-memory records and writes them back with SQL Server,
 * in both blocking and async forms. Records are read through a data reader into four backing
 * fields, and they track whether they are new or edited through two flags. Single-record saves run
 * a plain INSERT or UPDATE. List saves copy rows with SqlBulkCopy into a session temp table named
 * #Source, run a MERGE or a joined DELETE against it, and then drop it. For merges, the OUTPUT
 * rows carry new IDs back to the matching array elements and are counted into a Changes value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// Holds one ProductGroup row. A record made with the public parameterless constructor starts
    /// as new. A record read from a reader starts as neither new nor dirty, so saving it does
    /// nothing until a tracked property changes.
    /// </summary>
    internal class DbSmsProductGroup : INotifyPropertyChanged
    {
        /// <summary>
        /// Column name for the per-row edited flag in the merge temp table and DataTable. The MERGE
        /// updates a matched row only when this flag is 1.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        /// <summary>
        /// Finds where each known column sits in a reader's result. This lets a record be built
        /// from a query whose column order or extra columns differ from the fixed SELECT in this
        /// class.
        /// </summary>
        public sealed class Ordinals
        {
            /// <summary>
            /// Each field holds a zero-based column position, or -1 when the reader has no column
            /// by that name.
            /// </summary>
            public int FieldProductGroupID;
            public int FieldProductGroupDescription;
            public int FieldProductGroupActive;
            public int FieldProductGroupDefault;

            /// <summary>
            /// Names are compared in lower case against the prefix plus the lower-case column name.
            /// Only the reader's names are lowered, so the prefix must already be lower case to
            /// match. For example, with prefix "pg_", a column "PG_ProductGroupID" becomes
            /// "pg_productgroupid" and is found.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                List<string> lstFieldNames = new List<string>();

                // Lower-cased names are stored in reader order, so the list position equals the
                // reader ordinal that IndexOf returns.
                for (int intIndex = 0, loopTo = drReader.FieldCount - 1; intIndex <= loopTo; intIndex++)
                    lstFieldNames.Add(drReader.GetName(intIndex).ToLower());

                // A null prefix is treated as empty, so the plain column names are looked up.
                FieldProductGroupID = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "productgroupid");
                FieldProductGroupDescription = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "productgroupdescription");
                FieldProductGroupActive = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "productgroupactive");
                FieldProductGroupDefault = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "productgroupdefault");
            }
        }

        /// <summary>
        /// SqlCommand.CommandTimeout is in seconds, so every command built here may run for up to
        /// 30000 seconds before timing out.
        /// </summary>
        public const int SQLTIMEOUT = 30000;
        /// <summary>
        /// Bracketed column names, in the same order as the SELECT list and the reader ordinals 0
        /// to 3.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new[]
        {
            "[ProductGroupID]",
            "[ProductGroupDescription]",
            "[ProductGroupActive]",
            "[ProductGroupDefault]"
        };

        /// <summary>
        /// These arrays line up by position with EscapedSelectFields. Only the description column
        /// has a length given, 200, which FieldLength_ProductGroupDescription repeats.
        /// </summary>
        public static readonly int?[] FieldLengths = new int?[] { null, 200, null, null };
        public static readonly int?[] FieldPrecisions = new int?[] { null, null, null, null };
        public static readonly int FieldLength_ProductGroupDescription = 200;

        /// <summary>
        /// Counts what a bulk merge did. Total is the sum of the three other counts.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                // The checked sum throws OverflowException instead of wrapping if the three counts
                // together exceed int.MaxValue.
                Total = checked(intInserted + intUpdated + intDeleted);
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }

        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        /// <summary>
        /// Adds and removes handlers without a lock. Each loop reads the current delegate, builds
        /// the combined or reduced one, and stores it only if no other thread replaced the field in
        /// the meantime. Otherwise it retries with the newer value.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                System.ComponentModel.PropertyChangedEventHandler obj;
                System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = PropertyChangedEvent;
                do
                {
                    obj = propertyChangedEventHandler;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(obj, value);
                    // CompareExchange returns the value it found. When that value differs from
                    // obj, another thread won the race and the loop runs again.
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, value2, obj);
                }
                while ((object)propertyChangedEventHandler != obj);
            }

            remove
            {
                System.ComponentModel.PropertyChangedEventHandler obj;
                System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler = PropertyChangedEvent;
                do
                {
                    obj = propertyChangedEventHandler;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(obj, value);
                    propertyChangedEventHandler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, value2, obj);
                }
                while ((object)propertyChangedEventHandler != obj);
            }
        }

        /// <summary>
        /// Backing fields are written directly by the reader constructors and by Save, so loading
        /// and saving do not raise PropertyChanged or set the dirty flag.
        /// </summary>
        private int m_intProductGroupID;
        private string m_strProductGroupDescription;
        private bool m_blnProductGroupActive;
        private bool? m_blnProductGroupDefault;

        /// <summary>
        /// m_blnIsNew makes Save insert and makes Delete do nothing. m_blnIsDirty makes Save update
        /// an existing row and sets the merge flag column. Both are cleared after a successful save
        /// or bulk merge.
        /// </summary>
        private bool m_blnIsNew;
        private bool m_blnIsDirty;

        /// <summary>
        /// Changing the ID raises PropertyChanged but leaves the dirty flag alone. Save and the
        /// bulk merge also set this property when the database hands back an ID.
        /// </summary>
        public int ProductGroupID
        {
            get
            {
                return m_intProductGroupID;
            }

            set
            {
                // object.Equals boxes both values, so setting the same value again raises no event
                // and changes no flag.
                if (!object.Equals(m_intProductGroupID, value))
                {
                    m_intProductGroupID = value;
                    RaisePropertyChanged("ProductGroupID");
                }
            }
        }

        public string ProductGroupDescription
        {
            get
            {
                return m_strProductGroupDescription;
            }

            set
            {
                // For the string, object.Equals compares contents, and two nulls count as equal.
                // An unchanged description therefore does not make the record dirty.
                if (!object.Equals(m_strProductGroupDescription, value))
                {
                    m_strProductGroupDescription = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductGroupDescription");
                }
            }
        }

        public bool ProductGroupActive
        {
            get
            {
                return m_blnProductGroupActive;
            }

            set
            {
                if (!object.Equals(m_blnProductGroupActive, value))
                {
                    m_blnProductGroupActive = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductGroupActive");
                }
            }
        }

        public bool? ProductGroupDefault
        {
            get
            {
                return m_blnProductGroupDefault;
            }

            set
            {
                // Boxed nullable values compare as equal when both are null or both hold the same
                // bool, so going from null to false counts as a change.
                if (!object.Equals(m_blnProductGroupDefault, value))
                {
                    m_blnProductGroupDefault = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductGroupDefault");
                }
            }
        }

        /// <summary>
        /// Records made this way are new, so the first Save inserts them and takes the ID that the
        /// database generates.
        /// </summary>
        public DbSmsProductGroup()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        /// Reads by fixed positions 0 to 3. This only fits a result whose columns come in the order
        /// written by CreateSelect: ID, description, active, default.
        /// </summary>
        protected DbSmsProductGroup(SqlDataReader drReader)
        {
            m_intProductGroupID = Conversions.ToInteger(drReader[0]);
            m_strProductGroupDescription = Conversions.ToString(drReader[1]);
            m_blnProductGroupActive = Conversions.ToBoolean(drReader[2]);
            // Only the default column is checked for DBNull. Conversions on a DBNull in the other
            // three columns would not give a null field.
            m_blnProductGroupDefault = drReader.IsDBNull(3) ? (bool?)null : Conversions.ToBoolean(drReader[3]);
        }

        /// <summary>
        /// Fields whose ordinal is -1 keep their type defaults, for example ID 0 and description
        /// null. The record is not marked new, so Save updates it only after a property edit.
        /// </summary>
        public DbSmsProductGroup(SqlDataReader drReader, Ordinals oOrdinals)
        {
            if (oOrdinals.FieldProductGroupID > -1)
                m_intProductGroupID = Conversions.ToInteger(drReader[oOrdinals.FieldProductGroupID]);

            if (oOrdinals.FieldProductGroupDescription > -1)
                m_strProductGroupDescription = Conversions.ToString(drReader[oOrdinals.FieldProductGroupDescription]);

            if (oOrdinals.FieldProductGroupActive > -1)
                m_blnProductGroupActive = Conversions.ToBoolean(drReader[oOrdinals.FieldProductGroupActive]);

            if (oOrdinals.FieldProductGroupDefault > -1)
                m_blnProductGroupDefault = drReader.IsDBNull(oOrdinals.FieldProductGroupDefault) ? (bool?)null : Conversions.ToBoolean(drReader[oOrdinals.FieldProductGroupDefault]);
        }

        protected void RaisePropertyChanged(string strPropertyName)
        {
            // No handler attached means no event object is created.
            if (PropertyChangedEvent != null)
                PropertyChangedEvent(this, new PropertyChangedEventArgs(strPropertyName));
        }

        /// <summary>
        /// Parameter positions 0 to 2 follow the order in which CreateInsert adds them:
        /// description, active, default. A null default is sent as DBNull so that the column gets
        /// SQL NULL.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_strProductGroupDescription;
            scCommand.Parameters[1].Value = m_blnProductGroupActive;
            scCommand.Parameters[2].Value = m_blnProductGroupDefault.HasValue ? m_blnProductGroupDefault.GetValueOrDefault() : (object)DBNull.Value;
        }

        /// <summary>
        /// Position 0 is the ID used in the WHERE clause, and the rest follow CreateUpdate's
        /// parameter order.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_intProductGroupID;
            scCommand.Parameters[1].Value = m_strProductGroupDescription;
            scCommand.Parameters[2].Value = m_blnProductGroupActive;
            scCommand.Parameters[3].Value = m_blnProductGroupDefault.HasValue ? m_blnProductGroupDefault.GetValueOrDefault() : (object)DBNull.Value;
        }

        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_intProductGroupID;
        }

        /// <summary>
        /// Column positions follow CreateBulkMergeTable. Position 4 is the edited flag, so clean
        /// records sent by Sync match their row but are not updated.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = m_intProductGroupID;
            drRow[1] = m_strProductGroupDescription;
            drRow[2] = m_blnProductGroupActive;
            drRow[3] = m_blnProductGroupDefault.HasValue ? m_blnProductGroupDefault.GetValueOrDefault() : (object)DBNull.Value;
            drRow[4] = m_blnIsDirty;
        }

        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = m_intProductGroupID;
        }

        /// <summary>
        /// Runs SELECT COUNT(*) over the whole table with no filter, and converts the scalar result
        /// to int.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmdCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(LoadFromScalar(cmdCommand));
            }
        }

        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmdCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(await LoadFromScalarAsync(cmdCommand));
            }
        }

        /// <summary>
        /// Returns every row as a record that is neither new nor dirty. The list is empty when the
        /// table has no rows.
        /// </summary>
        public static List<DbSmsProductGroup> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmdCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(cmdCommand);
            }
        }

        public static async Task<List<DbSmsProductGroup>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmdCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return await LoadFromCommandListAsync(cmdCommand);
            }
        }

        /// <summary>
        /// Filters through a typed parameter. The result is null when no row has that ID, and when
        /// several match only the first row read is used.
        /// </summary>
        public static DbSmsProductGroup LoadByID(int intProductGroupID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmdCommand = CreateSelect(new[] { "[ProductGroupID] = @ProductGroupID" }, new[] { CreateParam("@ProductGroupID", SqlDbType.Int, intProductGroupID) }, null, scConnection, stTransaction))
            {
                return LoadFromCommand(cmdCommand);
            }
        }

        public static async Task<DbSmsProductGroup> LoadByIDAsync(int intProductGroupID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmdCommand = CreateSelect(new[] { "[ProductGroupID] = @ProductGroupID" }, new[] { CreateParam("@ProductGroupID", SqlDbType.Int, intProductGroupID) }, null, scConnection, stTransaction))
            {
                return await LoadFromCommandAsync(cmdCommand);
            }
        }

        /// <summary>
        /// A new record is inserted whatever its dirty state, and an existing record is updated
        /// only if dirty. A clean existing record sends no command at all.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (var cmdCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(cmdCommand);
                    // The insert batch ends by selecting the OUTPUT table, so the reader's first
                    // row holds the generated ID.
                    using (var drReader = cmdCommand.ExecuteReader())
                    {
                        try
                        {
                            if (drReader.Read())
                                ProductGroupID = Conversions.ToInteger(drReader[0]);
                        }
                        finally
                        {
                            drReader.Close();
                        }
                    }

                    // The flags are cleared only after the insert and read have finished without
                    // throwing, so a failed save leaves the record new and can be retried.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                using (var cmdCommand = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(cmdCommand);
                    cmdCommand.ExecuteNonQuery();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// Same steps as Save, with awaited reader, read and update calls.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (var cmdCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(cmdCommand);
                    using (var drReader = await cmdCommand.ExecuteReaderAsync())
                    {
                        try
                        {
                            if (await drReader.ReadAsync())
                                ProductGroupID = Conversions.ToInteger(drReader[0]);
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
                using (var cmdCommand = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(cmdCommand);
                    await cmdCommand.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// A new record has no row yet, so nothing is sent. The flags are left as they are after a
        /// delete.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using (var cmdCommand = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(cmdCommand);
                    cmdCommand.ExecuteNonQuery();
                }
            }
        }

        public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using (var cmdCommand = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(cmdCommand);
                    await cmdCommand.ExecuteNonQueryAsync();
                }
            }
        }

        /// <summary>
        /// Sends only new or dirty records to the merge, with delete turned off. For example, a
        /// list of three records that are new, edited and clean uploads two rows, with record index
        /// 0 for the new one and 1 for the edited one, and returns Inserted 1, Updated 1 and Total
        /// 2. The clean record keeps its flags, since BulkMerge resets only the records it was
        /// given.
        /// </summary>
        public static Changes Save(List<DbSmsProductGroup> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DbSmsProductGroup oRecord;
            LinkedList<DbSmsProductGroup> lstChangedRecords = new LinkedList<DbSmsProductGroup>();
            using (var enumRecords = lstRecords.GetEnumerator())
            {
                while (enumRecords.MoveNext())
                {
                    oRecord = enumRecords.Current;
                    // Flags are read straight from the fields because the loop is inside the
                    // class. This works for records of any derived type.
                    if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
                        lstChangedRecords.AddLast(oRecord);
                }
            }

            // An empty change list still creates and drops the temp table and runs the MERGE. With
            // no source rows and delete off, the MERGE changes nothing and returns zero counts.
            return BulkMerge(lstChangedRecords.ToArray(), true, true, false, scConnection, stTransaction);
        }

        public async static Task<Changes> SaveAsync(List<DbSmsProductGroup> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DbSmsProductGroup oRecord;
            LinkedList<DbSmsProductGroup> lstChangedRecords = new LinkedList<DbSmsProductGroup>();
            using (var enumRecords = lstRecords.GetEnumerator())
            {
                while (enumRecords.MoveNext())
                {
                    oRecord = enumRecords.Current;
                    if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
                        lstChangedRecords.AddLast(oRecord);
                }
            }

            return await BulkMergeAsync(lstChangedRecords.ToArray(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        /// Uploads every record with delete turned on and no partition fields. Any table row whose
        /// ID is not in the list is deleted. For example, if the table holds IDs 1, 2 and 3 and the
        /// list holds clean 1 and edited 2, the result is Updated 1, Deleted 1, and row 1 is left
        /// as it was.
        /// </summary>
        public static Changes Sync(List<DbSmsProductGroup> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        public async static Task<Changes> SyncAsync(List<DbSmsProductGroup> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        /// <summary>
        /// Deletes by the IDs the records hold and returns the number of table rows removed. The
        /// records' flags are not changed.
        /// </summary>
        public static int Delete(List<DbSmsProductGroup> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }

        public async static Task<int> DeleteAsync(List<DbSmsProductGroup> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }

        /// <summary>
        /// Order matters. The temp table must exist before the upload, and the MERGE reads it. Any
        /// error is caught so that the finally block can decide on the drop before the error is
        /// thrown again.
        /// </summary>
        protected static Changes BulkMerge(DbSmsProductGroup[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes tResults = default;
            Exception exException = null;

            CreateMergeSourceTempTable(scConnection, stTransaction);
            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
                using (var cmdCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    tResults = ProcessMerge(atRecords, cmdCommand, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                exException = ex;
            }
            finally
            {
                // The drop runs on success, or on failure when no transaction was passed. On a
                // failure inside a caller's transaction, the temp table is left in place and no
                // further command is sent on that transaction before the error is rethrown.
                if (exException is null || stTransaction is null)
                    DropSourceTempTable(scConnection, stTransaction);
            }
            if (exException is object)
                throw exException;

            // The flags are cleared only after the merge succeeded, and for every record that was
            // uploaded, including clean ones that Sync matched without updating.
            foreach (var oRecord in atRecords)
            {
                oRecord.m_blnIsNew = false;
                oRecord.m_blnIsDirty = false;
            }

            return tResults;
        }

        /// <summary>
        /// Async form of BulkMerge. The temp table is still dropped with the blocking command.
        /// </summary>
        protected async static Task<Changes> BulkMergeAsync(DbSmsProductGroup[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes tResults = default;
            Exception exException = null;

            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
                using (var cmdCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    tResults = await ProcessMergeAsync(atRecords, cmdCommand, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                exException = ex;
            }
            finally
            {
                if (exException is null || stTransaction is null)
                    DropSourceTempTable(scConnection, stTransaction);
            }
            if (exException is object)
                throw exException;

            foreach (var oRecord in atRecords)
            {
                oRecord.m_blnIsNew = false;
                oRecord.m_blnIsDirty = false;
            }

            return tResults;
        }

        /// <summary>
        /// Same shape as BulkMerge, but #Source holds only IDs and a joined DELETE removes the
        /// matching rows. Duplicate IDs in the input delete their row once. For example, IDs 5, 7
        /// and 7 remove at most two rows, and the method returns 2 when both exist.
        /// </summary>
        protected static int BulkDelete(DbSmsProductGroup[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intRecordsAffected = default;
            Exception exException = null;

            CreateDeleteSourceTempTable(scConnection, stTransaction);
            try
            {
                using (DataTable tblBulkDelete = CreateBulkDeleteTable())
                {
                    foreach (var oRecord in atRecords)
                    {
                        var drRow = tblBulkDelete.NewRow();
                        oRecord.SetRowDelete(drRow);
                        tblBulkDelete.Rows.Add(drRow);
                    }

                    using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        // Mappings are by name, so the DataTable column names must match the temp
                        // table's columns exactly.
                        scBulkCopy.DestinationTableName = "#Source";
                        foreach (DataColumn dcColumn in tblBulkDelete.Columns)
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                        scBulkCopy.WriteToServer(tblBulkDelete);
                    }
                }

                // ExecuteNonQuery returns the rows deleted from ProductGroup, which becomes the
                // return value.
                using (var cmdCommand = CreateBulkDelete(scConnection, stTransaction))
                    intRecordsAffected = cmdCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                exException = ex;
            }
            finally
            {
                if (exException is null || stTransaction is null)
                    DropSourceTempTable(scConnection, stTransaction);
            }
            if (exException is object)
                throw exException;

            return intRecordsAffected;
        }

        /// <summary>
        /// Async form of BulkDelete. As in the blocking form, the temp table is dropped with the
        /// blocking command.
        /// </summary>
        protected async static Task<int> BulkDeleteAsync(DbSmsProductGroup[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intRecordsAffected = default;
            Exception exException = null;

            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                using (DataTable tblBulkDelete = CreateBulkDeleteTable())
                {
                    foreach (var oRecord in atRecords)
                    {
                        var drRow = tblBulkDelete.NewRow();
                        oRecord.SetRowDelete(drRow);
                        tblBulkDelete.Rows.Add(drRow);
                    }

                    using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        scBulkCopy.DestinationTableName = "#Source";
                        foreach (DataColumn dcColumn in tblBulkDelete.Columns)
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                        await scBulkCopy.WriteToServerAsync(tblBulkDelete);
                    }
                }

                using (var cmdCommand = CreateBulkDelete(scConnection, stTransaction))
                    intRecordsAffected = await cmdCommand.ExecuteNonQueryAsync();
            }
            catch (Exception ex)
            {
                exException = ex;
            }
            finally
            {
                if (exException is null || stTransaction is null)
                    DropSourceTempTable(scConnection, stTransaction);
            }
            if (exException is object)
                throw exException;

            return intRecordsAffected;
        }

        protected static Changes ProcessMerge(DbSmsProductGroup[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = 0;
            int intUpdated = 0;
            int intDeleted = 0;

            using (var drReader = scMerge.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                    {
                        // Rows for deletes have no source row, so their record index is NULL and
                        // no array element is touched. Updated rows carry the same ID back again,
                        // and the property then raises no event.
                        if (!drReader.IsDBNull(2))
                            atRecords[Conversions.ToInteger(drReader[2])].ProductGroupID = Conversions.ToInteger(drReader[0]);

                        // $action gives the action in upper case, for example "INSERT", and it is
                        // lowered here to match the case labels. Any other value is not counted.
                        switch (Conversions.ToString(drReader[1]).ToLower() ?? "")
                        {
                            case "insert":
                                {
                                    intInserted = checked(intInserted + 1);
                                    break;
                                }

                            case "update":
                                {
                                    intUpdated = checked(intUpdated + 1);
                                    break;
                                }

                            case "delete":
                                {
                                    intDeleted = checked(intDeleted + 1);
                                    break;
                                }
                        }
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return new Changes(intInserted, intUpdated, intDeleted);
        }

        /// <summary>
        /// Async form of ProcessMerge, with the same mapping and counting.
        /// </summary>
        protected async static Task<Changes> ProcessMergeAsync(DbSmsProductGroup[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = 0;
            int intUpdated = 0;
            int intDeleted = 0;

            using (var drReader = await scMerge.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                    {
                        if (!drReader.IsDBNull(2))
                            atRecords[Conversions.ToInteger(drReader[2])].ProductGroupID = Conversions.ToInteger(drReader[0]);

                        switch (Conversions.ToString(drReader[1]).ToLower() ?? "")
                        {
                            case "insert":
                                {
                                    intInserted = checked(intInserted + 1);
                                    break;
                                }

                            case "update":
                                {
                                    intUpdated = checked(intUpdated + 1);
                                    break;
                                }

                            case "delete":
                                {
                                    intDeleted = checked(intDeleted + 1);
                                    break;
                                }
                        }
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return new Changes(intInserted, intUpdated, intDeleted);
        }

        /// <summary>
        /// Builds one DataRow per record in array order and bulk-copies them into #Source. The
        /// identity column __RecordIndex__ is not mapped, so the server numbers the rows from 0.
        /// ProcessMerge then treats that number as the array position.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsProductGroup[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            DataRow drRow;

            using (var tblMerge = CreateBulkMergeTable())
            {
                foreach (var oRecord in atRecords)
                {
                    drRow = tblMerge.NewRow();
                    oRecord.SetRowMerge(drRow);
                    tblMerge.Rows.Add(drRow);
                }

                using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn dcColumn in tblMerge.Columns)
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                    scBulkCopy.WriteToServer(tblMerge);
                }
            }
        }

        protected async static Task UploadMergeRecordsToTempAsync(DbSmsProductGroup[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            DataRow drRow;

            using (var tblMerge = CreateBulkMergeTable())
            {
                foreach (var oRecord in atRecords)
                {
                    drRow = tblMerge.NewRow();
                    oRecord.SetRowMerge(drRow);
                    tblMerge.Rows.Add(drRow);
                }

                using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn dcColumn in tblMerge.Columns)
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                    await scBulkCopy.WriteToServerAsync(tblMerge);
                }
            }
        }

        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The description column is NVARCHAR(MAX) here, so the temp table takes any length.
            // The edited flag is NOT NULL, so every uploaded row must carry it, and SetRowMerge
            // always sets it. A #Source table already present on the connection makes this CREATE
            // fail.
            string strSQL = "CREATE TABLE [#Source] ([ProductGroupID] INT, [ProductGroupDescription] NVARCHAR(MAX), [ProductGroupActive] BIT, [ProductGroupDefault] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [" + BULK_MERGE_MODIFIED_FLAG_FIELD + "] BIT NOT NULL)";
            using (var cmdCommand = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                cmdCommand.CommandTimeout = SQLTIMEOUT;
                cmdCommand.ExecuteNonQuery();
            }
        }

        protected async static Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "CREATE TABLE [#Source] ([ProductGroupID] INT, [ProductGroupDescription] NVARCHAR(MAX), [ProductGroupActive] BIT, [ProductGroupDefault] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [" + BULK_MERGE_MODIFIED_FLAG_FIELD + "] BIT NOT NULL)";
            using (var cmdCommand = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                cmdCommand.CommandTimeout = SQLTIMEOUT;
                await cmdCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Uses the same #Source name as the merge table, so a merge and a delete cannot overlap on
        /// one connection.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "CREATE TABLE [#Source] ([ProductGroupID] INT)";
            using (var cmdCommand = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                cmdCommand.CommandTimeout = SQLTIMEOUT;
                cmdCommand.ExecuteNonQuery();
            }
        }

        protected async static Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "CREATE TABLE [#Source] ([ProductGroupID] INT)";
            using (var cmdCommand = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                cmdCommand.CommandTimeout = SQLTIMEOUT;
                await cmdCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Temp tables belong to the session. This drop lets the next bulk call on the same
        /// connection create #Source again.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "DROP TABLE [#Source]";
            using (var cmdCommand = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                cmdCommand.CommandTimeout = SQLTIMEOUT;
                cmdCommand.ExecuteNonQuery();
            }
        }

        protected async static Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "DROP TABLE [#Source]";
            using (var cmdCommand = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                cmdCommand.CommandTimeout = SQLTIMEOUT;
                await cmdCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Column names and order must match both SetRowMerge's positions and the temp table's
        /// column names, since the bulk copy maps by name.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            // The ProductGroupDefault column accepts DBNull, which SetRowMerge writes when the
            // default is unset.
            return new DataTable("ProductGroup")
            {
                Columns =
                {
                    { "ProductGroupID", typeof(int) },
                    { "ProductGroupDescription", typeof(string) },
                    { "ProductGroupActive", typeof(bool) },
                    { "ProductGroupDefault", typeof(bool) },
                    { BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) }
                }
            };
        }

        protected static DataTable CreateBulkDeleteTable()
        {
            return new DataTable("ProductGroup")
            {
                Columns =
                {
                    { "ProductGroupID", typeof(int) }
                }
            };
        }

        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        protected async static Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        /// <summary>
        /// Reads only the first row and returns null when there are none. The reader is closed in
        /// finally even if the constructor throws.
        /// </summary>
        protected static DbSmsProductGroup LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsProductGroup oRecord = default;

            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (drReader.Read())
                        oRecord = new DbSmsProductGroup(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }

            return oRecord;
        }

        protected async static Task<DbSmsProductGroup> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsProductGroup oRecord = default;

            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await drReader.ReadAsync())
                        oRecord = new DbSmsProductGroup(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }

            return oRecord;
        }

        /// <summary>
        /// Builds one record per row with the fixed-position constructor. The result is an empty
        /// list when the query returns nothing.
        /// </summary>
        protected static List<DbSmsProductGroup> LoadFromCommandList(SqlCommand scCommand)
        {
            List<DbSmsProductGroup> lstRecords = new List<DbSmsProductGroup>();

            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                        lstRecords.Add(new DbSmsProductGroup(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }

            return lstRecords;
        }

        protected async static Task<List<DbSmsProductGroup>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            List<DbSmsProductGroup> lstRecords = new List<DbSmsProductGroup>();

            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                        lstRecords.Add(new DbSmsProductGroup(drReader));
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

        /// <summary>
        /// Each WHERE entry is raw SQL text wrapped in parentheses and joined with AND. For
        /// example, ["a = 1", "b = 2"] becomes WHERE (a = 1) AND (b = 2). Values should go in as
        /// parameters, which are attached only when the array is not empty.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "SELECT COUNT(*)\r\n" + "FROM [ProductGroup]";
            if (astrWhere is object && astrWhere.Length > 0)
                strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";

            var cmdCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            cmdCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams is object && aspParams.Length > 0)
                cmdCommand.Parameters.AddRange(aspParams);
            return cmdCommand;
        }

        /// <summary>
        /// A limit of -1 means no TOP clause.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL;
            // Any negative limit leaves out TOP. A limit of 0 produces TOP (0), which returns no
            // rows.
            if (intLimit < 0)
                strSQL = "SELECT ";
            else
                strSQL = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            // The column order here is what the fixed-position reader constructor depends on.
            strSQL += "[ProductGroupID], [ProductGroupDescription], [ProductGroupActive], [ProductGroupDefault]\r\n" + "FROM [ProductGroup]";
            if (astrWhere is object && astrWhere.Length > 0)
                strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            // Sort entries are raw SQL joined with commas, for example ["[ProductGroupDescription]
            // DESC"].
            if (astrSort is object && astrSort.Length > 0)
                strSQL += "\r\nORDER BY " + string.Join(", ", astrSort);

            var cmdCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            cmdCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams is object && aspParams.Length > 0)
                cmdCommand.Parameters.AddRange(aspParams);
            return cmdCommand;
        }

        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The generated ID is captured with OUTPUT INTO a table variable and then selected, so
            // Save reads it as the first column of the first row.
            string strSQL = "DECLARE @Output TABLE([ProductGroupID] INT);\r\n" + "INSERT INTO [ProductGroup] ([ProductGroupDescription], [ProductGroupActive], [ProductGroupDefault])\r\n" + "OUTPUT INSERTED.[ProductGroupID] INTO @Output\r\n" + "VALUES (@ProductGroupDescription, @ProductGroupActive, @ProductGroupDefault);\r\n" + "SELECT * FROM @Output";

            // Parameters are added without values. SetParamsInsert fills them by position in this
            // order.
            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    { "@ProductGroupDescription", SqlDbType.NVarChar },
                    { "@ProductGroupActive", SqlDbType.Bit },
                    { "@ProductGroupDefault", SqlDbType.Bit }
                }
            };
        }

        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Writes all three data columns at once, so an update sends every field whatever
            // changed.
            string strSQL = "UPDATE [ProductGroup]\r\n" + "SET [ProductGroupDescription] = @ProductGroupDescription, [ProductGroupActive] = @ProductGroupActive, [ProductGroupDefault] = @ProductGroupDefault\r\n" + "WHERE ([ProductGroupID] = @ProductGroupID)";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    { "@ProductGroupID", SqlDbType.Int },
                    { "@ProductGroupDescription", SqlDbType.NVarChar },
                    { "@ProductGroupActive", SqlDbType.Bit },
                    { "@ProductGroupDefault", SqlDbType.Bit }
                }
            };
        }

        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "DELETE FROM [ProductGroup]\r\n" + "WHERE [ProductGroupID] = @ProductGroupID";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    { "@ProductGroupID", SqlDbType.Int }
                }
            };
        }

        /// <summary>
        /// Rows match on equal IDs, or where both IDs are NULL. Unsaved records carry ID 0, so they
        /// reach the insert branch unless a row with ID 0 exists. Optional partition fields narrow
        /// the match with bracketed equality on both sides.
        /// </summary>
        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "DECLARE @Output TABLE([ProductGroupID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n" + "MERGE INTO [ProductGroup] AS d\r\n" + "USING [#Source] AS s\r\n" + "ON (((d.[ProductGroupID] IS NOT NULL AND s.[ProductGroupID] IS NOT NULL AND d.[ProductGroupID] = s.[ProductGroupID]) OR (d.[ProductGroupID] IS NULL AND s.[ProductGroupID] IS NULL)))\r\n";
            if (astrPartitionFields is object && astrPartitionFields.Length > 0)
                strSQL += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";

            if (blnInsert)
            {
                // An insert leaves out the ID column, so the database supplies it, and OUTPUT
                // reports it with the source record index.
                strSQL += "WHEN NOT MATCHED BY TARGET\r\n";
                strSQL += "    THEN INSERT ([ProductGroupDescription], [ProductGroupActive], [ProductGroupDefault])\r\n";
                strSQL += "    VALUES (s.[ProductGroupDescription], s.[ProductGroupActive], s.[ProductGroupDefault])\r\n";
            }

            if (blnDelete)
            {
                // With partition fields, deletes are limited to target rows whose fields equal
                // parameters named @ plus the field name. This method adds no parameters, so
                // values for those names must be added to the returned command before it runs.
                if (astrPartitionFields is object && astrPartitionFields.Length > 0)
                    strSQL += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
                else
                    strSQL += "WHEN NOT MATCHED BY SOURCE\r\n";
                strSQL += "    THEN DELETE\r\n";
            }

            if (blnUpdate)
            {
                // Matched rows are updated only when the uploaded edited flag is 1. Rows that
                // match with flag 0 produce no OUTPUT row and are not counted.
                strSQL += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
                strSQL += "    THEN UPDATE SET d.[ProductGroupDescription] = s.[ProductGroupDescription], d.[ProductGroupActive] = s.[ProductGroupActive], d.[ProductGroupDefault] = s.[ProductGroupDefault]\r\n";
            }

            // For deletes, INSERTED values and the source index are NULL. ProcessMerge relies on
            // this to skip assigning an ID.
            strSQL += "OUTPUT INSERTED.[ProductGroupID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
            strSQL += "SELECT * FROM @Output";

            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The join uses the same match rule as the MERGE. Each table row is deleted once even
            // when several source rows match it.
            string strSQL = "DELETE d\r\n" + "FROM [ProductGroup] d\r\n" + "INNER JOIN [#Source] s ON (((d.[ProductGroupID] IS NOT NULL AND s.[ProductGroupID] IS NOT NULL AND d.[ProductGroupID] = s.[ProductGroupID]) OR (d.[ProductGroupID] IS NULL AND s.[ProductGroupID] IS NULL)))";
            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket inside, so "a]b" becomes
        /// "[a]]b]".
        /// </summary>
        protected static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }
    }
}
