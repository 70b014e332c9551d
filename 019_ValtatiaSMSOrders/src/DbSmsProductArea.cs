/*
 * Maps rows of the [ProductArea] SQL Server table to change-tracked objects and writes them back,
 * one record at a time or in bulk. Single records load through CreateSelect and the reader
 * constructors. Save then chooses INSERT or UPDATE from two flags, m_blnIsNew and m_blnIsDirty,
 * which the property setters and the save paths keep. The bulk paths create a session temp table
 * #Source, bulk-copy the records into it, run a MERGE or a joined DELETE against [ProductArea] and
 * then drop #Source, so every step must use the same connection and transaction. Each operation
 * has a synchronous and an async twin that take the same steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// Instances start either new, from the public parameterless constructor, or loaded, from the
    /// reader constructors, which leave m_blnIsNew false. Setters raise PropertyChanged only when
    /// the value really changes, so reassigning the same value raises no event.
    /// </summary>
    internal class DbSmsProductArea : INotifyPropertyChanged
    {
        /// <summary>
        /// Used as SqlCommand.CommandTimeout, which counts seconds, so each command may run up to
        /// 30000 seconds before it times out.
        /// </summary>
        public const int SQLTIMEOUT = 30000;
        /// <summary>
        /// Names the bit column in #Source and in the merge DataTable that tells the MERGE which
        /// matched rows to update. The same name is also written out literally in SetRowMerge,
        /// CreateBulkMergeTable, the temp table SQL and CreateBulkMerge.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        /// <summary>
        /// The five columns in the same order as the SELECT list and the positions 0 to 4 read by
        /// the reader constructor. FieldLengths and FieldPrecisions line up with this array by
        /// index, so index 1 gives [ProductAreaDescription] a length of 50.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[] { "[ProductAreaID]", "[ProductAreaDescription]", "[ProductAreaActive]", "[ProductAreaSortOrder]", "[IntegrationSystemProductAreaID]" };
        /// <summary>
        /// Maximum lengths by column index; null means no length applies, as for the integer and
        /// bit columns.
        /// </summary>
        public static readonly int?[] FieldLengths = new int?[] { default(int?), 50, default(int?), default(int?), 150 };
        /// <summary>
        /// No column carries a precision, so every entry is null.
        /// </summary>
        public static readonly int?[] FieldPrecisions = new int?[] { default(int?), default(int?), default(int?), default(int?), default(int?) };
        /// <summary>
        /// Same values as FieldLengths[1] and FieldLengths[4], exposed by name.
        /// </summary>
        public static readonly int FieldLength_ProductAreaDescription = 50;
        public static readonly int FieldLength_IntegrationSystemProductAreaID = 150;
        private int m_intProductAreaID;
        private string m_strProductAreaDescription;
        private bool m_blnProductAreaActive;
        private int? m_intProductAreaSortOrder;
        private string m_strIntegrationSystemProductAreaID;
        /// <summary>
        /// True from the public constructor until a Save, SaveAsync or successful bulk merge. It
        /// decides between INSERT and UPDATE, and whether Delete does anything.
        /// </summary>
        private bool m_blnIsNew;
        /// <summary>
        /// Set by every setter except the ProductAreaID setter. Save reads it to skip unchanged
        /// records, and SetRowMerge copies it into __MODIFIED__ so the bulk MERGE updates only
        /// changed rows.
        /// </summary>
        private bool m_blnIsDirty;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Save and the merge paths assign generated keys through this setter. Because it leaves
        /// m_blnIsDirty alone, that assignment does not count as an edit, though it still raises
        /// PropertyChanged when the value differs.
        /// </summary>
        public int ProductAreaID
        {
            get
            {
                return m_intProductAreaID;
            }
            set
            {
                if (!(m_intProductAreaID == value))
                {
                    m_intProductAreaID = value;
                    RaisePropertyChanged(nameof(ProductAreaID));
                }
            }
        }
        public string ProductAreaDescription
        {
            get
            {
                return m_strProductAreaDescription;
            }
            set
            {
                // Static string.Equals treats two nulls as equal and compares ordinally, so only a
                // real text change marks the record dirty.
                if (!string.Equals(m_strProductAreaDescription, value))
                {
                    m_strProductAreaDescription = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(ProductAreaDescription));
                }
            }
        }
        public bool ProductAreaActive
        {
            get
            {
                return m_blnProductAreaActive;
            }
            set
            {
                if (!(m_blnProductAreaActive == value))
                {
                    m_blnProductAreaActive = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(ProductAreaActive));
                }
            }
        }
        public int? ProductAreaSortOrder
        {
            get
            {
                return m_intProductAreaSortOrder;
            }
            set
            {
                // object.Equals boxes both nullable values, so going from null to null is no
                // change while going from null to 0 is one.
                if (!object.Equals(m_intProductAreaSortOrder, value))
                {
                    m_intProductAreaSortOrder = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(ProductAreaSortOrder));
                }
            }
        }
        public string IntegrationSystemProductAreaID
        {
            get
            {
                return m_strIntegrationSystemProductAreaID;
            }
            set
            {
                if (!string.Equals(m_strIntegrationSystemProductAreaID, value))
                {
                    m_strIntegrationSystemProductAreaID = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged(nameof(IntegrationSystemProductAreaID));
                }
            }
        }
        /// <summary>
        /// The only path that produces a new record. Its ProductAreaID stays 0 until an insert
        /// returns the generated key.
        /// </summary>
        public DbSmsProductArea()
        {
            m_blnIsNew = true;
        }
        /// <summary>
        /// Reads by position, so the reader's columns must come in the order CreateSelect writes
        /// them. A NULL sort order becomes null, and a NULL integration ID is passed on as null
        /// rather than DBNull. The record counts as already stored because m_blnIsNew is left
        /// false.
        /// </summary>
        protected DbSmsProductArea(SqlDataReader drReader)
        {
            m_intProductAreaID = Conversions.ToInteger(drReader[0]);
            m_strProductAreaDescription = Conversions.ToString(drReader[1]);
            m_blnProductAreaActive = Conversions.ToBoolean(drReader[2]);
            m_intProductAreaSortOrder = (drReader.IsDBNull(3) ? default(int?) : Conversions.ToInteger(drReader[3]));
            m_strIntegrationSystemProductAreaID = Conversions.ToString(drReader.IsDBNull(4) ? null : drReader[4]);
        }
        /// <summary>
        /// Used when the reader's column set or order is unknown, such as a joined query. A column
        /// whose ordinal is -1 is skipped, and its field keeps its default of 0, null or false. As
        /// with the positional constructor, the record counts as already stored.
        /// </summary>
        public DbSmsProductArea(SqlDataReader drReader, DbSmsProductArea.Ordinals oOrdinals)
        {
            if (oOrdinals.FieldProductAreaID > -1)
            {
                m_intProductAreaID = Conversions.ToInteger(drReader[oOrdinals.FieldProductAreaID]);
            }
            if (oOrdinals.FieldProductAreaDescription > -1)
            {
                m_strProductAreaDescription = Conversions.ToString(drReader[oOrdinals.FieldProductAreaDescription]);
            }
            if (oOrdinals.FieldProductAreaActive > -1)
            {
                m_blnProductAreaActive = Conversions.ToBoolean(drReader[oOrdinals.FieldProductAreaActive]);
            }
            if (oOrdinals.FieldProductAreaSortOrder > -1)
            {
                m_intProductAreaSortOrder = (drReader.IsDBNull(oOrdinals.FieldProductAreaSortOrder) ? default(int?) : Conversions.ToInteger(drReader[oOrdinals.FieldProductAreaSortOrder]));
            }
            if (oOrdinals.FieldIntegrationSystemProductAreaID > -1)
            {
                m_strIntegrationSystemProductAreaID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldIntegrationSystemProductAreaID) ? null : drReader[oOrdinals.FieldIntegrationSystemProductAreaID]);
            }
        }
        /// <summary>
        /// Copying the delegate to a local first means a handler removed on another thread between
        /// the null check and the call cannot cause a null dereference.
        /// </summary>
        protected void RaisePropertyChanged(string strPropertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }
        /// <summary>
        /// Parameter positions follow the order in which CreateInsert adds them, so reordering
        /// either side sends values to the wrong columns. A null sort order or null integration ID
        /// becomes DBNull, so the database stores NULL.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_strProductAreaDescription;
            scCommand.Parameters[1].Value = m_blnProductAreaActive;
            scCommand.Parameters[2].Value = (m_intProductAreaSortOrder.HasValue ? m_intProductAreaSortOrder.GetValueOrDefault() : ((object)DBNull.Value));
            scCommand.Parameters[3].Value = m_strIntegrationSystemProductAreaID ?? ((object)DBNull.Value);
        }
        /// <summary>
        /// Position 0 is the key used in the WHERE clause, and the rest follow the parameter order
        /// of CreateUpdate.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_intProductAreaID;
            scCommand.Parameters[1].Value = m_strProductAreaDescription;
            scCommand.Parameters[2].Value = m_blnProductAreaActive;
            scCommand.Parameters[3].Value = (m_intProductAreaSortOrder.HasValue ? m_intProductAreaSortOrder.GetValueOrDefault() : ((object)DBNull.Value));
            scCommand.Parameters[4].Value = m_strIntegrationSystemProductAreaID ?? ((object)DBNull.Value);
        }
        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_intProductAreaID;
        }
        /// <summary>
        /// Fills a row built by CreateBulkMergeTable. Positions 0 to 4 hold the data columns, and
        /// the dirty flag goes to __MODIFIED__ so a matched row is updated only when the object was
        /// changed. A new record writes its ProductAreaID of 0 here.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = m_intProductAreaID;
            drRow[1] = m_strProductAreaDescription;
            drRow[2] = m_blnProductAreaActive;
            drRow[3] = (m_intProductAreaSortOrder.HasValue ? m_intProductAreaSortOrder.GetValueOrDefault() : ((object)DBNull.Value));
            drRow[4] = m_strIntegrationSystemProductAreaID ?? ((object)DBNull.Value);
            drRow["__MODIFIED__"] = m_blnIsDirty;
        }
        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = m_intProductAreaID;
        }
        /// <summary>
        /// Counts every row of [ProductArea], since CreateCount gets no filter here.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            int result;
            using SqlCommand sqlCommand = CreateCount(null, null, scConnection, stTransaction);
            result = Conversions.ToInteger(LoadFromScalar(sqlCommand));
            return result;
        }
        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            int result;
            using SqlCommand sqlCommand = CreateCount(null, null, scConnection, stTransaction);
            result = Conversions.ToInteger(await LoadFromScalarAsync(sqlCommand));
            return result;
        }
        /// <summary>
        /// Returns an empty list, not null, when the table has no rows. No ORDER BY is added, so
        /// the server decides the row order.
        /// </summary>
        public static List<DbSmsProductArea> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            List<DbSmsProductArea> result;
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                result = LoadFromCommandList(scCommand);
            }
            return result;
        }
        public static async Task<List<DbSmsProductArea>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            List<DbSmsProductArea> result;
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                result = await LoadFromCommandListAsync(scCommand);
            }
            return result;
        }
        /// <summary>
        /// The ID goes in as a typed parameter while the condition text is fixed. Returns null when
        /// no row has that ID.
        /// </summary>
        public static DbSmsProductArea LoadByID(int intProductAreaID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DbSmsProductArea result;
            using (SqlCommand scCommand = CreateSelect(new string[1] { "[ProductAreaID] = @ProductAreaID" }, new SqlParameter[1] { CreateParam("@ProductAreaID", SqlDbType.Int, intProductAreaID) }, null, scConnection, stTransaction))
            {
                result = LoadFromCommand(scCommand);
            }
            return result;
        }
        public static async Task<DbSmsProductArea> LoadByIDAsync(int intProductAreaID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DbSmsProductArea result;
            using (SqlCommand scCommand = CreateSelect(new string[1] { "[ProductAreaID] = @ProductAreaID" }, new SqlParameter[1] { CreateParam("@ProductAreaID", SqlDbType.Int, intProductAreaID) }, null, scConnection, stTransaction))
            {
                result = await LoadFromCommandAsync(scCommand);
            }
            return result;
        }
        /// <summary>
        /// A new record runs the INSERT and copies the key from the first result row into
        /// ProductAreaID. An existing dirty record runs the UPDATE, and an existing clean record
        /// runs nothing. Flags are cleared only after the command succeeds, so an exception leaves
        /// them set and a retry repeats the same statement.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (SqlCommand sqlCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(sqlCommand);
                    using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
                    {
                        try
                        {
                            // The INSERT returns one row holding the generated key. If no row
                            // comes back, the ID stays 0 but the record is still marked as stored.
                            if (sqlDataReader.Read())
                            {
                                ProductAreaID = Conversions.ToInteger(sqlDataReader[0]);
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
                return;
            }
            if (m_blnIsDirty)
            {
                using SqlCommand sqlCommand2 = CreateUpdate(scConnection, stTransaction);
                SetParamsUpdate(sqlCommand2);
                sqlCommand2.ExecuteNonQuery();
                m_blnIsNew = false;
                m_blnIsDirty = false;
            }
        }
        /// <summary>
        /// Makes the same decisions as Save with the branches in reverse order, so an existing
        /// clean record returns at once.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                if (m_blnIsDirty)
                {
                    using (SqlCommand sqlCommand = CreateUpdate(scConnection, stTransaction))
                    {
                        SetParamsUpdate(sqlCommand);
                        await sqlCommand.ExecuteNonQueryAsync();
                        m_blnIsNew = false;
                        m_blnIsDirty = false;
                    }
                }
                return;
            }
            using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
            {
                SetParamsInsert(scCommand);
                using SqlDataReader sqlDataReader = await scCommand.ExecuteReaderAsync();
                if (await sqlDataReader.ReadAsync())
                {
                    ProductAreaID = Conversions.ToInteger(sqlDataReader[0]);
                }
                m_blnIsNew = false;
                m_blnIsDirty = false;
            }
        }
        /// <summary>
        /// A record that was never saved has no row, so nothing runs. The flags are not changed
        /// after a delete.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using SqlCommand scCommand = CreateDelete(scConnection, stTransaction);
                SetParamsDelete(scCommand);
                scCommand.ExecuteNonQuery();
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
        /// Only new or dirty records are sent to the merge, so a list of unchanged records gives an
        /// empty upload and a Changes of all zeros. Deletes are off, so rows missing from the list
        /// are kept.
        /// </summary>
        public static Changes Save(List<DbSmsProductArea> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            LinkedList<DbSmsProductArea> linkedList = new LinkedList<DbSmsProductArea>();
            foreach (DbSmsProductArea lstRecord in lstRecords)
            {
                if (lstRecord.m_blnIsNew || lstRecord.m_blnIsDirty)
                {
                    linkedList.AddLast(lstRecord);
                }
            }
            return BulkMerge(linkedList.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
        }
        public static async Task<Changes> SaveAsync(List<DbSmsProductArea> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            LinkedList<DbSmsProductArea> linkedList = new LinkedList<DbSmsProductArea>();
            foreach (DbSmsProductArea lstRecord in lstRecords)
            {
                if (lstRecord.m_blnIsNew || lstRecord.m_blnIsDirty)
                {
                    linkedList.AddLast(lstRecord);
                }
            }
            return await BulkMergeAsync(linkedList.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
        }
        /// <summary>
        /// Sends every record and turns deletes on with no partition fields, so any [ProductArea]
        /// row whose ID is not in the list is deleted; an empty list removes every row. Clean
        /// records still match but are not updated, because their __MODIFIED__ is 0.
        /// </summary>
        public static Changes Sync(List<DbSmsProductArea> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
        }
        public static async Task<Changes> SyncAsync(List<DbSmsProductArea> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
        }
        /// <summary>
        /// Returns the number of rows the joined DELETE affected; an ID missing from the table adds
        /// nothing. The objects and their flags are left as they are.
        /// </summary>
        public static int Delete(List<DbSmsProductArea> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }
        public static async Task<int> DeleteAsync(List<DbSmsProductArea> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }
        /// <summary>
        /// The order is fixed: create #Source, fill it, run the MERGE, then drop #Source. The
        /// create step sits before the try, so if it fails nothing is dropped. Any error in the
        /// later steps is caught, held and rethrown after cleanup. The drop runs when everything
        /// succeeded or when no transaction was passed, and is skipped when a step failed inside
        /// the caller's transaction.
        /// </summary>
        protected static Changes BulkMerge(DbSmsProductArea[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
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
            catch (Exception exCaught)
            {
                // The ProjectData calls keep the Visual Basic runtime's error state in step with
                // the caught exception; here the exception is only stored.
                ProjectData.SetProjectError(exCaught);
                Exception exCurrent = exCaught;
                ex = exCurrent;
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
            // Reached only without an error, so a failed merge leaves every record's flags as they
            // were and the records can be saved again. On success the flags are cleared for every
            // record passed in, including rows the MERGE did not touch.
            DbSmsProductArea[] array = atRecords;
            foreach (DbSmsProductArea dbSmsProductArea in array)
            {
                dbSmsProductArea.m_blnIsNew = false;
                dbSmsProductArea.m_blnIsDirty = false;
            }
            return result;
        }
        /// <summary>
        /// Same steps and error handling as BulkMerge. The drop in the finally block runs
        /// synchronously.
        /// </summary>
        protected static async Task<Changes> BulkMergeAsync(DbSmsProductArea[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes result = default(Changes);
            Exception ex = null;
            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    result = await ProcessMergeAsync(atRecords, scMerge, scConnection, stTransaction);
                }
            }
            catch (Exception exCaught)
            {
                ProjectData.SetProjectError(exCaught);
                Exception exCurrent = exCaught;
                ex = exCurrent;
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
            DbSmsProductArea[] array = atRecords;
            foreach (DbSmsProductArea dbSmsProductArea in array)
            {
                dbSmsProductArea.m_blnIsNew = false;
                dbSmsProductArea.m_blnIsDirty = false;
            }
            return result;
        }
        /// <summary>
        /// Same create, fill, run and drop pattern as BulkMerge, except that #Source holds only
        /// ProductAreaID and the statement is a DELETE joined on it.
        /// </summary>
        protected static int BulkDelete(DbSmsProductArea[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int result = default(int);
            Exception ex = null;
            CreateDeleteSourceTempTable(scConnection, stTransaction);
            try
            {
                using (DataTable dataTable = CreateBulkDeleteTable())
                {
                    DbSmsProductArea[] array = atRecords;
                    foreach (DbSmsProductArea dbSmsProductArea in array)
                    {
                        DataRow drRow = dataTable.NewRow();
                        dbSmsProductArea.SetRowDelete(drRow);
                        dataTable.Rows.Add(drRow);
                    }
                    using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
                    sqlBulkCopy.DestinationTableName = "#Source";
                    // Mapping by name rather than by position lines each DataTable column up with
                    // the #Source column of the same name.
                    foreach (DataColumn column in dataTable.Columns)
                    {
                        sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                    }
                    sqlBulkCopy.WriteToServer(dataTable);
                }
                using (SqlCommand scCommand = CreateBulkDelete(scConnection, stTransaction))
                {
                    result = scCommand.ExecuteNonQuery();
                }
            }
            catch (Exception exCaught)
            {
                ProjectData.SetProjectError(exCaught);
                Exception exCurrent = exCaught;
                ex = exCurrent;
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
        /// Same steps and error handling as BulkDelete, with the bulk copy and DELETE awaited and
        /// the drop run synchronously.
        /// </summary>
        protected static async Task<int> BulkDeleteAsync(DbSmsProductArea[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int result = default(int);
            Exception ex = null;
            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                using (DataTable dataTable = CreateBulkDeleteTable())
                {
                    DbSmsProductArea[] array = atRecords;
                    foreach (DbSmsProductArea dbSmsProductArea in array)
                    {
                        DataRow drRow = dataTable.NewRow();
                        dbSmsProductArea.SetRowDelete(drRow);
                        dataTable.Rows.Add(drRow);
                    }
                    using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
                    sqlBulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn column in dataTable.Columns)
                    {
                        sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                    }
                    await sqlBulkCopy.WriteToServerAsync(dataTable);
                }
                using (SqlCommand scCommand = CreateBulkDelete(scConnection, stTransaction))
                {
                    result = await scCommand.ExecuteNonQueryAsync();
                }
            }
            catch (Exception exCaught)
            {
                ProjectData.SetProjectError(exCaught);
                Exception exCurrent = exCaught;
                ex = exCurrent;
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
        /// Reads the MERGE output, one row per action: column 0 is INSERTED.[ProductAreaID], column
        /// 1 the action name and column 2 the source row's __RecordIndex__. Because __RecordIndex__
        /// counts from 0 in upload order, it is the record's position in atRecords: an output index
        /// of 2 with ID 57 sets atRecords[2].ProductAreaID to 57.
        /// </summary>
        protected static Changes ProcessMerge(DbSmsProductArea[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = default(int);
            int intUpdated = default(int);
            int intDeleted = default(int);
            using (SqlDataReader sqlDataReader = scMerge.ExecuteReader())
            {
                try
                {
                    while (sqlDataReader.Read())
                    {
                        // Delete rows have no source row, so their index is NULL and no record is
                        // touched. For an update the written-back ID equals the existing one, so
                        // the setter raises no event; for an insert it is the new key.
                        if (!sqlDataReader.IsDBNull(2))
                        {
                            atRecords[Conversions.ToInteger(sqlDataReader[2])].ProductAreaID = Conversions.ToInteger(sqlDataReader[0]);
                        }
                        // Lower-casing and a binary comparison map INSERT, UPDATE and DELETE to
                        // the three counters. Any other text is counted nowhere.
                        string strAction = Conversions.ToString(sqlDataReader[1]).ToLower();
                        if (Operators.CompareString(strAction, "insert", TextCompare: false) != 0)
                        {
                            if (Operators.CompareString(strAction, "update", TextCompare: false) == 0)
                            {
                                intUpdated++;
                            }
                            else if (Operators.CompareString(strAction, "delete", TextCompare: false) == 0)
                            {
                                intDeleted++;
                            }
                        }
                        else
                        {
                            intInserted++;
                        }
                    }
                }
                finally
                {
                    sqlDataReader.Close();
                }
            }
            return new Changes(intInserted, intUpdated, intDeleted);
        }
        /// <summary>
        /// Same output handling as ProcessMerge, with the reader advanced asynchronously.
        /// </summary>
        protected static async Task<Changes> ProcessMergeAsync(DbSmsProductArea[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = default(int);
            int intUpdated = default(int);
            int intDeleted = default(int);
            using (SqlDataReader sqlDataReader = await scMerge.ExecuteReaderAsync())
            {
                try
                {
                    while (await sqlDataReader.ReadAsync())
                    {
                        if (!sqlDataReader.IsDBNull(2))
                        {
                            atRecords[Conversions.ToInteger(sqlDataReader[2])].ProductAreaID = Conversions.ToInteger(sqlDataReader[0]);
                        }
                        string strAction = Conversions.ToString(sqlDataReader[1]).ToLower();
                        if (Operators.CompareString(strAction, "insert", TextCompare: false) != 0)
                        {
                            if (Operators.CompareString(strAction, "update", TextCompare: false) == 0)
                            {
                                intUpdated++;
                            }
                            else if (Operators.CompareString(strAction, "delete", TextCompare: false) == 0)
                            {
                                intDeleted++;
                            }
                        }
                        else
                        {
                            intInserted++;
                        }
                    }
                }
                finally
                {
                    sqlDataReader.Close();
                }
            }
            return new Changes(intInserted, intUpdated, intDeleted);
        }
        /// <summary>
        /// Builds a DataTable with one row per record in array order and bulk-copies it into
        /// #Source. There the IDENTITY(0, 1) column numbers the rows, and ProcessMerge later maps
        /// those numbers back to array positions. #Source must already exist on this connection.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsProductArea[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using DataTable dataTable = CreateBulkMergeTable();
            DbSmsProductArea[] array = atRecords;
            foreach (DbSmsProductArea dbSmsProductArea in array)
            {
                DataRow drRow = dataTable.NewRow();
                dbSmsProductArea.SetRowMerge(drRow);
                dataTable.Rows.Add(drRow);
            }
            using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
            sqlBulkCopy.DestinationTableName = "#Source";
            foreach (DataColumn column in dataTable.Columns)
            {
                sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
            }
            sqlBulkCopy.WriteToServer(dataTable);
        }
        /// <summary>
        /// Async twin of UploadMergeRecordsToTemp with the same row order and name mappings.
        /// </summary>
        protected static async Task UploadMergeRecordsToTempAsync(DbSmsProductArea[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            using DataTable dataTable = CreateBulkMergeTable();
            DbSmsProductArea[] array = atRecords;
            foreach (DbSmsProductArea dbSmsProductArea in array)
            {
                DataRow drRow = dataTable.NewRow();
                dbSmsProductArea.SetRowMerge(drRow);
                dataTable.Rows.Add(drRow);
            }
            using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction);
            sqlBulkCopy.DestinationTableName = "#Source";
            foreach (DataColumn column in dataTable.Columns)
            {
                sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
            }
            await sqlBulkCopy.WriteToServerAsync(dataTable);
        }
        /// <summary>
        /// #Source is a session temp table, so it exists only for this connection and must be
        /// created, used and dropped on it. Creating it fails if a #Source is still present on the
        /// connection. [__RecordIndex__] is filled by the server, and [__MODIFIED__] is NOT NULL,
        /// so every uploaded row needs a flag value.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = "CREATE TABLE [#Source] ([ProductAreaID] INT, [ProductAreaDescription] VARCHAR(MAX), [ProductAreaActive] BIT, [ProductAreaSortOrder] INT, [IntegrationSystemProductAreaID] NVARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            sqlCommand.ExecuteNonQuery();
        }
        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = "CREATE TABLE [#Source] ([ProductAreaID] INT, [ProductAreaDescription] VARCHAR(MAX), [ProductAreaActive] BIT, [ProductAreaSortOrder] INT, [IntegrationSystemProductAreaID] NVARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            await sqlCommand.ExecuteNonQueryAsync();
        }
        /// <summary>
        /// Holds only the keys to delete, matching the single column of CreateBulkDeleteTable.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = "CREATE TABLE [#Source] ([ProductAreaID] INT)";
            using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            sqlCommand.ExecuteNonQuery();
        }
        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = "CREATE TABLE [#Source] ([ProductAreaID] INT)";
            using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            await sqlCommand.ExecuteNonQueryAsync();
        }
        /// <summary>
        /// Fails if #Source does not exist, so it is called only after a create step has succeeded.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = "DROP TABLE [#Source]";
            using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            sqlCommand.ExecuteNonQuery();
        }
        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = "DROP TABLE [#Source]";
            using SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            await sqlCommand.ExecuteNonQueryAsync();
        }
        /// <summary>
        /// Column order matches the positions 0 to 4 used by SetRowMerge, followed by __MODIFIED__.
        /// [__RecordIndex__] is left out because the server assigns it.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            return new DataTable("ProductArea")
            {
                Columns = 
                {
                    { "ProductAreaID", typeof(int) },
                    { "ProductAreaDescription", typeof(string) },
                    { "ProductAreaActive", typeof(bool) },
                    { "ProductAreaSortOrder", typeof(int) },
                    { "IntegrationSystemProductAreaID", typeof(string) },
                    { "__MODIFIED__", typeof(bool) }
                }
            };
        }
        protected static DataTable CreateBulkDeleteTable()
        {
            return new DataTable("ProductArea")
            {
                Columns = 
                {
                    { "ProductAreaID", typeof(int) }
                }
            };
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
        /// Reads at most one row: further rows are ignored and an empty result gives null.
        /// </summary>
        protected static DbSmsProductArea LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsProductArea result = null;
            using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (sqlDataReader.Read())
                    {
                        result = new DbSmsProductArea(sqlDataReader);
                    }
                }
                finally
                {
                    sqlDataReader.Close();
                }
            }
            return result;
        }
        protected static async Task<DbSmsProductArea> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsProductArea result = null;
            using (SqlDataReader sqlDataReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (await sqlDataReader.ReadAsync())
                    {
                        result = new DbSmsProductArea(sqlDataReader);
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
        /// Builds one record per row with the positional constructor, so the command must select
        /// the five columns in SELECT order.
        /// </summary>
        protected static List<DbSmsProductArea> LoadFromCommandList(SqlCommand scCommand)
        {
            List<DbSmsProductArea> list = new List<DbSmsProductArea>();
            using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (sqlDataReader.Read())
                    {
                        list.Add(new DbSmsProductArea(sqlDataReader));
                    }
                }
                finally
                {
                    sqlDataReader.Close();
                }
            }
            return list;
        }
        protected static async Task<List<DbSmsProductArea>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            List<DbSmsProductArea> list = new List<DbSmsProductArea>();
            using (SqlDataReader sqlDataReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await sqlDataReader.ReadAsync())
                    {
                        list.Add(new DbSmsProductArea(sqlDataReader));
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
        /// Returns a parameter with its name, SQL type and value set in one step, used to pass
        /// filter values alongside where clauses.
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
            string cmdText = "SELECT COUNT(*)\r\nFROM [ProductArea]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                cmdText = cmdText + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
            {
                sqlCommand.Parameters.AddRange(aspParams);
            }
            return sqlCommand;
        }
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }
        /// <summary>
        /// A negative limit means no TOP clause, while 10 gives SELECT TOP (10). Where entries are
        /// joined as in CreateCount, and sort entries are joined with commas after ORDER BY. The
        /// column list order is the one the positional constructor reads.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = ((intLimit < 0) ? "SELECT " : ("SELECT TOP (" + Conversions.ToString(intLimit) + ") ")) + "[ProductAreaID], [ProductAreaDescription], [ProductAreaActive], [ProductAreaSortOrder], [IntegrationSystemProductAreaID]\r\nFROM [ProductArea]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                cmdText = cmdText + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            if (astrSort != null && astrSort.Length > 0)
            {
                cmdText = cmdText + "\r\nORDER BY " + string.Join(", ", astrSort);
            }
            SqlCommand sqlCommand = new SqlCommand(cmdText, scConnection, stTransaction);
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
            {
                sqlCommand.Parameters.AddRange(aspParams);
            }
            return sqlCommand;
        }
        /// <summary>
        /// The key is captured with OUTPUT INTO a table variable and then selected, so the command
        /// returns a single-column result that the caller reads with a data reader. Parameters are
        /// added in the order SetParamsInsert fills them.
        /// </summary>
        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = "DECLARE @Output TABLE([ProductAreaID] INT);\r\nINSERT INTO [ProductArea] ([ProductAreaDescription], [ProductAreaActive], [ProductAreaSortOrder], [IntegrationSystemProductAreaID])\r\nOUTPUT INSERTED.[ProductAreaID] INTO @Output\r\nVALUES (@ProductAreaDescription, @ProductAreaActive, @ProductAreaSortOrder, @IntegrationSystemProductAreaID);\r\nSELECT * FROM @Output";
            return new SqlCommand(cmdText, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters = 
                {
                    { "@ProductAreaDescription", SqlDbType.NVarChar },
                    { "@ProductAreaActive", SqlDbType.Bit },
                    { "@ProductAreaSortOrder", SqlDbType.Int },
                    { "@IntegrationSystemProductAreaID", SqlDbType.NVarChar }
                }
            };
        }
        /// <summary>
        /// Every column except the key is overwritten, not just the changed ones. Parameter 0 is
        /// the key used in the WHERE clause.
        /// </summary>
        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = "UPDATE [ProductArea]\r\nSET [ProductAreaDescription] = @ProductAreaDescription, [ProductAreaActive] = @ProductAreaActive, [ProductAreaSortOrder] = @ProductAreaSortOrder, [IntegrationSystemProductAreaID] = @IntegrationSystemProductAreaID\r\nWHERE ([ProductAreaID] = @ProductAreaID)";
            return new SqlCommand(cmdText, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters = 
                {
                    { "@ProductAreaID", SqlDbType.Int },
                    { "@ProductAreaDescription", SqlDbType.NVarChar },
                    { "@ProductAreaActive", SqlDbType.Bit },
                    { "@ProductAreaSortOrder", SqlDbType.Int },
                    { "@IntegrationSystemProductAreaID", SqlDbType.NVarChar }
                }
            };
        }
        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = "DELETE FROM [ProductArea]\r\nWHERE [ProductAreaID] = @ProductAreaID";
            return new SqlCommand(cmdText, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters = 
                {
                    { "@ProductAreaID", SqlDbType.Int }
                }
            };
        }
        /// <summary>
        /// Rows match on equal IDs, or when both IDs are NULL. A new record carries ID 0, so unless
        /// the table holds a row with ID 0 it is NOT MATCHED BY TARGET and inserted, and the server
        /// generates its key. Matched rows are updated only when their source __MODIFIED__ is 1.
        /// With blnDelete, every target row without a source row is deleted. BulkMerge and
        /// BulkMergeAsync pass null partition fields, so no extra conditions are added.
        /// </summary>
        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string text = "DECLARE @Output TABLE([ProductAreaID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [ProductArea] AS d\r\nUSING [#Source] AS s\r\nON (((d.[ProductAreaID] IS NOT NULL AND s.[ProductAreaID] IS NOT NULL AND d.[ProductAreaID] = s.[ProductAreaID]) OR (d.[ProductAreaID] IS NULL AND s.[ProductAreaID] IS NULL)))\r\n";
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
            {
                text = text + "AND (" + string.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
            }
            if (blnInsert)
            {
                text += "WHEN NOT MATCHED BY TARGET\r\n";
                text += "    THEN INSERT ([ProductAreaDescription], [ProductAreaActive], [ProductAreaSortOrder], [IntegrationSystemProductAreaID])\r\n";
                text += "    VALUES (s.[ProductAreaDescription], s.[ProductAreaActive], s.[ProductAreaSortOrder], s.[IntegrationSystemProductAreaID])\r\n";
            }
            if (blnDelete)
            {
                text = ((astrPartitionFields == null || astrPartitionFields.Length <= 0) ? (text + "WHEN NOT MATCHED BY SOURCE\r\n") : (text + "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n"));
                text += "    THEN DELETE\r\n";
            }
            if (blnUpdate)
            {
                // __MODIFIED__ exists only in #Source, so the unqualified name refers to the
                // source row.
                text = text + "WHEN MATCHED AND " + EscapeSqlName("__MODIFIED__") + " = 1\r\n";
                text += "    THEN UPDATE SET d.[ProductAreaDescription] = s.[ProductAreaDescription], d.[ProductAreaActive] = s.[ProductAreaActive], d.[ProductAreaSortOrder] = s.[ProductAreaSortOrder], d.[IntegrationSystemProductAreaID] = s.[IntegrationSystemProductAreaID]\r\n";
            }
            // For a delete, the INSERTED value and the source index are NULL. For inserts and
            // updates they carry the row's key and its upload position, which ProcessMerge reads
            // in this column order.
            text += "OUTPUT INSERTED.[ProductAreaID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
            text += "SELECT * FROM @Output";
            return new SqlCommand(text, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT
            };
        }
        /// <summary>
        /// Uses the same matching rule as the MERGE. ExecuteNonQuery on this command returns the
        /// number of [ProductArea] rows removed.
        /// </summary>
        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string cmdText = "DELETE d\r\nFROM [ProductArea] d\r\nINNER JOIN [#Source] s ON (((d.[ProductAreaID] IS NOT NULL AND s.[ProductAreaID] IS NOT NULL AND d.[ProductAreaID] = s.[ProductAreaID]) OR (d.[ProductAreaID] IS NULL AND s.[ProductAreaID] IS NULL)))";
            return new SqlCommand(cmdText, scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT
            };
        }
        /// <summary>
        /// Doubling closing brackets keeps the name a single identifier, so a]b becomes [a]]b].
        /// </summary>
        protected static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }
        /// <summary>
        /// Looks each column up by name once per reader, so the ordinal constructor can read
        /// columns in any order.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldProductAreaID;
            public int FieldProductAreaDescription;
            public int FieldProductAreaActive;
            public int FieldProductAreaSortOrder;
            public int FieldIntegrationSystemProductAreaID;
            /// <summary>
            /// Names are lower-cased before the search but the prefix is not, so a prefix must be
            /// given in lower case to match. With the prefix pa_, the key column must be named
            /// pa_ProductAreaID, in any case. A missing column gets -1, and with duplicate names
            /// the first one wins.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                List<string> list = new List<string>();
                int intLastField = drReader.FieldCount - 1;
                for (int i = 0; i <= intLastField; i++)
                {
                    list.Add(drReader.GetName(i).ToLower());
                }
                FieldProductAreaID = list.IndexOf((strFieldPrefix ?? string.Empty) + "productareaid");
                FieldProductAreaDescription = list.IndexOf((strFieldPrefix ?? string.Empty) + "productareadescription");
                FieldProductAreaActive = list.IndexOf((strFieldPrefix ?? string.Empty) + "productareaactive");
                FieldProductAreaSortOrder = list.IndexOf((strFieldPrefix ?? string.Empty) + "productareasortorder");
                FieldIntegrationSystemProductAreaID = list.IndexOf((strFieldPrefix ?? string.Empty) + "integrationsystemproductareaid");
            }
        }
        /// <summary>
        /// Counts from ProcessMerge, one per output row. Total is the sum, so 2 inserts, 1 update
        /// and 0 deletes give a Total of 3.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;
            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                this = default(Changes);
                Total = intInserted + intUpdated + intDeleted;
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
    }
}
