/*
 * Maps rows of the SQL Server table [ProductLocation] to objects and writes them back, either one
 * row at a time or in bulk. A single-record Save chooses INSERT or UPDATE from two private flags,
 * new and dirty, which the constructors and property setters maintain. The list methods first copy
 * the records into the session temp table #Source with SqlBulkCopy and then run one MERGE or
 * joined DELETE against it. Merge output carries generated keys back to the records by their
 * position in the uploaded array and is tallied into a Changes value. Each bulk path creates
 * #Source, fills it, runs its statement and drops the table, in that order, on one open connection
 * and transaction.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
namespace Valtatia.SMSOrders
{
    /// <summary>
    /// Each property setter raises PropertyChanged only when the value really differs. Every setter
    /// except the key's also sets the dirty flag, and Save and the bulk merge read that flag to
    /// decide whether a row has to be written.
    /// </summary>
    class DbSmsProductLocation : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Raised through RaisePropertyChanged with the property name, including when Save or a
        /// merge assigns a key returned by the database.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Set as CommandTimeout on every SqlCommand this class builds; the SqlBulkCopy uploads do
        /// not set a timeout from it.
        /// </summary>
        public const int SQLTIMEOUT = 30000;

        /// <summary>
        /// Bracketed column names in the same order as the SELECT list and the positional reader
        /// constructor; FieldLengths and FieldPrecisions are parallel arrays, with null where no
        /// length or precision applies.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new[] { "[ProductLocationID]", "[ProductLocationDescription]", "[ProductLocationActive]", "[ProductLocationIntegrationID]", "[SortOrder]" };

        public static readonly int?[] FieldLengths = new int?[] { null, 100, null, 500, null };

        public static readonly int?[] FieldPrecisions = new int?[] { null, null, null, null, null };

        /// <summary>
        /// Same values as entries 1 and 3 of FieldLengths, exposed by column name.
        /// </summary>
        public static readonly int FieldLength_ProductLocationDescription = 100;

        public static readonly int FieldLength_ProductLocationIntegrationID = 500;

        /// <summary>
        /// The constructors write these backing fields directly rather than through the setters, so
        /// loading a row neither raises PropertyChanged nor sets the dirty flag.
        /// </summary>
        private int m_intProductLocationID;
        private string m_strProductLocationDescription;
        private bool m_blnProductLocationActive;
        private string m_strProductLocationIntegrationID;
        private int? m_intSortOrder;

        /// <summary>
        /// True only for objects made with the public parameterless constructor; cleared after a
        /// successful insert or bulk merge. Save uses it to choose INSERT over UPDATE, and the
        /// instance Delete does nothing while it is set.
        /// </summary>
        private bool m_blnIsNew = false;
        /// <summary>
        /// Set by every setter except ProductLocationID's and cleared after a successful save.
        /// SetRowMerge copies it into the __MODIFIED__ column, so the MERGE updates only matched
        /// rows that really changed.
        /// </summary>
        private bool m_blnIsDirty = false;

        /// <summary>
        /// Name of the extra column that carries the dirty flag. CreateBulkMergeTable, the #Source
        /// definition and the WHEN MATCHED condition in CreateBulkMerge all use this name, so the
        /// three must stay in step.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

        public int ProductLocationID
        {
            get
            {
                return m_intProductLocationID;
            }

            set
            {
                // Changing only the key does not set the dirty flag, so an instance Save issues no
                // UPDATE for that change alone. Save and ProcessMerge assign the key this way
                // after the database returns it.
                if (!object.Equals(m_intProductLocationID, value))
                {
                    m_intProductLocationID = value;
                    RaisePropertyChanged("ProductLocationID");
                }
            }
        }

        public string ProductLocationDescription
        {
            get
            {
                return m_strProductLocationDescription;
            }

            set
            {
                // object.Equals compares strings by value and accepts null on either side, so
                // assigning equal text raises no event and leaves the dirty flag as it was.
                if (!object.Equals(m_strProductLocationDescription, value))
                {
                    m_strProductLocationDescription = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductLocationDescription");
                }
            }
        }

        public bool ProductLocationActive
        {
            get
            {
                return m_blnProductLocationActive;
            }

            set
            {
                if (!object.Equals(m_blnProductLocationActive, value))
                {
                    m_blnProductLocationActive = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductLocationActive");
                }
            }
        }

        public string ProductLocationIntegrationID
        {
            get
            {
                return m_strProductLocationIntegrationID;
            }

            set
            {
                if (!object.Equals(m_strProductLocationIntegrationID, value))
                {
                    m_strProductLocationIntegrationID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("ProductLocationIntegrationID");
                }
            }
        }

        public int? SortOrder
        {
            get
            {
                return m_intSortOrder;
            }

            set
            {
                // Both values are boxed before comparison, so null equals null but null differs
                // from 0; changing a SortOrder of 0 to null counts as a change.
                if (!object.Equals(m_intSortOrder, value))
                {
                    m_intSortOrder = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("SortOrder");
                }
            }
        }

        /// <summary>
        /// Only this constructor marks the object new, so its first Save inserts it. The key stays
        /// 0 until the insert returns the generated value.
        /// </summary>
        public DbSmsProductLocation()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        /// Reads by position 0 to 4, which matches the column order CreateSelect emits, so only
        /// readers with exactly that layout may use it. Records built here are neither new nor
        /// dirty.
        /// </summary>
        protected DbSmsProductLocation(SqlDataReader drReader)
        {
            m_intProductLocationID = Conversions.ToInteger(drReader[0]);
            m_strProductLocationDescription = Conversions.ToString(drReader[1]);
            m_blnProductLocationActive = Conversions.ToBoolean(drReader[2]);
            // Only the integration ID and the sort order are tested for DBNull; they become null
            // and an empty int? respectively.
            m_strProductLocationIntegrationID = Conversions.ToString(drReader.IsDBNull(3) ? null : drReader[3]);
            m_intSortOrder = drReader.IsDBNull(4) ? default(int?) : Conversions.ToInteger(drReader[4]);
        }

        /// <summary>
        /// Reads only the columns Ordinals found in the reader. An ordinal of -1 leaves that field
        /// at its default of 0, null or false. The result is neither new nor dirty, so Save on it
        /// does nothing until a setter changes a value.
        /// </summary>
        public DbSmsProductLocation(SqlDataReader drReader, Ordinals oOrdinals)
        {
            if (oOrdinals.FieldProductLocationID > -1)
            {
                m_intProductLocationID = Conversions.ToInteger(drReader[oOrdinals.FieldProductLocationID]);
            }

            if (oOrdinals.FieldProductLocationDescription > -1)
            {
                m_strProductLocationDescription = Conversions.ToString(drReader[oOrdinals.FieldProductLocationDescription]);
            }

            if (oOrdinals.FieldProductLocationActive > -1)
            {
                m_blnProductLocationActive = Conversions.ToBoolean(drReader[oOrdinals.FieldProductLocationActive]);
            }

            if (oOrdinals.FieldProductLocationIntegrationID > -1)
            {
                m_strProductLocationIntegrationID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldProductLocationIntegrationID) ? null : drReader[oOrdinals.FieldProductLocationIntegrationID]);
            }

            if (oOrdinals.FieldSortOrder > -1)
            {
                m_intSortOrder = drReader.IsDBNull(oOrdinals.FieldSortOrder) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldSortOrder]);
            }
        }

        protected void RaisePropertyChanged(string strPropertyName)
        {
            // Copies the delegate into a local before the null check, so a handler removed on
            // another thread between the check and the call cannot lead to invoking null.
            var handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(strPropertyName));
            }
        }

        /// <summary>
        /// Fills parameters by index, so the order must match the Parameters list in CreateInsert:
        /// description, active, integration ID, sort order. A null integration ID and an empty sort
        /// order are sent as DBNull.Value.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_strProductLocationDescription;
            scCommand.Parameters[1].Value = m_blnProductLocationActive;
            scCommand.Parameters[2].Value = m_strProductLocationIntegrationID ?? ((object)DBNull.Value);
            scCommand.Parameters[3].Value = m_intSortOrder.HasValue ? m_intSortOrder.GetValueOrDefault() : ((object)DBNull.Value);
        }

        /// <summary>
        /// Index 0 is the key, matching the first parameter CreateUpdate adds; the other four
        /// follow in the same order as the insert.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value   = m_intProductLocationID;
            scCommand.Parameters[1].Value = m_strProductLocationDescription;
            scCommand.Parameters[2].Value = m_blnProductLocationActive;
            scCommand.Parameters[3].Value = m_strProductLocationIntegrationID ?? ((object)DBNull.Value);
            scCommand.Parameters[4].Value = m_intSortOrder.HasValue ? m_intSortOrder.GetValueOrDefault() : ((object)DBNull.Value);
        }

        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value   = m_intProductLocationID;
        }

        /// <summary>
        /// Writes by position in the column order CreateBulkMergeTable defines, with the dirty flag
        /// last as __MODIFIED__. A new record therefore uploads key 0 together with whatever its
        /// dirty flag currently is.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = m_intProductLocationID;
            drRow[1] = m_strProductLocationDescription;
            drRow[2] = m_blnProductLocationActive;
            drRow[3] = m_strProductLocationIntegrationID ?? ((object)DBNull.Value);
            drRow[4] = m_intSortOrder.HasValue ? m_intSortOrder.GetValueOrDefault() : ((object)DBNull.Value);
            drRow[5] = m_blnIsDirty;
        }

        /// <summary>
        /// Only the key goes into the delete upload table.
        /// </summary>
        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = m_intProductLocationID;
        }

        /// <summary>
        /// Counts every row, because CreateCount receives no WHERE parts; the scalar COUNT(*)
        /// result is converted to int.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(LoadFromScalar(scCommand));
            }
        }

        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(await LoadFromScalarAsync(scCommand));
            }
        }

        /// <summary>
        /// Runs an unfiltered SELECT with no ORDER BY, so rows arrive in whatever order the server
        /// returns them; an empty table gives an empty list rather than null.
        /// </summary>
        public static List<DbSmsProductLocation> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(scCommand);
            }
        }

        public static async Task<List<DbSmsProductLocation>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return await LoadFromCommandListAsync(scCommand);
            }
        }

        /// <summary>
        /// The key reaches the query as a typed parameter rather than as SQL text. Returns null
        /// when no row has that key.
        /// </summary>
        public static DbSmsProductLocation LoadByID(int intProductLocationID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new[] { "[ProductLocationID] = @ProductLocationID" }, new[] { CreateParam("@ProductLocationID", SqlDbType.Int, intProductLocationID) }, null, scConnection, stTransaction))
            {
                return LoadFromCommand(scCommand);
            }
        }

        public static async Task<DbSmsProductLocation> LoadByIDAsync(int intProductLocationID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new[] { "[ProductLocationID] = @ProductLocationID" }, new[] { CreateParam("@ProductLocationID", SqlDbType.Int, intProductLocationID) }, null, scConnection, stTransaction))
            {
                return await LoadFromCommandAsync(scCommand);
            }
        }

        /// <summary>
        /// Does nothing for a record that is neither new nor dirty. The flags are cleared only
        /// after the command has run, so if it throws, the record stays pending and the next Save
        /// takes the same path again.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (var scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);

                    using (var drReader = scCommand.ExecuteReader())
                    {
                        try
                        {
                            // The insert selects the new key from its @Output table. Assigning it
                            // through the property raises PropertyChanged for ProductLocationID.
                            if (drReader.Read())
                            {
                                ProductLocationID = Conversions.ToInteger(drReader[0]);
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

                    scCommand.ExecuteNonQuery();

                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// Takes the same INSERT or UPDATE decision as Save, awaiting the reader, the read and the
        /// update.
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
                                ProductLocationID = Conversions.ToInteger(drReader[0]);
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

        /// <summary>
        /// A record that was never saved has no row, so nothing is sent. The flags are left as they
        /// are, and an existing key that matches no row is deleted silently because the
        /// affected-row count is ignored.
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
        /// Only new or dirty records go into the merge. They keep list order, so each record's
        /// array position matches the __RecordIndex__ used to return its key. Insert and update are
        /// enabled and delete is not, so rows missing from the list stay in the table. With nothing
        /// pending, #Source is still created and dropped, and a merge that changes nothing still
        /// runs.
        /// </summary>
        public static Changes Save(List<DbSmsProductLocation> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var atRecordsToSave = new LinkedList<DbSmsProductLocation>();

            foreach (var oRecord in lstRecords)
            {
                if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
                {
                    atRecordsToSave.AddLast(oRecord);
                }
            }

            return BulkMerge(atRecordsToSave.ToArray(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        /// Async form of the list Save: same filtering, awaits BulkMergeAsync.
        /// </summary>
        public static async Task<Changes> SaveAsync(List<DbSmsProductLocation> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var atRecordsToSave = new LinkedList<DbSmsProductLocation>();

            foreach (var oRecord in lstRecords)
            {
                if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
                {
                    atRecordsToSave.AddLast(oRecord);
                }
            }

            return await BulkMergeAsync(atRecordsToSave.ToArray(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        /// Sends every record and enables the delete branch. With no partition fields, any row of
        /// [ProductLocation] whose key is not among the records is deleted, and an empty list
        /// deletes every row. Matched rows are still updated only when their record is dirty.
        /// </summary>
        public static Changes Sync(List<DbSmsProductLocation> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        public static async Task<Changes> SyncAsync(List<DbSmsProductLocation> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        /// <summary>
        /// Deletes the rows whose keys equal the records' ProductLocationID values and returns the
        /// count the DELETE reports. The records' flags are not changed, and a new record's key 0
        /// matches only a row that really has key 0.
        /// </summary>
        public static int Delete(List<DbSmsProductLocation> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }

        public static async Task<int> DeleteAsync(List<DbSmsProductLocation> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }

        /// <summary>
        /// The temp table is created before the try block, so a failure there propagates directly
        /// and there is nothing to drop.
        /// </summary>
        protected static Changes BulkMerge(DbSmsProductLocation[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var oChanges = default(Changes);
            Exception exception = null;

            CreateMergeSourceTempTable(scConnection, stTransaction);

            // Any failure during the upload or the merge is kept and thrown again only after the
            // cleanup in finally has run.
            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

                    using (var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                    {
                        oChanges = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
                    }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                // #Source is dropped after success, or after a failure when no transaction is in
                // use. After a failure inside a transaction it is left in the session, and another
                // #Source cannot be created on that connection while it exists.
                if (exception == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if (exception != null)
            {
                throw exception;
            }

            // Reached only on success. Clears the flags of every record passed in, including
            // records whose matched rows the merge left unchanged.
            foreach (var oRecord in atRecords)
            {
                oRecord.m_blnIsNew = false;
                oRecord.m_blnIsDirty = false;
            }

            return oChanges;
        }

        /// <summary>
        /// Async form of BulkMerge with the same creation, cleanup and rethrow order; the drop in
        /// finally uses the synchronous DropSourceTempTable.
        /// </summary>
        protected static async Task<Changes> BulkMergeAsync(DbSmsProductLocation[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var oChanges = default(Changes);
            Exception exception = null;

            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);

            try
            {
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);

                    using (var scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                    {
                        oChanges = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
                    }

            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                if (exception == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if (exception != null)
            {
                throw exception;
            }

            foreach (var oRecord in atRecords)
            {
                oRecord.m_blnIsNew = false;
                oRecord.m_blnIsDirty = false;
            }

            return oChanges;
        }

        /// <summary>
        /// Follows the same create, fill, run and drop order as BulkMerge, but #Source holds only
        /// keys and the statement is a joined DELETE.
        /// </summary>
        protected static int BulkDelete(DbSmsProductLocation[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var intDeleted = default(int);
            Exception exception = null;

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

                    // Each DataTable column is mapped by name to the #Source column of the same
                    // name.
                    using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        scBulkCopy.DestinationTableName = "#Source";

                        foreach (DataColumn dcColumn in dtRecords.Columns)
                        {
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                        }

                        scBulkCopy.WriteToServer(dtRecords);
                    }
                }

                    // ExecuteNonQuery returns the number of [ProductLocation] rows the joined
                    // DELETE removed, and that count is returned to the caller.
                    using (var scDelete = CreateBulkDelete(scConnection, stTransaction))
                    {
                        intDeleted = scDelete.ExecuteNonQuery();
                    }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                if (exception == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if (exception != null)
            {
                throw exception;
            }

            return intDeleted;
        }

        /// <summary>
        /// Async form of BulkDelete. Its finally block also uses the synchronous
        /// DropSourceTempTable.
        /// </summary>
        protected static async Task<int> BulkDeleteAsync(DbSmsProductLocation[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var intDeleted = default(int);
            Exception exception = null;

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

                        foreach (DataColumn dcColumn in dtRecords.Columns)
                        {
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                        }

                        await scBulkCopy.WriteToServerAsync(dtRecords);
                    }
                }

                    using (var scDelete = CreateBulkDelete(scConnection, stTransaction))
                    {
                        intDeleted = await scDelete.ExecuteNonQueryAsync();
                    }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                if (exception == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if (exception != null)
            {
                throw exception;
            }

            return intDeleted;
        }

        protected static Changes ProcessMerge(DbSmsProductLocation[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = default, intUpdated = default, intDeleted = default;

            using (var drMerge = scMerge.ExecuteReader())
            {
                try
                {
                    while (drMerge.Read())
                    {
                        // A DELETE has no source row, so its index is NULL and no record is
                        // touched. For INSERT and UPDATE the index selects the record at that
                        // array position. An insert copies the generated key into it; an update
                        // copies back the same key, which the setter treats as no change.
                        if (!drMerge.IsDBNull(2))
                        {
                            atRecords[Conversions.ToInteger(drMerge[2])].ProductLocationID = Conversions.ToInteger(drMerge[0]);
                        }

                        // $action yields INSERT, UPDATE or DELETE, so the text is lowercased
                        // before the switch, and any other value is not counted. Example: two new
                        // records and one dirty record give Changes(2, 1, 0) with Total 3.
                        switch (Conversions.ToString(drMerge[1]).ToLower())
                        {
                            case "insert":
                            {
                                intInserted += 1;
                                break;
                            }

                            case "update":
                            {
                                intUpdated += 1;
                                break;
                            }

                            case "delete":
                            {
                                intDeleted += 1;
                                break;
                            }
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
        /// Async form of ProcessMerge with the same column layout, record-index mapping and
        /// tallying.
        /// </summary>
        protected static async Task<Changes> ProcessMergeAsync(DbSmsProductLocation[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = default, intUpdated = default, intDeleted = default;

            using (var drMerge = await scMerge.ExecuteReaderAsync())
            {
                try
                {
                    while (await drMerge.ReadAsync())
                    {
                        if (!drMerge.IsDBNull(2))
                        {
                            atRecords[Conversions.ToInteger(drMerge[2])].ProductLocationID = Conversions.ToInteger(drMerge[0]);
                        }

                        switch (Conversions.ToString(drMerge[1]).ToLower())
                        {
                            case "insert":
                            {
                                intInserted += 1;
                                break;
                            }

                            case "update":
                            {
                                intUpdated += 1;
                                break;
                            }

                            case "delete":
                            {
                                intDeleted += 1;
                                break;
                            }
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
        /// Builds one DataTable row per record in array order and bulk copies the table into
        /// #Source. Because columns are mapped by name, __RecordIndex__ is left out and the server
        /// numbers it from 0 upward. ProcessMerge uses that number as an array index, so the row
        /// order has to be kept.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsProductLocation[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            {
                var withBlock = CreateBulkMergeTable();
                try
                {
                    foreach (var oRecord in atRecords)
                    {
                        var drRow = withBlock.NewRow();

                        oRecord.SetRowMerge(drRow);

                        withBlock.Rows.Add(drRow);
                    }

                    using (var scBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        scBulkCopy.DestinationTableName = "#Source";

                        foreach (DataColumn dcColumn in withBlock.Columns)
                        {
                            scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                        }

                        scBulkCopy.WriteToServer(withBlock);
                    }
                }
                finally
                {
                    // The DataTable is disposed whether or not the bulk copy throws.
                    withBlock.Dispose();
                }
            }
        }

        /// <summary>
        /// Async form of the upload, with the same row order and name mapping, using a using block
        /// for the DataTable.
        /// </summary>
        protected static async Task UploadMergeRecordsToTempAsync(DbSmsProductLocation[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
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

                    foreach (DataColumn dcColumn in dtRecords.Columns)
                    {
                        scBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName, dcColumn.ColumnName));
                    }

                    await scBulkCopy.WriteToServerAsync(dtRecords);
                }
            }
        }

        /// <summary>
        /// Declares the five data columns, an identity __RecordIndex__ starting at 0 with step 1,
        /// and a NOT NULL __MODIFIED__. A local temp table belongs to the connection's session, so
        /// creating, filling, merging and dropping must use one open connection; creating it again
        /// while it exists fails.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strQuery = "CREATE TABLE [#Source] ([ProductLocationID] INT, [ProductLocationDescription] VARCHAR(MAX), [ProductLocationActive] BIT, [ProductLocationIntegrationID] NVARCHAR(MAX), [SortOrder] INT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

                using (var scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
                {
                    scCommand.CommandTimeout = SQLTIMEOUT;
                    scCommand.ExecuteNonQuery();
                }
        }

        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strQuery = "CREATE TABLE [#Source] ([ProductLocationID] INT, [ProductLocationDescription] VARCHAR(MAX), [ProductLocationActive] BIT, [ProductLocationIntegrationID] NVARCHAR(MAX), [SortOrder] INT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

                using (var scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
                {
                    scCommand.CommandTimeout = SQLTIMEOUT;
                    await scCommand.ExecuteNonQueryAsync();
                }
        }

        /// <summary>
        /// The delete variant of #Source holds only the key column matched by CreateBulkDelete.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strQuery = "CREATE TABLE [#Source] ([ProductLocationID] INT)";

                using (var scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
                {
                    scCommand.CommandTimeout = SQLTIMEOUT;
                    scCommand.ExecuteNonQuery();
                }
        }

        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strQuery = "CREATE TABLE [#Source] ([ProductLocationID] INT)";

                using (var scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
                {
                    scCommand.CommandTimeout = SQLTIMEOUT;
                    await scCommand.ExecuteNonQueryAsync();
                }
        }

        /// <summary>
        /// Runs inside the given transaction, like the other steps; it fails if #Source does not
        /// exist in this session.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strQuery = "DROP TABLE [#Source]";

                using (var scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
                {
                    scCommand.CommandTimeout = SQLTIMEOUT;
                    scCommand.ExecuteNonQuery();
                }
        }

        /// <summary>
        /// Awaitable form of the drop with the same statement and timeout.
        /// </summary>
        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strQuery = "DROP TABLE [#Source]";

                using (var scCommand = new SqlCommand(strQuery, scConnection, stTransaction))
                {
                    scCommand.CommandTimeout = SQLTIMEOUT;
                    await scCommand.ExecuteNonQueryAsync();
                }
        }

        /// <summary>
        /// Column names and order mirror #Source except for __RecordIndex__. SetRowMerge writes by
        /// position, so adding or moving a column means changing both methods.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            var dtRecords = new DataTable("ProductLocation");

            dtRecords.Columns.Add("ProductLocationID", typeof(int));
            dtRecords.Columns.Add("ProductLocationDescription", typeof(string));
            dtRecords.Columns.Add("ProductLocationActive", typeof(bool));
            dtRecords.Columns.Add("ProductLocationIntegrationID", typeof(string));
            dtRecords.Columns.Add("SortOrder", typeof(int));
            dtRecords.Columns.Add(BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool));

            return dtRecords;
        }

        /// <summary>
        /// Matches the single-column #Source built by CreateDeleteSourceTempTable.
        /// </summary>
        protected static DataTable CreateBulkDeleteTable()
        {
            var dtRecords = new DataTable("ProductLocation");

            dtRecords.Columns.Add("ProductLocationID", typeof(int));

            return dtRecords;
        }

        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        /// <summary>
        /// Builds at most one object, from the first row; returns null if the reader has no rows
        /// and ignores any further rows.
        /// </summary>
        protected static DbSmsProductLocation LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsProductLocation oRecordMatch = null;

            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (drReader.Read())
                    {
                        oRecordMatch = new DbSmsProductLocation(drReader);
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return oRecordMatch;
        }

        protected static async Task<DbSmsProductLocation> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsProductLocation oRecordMatch = null;

            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await drReader.ReadAsync())
                    {
                        oRecordMatch = new DbSmsProductLocation(drReader);
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return oRecordMatch;
        }

        /// <summary>
        /// Builds one object per row through the positional constructor, so the command must select
        /// the five columns in CreateSelect's order.
        /// </summary>
        protected static List<DbSmsProductLocation> LoadFromCommandList(SqlCommand scCommand)
        {
            var atRecordList = new List<DbSmsProductLocation>();

            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                    {
                        atRecordList.Add(new DbSmsProductLocation(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return atRecordList;
        }

        protected static async Task<List<DbSmsProductLocation>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            var atRecordList = new List<DbSmsProductLocation>();

            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await drReader.ReadAsync())
                    {
                        atRecordList.Add(new DbSmsProductLocation(drReader));
                    }
                }
                finally
                {
                    drReader.Close();
                }
            }

            return atRecordList;
        }

        /// <summary>
        /// Sets the SQL type explicitly, so a null or DBNull.Value still goes out with a defined
        /// type.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            var oParam = new SqlParameter(strName, sdtType) { Value = objValue };

            return oParam;
        }

        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSql = "SELECT COUNT(*)" + Constants.vbCrLf
                                          + "FROM [ProductLocation]";

            if (astrWhere?.Length > 0)
            {
                strSql += Constants.vbCrLf + "WHERE (" + string.Join(")" + Constants.vbCrLf + "AND (", astrWhere) + ")";
            }

            var scCommand = new SqlCommand(strSql, scConnection, stTransaction);

            scCommand.CommandTimeout = SQLTIMEOUT;

            if (aspParams?.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }

            return scCommand;
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql;

            // A negative limit means no TOP clause; zero or more adds one. Example: a limit of 5
            // yields "SELECT TOP (5) ", and 0 returns no rows.
            if (intLimit < 0)
            {
                strSql = "SELECT ";
            }
            else
            {
                strSql = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            }

            // This column order is the one the positional reader constructor and LoadFromCommand
            // depend on.
            strSql += "[ProductLocationID], [ProductLocationDescription], [ProductLocationActive], [ProductLocationIntegrationID], [SortOrder]" + Constants.vbCrLf
                   +  "FROM [ProductLocation]";

            if (astrWhere?.Length > 0)
            {
                strSql += Constants.vbCrLf + "WHERE (" + string.Join(")" + Constants.vbCrLf + "AND (", astrWhere) + ")";
            }

            if (astrSort?.Length > 0)
            {
                // Sort entries are joined with commas as raw SQL; a null or empty array leaves the
                // result unordered.
                strSql += Constants.vbCrLf + "ORDER BY " + string.Join(", ", astrSort);
            }

            var scCommand = new SqlCommand(strSql, scConnection, stTransaction);

            scCommand.CommandTimeout = SQLTIMEOUT;

            if (aspParams?.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }

            return scCommand;
        }

        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // OUTPUT writes into the @Output table variable, which is then selected. SQL Server
            // rejects a bare OUTPUT clause without INTO on a table that has enabled triggers, and
            // this form avoids that. The result is one row holding the new key.
            const string strSql = "DECLARE @Output TABLE([ProductLocationID] INT);" + Constants.vbCrLf
                                + "INSERT INTO [ProductLocation] ([ProductLocationDescription], [ProductLocationActive], [ProductLocationIntegrationID], [SortOrder])" + Constants.vbCrLf
                                + "OUTPUT INSERTED.[ProductLocationID] INTO @Output" + Constants.vbCrLf
                                + "VALUES (@ProductLocationDescription, @ProductLocationActive, @ProductLocationIntegrationID, @SortOrder);" + Constants.vbCrLf
                                + "SELECT * FROM @Output";

            // SetParamsInsert fills these parameters by index, so their order here is part of its
            // contract.
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@ProductLocationDescription", SqlDbType.NVarChar }, { "@ProductLocationActive", SqlDbType.Bit }, { "@ProductLocationIntegrationID", SqlDbType.NVarChar }, { "@SortOrder", SqlDbType.Int } } };
        }

        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSql = "UPDATE [ProductLocation]" + Constants.vbCrLf
                                + "SET [ProductLocationDescription] = @ProductLocationDescription, [ProductLocationActive] = @ProductLocationActive, [ProductLocationIntegrationID] = @ProductLocationIntegrationID, [SortOrder] = @SortOrder" + Constants.vbCrLf
                                + "WHERE ([ProductLocationID] = @ProductLocationID)";

            // The key is added first, matching index 0 in SetParamsUpdate; the SQL itself refers
            // to the parameters by name.
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@ProductLocationID", SqlDbType.Int }, { "@ProductLocationDescription", SqlDbType.NVarChar }, { "@ProductLocationActive", SqlDbType.Bit }, { "@ProductLocationIntegrationID", SqlDbType.NVarChar }, { "@SortOrder", SqlDbType.Int } } };
        }

        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string strSql = "DELETE FROM [ProductLocation]" + Constants.vbCrLf
                                + "WHERE [ProductLocationID] = @ProductLocationID";

            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@ProductLocationID", SqlDbType.Int } } };
        }

        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // @Output collects the key, the action and the record index for each affected row. The
            // ON clause matches equal keys, or rows where both keys are NULL. New records carry
            // key 0, so they fall into NOT MATCHED BY TARGET unless a row with key 0 exists.
            var strSql = "DECLARE @Output TABLE([ProductLocationID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);" + Constants.vbCrLf
                       + "MERGE INTO [ProductLocation] AS d" + Constants.vbCrLf
                       + "USING [#Source] AS s" + Constants.vbCrLf
                       + "ON (((d.[ProductLocationID] IS NOT NULL AND s.[ProductLocationID] IS NOT NULL AND d.[ProductLocationID] = s.[ProductLocationID]) OR (d.[ProductLocationID] IS NULL AND s.[ProductLocationID] IS NULL)))" + Constants.vbCrLf;

            // When partition fields are given, the match also requires equality on each of them,
            // with names escaped by EscapeSqlName. Every caller in this class passes null.
            if (astrPartitionFields?.Length > 0)
            {
                strSql += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")" + Constants.vbCrLf;
            }

            if (blnInsert)
            {
                strSql += "WHEN NOT MATCHED BY TARGET" + Constants.vbCrLf;
                strSql += "    THEN INSERT ([ProductLocationDescription], [ProductLocationActive], [ProductLocationIntegrationID], [SortOrder])" + Constants.vbCrLf;
                strSql += "    VALUES (s.[ProductLocationDescription], s.[ProductLocationActive], s.[ProductLocationIntegrationID], s.[SortOrder])" + Constants.vbCrLf;
            }

            // Without partition fields, every target row missing from #Source is deleted. With
            // them, only rows whose partition values equal same-named @ parameters are deleted,
            // and the command must then be given those parameters.
            if (blnDelete)
            {
                if (astrPartitionFields?.Length > 0)
                {
                    strSql += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")" + Constants.vbCrLf;
                }
                else
                {
                    strSql += "WHEN NOT MATCHED BY SOURCE" + Constants.vbCrLf;
                }
                strSql += "    THEN DELETE" + Constants.vbCrLf;
            }

            if (blnUpdate)
            {
                // Only matched rows whose __MODIFIED__ flag is 1 are updated, so clean records in
                // a Sync leave their rows untouched and add no output row.
                strSql += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1" + Constants.vbCrLf;
                strSql += "    THEN UPDATE SET d.[ProductLocationDescription] = s.[ProductLocationDescription], d.[ProductLocationActive] = s.[ProductLocationActive], d.[ProductLocationIntegrationID] = s.[ProductLocationIntegrationID], d.[SortOrder] = s.[SortOrder]" + Constants.vbCrLf;
            }

            // For a deleted row, INSERTED values and s.__RecordIndex__ are NULL, which
            // ProcessMerge uses to skip assigning a key.
            strSql += "OUTPUT INSERTED.[ProductLocationID], $action, s.[__RecordIndex__] INTO @Output;" + Constants.vbCrLf;
            strSql += "SELECT * FROM @Output";

            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Uses the same key match as the MERGE; keys in #Source that no row has delete
            // nothing.
            const string strSql = "DELETE d" + Constants.vbCrLf
                                + "FROM [ProductLocation] d" + Constants.vbCrLf
                                + "INNER JOIN [#Source] s ON (((d.[ProductLocationID] IS NOT NULL AND s.[ProductLocationID] IS NOT NULL AND d.[ProductLocationID] = s.[ProductLocationID]) OR (d.[ProductLocationID] IS NULL AND s.[ProductLocationID] IS NULL)))";

            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Wraps the name in brackets and doubles any closing bracket; for example, "a]b" becomes
        /// "[a]]b]".
        /// </summary>
        protected static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// With no WHERE and no ORDER BY, the server decides which row comes first; returns null on
        /// an empty table.
        /// </summary>
        public static DbSmsProductLocation LoadFirst(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommand(scCommand);
            }
        }

        /// <summary>
        /// Resolves column positions by case-insensitive name, so readers with extra, missing or
        /// reordered columns can use the Ordinals constructor.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldProductLocationID;
            public int FieldProductLocationDescription;
            public int FieldProductLocationActive;
            public int FieldProductLocationIntegrationID;
            public int FieldSortOrder;

            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                var atReaderFields = new List<string>();

                // Lowercases the reader's column names but not the prefix, so the prefix must be
                // given in lower case to match. A missing column gives -1, and for a duplicated
                // name the first position wins. Example: prefix "pl_" with columns
                // "PL_ProductLocationID" and "Name" gives FieldProductLocationID 0 and -1 for the
                // rest.
                for (int i = 0, loopTo = drReader.FieldCount - 1; i <= loopTo; i++)
                    atReaderFields.Add(drReader.GetName(i).ToLower());

                FieldProductLocationID = atReaderFields.IndexOf((strFieldPrefix ?? string.Empty) + "productlocationid");
                FieldProductLocationDescription = atReaderFields.IndexOf((strFieldPrefix ?? string.Empty) + "productlocationdescription");
                FieldProductLocationActive = atReaderFields.IndexOf((strFieldPrefix ?? string.Empty) + "productlocationactive");
                FieldProductLocationIntegrationID = atReaderFields.IndexOf((strFieldPrefix ?? string.Empty) + "productlocationintegrationid");
                FieldSortOrder = atReaderFields.IndexOf((strFieldPrefix ?? string.Empty) + "sortorder");
            }
        }

        /// <summary>
        /// Counts the actions reported by one bulk merge; default(Changes) has every count at zero.
        /// </summary>
        public struct Changes
        {
            public int Total;

            public int Inserted;

            public int Updated;

            public int Deleted;

            /// <summary>
            /// Chaining to this() sets every field to zero before the assignments; Total is the sum
            /// of the three counts, for example 2 + 1 + 0 = 3.
            /// </summary>
            public Changes(int intInserted, int intUpdated, int intDeleted) : this()
            {
                Total = intInserted + intUpdated + intDeleted;

                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
    }
}
