/*
 * Maps rows of the [Specie] table to objects that track whether they are new or changed, and reads
 * and writes them through SqlClient, with most operations in both sync and async forms.
 * Single-record loads build a SELECT with CreateSelect, run it, and wrap each reader row with the
 * positional constructor. Save inserts or updates one row depending on the new and dirty flags,
 * and Delete removes it by code. List operations bulk-copy records into a session temp table
 * #Source, then run one MERGE or join DELETE against it, so each call must create, fill and drop
 * that table in that order on one connection. The MERGE output feeds generated codes back into the
 * records and is tallied into a Changes value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// Objects built by the parameterless constructor start as new. Objects built from a reader
    /// start as existing, clean rows. m_blnIsNew and m_blnIsDirty together decide what Save and the
    /// bulk merge do with each record.
    /// </summary>
    internal class DbSmsSpecies : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged. It stays null until a handler is added, which
        /// RaisePropertyChanged checks before invoking.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;

        public event PropertyChangedEventHandler PropertyChanged
        {
            // Synchronized locks on the instance, so concurrent add and remove calls cannot lose a
            // handler while Combine and Remove rebuild the delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.PropertyChangedEvent = (PropertyChangedEventHandler)Delegate.Combine(this.PropertyChangedEvent, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.PropertyChangedEvent = (PropertyChangedEventHandler)Delegate.Remove(this.PropertyChangedEvent, value);
            }
        }

        // Properties
        public short SpecieCode
        {
            get
            {
                return this.m_shtSpecieCode;
            }

            // Raises PropertyChanged only when the value differs, but unlike the other setters it
            // does not set m_blnIsDirty. A changed code alone therefore does not make Save issue
            // an UPDATE, and UPDATE and DELETE match rows on this code.
            set
            {
                if (!object.Equals(this.m_shtSpecieCode, value))
                {
                    this.m_shtSpecieCode = value;
                    this.RaisePropertyChanged(nameof(SpecieCode));
                }
            }
        }

        public string SpecieDescription
        {
            get
            {
                return this.m_strSpecieDescription;
            }

            // Marking the record dirty makes the next Save send an UPDATE, and makes a bulk merge
            // send the row with __MODIFIED__ = 1.
            set
            {
                if (!object.Equals(this.m_strSpecieDescription, value))
                {
                    this.m_strSpecieDescription = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged(nameof(SpecieDescription));
                }
            }
        }

        public bool SpecieActive
        {
            get
            {
                return this.m_blnSpecieActive;
            }

            set
            {
                if (!object.Equals(this.m_blnSpecieActive, value))
                {
                    this.m_blnSpecieActive = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged(nameof(SpecieActive));
                }
            }
        }

        // Constants
        public const int SQLTIMEOUT = 30000;
        /// <summary>
        /// Name of the extra bit column carried in the merge staging table. The MERGE updates a
        /// matched row only when this flag is 1.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        // Escaped field names
        public static readonly string[] EscapedSelectFields = new string[] { "[SpecieCode]", "[SpecieDescription]", "[SpecieActive]" };

        // Field length/precisions
        public static readonly int?[] FieldLengths = new int?[] { null, 50, null };
        /// <summary>
        /// Parallel to EscapedSelectFields: entry i describes field i, and null means no length or
        /// precision applies. Only SpecieDescription has a length here, 50.
        /// </summary>
        public static readonly int?[] FieldPrecisions = new int?[] { null, null, null };
        public static readonly int FieldLength_SpecieDescription = 50;

        // Variables
        private short m_shtSpecieCode;
        private string m_strSpecieDescription;
        private bool m_blnSpecieActive;
        /// <summary>
        /// True only for objects made by the parameterless constructor. Save then inserts instead
        /// of updating, and Delete sends nothing.
        /// </summary>
        private bool m_blnIsNew;
        /// <summary>
        /// Set by the description and active setters and cleared after a successful save. Its value
        /// is copied into __MODIFIED__ for bulk merges.
        /// </summary>
        private bool m_blnIsDirty;

        // Constructors
        public DbSmsSpecies()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        /// Reads columns by position 0, 1, 2, so the reader must return SpecieCode,
        /// SpecieDescription and SpecieActive in the order CreateSelect emits them. m_blnIsNew
        /// stays false, so loaded records count as existing rows.
        /// </summary>
        protected DbSmsSpecies(SqlDataReader drReader)
        {
            m_shtSpecieCode = Conversions.ToShort(drReader[0]);
            m_strSpecieDescription = Conversions.ToString(drReader[1]);
            m_blnSpecieActive = Conversions.ToBoolean(drReader[2]);
        }

        /// <summary>
        /// Used for readers whose column layout is not fixed. Each field is read only when Ordinals
        /// found it (index above -1); otherwise it keeps its default, such as 0 for the code.
        /// </summary>
        public DbSmsSpecies(SqlDataReader drReader, Ordinals oOrdinals)
        {
            if (oOrdinals.FieldSpecieCode > -1)
            {
                m_shtSpecieCode = Conversions.ToShort(drReader[oOrdinals.FieldSpecieCode]);
            }

            if (oOrdinals.FieldSpecieDescription > -1)
            {
                m_strSpecieDescription = Conversions.ToString(drReader[oOrdinals.FieldSpecieDescription]);
            }

            if (oOrdinals.FieldSpecieActive > -1)
            {
                m_blnSpecieActive = Conversions.ToBoolean(drReader[oOrdinals.FieldSpecieActive]);
            }
        }

        // Procedures
        protected void RaisePropertyChanged(string strPropertyName)
        {
            // The null-conditional call skips raising when no handler is attached.
            this.PropertyChangedEvent?.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
        }

        protected void SetParamsInsert(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_strSpecieDescription;
            scCommand.Parameters[1].Value = m_blnSpecieActive;
        }

        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_shtSpecieCode;
            scCommand.Parameters[1].Value = m_strSpecieDescription;
            scCommand.Parameters[2].Value = m_blnSpecieActive;
        }

        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_shtSpecieCode;
        }

        /// <summary>
        /// Column positions match CreateBulkMergeTable, with the dirty flag landing in __MODIFIED__
        /// at index 3.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = m_shtSpecieCode;
            drRow[1] = m_strSpecieDescription;
            drRow[2] = m_blnSpecieActive;
            drRow[3] = m_blnIsDirty;
        }

        protected void SetRowDelete(DataRow drRow)
        {
            // Only the key is staged for a bulk delete, matching the single column of
            // CreateBulkDeleteTable.
            drRow[0] = m_shtSpecieCode;
        }

        // Loaders
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // With no WHERE fragments or parameters this counts every row of [Specie].
            // ExecuteScalar hands back the single COUNT(*) value.
            using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(LoadFromScalar(scCommand));
            }
        }

        public async static Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
            }
        }

        public static List<DbSmsSpecies> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Null filters, parameters and sort produce a plain unordered SELECT of all rows.
            using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(scCommand);
            }
        }

        public async static Task<List<DbSmsSpecies>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return await LoadFromCommandListAsync(scCommand);
            }
        }

        public static DbSmsSpecies LoadByID(short shtSpecieCode, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // The filter text is fixed and the code travels as a SmallInt parameter. When no row
            // matches, LoadFromCommand returns null.
            using (var scCommand = CreateSelect(
                new string[] { "[SpecieCode] = @SpecieCode" },
                new SqlParameter[] { CreateParam("@SpecieCode", SqlDbType.SmallInt, shtSpecieCode) },
                null,
                scConnection,
                stTransaction
                ))
            {
                return LoadFromCommand(scCommand);
            }
        }

        public async static Task<DbSmsSpecies> LoadByIDAsync(short shtSpecieCode, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var scCommand = CreateSelect(
                new string[] { "[SpecieCode] = @SpecieCode" },
                new SqlParameter[] { CreateParam("@SpecieCode", SqlDbType.SmallInt, shtSpecieCode) },
                null,
                scConnection,
                stTransaction
                ))
            {
                return await LoadFromCommandAsync(scCommand);
            }
        }

        // Savers and Deleters
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // New records are inserted regardless of the dirty flag. Existing records are written
            // only when dirty, so saving a clean loaded record makes no database call.
            if (m_blnIsNew)
            {
                using (var scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);

                    // CreateInsert ends with SELECT * FROM @Output, so the first column of the
                    // first row holds the code the table assigned.
                    using (var drReader = scCommand.ExecuteReader())
                    {
                        try
                        {
                            if (drReader.Read())
                            {
                                // Assigning through the property lets listeners see
                                // PropertyChanged for the new code.
                                this.SpecieCode = Conversions.ToShort(drReader[0]);
                            }
                        }
                        finally
                        {
                            drReader.Close();
                        }
                    }

                    // The flags are cleared only after the reader finished without an exception,
                    // so a failed insert leaves the record new.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                // The UPDATE matches on the current m_shtSpecieCode. If no row has that code it
                // affects nothing, and the flags are still cleared.
                using (var scCommand = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(scCommand);
                    scCommand.ExecuteNonQuery();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// Same steps and flag handling as Save, with each database call awaited.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (var scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);

                    using (var drReader = await scCommand.ExecuteReaderAsync())
                    {
                        try
                        {
                            if (await drReader.ReadAsync())
                            {
                                this.SpecieCode = Conversions.ToShort(drReader[0]);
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
                using (var scCommand = CreateUpdate(scConnection, stTransaction))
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
            // A new record has no row yet, so there is nothing to delete and no command is sent.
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
        /// Only new or dirty records are uploaded. The delete branch is off, so table rows missing
        /// from the list stay. An empty or all-clean list still creates and drops #Source and
        /// returns Changes with all counts zero.
        /// </summary>
        public static Changes Save(List<DbSmsSpecies> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var ltdRecords = new LinkedList<DbSmsSpecies>();

            foreach (var oRecord in lstRecords)
            {
                if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
                {
                    ltdRecords.AddLast(oRecord);
                }
            }

            return BulkMerge(ltdRecords.ToArray(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        /// Same filtering as the synchronous list Save, followed by the awaited merge.
        /// </summary>
        public async static Task<Changes> SaveAsync(List<DbSmsSpecies> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var ltdRecords = new LinkedList<DbSmsSpecies>();

            foreach (var oRecord in lstRecords)
            {
                if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
                {
                    ltdRecords.AddLast(oRecord);
                }
            }

            return await BulkMergeAsync(ltdRecords.ToArray(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        /// Uploads every record with the delete branch on, so any [Specie] row whose code is not in
        /// the list is removed. An empty list deletes every row of the table.
        /// </summary>
        public static Changes Sync(List<DbSmsSpecies> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        public async static Task<Changes> SyncAsync(List<DbSmsSpecies> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        /// <summary>
        /// Returns the number of rows the join DELETE removed. This is less than the list size when
        /// some codes are not in the table.
        /// </summary>
        public static int Delete(List<DbSmsSpecies> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }

        public async static Task<int> DeleteAsync(List<DbSmsSpecies> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }

        /// <summary>
        /// #Source is created before the try, then filled, then merged, and dropped in finally. The
        /// drop runs on success, or on failure only when no transaction was passed; with a
        /// transaction and an error the drop is skipped.
        /// </summary>
        protected static Changes BulkMerge(DbSmsSpecies[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var oChanges = new Changes();
            Exception e = null;
            CreateMergeSourceTempTable(scConnection, stTransaction);

            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

                using (var scCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    // The command stays alive inside the using until ProcessMerge has read all
                    // output rows.
                    oChanges = ProcessMerge(atRecords, scCommand, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                e = ex;
            }
            finally
            {
                // This condition decides whether DROP TABLE runs at all. Success always drops;
                // failure drops only without a transaction.
                if ((e == null) || (stTransaction == null))
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            // The caught exception is rethrown only after the finally block has done its cleanup.
            if (e != null)
            {
                throw e;
            }

            // Every passed record is now treated as stored, including clean ones the merge did not
            // change.
            foreach (var oRecord in atRecords)
            {
                oRecord.m_blnIsNew = false;
                oRecord.m_blnIsDirty = false;
            }

            return oChanges;
        }

        /// <summary>
        /// Mirrors BulkMerge step for step with awaited staging and merge; the drop in finally
        /// stays synchronous.
        /// </summary>
        protected async static Task<Changes> BulkMergeAsync(DbSmsSpecies[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var oChanges = new Changes();
            Exception e = null;
            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);

            try
            {
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);

                using (var scCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    oChanges = await ProcessMergeAsync(atRecords, scCommand, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                e = ex;
            }
            finally
            {
                if ((e == null) || (stTransaction == null))
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if (e != null)
            {
                throw e;
            }

            foreach (var oRecord in atRecords)
            {
                oRecord.m_blnIsNew = false;
                oRecord.m_blnIsDirty = false;
            }

            return oChanges;
        }

        protected static int BulkDelete(DbSmsSpecies[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var intResult = default(int);
            Exception e = null;
            // Here #Source holds only SpecieCode. It is created outside the try, so a failure to
            // create it leaves nothing to drop.
            CreateDeleteSourceTempTable(scConnection, stTransaction);

            try
            {
                using (var dtRecords = CreateBulkDeleteTable())
                {
                    foreach (var oRecord in atRecords)
                    {
                        var drRow = dtRecords.NewRow();
                        oRecord.SetRowDelete(drRow);
                        dtRecords.Rows.Add(drRow);
                    }

                    // Bulk copy writes into a session-local temp table, so it must use the same
                    // connection, and transaction if any, that created #Source.
                    using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        scBulkCopy.DestinationTableName = "#Source";

                        foreach (DataColumn oColumn in dtRecords.Columns)
                        {
                            // Mapping by name lines up the DataTable columns with the temp table
                            // columns regardless of their position.
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));
                        }

                        scBulkCopy.WriteToServer(dtRecords);
                    }
                }

                using (var scCommand = CreateBulkDelete(scConnection, stTransaction))
                {
                    intResult = scCommand.ExecuteNonQuery();
                    // Returning inside try still runs finally, so the temp table is dropped before
                    // the count reaches the caller.
                    return intResult;
                }
            }
            catch (Exception ex)
            {
                e = ex;
            }
            finally
            {
                // Same drop rule as BulkMerge: on success, or on failure when no transaction was
                // passed.
                if ((e == null) || (stTransaction == null))
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if (e != null)
            {
                throw e;
            }
            else
            {
                return intResult;
            }
        }

        /// <summary>
        /// Async twin of BulkDelete. Staging, join delete and cleanup happen in the same order.
        /// </summary>
        protected async static Task<int> BulkDeleteAsync(DbSmsSpecies[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var intResult = default(int);
            Exception e = null;
            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);

            try
            {
                using (var dtRecords = CreateBulkDeleteTable())
                {
                    foreach (var oRecord in atRecords)
                    {
                        var drRow = dtRecords.NewRow();
                        oRecord.SetRowDelete(drRow);
                        dtRecords.Rows.Add(drRow);
                    }

                    using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        scBulkCopy.DestinationTableName = "#Source";

                        foreach (DataColumn oColumn in dtRecords.Columns)
                        {
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));
                        }

                        await scBulkCopy.WriteToServerAsync(dtRecords);
                    }
                }

                using (var scCommand = CreateBulkDelete(scConnection, stTransaction))
                {
                    intResult = await scCommand.ExecuteNonQueryAsync();
                    return intResult;
                }
            }
            catch (Exception ex)
            {
                e = ex;
            }
            finally
            {
                if ((e == null) || (stTransaction == null))
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if (e != null)
            {
                throw e;
            }
            else
            {
                return intResult;
            }
        }

        protected static Changes ProcessMerge(DbSmsSpecies[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Each output row is the inserted or updated code, the MERGE action, and the source
            // record index.
            using (var drReader = scMerge.ExecuteReader())
            {
                try
                {
                    var intInsertedCount = default(int);
                    var intUpdatedCount = default(int);
                    var intDeletedCount = default(int);

                    // One row arrives per affected target row, so the counts equal the rows the
                    // MERGE touched.
                    while (drReader.Read())
                    {
                        // Deleted rows have no source row, so their record index is NULL and no
                        // record is changed. Inserted and updated rows carry the index of the
                        // record they came from.
                        if (!drReader.IsDBNull(2))
                        {
                            // Example: the fourth uploaded record has index 3. If the table
                            // inserted it with code 17, atRecords[3].SpecieCode becomes 17.
                            atRecords[Conversions.ToInteger(drReader[2])].SpecieCode = Conversions.ToShort(drReader[0]);
                        }

                        // $action yields INSERT, UPDATE or DELETE. Lowercasing makes the match
                        // case-insensitive, and any other text is not counted.
                        switch (Conversions.ToString(drReader[1]).ToLower())
                        {
                            case "insert":
                                {
                                    intInsertedCount += 1;
                                    break;
                                }

                            case "update":
                                {
                                    intUpdatedCount += 1;
                                    break;
                                }

                            case "delete":
                                {
                                    intDeletedCount += 1;
                                    break;
                                }
                        }
                    }

                    // Example: two inserts and one update give Changes(2, 1, 0) with Total 3.
                    return new Changes(intInsertedCount, intUpdatedCount, intDeletedCount);
                }
                finally
                {
                    drReader.Close();
                }
            }
        }

        /// <summary>
        /// Async twin of ProcessMerge, with the same index mapping and counting.
        /// </summary>
        protected async static Task<Changes> ProcessMergeAsync(DbSmsSpecies[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (var drReader = await scMerge.ExecuteReaderAsync())
            {
                try
                {
                    var intInsertedCount = default(int);
                    var intUpdatedCount = default(int);
                    var intDeletedCount = default(int);

                    while (await drReader.ReadAsync())
                    {
                        if (!drReader.IsDBNull(2))
                        {
                            atRecords[Conversions.ToInteger(drReader[2])].SpecieCode = Conversions.ToShort(drReader[0]);
                        }

                        switch (Conversions.ToString(drReader[1]).ToLower())
                        {
                            case "insert":
                                {
                                    intInsertedCount += 1;
                                    break;
                                }

                            case "update":
                                {
                                    intUpdatedCount += 1;
                                    break;
                                }

                            case "delete":
                                {
                                    intDeletedCount += 1;
                                    break;
                                }
                        }
                    }

                    return new Changes(intInsertedCount, intUpdatedCount, intDeletedCount);
                }
                finally
                {
                    drReader.Close();
                }
            }
        }

        /// <summary>
        /// Rows are added in atRecords order. The temp table's identity column numbers them from 0,
        /// and ProcessMerge uses that number as the index back into the array.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsSpecies[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (var dtRecords = CreateBulkMergeTable())
            {
                foreach (var oRecord in atRecords)
                {
                    var drRow = dtRecords.NewRow();
                    oRecord.SetRowMerge(drRow);
                    dtRecords.Rows.Add(drRow);
                }

                using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";

                    foreach (DataColumn oColumn in dtRecords.Columns)
                    {
                        // __RecordIndex__ has no DataTable column, so the identity fills it during
                        // the copy.
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));
                    }

                    scBulkCopy.WriteToServer(dtRecords);
                }
            }
        }

        /// <summary>
        /// Async twin of UploadMergeRecordsToTemp, with the same row order and name mapping.
        /// </summary>
        protected async static Task UploadMergeRecordsToTempAsync(DbSmsSpecies[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using (var dtRecords = CreateBulkMergeTable())
            {
                foreach (var oRecord in atRecords)
                {
                    var drRow = dtRecords.NewRow();
                    oRecord.SetRowMerge(drRow);
                    dtRecords.Rows.Add(drRow);
                }

                using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    scBulkCopy.DestinationTableName = "#Source";

                    foreach (DataColumn oColumn in dtRecords.Columns)
                    {
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(oColumn.ColumnName, oColumn.ColumnName));
                    }

                    await scBulkCopy.WriteToServerAsync(dtRecords);
                }
            }
        }

        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // VARCHAR(MAX) accepts descriptions of any length at staging. __RecordIndex__ counts
            // from 0 by 1. __MODIFIED__ is NOT NULL, so every uploaded row must carry a flag.
            // CREATE fails if this connection already holds a #Source table.
            var strSQL = "CREATE TABLE [#Source] ([SpecieCode] SMALLINT, [SpecieDescription] VARCHAR(MAX), [SpecieActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

            using (var scSource = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                // CommandTimeout is measured in seconds, so this allows 30000 seconds.
                scSource.CommandTimeout = SQLTIMEOUT;
                scSource.ExecuteNonQuery();
            }
        }

        protected async static Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSQL = "CREATE TABLE [#Source] ([SpecieCode] SMALLINT, [SpecieDescription] VARCHAR(MAX), [SpecieActive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

            using (var scSource = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scSource.CommandTimeout = SQLTIMEOUT;
                await scSource.ExecuteNonQueryAsync();
            }
        }

        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Delete staging needs only the key column, named as in CreateBulkDeleteTable.
            var strSQL = "CREATE TABLE [#Source] ([SpecieCode] SMALLINT)";

            using (var scSource = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scSource.CommandTimeout = SQLTIMEOUT;
                scSource.ExecuteNonQuery();
            }
        }

        protected async static Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSQL = "CREATE TABLE [#Source] ([SpecieCode] SMALLINT)";

            using (var scSource = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scSource.CommandTimeout = SQLTIMEOUT;
                await scSource.ExecuteNonQueryAsync();
            }
        }

        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Removing #Source lets the next bulk call on this connection create it again.
            var strSQL = "DROP TABLE [#Source]";

            using (var scSource = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scSource.CommandTimeout = SQLTIMEOUT;
                scSource.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Async form of the drop with the same SQL and timeout.
        /// </summary>
        protected async static Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSQL = "DROP TABLE [#Source]";

            using (var scSource = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scSource.CommandTimeout = SQLTIMEOUT;
                await scSource.ExecuteNonQueryAsync();
            }
        }

        protected static DataTable CreateBulkMergeTable()
        {
            // Column names must equal the temp table columns because the bulk copy maps by name.
            // Their order must match the indexes SetRowMerge writes.
            return new DataTable("Specie")
            {
                Columns = {
                    {"SpecieCode", typeof(short) },
                    {"SpecieDescription", typeof(string) },
                    {"SpecieActive", typeof(bool) },
                    { BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) },
                }
            };
        }

        protected static DataTable CreateBulkDeleteTable()
        {
            // One key column, matching SetRowDelete and the delete temp table.
            return new DataTable("Specie")
            {
                Columns = {
                    {"SpecieCode", typeof(short) },
                }
            };
        }

        // SQL
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            // Returns the first column of the first row, here the COUNT(*) result.
            return scCommand.ExecuteScalar();
        }

        protected async static Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        protected static DbSmsSpecies LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsSpecies oRecord = null;

            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    // Only the first row is read. Any further rows are ignored, and null is
                    // returned when there is none.
                    if (drReader.Read())
                    {
                        oRecord = new DbSmsSpecies(drReader);
                    }

                    return oRecord;
                }
                finally
                {
                    drReader.Close();
                }
            }
        }

        protected async static Task<DbSmsSpecies> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsSpecies oRecord = null;

            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {

                    if (await drReader.ReadAsync())
                    {
                        oRecord = new DbSmsSpecies(drReader);
                    }

                    return oRecord;
                }
                finally
                {
                    drReader.Close();
                }
            }
        }

        protected static List<DbSmsSpecies> LoadFromCommandList(SqlCommand scCommand)
        {
            var lstRecords = new List<DbSmsSpecies>();

            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    // Each row becomes a record through the positional constructor, so the SELECT
                    // column order matters.
                    while (drReader.Read())
                    {
                        lstRecords.Add(new DbSmsSpecies(drReader));
                    }

                    return lstRecords;
                }
                finally
                {
                    drReader.Close();
                }
            }
        }

        protected async static Task<List<DbSmsSpecies>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            var lstRecords = new List<DbSmsSpecies>();

            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                    {
                        lstRecords.Add(new DbSmsSpecies(drReader));
                    }

                    return lstRecords;
                }
                finally
                {
                    drReader.Close();
                }
            }
        }

        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            // Value is set at creation, unlike the command factories, whose parameters start empty
            // and are filled by the SetParams methods.
            return new SqlParameter(strName, sdtType) { Value = objValue };
        }

        /// <summary>
        /// Each WHERE fragment is wrapped in parentheses and joined by AND. Fragments are pasted in
        /// as SQL text, and values reach the query through aspParams.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSQL = "SELECT COUNT(*)\r\nFROM [Specie]";

            // "is object" is a null test; a null or empty array adds no WHERE clause.
            if ((astrWhere is object) && (astrWhere.Length > 0))
            {
                // Example: {"[SpecieActive] = 1", "[SpecieCode] > @Min"} gives WHERE
                // ([SpecieActive] = 1) AND ([SpecieCode] > @Min).
                strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }

            var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;

            if ((aspParams is object) && (aspParams.Length > 0))
            {
                scCommand.Parameters.AddRange(aspParams);
            }

            return scCommand;
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // -1 stands for no row limit.
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL;

            // Any negative limit selects every row. 0 or more adds TOP; for example, 5 gives
            // SELECT TOP (5).
            if (intLimit < 0)
            {
                strSQL = "SELECT ";
            }
            else
            {
                strSQL = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            }

            // This column order is what the positional constructor reads.
            strSQL += "[SpecieCode], [SpecieDescription], [SpecieActive]\r\nFROM [Specie]";

            if ((astrWhere is object) && (astrWhere.Length > 0))
            {
                strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }

            if ((astrSort is object) && (astrSort.Length > 0))
            {
                // Sort entries are joined with commas as raw SQL, for example
                // {"[SpecieDescription] DESC"}.
                strSQL += "\r\nORDER BY " + string.Join(", ", astrSort);
            }

            var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;

            if ((aspParams is object) && (aspParams.Length > 0))
            {
                scCommand.Parameters.AddRange(aspParams);
            }

            return scCommand;
        }

        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // OUTPUT goes into a table variable that is then selected, so the assigned code comes
            // back as a result set for Save to read.
            var strSQL = "DECLARE @Output TABLE([SpecieCode] SMALLINT);\r\nINSERT INTO [Specie] ([SpecieDescription], [SpecieActive])\r\nOUTPUT INSERTED.[SpecieCode] INTO @Output\r\nVALUES (@SpecieDescription, @SpecieActive);\r\nSELECT * FROM @Output";

            // Parameters are declared without values. SetParamsInsert fills them by position, so
            // this order must stay in step with it.
            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters = {
                    { "@SpecieDescription", SqlDbType.NVarChar },
                    { "@SpecieActive", SqlDbType.Bit },
                }
            };
        }

        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The WHERE uses @SpecieCode, which SetParamsUpdate fills at position 0 ahead of the
            // two SET values.
            var strSQL = "UPDATE [Specie]\r\nSET [SpecieDescription] = @SpecieDescription, [SpecieActive] = @SpecieActive\r\nWHERE ([SpecieCode] = @SpecieCode)";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters = {
                    { "@SpecieCode", SqlDbType.SmallInt },
                    { "@SpecieDescription", SqlDbType.NVarChar },
                    { "@SpecieActive", SqlDbType.Bit },
                }
            };
        }

        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Removes at most the rows carrying the code that SetParamsDelete puts into parameter
            // 0.
            var strSQL = "DELETE FROM [Specie]\r\nWHERE [SpecieCode] = @SpecieCode";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters = {
                    { "@SpecieCode", SqlDbType.SmallInt },
                }
            };
        }

        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The ON clause matches equal codes, and also counts NULL on both sides as a match,
            // which a plain = would not.
            var strSQL = "DECLARE @Output TABLE([SpecieCode] SMALLINT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [Specie] AS d\r\nUSING [#Source] AS s\r\nON (((d.[SpecieCode] IS NOT NULL AND s.[SpecieCode] IS NOT NULL AND d.[SpecieCode] = s.[SpecieCode]) OR (d.[SpecieCode] IS NULL AND s.[SpecieCode] IS NULL)))\r\n";

            if ((astrPartitionFields is object) && (astrPartitionFields.Length > 0))
            {
                // Partition fields add further equality conditions, escaped with EscapeSqlName.
                // For example, {"Grp"} adds AND (d.[Grp] = s.[Grp]).
                strSQL += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
            }

            if (blnInsert)
            {
                // Source rows with no matching target row are inserted without a code, leaving the
                // table to assign one.
                strSQL += "WHEN NOT MATCHED BY TARGET\r\n";
                strSQL += "    THEN INSERT ([SpecieDescription], [SpecieActive])\r\n";
                strSQL += "    VALUES (s.[SpecieDescription], s.[SpecieActive])\r\n";
            }

            // Target rows absent from #Source are deleted. With partition fields, the delete is
            // limited to rows whose partition columns equal same-named @ parameters.
            if (blnDelete)
            {
                if ((astrPartitionFields is object) && (astrPartitionFields.Length > 0))
                {
                    strSQL += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
                }
                else
                {
                    strSQL += "WHEN NOT MATCHED BY SOURCE\r\n";
                }

                strSQL += "    THEN DELETE\r\n";
            }

            if (blnUpdate)
            {
                // Matched rows are rewritten only when their __MODIFIED__ flag is 1, so clean
                // records in a Sync upload cause no update.
                strSQL += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
                strSQL += "    THEN UPDATE SET d.[SpecieDescription] = s.[SpecieDescription], d.[SpecieActive] = s.[SpecieActive]\r\n";
            }

            // INSERTED.[SpecieCode] is NULL for deletes, and s.[__RecordIndex__] is NULL when no
            // source row exists; ProcessMerge relies on both.
            strSQL += "OUTPUT INSERTED.[SpecieCode], $action, s.[__RecordIndex__] INTO @Output;\r\n";
            strSQL += "SELECT * FROM @Output";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT
            };
        }

        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Joins on the same key rule as the merge, so each staged code deletes its matching
            // row.
            var strSQL = "DELETE d\r\nFROM [Specie] d\r\nINNER JOIN [#Source] s ON (((d.[SpecieCode] IS NOT NULL AND s.[SpecieCode] IS NOT NULL AND d.[SpecieCode] = s.[SpecieCode]) OR (d.[SpecieCode] IS NULL AND s.[SpecieCode] IS NULL)))";

            return new SqlCommand(strSQL, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT
            };
        }

        protected static string EscapeSqlName(string strName)
        {
            // Closing brackets are doubled; for example, a]b becomes [a]]b].
            return "[" + strName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Counts from one merge. A default instance has all zeros. Total is computed once in the
        /// constructor, so changing a field later does not update it.
        /// </summary>
        public struct Changes
        {
            // Properties
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            // Constructors
            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                Total = intInserted + intUpdated + intDeleted;
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }

        /// <summary>
        /// Resolves column positions by name once per reader, so the ordinal constructor can read
        /// result sets with extra, missing or reordered columns.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldSpecieCode;
            public int FieldSpecieDescription;
            public int FieldSpecieActive;

            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                var lstFieldNames = new List<string>();

                for (int intOrdinal = 0, loopTo = drReader.FieldCount - 1; intOrdinal <= loopTo; intOrdinal++)
                {
                    // Names are lowercased so matching ignores case in the reader's names. The
                    // prefix itself is not lowercased, so it only matches when given in lowercase.
                    lstFieldNames.Add(drReader.GetName(intOrdinal).ToLower());
                }

                // IndexOf gives -1 for an absent column, which the record constructor treats as a
                // field to skip. Example: prefix "s_" finds a column named S_SpecieCode.
                FieldSpecieCode = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "speciecode");
                FieldSpecieDescription = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "speciedescription");
                FieldSpecieActive = lstFieldNames.IndexOf((strFieldPrefix ?? "") + "specieactive");
            }
        }
    }
}
