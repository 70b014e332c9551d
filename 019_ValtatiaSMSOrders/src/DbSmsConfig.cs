/*
 * Maps rows of the [Config] table, each a text key and a text value, to objects and moves them
 * between SQL Server and memory. Single records are read through CreateSelect and the reader
 * constructors, and Save and Delete choose INSERT, UPDATE or DELETE from the IsNew and IsDirty
 * flags each object carries. Lists take a bulk path: records are written to a DataTable, copied
 * with SqlBulkCopy into the session temp table #Source, then merged or join-deleted into [Config],
 * after which #Source is dropped. Most database operations come as a synchronous method and an
 * async twin that issue the same SQL, and GetConfigDictionary flattens the whole table into a
 * key-to-value lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    internal class DbSmsConfig : INotifyPropertyChanged
    {
        #region " Events "
        /// <summary>
        /// Raised by the property setters only when the new value differs from the stored one; the
        /// loaders and bulk operations write the fields directly and raise nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region " Constants "
        /// <summary>
        /// Assigned as CommandTimeout on every command this class builds, including the temp-table,
        /// merge and delete commands.
        /// </summary>
        public const int SQLTIMEOUT = 30 * 1000;
        /// <summary>
        /// Name of the per-row change flag column in the merge DataTable and in #Source;
        /// CreateMergeSourceTempTable and CreateBulkMerge's text must use the same name, or the
        /// bulk copy mapping and the update condition stop matching.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        #endregion

        #region " Field Attributes "
        /// <summary>
        /// Bracketed [Config] column names in the order the select lists them; FieldLengths and
        /// FieldPrecisions are index-aligned with this array, with null meaning no value applies.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[]
        {
            "[fldConfigKey]",
            "[fldConfigValue]"
        };

        public static readonly int?[] FieldLengths = new int?[]
        {
            50,
            null
        };

        public static readonly int?[] FieldPrecisions = new int?[]
        {
            null,
            null
        };

        /// <summary>
        /// Maximum length of the key column, the same number as FieldLengths[0].
        /// </summary>
        public static readonly int FieldLength_fldConfigKey = 50;
        #endregion

        #region " Attributes "
        private string m_strfldConfigKey;
        private string m_strfldConfigValue;
        /// <summary>
        /// True only for objects made by the parameterless constructor, until a save succeeds; it
        /// decides INSERT against UPDATE in Save and whether Delete sends anything.
        /// </summary>
        private bool m_blnIsNew;
        /// <summary>
        /// Set by the value setter and cleared after a successful save; SetRowMerge also copies it
        /// into the __MODIFIED__ column so the bulk merge updates only rows that changed.
        /// </summary>
        private bool m_blnIsDirty;
        #endregion

        #region " Accessors "
        public string fldConfigKey
        {
            get
            {
                return m_strfldConfigKey;
            }
            set
            {
                // object.Equals treats two nulls as equal, so assigning null to a null key raises
                // nothing; changing the key does not set m_blnIsDirty, so on a loaded record a key
                // change alone gives Save nothing to send.
                if (!Equals(m_strfldConfigKey, value))
                {
                    m_strfldConfigKey = value;
                    RaisePropertyChanged("fldConfigKey");
                }
            }
        }

        public string fldConfigValue
        {
            get
            {
                return m_strfldConfigValue;
            }
            set
            {
                if (!Equals(m_strfldConfigValue, value))
                {
                    m_strfldConfigValue = value;
                    // Marks the record both for Save's UPDATE branch and for the merge's WHEN
                    // MATCHED branch.
                    m_blnIsDirty = true;
                    RaisePropertyChanged("fldConfigValue");
                }
            }
        }
        #endregion

        #region " Constructors "
        /// <summary>
        /// A new record is inserted by Save whatever its dirty flag, but in the bulk merge a new
        /// record whose key already exists in [Config] is only updated if its value was set through
        /// the property, since otherwise its flag column is 0.
        /// </summary>
        public DbSmsConfig()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        /// Reads by position, key at 0 and value at 1, which matches the column order CreateSelect
        /// emits; m_blnIsNew stays false, so the object counts as an existing row, and a DBNull
        /// value becomes null.
        /// </summary>
        protected DbSmsConfig(SqlDataReader drReader)
        {
            m_strfldConfigKey = Conversions.ToString(drReader[0]);
            m_strfldConfigValue = Conversions.ToString(drReader.IsDBNull(1) ? null : drReader[1]);
        }

        /// <summary>
        /// Reads only the columns Ordinals located; an index of -1 leaves that field null, which
        /// lets a reader over a wider or prefixed result set fill the record.
        /// </summary>
        public DbSmsConfig(SqlDataReader drReader, Ordinals oOrdinals)
        {
            if (oOrdinals.FieldfldConfigKey > -1)
            {
                m_strfldConfigKey = Conversions.ToString(drReader[oOrdinals.FieldfldConfigKey]);
            }
            if (oOrdinals.FieldfldConfigValue > -1)
            {
                m_strfldConfigValue = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldfldConfigValue) ? null : drReader[oOrdinals.FieldfldConfigValue]);
            }
        }
        #endregion

        #region " Field Helpers "
        protected void RaisePropertyChanged(string strPropertyName)
        {
            // The null-conditional call makes raising with no subscribers a no-op.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
        }

        protected void SetParamsInsert(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_strfldConfigKey;
            scCommand.Parameters[1].Value = m_strfldConfigValue ?? (object)DBNull.Value;
        }

        /// <summary>
        /// Same positions as CreateUpdate; the key parameter drives the WHERE, so the row changed
        /// is the one whose key equals m_strfldConfigKey at save time.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_strfldConfigKey;
            scCommand.Parameters[1].Value = m_strfldConfigValue ?? (object)DBNull.Value;
        }

        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_strfldConfigKey;
        }

        /// <summary>
        /// Positions 0 to 2 follow CreateBulkMergeTable's column order; position 2 carries the
        /// dirty flag that the merge's WHEN MATCHED condition reads.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = m_strfldConfigKey;
            drRow[1] = m_strfldConfigValue ?? (object)DBNull.Value;
            drRow[2] = m_blnIsDirty;
        }

        /// <summary>
        /// Fills the single key column of CreateBulkDeleteTable.
        /// </summary>
        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = m_strfldConfigKey;
        }
        #endregion
            
        #region " Loaders "
        /// <summary>
        /// Null clauses and parameters mean no WHERE, so this counts every row of [Config]; the
        /// scalar from COUNT(*) is converted to int.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Convert.ToInt32(LoadFromScalar(scCommand));
            }
        }

        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Convert.ToInt32(await LoadFromScalarAsync(scCommand));
            }
        }

        /// <summary>
        /// Unfiltered and unsorted select, so rows come back in whatever order the server returns
        /// them.
        /// </summary>
        public static List<DbSmsConfig> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(scCommand);
            }
        }

        public static async Task<List<DbSmsConfig>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return await LoadFromCommandListAsync(scCommand);
            }
        }

        /// <summary>
        /// The key is passed as an NVarChar parameter; the result is null when no row matches,
        /// otherwise the first row read.
        /// </summary>
        public static DbSmsConfig LoadByID(string strfldConfigKey, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(new string[] { "[fldConfigKey] = @fldConfigKey" }, new SqlParameter[] { CreateParam("@fldConfigKey", SqlDbType.NVarChar, strfldConfigKey) }, null, scConnection, stTransaction))
            {
                return LoadFromCommand(scCommand);
            }
        }

        public static async Task<DbSmsConfig> LoadByIDAsync(string strfldConfigKey, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(new string[] { "[fldConfigKey] = @fldConfigKey" }, new SqlParameter[] { CreateParam("@fldConfigKey", SqlDbType.NVarChar, strfldConfigKey) }, null, scConnection, stTransaction))
            {
                return await LoadFromCommandAsync(scCommand);
            }
        }
        #endregion

        #region " Save / Update "
        /// <summary>
        /// Inserts a new record, updates a loaded one only when dirty, and otherwise sends nothing;
        /// the flags are cleared only after ExecuteNonQuery returns, so a failing command leaves
        /// them set and a later call repeats the same statement, while an UPDATE that hits zero
        /// rows still clears them.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (var scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);
                    scCommand.ExecuteNonQuery();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                using (var scCommand = CreateUpdate(scConnection, stTransaction))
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
                using (var scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                using (var scCommand = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// A record that was never saved issues no command; the flags are left as they are after
        /// the DELETE runs.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using (var scCommand = CreateDelete(scConnection, stTransaction))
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
                using (var scCommand = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(scCommand);
                    await scCommand.ExecuteNonQueryAsync();
                }
            }
        }

        /// <summary>
        /// Sends only new or dirty records, with insert and update on and delete off, so rows
        /// absent from the list stay in the table. Example: a loaded unchanged record, a new one
        /// with an unused key and a loaded one with a changed value give two sent rows and
        /// Changes(1, 1, 0); the unchanged record is not sent and keeps its flags.
        /// </summary>
        public static Changes Save(List<DbSmsConfig> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var lstModified = new LinkedList<DbSmsConfig>();
            foreach (var tRecord in lstRecords)
            {
                if (tRecord.m_blnIsNew || tRecord.m_blnIsDirty)
                {
                    lstModified.AddLast(tRecord);
                }
            }
            return BulkMerge(lstModified.ToArray(), true, true, false, scConnection, stTransaction);
        }

        public static async Task<Changes> SaveAsync(List<DbSmsConfig> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var lstModified = new LinkedList<DbSmsConfig>();
            foreach (var tRecord in lstRecords)
            {
                if (tRecord.m_blnIsNew || tRecord.m_blnIsDirty)
                {
                    lstModified.AddLast(tRecord);
                }
            }
            return await BulkMergeAsync(lstModified.ToArray(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        /// Sends every record with delete on: keys missing from [Config] are inserted, matched rows
        /// are updated only when flagged, and every table row whose key is not in the list is
        /// deleted, so an empty list deletes all of [Config]. Every record in the list ends with
        /// both flags cleared.
        /// </summary>
        public static Changes Sync(List<DbSmsConfig> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        public static async Task<Changes> SyncAsync(List<DbSmsConfig> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }
        #endregion
            
        #region " Delete "
        /// <summary>
        /// Deletes the rows whose keys appear in the list, whatever each record's IsNew flag, and
        /// returns the affected-row count; the records' flags are not touched.
        /// </summary>
        public static int Delete(List<DbSmsConfig> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }

        public static async Task<int> DeleteAsync(List<DbSmsConfig> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }
        #endregion

        #region " High Volume Operations - Merge "
        /// <summary>
        /// Column positions resolved once per reader so every row can be read by index. Names are
        /// lowercased before the search, but the prefix is prepended as given, so it only matches
        /// if passed in lowercase; a missing column yields -1.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldfldConfigKey;
            public int FieldfldConfigValue;

            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                List<string> lstNames = new List<string>();
                for (int intIndex = 0; intIndex <= drReader.FieldCount - 1; intIndex++)
                {
                    lstNames.Add(drReader.GetName(intIndex).ToLower());
                }
                FieldfldConfigKey = lstNames.IndexOf((strFieldPrefix ?? string.Empty) + "fldconfigkey");
                FieldfldConfigValue = lstNames.IndexOf((strFieldPrefix ?? string.Empty) + "fldconfigvalue");
            }
        }

        /// <summary>
        /// Per-action counts from a merge; Total is summed in a checked context, so a sum beyond
        /// int.MaxValue throws OverflowException.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                Total = checked(intInserted + intUpdated + intDeleted);
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }

        /// <summary>
        /// Creates #Source outside the try, so a failed create leaves nothing to drop; upload,
        /// merge and counting then run inside it. An exception is held so the drop can run before
        /// it is rethrown; with a transaction and an error the drop is skipped and #Source stays
        /// for the rest of the session. Flags are cleared for every record in the array only after
        /// success, including unchanged records sent by Sync.
        /// </summary>
        protected static Changes BulkMerge(DbSmsConfig[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes tChanges = default;
            Exception exToThrow = null;
            CreateMergeSourceTempTable(scConnection, stTransaction);
            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
                using (var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    tChanges = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                exToThrow = ex;
            }
            finally
            {
                if (exToThrow == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }
            if (exToThrow != null)
            {
                throw exToThrow;
            }
            foreach (var tRecord in atRecords)
            {
                tRecord.m_blnIsNew = false;
                tRecord.m_blnIsDirty = false;
            }
            return tChanges;
        }

        /// <summary>
        /// Same steps and error handling as BulkMerge with awaited upload and merge; the drop in
        /// finally runs synchronously.
        /// </summary>
        protected static async Task<Changes> BulkMergeAsync(DbSmsConfig[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes tChanges = default;
            Exception exToThrow = null;
            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
                using (var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    tChanges = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                exToThrow = ex;
            }
            finally
            {
                if (exToThrow == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }
            if (exToThrow != null)
            {
                throw exToThrow;
            }
            foreach (var tRecord in atRecords)
            {
                tRecord.m_blnIsNew = false;
                tRecord.m_blnIsDirty = false;
            }
            return tChanges;
        }
        #endregion

        #region " High Volume Operations - Delete "
        /// <summary>
        /// Same temp-table pattern as BulkMerge with a key-only #Source; the DataTable is disposed
        /// before the DELETE runs, since the server already holds the rows. The result is the
        /// number of [Config] rows the join deleted, 0 for an empty array.
        /// </summary>
        protected static int BulkDelete(DbSmsConfig[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var intResult = default(int);
            Exception exToThrow = null;
            CreateDeleteSourceTempTable(scConnection, stTransaction);
            try
            {
                var dtbDeletes = CreateBulkDeleteTable();
                try
                {
                    foreach (var tRecord in atRecords)
                    {
                        var drRow = dtbDeletes.NewRow();
                        tRecord.SetRowDelete(drRow);
                        dtbDeletes.Rows.Add(drRow);
                    }
                    // The bulk copy runs inside the passed transaction, and columns are mapped by
                    // name, so the order of #Source's columns does not matter.
                    using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        scBulkCopy.DestinationTableName = "#Source";
                        foreach (DataColumn dcColumn in dtbDeletes.Columns)
                        {
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                        }
                        scBulkCopy.WriteToServer(dtbDeletes);
                    }
                }
                finally
                {
                    dtbDeletes?.Dispose();
                }
                using (var scDelete = CreateBulkDelete(scConnection, stTransaction))
                {
                    intResult = scDelete.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                exToThrow = ex;
            }
            finally
            {
                if (exToThrow == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }
            if (exToThrow != null)
            {
                throw exToThrow;
            }
            return intResult;
        }

        /// <summary>
        /// Async twin of BulkDelete; the temp-table drop in finally runs synchronously.
        /// </summary>
        protected static async Task<int> BulkDeleteAsync(DbSmsConfig[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var intResult = default(int);
            Exception exToThrow = null;
            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                var dtbDeletes = CreateBulkDeleteTable();
                try
                {
                    foreach (var tRecord in atRecords)
                    {
                        var drRow = dtbDeletes.NewRow();
                        tRecord.SetRowDelete(drRow);
                        dtbDeletes.Rows.Add(drRow);
                    }
                    using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        scBulkCopy.DestinationTableName = "#Source";
                        foreach (DataColumn dcColumn in dtbDeletes.Columns)
                        {
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                        }
                        await scBulkCopy.WriteToServerAsync(dtbDeletes);
                    }
                }
                finally
                {
                    dtbDeletes?.Dispose();
                }
                using (var scDelete = CreateBulkDelete(scConnection, stTransaction))
                {
                    intResult = await scDelete.ExecuteNonQueryAsync();
                }
            }
            catch (Exception ex)
            {
                exToThrow = ex;
            }
            finally
            {
                if (exToThrow == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }
            if (exToThrow != null)
            {
                throw exToThrow;
            }
            return intResult;
        }
        #endregion
            
        #region " Helpers - Merge "
        protected static Changes ProcessMerge(DbSmsConfig[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInsertedCount = 0, intUpdateCount = 0, intDeleteCounts = 0;
            using (var drReader = scMerge.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                    {
                        switch (Convert.ToString(drReader[0]).ToLower() ?? "")
                        {
                            case "insert":
                                intInsertedCount += 1;
                                break;
                            case "update":
                                intUpdateCount += 1;
                                break;
                            case "delete":
                                intDeleteCounts += 1;
                                break;
                        }
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            return new Changes(intInsertedCount, intUpdateCount, intDeleteCounts);
        }

        /// <summary>
        /// Async twin of ProcessMerge with the same counting.
        /// </summary>
        protected static async Task<Changes> ProcessMergeAsync(DbSmsConfig[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInsertedCount = 0, intUpdateCount = 0, intDeleteCounts = 0;
            using (var drReader = await scMerge.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                    {
                        switch (Convert.ToString(drReader[0]).ToLower() ?? "")
                        {
                            case "insert":
                                intInsertedCount += 1;
                                break;
                            case "update":
                                intUpdateCount += 1;
                                break;
                            case "delete":
                                intDeleteCounts += 1;
                                break;
                        }
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            return new Changes(intInsertedCount, intUpdateCount, intDeleteCounts);
        }

        /// <summary>
        /// Adds one DataTable row per record in array order; the server fills __RecordIndex__ from
        /// 0 as rows are inserted, and that index is what the merge's OUTPUT reports for each
        /// source row.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsConfig[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (var dtbMerge = CreateBulkMergeTable())
            {
                foreach (var tRecord in atRecords)
                {
                    var drRow = dtbMerge.NewRow();
                    tRecord.SetRowMerge(drRow);
                    dtbMerge.Rows.Add(drRow);
                }
                using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn dcColumn in dtbMerge.Columns)
                    {
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                    }
                    scBulkCopy.WriteToServer(dtbMerge);
                }
            }
        }

        protected static async Task UploadMergeRecordsToTempAsync(DbSmsConfig[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (var dtbMerge = CreateBulkMergeTable())
            {
                foreach (var tRecord in atRecords)
                {
                    var drRow = dtbMerge.NewRow();
                    tRecord.SetRowMerge(drRow);
                    dtbMerge.Rows.Add(drRow);
                }
                using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn dcColumn in dtbMerge.Columns)
                    {
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                    }
                    await scBulkCopy.WriteToServerAsync(dtbMerge);
                }
            }
        }

        /// <summary>
        /// #Source gets VARCHAR(MAX) key and value columns, an IDENTITY(0, 1) record index and a
        /// NOT NULL modified flag. A # table is scoped to the session, so later commands on the
        /// same connection see it, and a second CREATE while it exists fails.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strQuery = @"CREATE TABLE [#Source] ([fldConfigKey] VARCHAR(MAX), [fldConfigValue] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (var scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strQuery = @"CREATE TABLE [#Source] ([fldConfigKey] VARCHAR(MAX), [fldConfigValue] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (var scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }
        #endregion
            
        #region " Helpers - Delete "
        /// <summary>
        /// Key-only variant under the same #Source name, so a merge and a delete cannot have their
        /// source tables on one connection at the same time.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strQuery = @"CREATE TABLE [#Source] ([fldConfigKey] VARCHAR(MAX))";
            using (var scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strQuery = @"CREATE TABLE [#Source] ([fldConfigKey] VARCHAR(MAX))";
            using (var scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Removes #Source; both bulk paths call this once their work or error handling is done.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strQuery = @"DROP TABLE [#Source]";
            using (var scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strQuery = @"DROP TABLE [#Source]";
            using (var scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }
        #endregion

        #region " Helpers "
        /// <summary>
        /// Column names must equal the #Source columns because SqlBulkCopy maps by name; the table
        /// name "Config" is only the DataTable's own label.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            return new DataTable("Config")
            {
                Columns =
                {
                    { "fldConfigKey", typeof(string) },
                    { "fldConfigValue", typeof(string) },
                    { BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) }
                }
            };
        }

        /// <summary>
        /// One key column, matching CreateDeleteSourceTempTable by name.
        /// </summary>
        protected static DataTable CreateBulkDeleteTable()
        {
            return new DataTable("Config")
            {
                Columns =
                {
                    { "fldConfigKey", typeof(string) }
                }
            };
        }

        /// <summary>
        /// Returns the first column of the first row, here the COUNT(*) value.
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
        /// Only the first row is read and the rest ignored; null when the command returns no rows.
        /// </summary>
        protected static DbSmsConfig LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsConfig tResult = null;
            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (drReader.Read())
                    {
                        tResult = new DbSmsConfig(drReader);
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            return tResult;
        }

        protected static async Task<DbSmsConfig> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsConfig tResult = null;
            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await drReader.ReadAsync())
                    {
                        tResult = new DbSmsConfig(drReader);
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            return tResult;
        }

        /// <summary>
        /// One object per row through the positional constructor, so the command's columns must
        /// start with key then value.
        /// </summary>
        protected static List<DbSmsConfig> LoadFromCommandList(SqlCommand scCommand)
        {
            List<DbSmsConfig> ltResult = new List<DbSmsConfig>();
            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                    {
                        ltResult.Add(new DbSmsConfig(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            return ltResult;
        }

        protected static async Task<List<DbSmsConfig>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            List<DbSmsConfig> ltResult = new List<DbSmsConfig>();
            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                    {
                        ltResult.Add(new DbSmsConfig(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }
            return ltResult;
        }

        /// <summary>
        /// Sets type and value only; no size is given, so the provider infers it from the value.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            return new SqlParameter(strName, sdtType) {Value = objValue};
        }

        /// <summary>
        /// Each where clause is inserted verbatim and wrapped in parentheses, so values belong in
        /// aspParams. Example: {"a = 1", "b = 2"} becomes WHERE (a = 1) AND (b = 2).
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = @"SELECT COUNT(*)
FROM [Config]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                strSQL += @"
WHERE (" + string.Join(@")
AND (", astrWhere) + @")";
            }
            var scResult = new SqlCommand(strSQL, scConnection, stTransaction);
            scResult.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
            {
                scResult.Parameters.AddRange(aspParams);
            }
            return scResult;
        }

        /// <summary>
        /// Passes -1 as the limit, which means no TOP clause.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// A negative limit omits TOP, 0 gives TOP (0) and so no rows, and 5 gives SELECT TOP (5).
        /// Sort entries are joined with commas and inserted verbatim after ORDER BY.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL;
            if (intLimit < 0)
            {
                strSQL = "SELECT ";
            }
            else
            {
                strSQL = "SELECT TOP (" + Convert.ToString(intLimit) + ") ";
            }
            strSQL += @"[fldConfigKey], [fldConfigValue]
FROM [Config]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                strSQL += @"
WHERE (" + string.Join(@")
AND (", astrWhere) + @")";
            }
            if (astrSort != null && astrSort.Length > 0)
            {
                strSQL += @"
ORDER BY " + string.Join(", ", astrSort);
            }
            var scResult = new SqlCommand(strSQL, scConnection, stTransaction);
            scResult.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
            {
                scResult.Parameters.AddRange(aspParams);
            }
            return scResult;
        }

        /// <summary>
        /// Parameters are added without values; SetParamsInsert fills them by position before
        /// execution.
        /// </summary>
        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"INSERT INTO [Config] ([fldConfigKey], [fldConfigValue])
VALUES (@fldConfigKey, @fldConfigValue)";
            var scResult = new SqlCommand(strSQL, scConnection, stTransaction);
            scResult.CommandTimeout = SQLTIMEOUT;
            scResult.Parameters.Add("@fldConfigKey", SqlDbType.NVarChar);
            scResult.Parameters.Add("@fldConfigValue", SqlDbType.NVarChar);
            return scResult;
        }

        /// <summary>
        /// Only the value column is set; the key is the match condition and is never changed by
        /// this statement.
        /// </summary>
        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"UPDATE [Config]
SET [fldConfigValue] = @fldConfigValue
WHERE ([fldConfigKey] = @fldConfigKey)";
            var scResult = new SqlCommand(strSQL, scConnection, stTransaction);
            scResult.CommandTimeout = SQLTIMEOUT;
            scResult.Parameters.Add("@fldConfigKey", SqlDbType.NVarChar);
            scResult.Parameters.Add("@fldConfigValue", SqlDbType.NVarChar);
            return scResult;
        }

        /// <summary>
        /// Deletes by key only; SetParamsDelete fills the single parameter.
        /// </summary>
        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"DELETE FROM [Config]
WHERE [fldConfigKey] = @fldConfigKey";
            var scResult = new SqlCommand(strSQL, scConnection, stTransaction);
            scResult.CommandTimeout = SQLTIMEOUT;
            scResult.Parameters.Add("@fldConfigKey", SqlDbType.NVarChar);
            return scResult;
        }

        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = @"DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);
MERGE INTO [Config] AS d
USING [#Source] AS s
ON (((d.[fldConfigKey] IS NOT NULL AND s.[fldConfigKey] IS NOT NULL AND d.[fldConfigKey] COLLATE DATABASE_DEFAULT = s.[fldConfigKey] COLLATE DATABASE_DEFAULT) OR (d.[fldConfigKey] IS NULL AND s.[fldConfigKey] IS NULL)))
";
            // Partition fields add an equality per named column to the ON clause, with each name
            // bracket-escaped.
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
            {
                strSQL += @"AND (" + string.Join(@") AND (", astrPartitionFields.Select(strField => @"d." + EscapeSqlName(strField) + @" = s." + EscapeSqlName(strField)).ToArray()) + @")
";
            }
            if (blnInsert)
            {
                strSQL += @"WHEN NOT MATCHED BY TARGET
    THEN INSERT ([fldConfigKey], [fldConfigValue])
    VALUES (s.[fldConfigKey], s.[fldConfigValue])
";
            }
            if (blnDelete)
            {
                if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                {
                    // With partition fields, deletion is limited to target rows whose partition
                    // columns equal parameters named after each field.
                    strSQL += @"WHEN NOT MATCHED BY SOURCE AND (" + string.Join(@") AND (", astrPartitionFields.Select(strField => @"d." + EscapeSqlName(strField) + @" = @" + strField).ToArray()) + @")
";
                }
                else
                {
                    strSQL += @"WHEN NOT MATCHED BY SOURCE
";
                }
                strSQL += @"    THEN DELETE
";
            }
            if (blnUpdate)
            {
                // __MODIFIED__ exists only in #Source, so this reads the source row's flag;
                // matched rows with flag 0 are left untouched and produce no output row.
                strSQL += @"WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + @" = 1
    THEN UPDATE SET d.[fldConfigValue] = s.[fldConfigValue]
";
            }
            // OUTPUT records each action with the source row's index, which is NULL for deletions
            // since they have no source row; the trailing SELECT returns these rows to
            // ProcessMerge.
            strSQL += @"OUTPUT $action, s.[__RecordIndex__] INTO @Output;
SELECT * FROM @Output";
            var scResult = new SqlCommand(strSQL, scConnection, stTransaction);
            scResult.CommandTimeout = SQLTIMEOUT;
            return scResult;
        }

        /// <summary>
        /// Uses the same key match as the merge, including null-to-null and the collation cast; the
        /// affected count is the number of [Config] rows removed.
        /// </summary>
        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSQL = @"DELETE d
FROM [Config] d
INNER JOIN [#Source] s ON (((d.[fldConfigKey] IS NOT NULL AND s.[fldConfigKey] IS NOT NULL AND d.[fldConfigKey] COLLATE DATABASE_DEFAULT = s.[fldConfigKey] COLLATE DATABASE_DEFAULT) OR (d.[fldConfigKey] IS NULL AND s.[fldConfigKey] IS NULL)))";
            var scResult = new SqlCommand(strSQL, scConnection, stTransaction);
            scResult.CommandTimeout = SQLTIMEOUT;
            return scResult;
        }

        /// <summary>
        /// Doubles closing brackets and wraps the name, e.g. a]b becomes [a]]b].
        /// </summary>
        protected static string EscapeSqlName(string strName)
        {
            return @"[" + strName.Replace(@"]", @"]]") + @"]";
        }
        #endregion

        /// <summary>
        /// Loads every row and assigns by indexer, so a later duplicate key overwrites an earlier
        /// one; the default comparer makes keys case-sensitive, and a null key makes the Dictionary
        /// indexer throw ArgumentNullException.
        /// </summary>
        public static Dictionary<string, string> GetConfigDictionary(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            Dictionary<string, string> dicResult = new Dictionary<string, string>();
            foreach (DbSmsConfig dbRow in LoadAll(scConnection, stTransaction))
            {
                dicResult[dbRow.fldConfigKey] = dbRow.fldConfigValue;
            }
            return dicResult;
        }

        /// <summary>
        /// Async twin of GetConfigDictionary with the same overwrite and key rules.
        /// </summary>
        public static async Task<Dictionary<string, string>> GetConfigDictionaryAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            Dictionary<string, string> dicResult = new Dictionary<string, string>();
            foreach (DbSmsConfig dbRow in await LoadAllAsync(scConnection, stTransaction))
            {
                dicResult[dbRow.fldConfigKey] = dbRow.fldConfigValue;
            }
            return dicResult;
        }
    }
}
