/*
 * Maps rows of the CompanyType table in SQL Server to change-tracked objects and writes them back,
 * either one record at a time or in bulk. Single records are read through generated SELECT
 * commands and saved with parameterised INSERT, UPDATE or DELETE commands that the m_blnIsNew and
 * m_blnIsDirty flags choose between. Bulk operations copy records into a session temp table named
 * #Source with SqlBulkCopy, run one MERGE or joined DELETE against it, and then drop it. The
 * caller's connection and optional transaction are passed to every command, so all steps of one
 * bulk call share a session. Each operation has a synchronous and an async twin that follow the
 * same steps.
 */
using FluentResults;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DbSmsCompanyType : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged; the add and remove accessors below replace it
        /// atomically instead of under a lock.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEvent;
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Optimistic compare-and-swap loop: take a snapshot, build the combined delegate,
                // and publish it only if the field still holds the snapshot. If another thread
                // subscribed in between, CompareExchange returns that newer value, which differs
                // from comparand, so the loop retries from it and neither handler is lost.
                PropertyChangedEventHandler propertyChangedEvent = PropertyChangedEvent;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = propertyChangedEvent;
                    // Delegate.Combine returns a new multicast delegate and leaves comparand
                    // unchanged, so a retry can start again from a fresh snapshot.
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(comparand, value);
                    propertyChangedEvent = Interlocked.CompareExchange(ref PropertyChangedEvent, value2, comparand);
                }
                while (propertyChangedEvent != comparand);
            }
            remove
            {
                // Same retry loop as add, but with Delegate.Remove; removing a handler that is not
                // subscribed yields the same delegate, so the swap succeeds without any change.
                PropertyChangedEventHandler propertyChangedEvent = PropertyChangedEvent;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = propertyChangedEvent;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(comparand, value);
                    propertyChangedEvent = Interlocked.CompareExchange(ref PropertyChangedEvent, value2, comparand);
                }
                while (propertyChangedEvent != comparand);
            }
        }
        /// <summary>
        /// Applied as SqlCommand.CommandTimeout, which is measured in seconds, so commands here may
        /// run for up to 30000 seconds before timing out.
        /// </summary>
        public const int SQLTIMEOUT = 30000;
        /// <summary>
        /// Names the bit column in the merge DataTable and in #Source that carries each record's
        /// dirty flag into the MERGE update condition.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        /// <summary>
        /// Column names in bracketed form, in the same order as the reader ordinals 0 to 2 used by
        /// the protected constructor and the select list in CreateSelect.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[3]
        {
            "[CompanyTypeID]",
            "[CompanyTypeDesc]",
            "[CompanyTypeInactive]"
        };
        /// <summary>
        /// Parallel to EscapedSelectFields by position: only CompanyTypeDesc has a length limit
        /// (50); null means no length applies to that column.
        /// </summary>
        public static readonly int?[] FieldLengths = new int?[3]
        {
            null,
            50,
            null
        };
        /// <summary>
        /// Also parallel by position; all three entries are null, so none of the columns carries a
        /// precision.
        /// </summary>
        public static readonly int?[] FieldPrecisions = new int?[3]
        {
            null,
            null,
            null
        };
        /// <summary>
        /// Same limit as FieldLengths[1], exposed under a named constant for the description
        /// column.
        /// </summary>
        public static readonly int FieldLength_CompanyTypeDesc = 50;
        private short m_shtCompanyTypeID;
        private string m_strCompanyTypeDesc;
        private bool m_blnCompanyTypeInactive;
        /// <summary>
        /// True from the public constructor until the first successful insert or bulk merge;
        /// selects INSERT in Save and stops Delete from issuing a command.
        /// </summary>
        private bool m_blnIsNew;
        /// <summary>
        /// Set by the CompanyTypeDesc and CompanyTypeInactive setters and cleared after a save;
        /// bulk merge copies it into __MODIFIED__ so only changed rows are updated.
        /// </summary>
        private bool m_blnIsDirty;
        /// <summary>
        /// Unlike the other two properties, setting the key does not mark the record dirty, so Save
        /// reads the assigned ID after insert and merge without turning the record into a pending
        /// update.
        /// </summary>
        public short CompanyTypeID
        {
            get
            {
                return m_shtCompanyTypeID;
            }

            set
            {
                if (!object.Equals(m_shtCompanyTypeID, value))
                {
                    m_shtCompanyTypeID = value;
                    RaisePropertyChanged("CompanyTypeID");
                }
            }
        }

        public string CompanyTypeDesc
        {
            get
            {
                return m_strCompanyTypeDesc;
            }

            set
            {
                // object.Equals compares the values, so assigning an equal string or null over
                // null raises no event and leaves the dirty flag as it was.
                if (!object.Equals(m_strCompanyTypeDesc, value))
                {
                    m_strCompanyTypeDesc = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CompanyTypeDesc");
                }
            }
        }

        public bool CompanyTypeInactive
        {
            get
            {
                return m_blnCompanyTypeInactive;
            }

            set
            {
                if (!object.Equals(m_blnCompanyTypeInactive, value))
                {
                    m_blnCompanyTypeInactive = value;
                    m_blnIsDirty = true;
                    RaisePropertyChanged("CompanyTypeInactive");
                }
            }
        }

        /// <summary>
        /// Only this constructor marks a record as new; records read from a reader start clean and
        /// not new, so their first Save is an UPDATE only once a property changes.
        /// </summary>
        public DbSmsCompanyType()
        {
            m_blnIsNew = true;
        }

        /// <summary>
        /// Reads by fixed positions 0, 1 and 2, so the command must return ID, description and
        /// inactive flag in that order, as CreateSelect produces.
        /// </summary>
        protected DbSmsCompanyType(SqlDataReader drReader)
        {
            m_shtCompanyTypeID = Conversions.ToShort(RuntimeHelpers.GetObjectValue(drReader[0]));
            m_strCompanyTypeDesc = Conversions.ToString(RuntimeHelpers.GetObjectValue(drReader[1]));
            m_blnCompanyTypeInactive = Conversions.ToBoolean(RuntimeHelpers.GetObjectValue(drReader[2]));
        }

        /// <summary>
        /// Reads by looked-up positions instead, for result sets with other column orders or extra
        /// columns; a column reported as -1 by Ordinals is skipped and its field keeps its default
        /// (0, null or false).
        /// </summary>
        public DbSmsCompanyType(SqlDataReader drReader, Ordinals oOrdinals)
        {
            if (oOrdinals.FieldCompanyTypeID > -1)
            {
                m_shtCompanyTypeID = Conversions.ToShort(RuntimeHelpers.GetObjectValue(drReader[oOrdinals.FieldCompanyTypeID]));
            }

            if (oOrdinals.FieldCompanyTypeDesc > -1)
            {
                m_strCompanyTypeDesc = Conversions.ToString(RuntimeHelpers.GetObjectValue(drReader[oOrdinals.FieldCompanyTypeDesc]));
            }

            if (oOrdinals.FieldCompanyTypeInactive > -1)
            {
                m_blnCompanyTypeInactive = Conversions.ToBoolean(RuntimeHelpers.GetObjectValue(drReader[oOrdinals.FieldCompanyTypeInactive]));
            }
        }

        protected void RaisePropertyChanged(string strPropertyName)
        {
            // Copies the delegate into a local first, so a handler removed on another thread
            // between the null check and the call cannot make the call hit null.
            PropertyChangedEventHandler propertyChangedEvent = PropertyChangedEvent;
            if (propertyChangedEvent != null)
            {
                var e = new PropertyChangedEventArgs(strPropertyName);
                propertyChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Positions must match the parameter order in CreateInsert: description at 0, inactive
        /// flag at 1; the ID is left to the database.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_strCompanyTypeDesc;
            scCommand.Parameters[1].Value = m_blnCompanyTypeInactive;
        }

        /// <summary>
        /// Matches CreateUpdate: ID at 0 for the WHERE clause, then description and inactive flag.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_shtCompanyTypeID;
            scCommand.Parameters[1].Value = m_strCompanyTypeDesc;
            scCommand.Parameters[2].Value = m_blnCompanyTypeInactive;
        }

        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = m_shtCompanyTypeID;
        }

        /// <summary>
        /// Fills the four columns of CreateBulkMergeTable by position; index 3 is the __MODIFIED__
        /// flag that gates the MERGE update branch.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = m_shtCompanyTypeID;
            drRow[1] = m_strCompanyTypeDesc;
            drRow[2] = m_blnCompanyTypeInactive;
            drRow[3] = m_blnIsDirty;
        }

        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = m_shtCompanyTypeID;
        }

        /// <summary>
        /// Runs SELECT COUNT(*) over the whole table (no WHERE, since both filter arguments are
        /// null) and converts the scalar to int.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(LoadFromScalar(scCommand));
            }
        }

        public async static Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(RuntimeHelpers.GetObjectValue(await LoadFromScalarAsync(scCommand)));
            }
        }

        public static List<DbSmsCompanyType> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(scCommand);
            }
        }

        public async static Task<List<DbSmsCompanyType>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return await LoadFromCommandListAsync(scCommand);
            }
        }

        /// <summary>
        /// Returns the one row whose key equals the given ID, or null when none exists; the ID is
        /// passed as a SmallInt parameter, not spliced into the SQL.
        /// </summary>
        public static DbSmsCompanyType LoadByID(short shtCompanyTypeID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            SqlCommand scCommand;
            using (scCommand = CreateSelect(new string[1]
            {
            "[CompanyTypeID] = @CompanyTypeID"
            }, new SqlParameter[1]
            {
            CreateParam("@CompanyTypeID", SqlDbType.SmallInt, shtCompanyTypeID)
            }, null, scConnection, stTransaction))
            {
                return LoadFromCommand(scCommand);
            }
        }

        public async static Task<DbSmsCompanyType> LoadByIDAsync(short shtCompanyTypeID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new string[1]
            {
            "[CompanyTypeID] = @CompanyTypeID"
            }, new SqlParameter[1]
            {
            CreateParam("@CompanyTypeID", SqlDbType.SmallInt, shtCompanyTypeID)
            }, null, scConnection, stTransaction))
            {
                return await LoadFromCommandAsync(scCommand);
            }
        }

        /// <summary>
        /// Chooses the write by state: new records are inserted, changed existing records are
        /// updated, and unchanged existing records cause no database call at all.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);
                    // The insert command returns the generated key as a one-row result set, so it
                    // is run as a reader rather than as a non-query.
                    using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
                    {
                        try
                        {
                            if (sqlDataReader.Read())
                            {
                                // Assigned through the property, so listeners receive
                                // PropertyChanged for CompanyTypeID; if no row comes back the ID
                                // keeps its prior value.
                                CompanyTypeID = Conversions.ToShort(RuntimeHelpers.GetObjectValue(sqlDataReader[0]));
                            }
                        }
                        finally
                        {
                            sqlDataReader.Close();
                        }
                    }
                    // Clearing both flags only after the command succeeds means a failed insert
                    // leaves the record new, so a later Save attempts the insert again.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                // Update writes description and inactive flag for the row with this ID; the
                // affected row count is not checked, so a missing row raises no error.
                using (SqlCommand scCommand2 = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(scCommand2);
                    scCommand2.ExecuteNonQuery();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// Async twin of Save with the same three cases; the early return handles the
        /// existing-and-unchanged case.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (SqlCommand scCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scCommand);
                    using (SqlDataReader srReader = await scCommand.ExecuteReaderAsync())
                    {
                        if (await srReader.ReadAsync())
                        {
                            CompanyTypeID = Conversions.ToShort(RuntimeHelpers.GetObjectValue(srReader[0]));
                        }
                    }
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else
            {
                if (!m_blnIsDirty)
                {
                    return;
                }

                using (SqlCommand scCommand2 = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(scCommand2);
                    await scCommand2.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// A record never inserted has no row, so nothing is sent for it; after a delete the flags
        /// are left as they were.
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
        /// Sends only records that are new or dirty, in list order, through one bulk MERGE with
        /// inserts and updates enabled and deletes disabled. An empty or fully clean list still
        /// creates #Source and runs the MERGE over no rows, giving all counts zero.
        /// </summary>
        public static Changes Save(List<DbSmsCompanyType> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            LinkedList<DbSmsCompanyType> linkedList = new LinkedList<DbSmsCompanyType>();
            checked
            {
                foreach (DbSmsCompanyType item in lstRecords)
                {
                    if (item.m_blnIsNew || item.m_blnIsDirty)
                    {
                        linkedList.AddLast(item);
                    }
                }
                // Position in this filtered array, not in lstRecords, is what __RecordIndex__
                // refers to when generated IDs are written back.
                return BulkMerge(linkedList.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
            }
        }

        public async static Task<Changes> SaveAsync(List<DbSmsCompanyType> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            LinkedList<DbSmsCompanyType> linkedList = new LinkedList<DbSmsCompanyType>();
            checked
            {
                foreach (DbSmsCompanyType item in lstRecords)
                {
                    if (item.m_blnIsNew || item.m_blnIsDirty)
                    {
                        linkedList.AddLast(item);
                    }
                }
                return await BulkMergeAsync(linkedList.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
            }
        }

        /// <summary>
        /// Uploads every record and enables deletion with no partition fields, so any CompanyType
        /// row whose key is not among the list is deleted; passing an empty list deletes every row
        /// in the table.
        /// </summary>
        public static Changes Sync(List<DbSmsCompanyType> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
        }

        public async static Task<Changes> SyncAsync(List<DbSmsCompanyType> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
        }

        /// <summary>
        /// Removes the rows whose keys match the given records, in one joined DELETE; the result is
        /// the number of rows the database reports as affected.
        /// </summary>
        public static int Delete(List<DbSmsCompanyType> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }

        public async static Task<int> DeleteAsync(List<DbSmsCompanyType> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }

        /// <summary>
        /// Shared bulk path: create #Source, upload the records, run the MERGE, then read its
        /// output back into the records and counts. Errors are caught and rethrown after the
        /// finally block, so the temp table can be dropped first.
        /// </summary>
        protected static Changes BulkMerge(DbSmsCompanyType[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes result = default(Changes);
            Exception ex = null;
            // Created outside the try, so a failure here propagates directly and no drop is
            // attempted for a table that may not exist.
            CreateMergeSourceTempTable(scConnection, stTransaction);
            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    // The MERGE reads #Source, so the upload must finish before it runs;
                    // ProcessMerge also writes new keys back into atRecords by index.
                    result = ProcessMerge(atRecords, scMerge, scConnection, stTransaction);
                }
            }
            catch (Exception ex2)
            {
                ProjectData.SetProjectError(ex2);
                Exception ex3 = ex2;
                ex = ex3;
                ProjectData.ClearProjectError();
            }
            finally
            {
                // The drop runs on success and on any failure without a transaction; when a
                // caller's transaction is present and an error occurred, the drop is skipped and
                // #Source is left on the caller's session.
                if (ex == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }
            if (ex != null)
            {
                throw ex;
            }
            checked
            {
                // Flags are cleared only after the MERGE succeeded, so on failure every record
                // keeps its new or dirty state for a retry.
                DbSmsCompanyType[] array = atRecords;
                foreach (DbSmsCompanyType obj in array)
                {
                    obj.m_blnIsNew = false;
                    obj.m_blnIsDirty = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Async twin of BulkMerge with the same create, upload, merge, drop and flag-reset order;
        /// the drop in the finally block runs synchronously.
        /// </summary>
        protected async static Task<Changes> BulkMergeAsync(DbSmsCompanyType[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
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
            catch (Exception ex2)
            {
                ProjectData.SetProjectError(ex2);
                Exception ex3 = ex2;
                ex = ex3;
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
            checked
            {
                DbSmsCompanyType[] array = atRecords;
                foreach (DbSmsCompanyType obj in array)
                {
                    obj.m_blnIsNew = false;
                    obj.m_blnIsDirty = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Bulk delete in four steps: create a one-column #Source, copy the keys into it, delete
        /// CompanyType rows joined to it, then drop it under the same rule as BulkMerge.
        /// </summary>
        protected static int BulkDelete(DbSmsCompanyType[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int result = 0;
            Exception ex = null;
            CreateDeleteSourceTempTable(scConnection, stTransaction);
            try
            {
                DataTable dataTable = CreateBulkDeleteTable();
                try
                {
                    DbSmsCompanyType[] array = atRecords;
                    checked
                    {
                        foreach (DbSmsCompanyType obj in array)
                        {
                            DataRow dataRow = dataTable.NewRow();
                            // Only the key is copied, so description and inactive values play no
                            // part in choosing which rows are deleted.
                            obj.SetRowDelete(dataRow);
                            dataTable.Rows.Add(dataRow);
                        }
                        using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                        {
                            // SqlBulkCopy reaches the session-scoped temp table because it uses
                            // the same connection and transaction that created it.
                            sqlBulkCopy.DestinationTableName = "#Source";
                            foreach (DataColumn column in dataTable.Columns)
                            {
                                sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                            }
                            sqlBulkCopy.WriteToServer(dataTable);
                        }
                    }
                }
                finally
                {
                    if (dataTable != null)
                    {
                        dataTable.Dispose();
                    }
                }
                using (SqlCommand sqlCommand = CreateBulkDelete(scConnection, stTransaction))
                {
                    // ExecuteNonQuery returns the number of rows the DELETE removed; keys with no
                    // matching row add nothing, so the result can be less than the record count.
                    result = sqlCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex2)
            {
                ProjectData.SetProjectError(ex2);
                Exception ex3 = ex2;
                ex = ex3;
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
        /// Async twin of BulkDelete; keys are collected, copied, joined and deleted in the same
        /// order, and the drop in the finally block runs synchronously.
        /// </summary>
        protected async static Task<int> BulkDeleteAsync(DbSmsCompanyType[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int result = 0;
            Exception ex = null;
            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                DataTable dataTable = CreateBulkDeleteTable();
                try
                {
                    DbSmsCompanyType[] array = atRecords;
                    checked
                    {
                        foreach (DbSmsCompanyType obj in array)
                        {
                            DataRow dataRow = dataTable.NewRow();
                            obj.SetRowDelete(dataRow);
                            dataTable.Rows.Add(dataRow);
                        }
                        using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                        {
                            sqlBulkCopy.DestinationTableName = "#Source";
                            foreach (DataColumn column in dataTable.Columns)
                            {
                                sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                            }
                            await sqlBulkCopy.WriteToServerAsync(dataTable);
                        }
                    }
                }
                finally
                {
                    if (dataTable != null)
                    {
                        dataTable.Dispose();
                    }
                }
                using (SqlCommand sqlCommand = CreateBulkDelete(scConnection, stTransaction))
                {
                    result = await sqlCommand.ExecuteNonQueryAsync();
                }
            }
            catch (Exception ex2)
            {
                ProjectData.SetProjectError(ex2);
                Exception ex3 = ex2;
                ex = ex3;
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
        /// Reads one output row per affected target row as (key, action, record index) and counts
        /// insert, update and delete actions into a Changes value.
        /// </summary>
        protected static Changes ProcessMerge(DbSmsCompanyType[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            checked
            {
                int num = default(int);
                int num2 = default(int);
                int num3 = default(int);
                using (SqlDataReader sqlDataReader = scMerge.ExecuteReader())
                {
                    try
                    {
                        while (sqlDataReader.Read())
                        {
                            // Rows produced by WHEN NOT MATCHED BY SOURCE have no source row, so
                            // their record index is NULL and there is no record to update.
                            if (!sqlDataReader.IsDBNull(2))
                            {
                                // The index comes from #Source's IDENTITY(0, 1) column, which
                                // numbers rows in upload order, so index 2 maps back to
                                // atRecords[2]. For deleted rows INSERTED columns are NULL, but
                                // those rows are skipped above.
                                atRecords[Conversions.ToInteger(sqlDataReader[2])].CompanyTypeID = Conversions.ToShort(RuntimeHelpers.GetObjectValue(sqlDataReader[0]));
                            }
                            // MERGE reports $action as INSERT, UPDATE or DELETE; lowercasing lets
                            // the switch match, and any other text is left uncounted.
                            string text = Conversions.ToString(RuntimeHelpers.GetObjectValue(sqlDataReader[1])).ToLower();
                            switch (text)
                            {
                                case "insert":
                                    num = num + 1;
                                    break;
                                case "update":
                                    num2 = num2 + 1;
                                    break;
                                case "delete":
                                    num3 = num3 + 1;
                                    break;
                            }
                        }
                    }
                    finally
                    {
                        sqlDataReader.Close();
                    }
                }
                // Example: output rows with actions INSERT, UPDATE, INSERT give Changes(2, 1, 0)
                // with Total 3.
                return new Changes(num, num2, num3);
            }
        }

        /// <summary>
        /// Async twin of ProcessMerge, with the same NULL-index guard, write-back by index and
        /// action counting.
        /// </summary>
        protected async static Task<Changes> ProcessMergeAsync(DbSmsCompanyType[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            checked
            {
                int num = default(int);
                int num2 = default(int);
                int num3 = default(int);
                using (SqlDataReader sqlDataReader = await scMerge.ExecuteReaderAsync())
                {
                    try
                    {
                        while (await sqlDataReader.ReadAsync())
                        {
                            if (!sqlDataReader.IsDBNull(2))
                            {
                                atRecords[Conversions.ToInteger(RuntimeHelpers.GetObjectValue(sqlDataReader[2]))].CompanyTypeID = Conversions.ToShort(RuntimeHelpers.GetObjectValue(sqlDataReader[0]));
                            }
                            string text = Conversions.ToString(RuntimeHelpers.GetObjectValue(sqlDataReader[1])).ToLower();
                            switch (text)
                            {
                                case "insert":
                                    num = num + 1;
                                    break;
                                case "update":
                                    num2 = num2 + 1;
                                    break;
                                case "delete":
                                    num3 = num3 + 1;
                                    break;
                            }
                        }
                    }
                    finally
                    {
                        sqlDataReader.Close();
                    }
                }
                return new Changes(num, num2, num3);
            }
        }

        /// <summary>
        /// Builds an in-memory table with one row per record, in array order, and bulk copies it
        /// into #Source; that order fixes the __RecordIndex__ values ProcessMerge relies on.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsCompanyType[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            checked
            {
                DataTable dataTable = CreateBulkMergeTable();
                try
                {
                    DbSmsCompanyType[] array = atRecords;
                    for (int i = 0; i < array.Length; i++)
                    {
                        DbSmsCompanyType dbSmsCompanyType = array[i];
                        DataRow dataRow = dataTable.NewRow();
                        dbSmsCompanyType.SetRowMerge(dataRow);
                        dataTable.Rows.Add(dataRow);
                    }
                    // Columns are mapped by name, so __RecordIndex__, which the DataTable lacks,
                    // is filled by the server's identity counter.
                    using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        sqlBulkCopy.DestinationTableName = "#Source";
                        foreach (DataColumn column in dataTable.Columns)
                        {
                            sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                        }
                        sqlBulkCopy.WriteToServer(dataTable);
                    }
                }
                finally
                {
                    if (dataTable != null)
                    {
                        dataTable.Dispose();
                    }
                }
            }
        }

        protected async static Task UploadMergeRecordsToTempAsync(DbSmsCompanyType[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            checked
            {
                DataTable dataTable = CreateBulkMergeTable();
                try
                {
                    DbSmsCompanyType[] array = atRecords;
                    for (int i = 0; i < array.Length; i++)
                    {
                        DbSmsCompanyType dbSmsCompanyType = array[i];
                        DataRow dataRow = dataTable.NewRow();
                        dbSmsCompanyType.SetRowMerge(dataRow);
                        dataTable.Rows.Add(dataRow);
                    }
                    using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        sqlBulkCopy.DestinationTableName = "#Source";
                        foreach (DataColumn column in dataTable.Columns)
                        {
                            sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                        }
                        await sqlBulkCopy.WriteToServerAsync(dataTable);
                    }
                }
                finally
                {
                    if (dataTable != null)
                    {
                        dataTable.Dispose();
                    }
                }
            }
        }

        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Key, data, a row counter starting at 0, and the non-null dirty flag; #Source lives
            // only in this session, so a second create before the drop on the same connection
            // would fail.
            string text = "CREATE TABLE [#Source] ([CompanyTypeID] SMALLINT, [CompanyTypeDesc] VARCHAR(MAX), [CompanyTypeInactive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (SqlCommand sqlCommand = new SqlCommand(text, scConnection, stTransaction))
            {
                sqlCommand.CommandTimeout = 30000;
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Async twin; the table definition must stay the same as the synchronous one because the
        /// MERGE and the upload use both paths.
        /// </summary>
        protected async static Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = "CREATE TABLE [#Source] ([CompanyTypeID] SMALLINT, [CompanyTypeDesc] VARCHAR(MAX), [CompanyTypeInactive] BIT, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = 30000;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Holds only keys, because CreateBulkDelete joins on CompanyTypeID alone.
            string text = "CREATE TABLE [#Source] ([CompanyTypeID] SMALLINT)";
            using (SqlCommand sqlCommand = new SqlCommand(text, scConnection, stTransaction))
            {
                sqlCommand.CommandTimeout = 30000;
                sqlCommand.ExecuteNonQuery();
            }
        }

        protected async static Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = "CREATE TABLE [#Source] ([CompanyTypeID] SMALLINT)";
            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = 30000;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Used by both bulk paths, since merge and delete each create a table named #Source; the
        /// two cannot overlap on one connection.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string text = "DROP TABLE [#Source]";
            using (SqlCommand sqlCommand = new SqlCommand(text, scConnection, stTransaction))
            {
                sqlCommand.CommandTimeout = 30000;
                sqlCommand.ExecuteNonQuery();
            }
        }

        protected async static Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = "DROP TABLE [#Source]";
            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = 30000;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Column names must equal the #Source column names, because the bulk copy maps columns by
        /// name and SetRowMerge fills them by position 0 to 3.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            return new DataTable("CompanyType")
            {
                Columns = {
            {
                "CompanyTypeID",
                typeof(short)
            },
            {
                "CompanyTypeDesc",
                typeof(string)
            },
            {
                "CompanyTypeInactive",
                typeof(bool)
            },
            {
                "__MODIFIED__",
                typeof(bool)
            }
        }
            };
        }

        /// <summary>
        /// Single key column matching the delete version of #Source and filled by SetRowDelete.
        /// </summary>
        protected static DataTable CreateBulkDeleteTable()
        {
            return new DataTable("CompanyType")
            {
                Columns = {
            {
                "CompanyTypeID",
                typeof(short)
            }
        }
            };
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the query yields no rows;
        /// GetCount converts it to int.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        protected async static Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        /// <summary>
        /// Reads at most one row: extra rows are ignored and an empty result returns null.
        /// </summary>
        protected static DbSmsCompanyType LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsCompanyType result = null;
            using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (sqlDataReader.Read())
                    {
                        // Uses the positional constructor, so the command's column order must be
                        // ID, description, inactive flag.
                        result = new DbSmsCompanyType(sqlDataReader);
                    }
                }
                finally
                {
                    sqlDataReader.Close();
                }
            }
            return result;
        }

        protected async static Task<DbSmsCompanyType> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsCompanyType result = null;
            using (SqlDataReader srReader = await scCommand.ExecuteReaderAsync())
            {
                if (await srReader.ReadAsync())
                {
                    result = new DbSmsCompanyType(srReader);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds one object per row in reader order; an empty result gives an empty list, not
        /// null.
        /// </summary>
        protected static List<DbSmsCompanyType> LoadFromCommandList(SqlCommand scCommand)
        {
            List<DbSmsCompanyType> list = new List<DbSmsCompanyType>();
            using (SqlDataReader sqlDataReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (sqlDataReader.Read())
                    {
                        list.Add(new DbSmsCompanyType(sqlDataReader));
                    }
                }
                finally
                {
                    sqlDataReader.Close();
                }
            }
            return list;
        }

        protected async static Task<List<DbSmsCompanyType>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            List<DbSmsCompanyType> list = new List<DbSmsCompanyType>();
            using (SqlDataReader sqlDataReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await sqlDataReader.ReadAsync())
                    {
                        list.Add(new DbSmsCompanyType(sqlDataReader));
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
        /// Creates a typed parameter so values reach SQL Server as parameters instead of text in
        /// the SQL.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            return new SqlParameter(strName, sdtType)
            {
                Value = RuntimeHelpers.GetObjectValue(objValue)
            };
        }

        /// <summary>
        /// Starts from an unfiltered count and appends WHERE only when conditions are given; the
        /// conditions are raw SQL, so their parameters must arrive through aspParams.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string text = "SELECT COUNT(*)\r\nFROM [CompanyType]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                // Each condition is wrapped in parentheses and they are joined with AND, e.g. {"A
                // = 1", "B = 2"} gives WHERE (A = 1) AND (B = 2), so an OR inside one condition
                // cannot leak into the others.
                text = text + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            SqlCommand sqlCommand = new SqlCommand(text, scConnection, stTransaction);
            sqlCommand.CommandTimeout = 30000;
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
        /// Same clause building as CreateCount, with an optional TOP and ORDER BY; the column list
        /// is fixed in the order the positional constructor reads.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // A negative limit (the -1 passed by the shorter overload) means no TOP; 0 gives TOP
            // (0), which returns no rows.
            string text = (intLimit >= 0) ? ("SELECT TOP (" + Conversions.ToString(intLimit) + ") ") : "SELECT ";
            text = text + "[CompanyTypeID], [CompanyTypeDesc], [CompanyTypeInactive]\r\nFROM [CompanyType]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                text = text + "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            if (astrSort != null && astrSort.Length > 0)
            {
                text = text + "\r\nORDER BY " + string.Join(", ", astrSort);
            }
            SqlCommand sqlCommand = new SqlCommand(text, scConnection, stTransaction);
            sqlCommand.CommandTimeout = 30000;
            if (aspParams != null && aspParams.Length > 0)
            {
                sqlCommand.Parameters.AddRange(aspParams);
            }
            return sqlCommand;
        }

        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // OUTPUT goes into a table variable that is then selected, so the generated key comes
            // back as an ordinary result set that Save reads as row 0, column 0.
            string cmdText = "DECLARE @Output TABLE([CompanyTypeID] SMALLINT);\r\nINSERT INTO [CompanyType] ([CompanyTypeDesc], [CompanyTypeInactive])\r\nOUTPUT INSERTED.[CompanyTypeID] INTO @Output\r\nVALUES (@CompanyTypeDesc, @CompanyTypeInactive);\r\nSELECT * FROM @Output";
            return new SqlCommand(cmdText, scConnection, stTransaction)
            {
                CommandTimeout = 30000,
                Parameters =
            {
                {
                    "@CompanyTypeDesc",
                    SqlDbType.NVarChar
                },
                {
                    "@CompanyTypeInactive",
                    SqlDbType.Bit
                }
            }
            };
        }

        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Parameters are declared in the order SetParamsUpdate fills them by index: ID,
            // description, inactive flag.
            string cmdText = "UPDATE [CompanyType]\r\nSET [CompanyTypeDesc] = @CompanyTypeDesc, [CompanyTypeInactive] = @CompanyTypeInactive\r\nWHERE ([CompanyTypeID] = @CompanyTypeID)";
            return new SqlCommand(cmdText, scConnection, stTransaction)
            {
                CommandTimeout = 30000,
                Parameters =
            {
                {
                    "@CompanyTypeID",
                    SqlDbType.SmallInt
                },
                {
                    "@CompanyTypeDesc",
                    SqlDbType.NVarChar
                },
                {
                    "@CompanyTypeInactive",
                    SqlDbType.Bit
                }
            }
            };
        }

        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Deletes by key only; one parameter, filled by SetParamsDelete.
            string cmdText = "DELETE FROM [CompanyType]\r\nWHERE [CompanyTypeID] = @CompanyTypeID";
            return new SqlCommand(cmdText, scConnection, stTransaction)
            {
                CommandTimeout = 30000,
                Parameters =
            {
                {
                    "@CompanyTypeID",
                    SqlDbType.SmallInt
                }
            }
            };
        }

        /// <summary>
        /// Builds one MERGE statement whose clauses are enabled by the three flags, and collects
        /// its OUTPUT into a table variable returned by a final SELECT.
        /// </summary>
        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string text = "DECLARE @Output TABLE([CompanyTypeID] SMALLINT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n";
            text += "MERGE INTO [CompanyType] AS d\r\n";
            text += "USING [#Source] AS s\r\n";
            // Records match on equal keys, or when both keys are NULL; otherwise the row counts as
            // not matched and falls to the insert or delete branch.
            text += "ON (((d.[CompanyTypeID] IS NOT NULL AND s.[CompanyTypeID] IS NOT NULL AND d.[CompanyTypeID] = s.[CompanyTypeID]) OR (d.[CompanyTypeID] IS NULL AND s.[CompanyTypeID] IS NULL)))\r\n";
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
            {
                // Optional partition fields add equality on each named column, escaped with
                // EscapeSqlName, to narrow the match.
                text = text + "AND (" + string.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
            }
            checked
            {
                if (blnInsert)
                {
                    text += "WHEN NOT MATCHED BY TARGET\r\n";
                    text += "    THEN INSERT ([CompanyTypeDesc], [CompanyTypeInactive])\r\n";
                    text += "    VALUES (s.[CompanyTypeDesc], s.[CompanyTypeInactive])\r\n";
                }
                if (blnDelete)
                {
                    if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                    {
                        // With partitions, only target rows in the same partition may be deleted;
                        // each field must also be supplied as a parameter named @ plus the field
                        // name, since the command itself adds none.
                        text = text + "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select((string strField) => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
                    }
                    else
                    {
                        text += "WHEN NOT MATCHED BY SOURCE\r\n";
                    }
                    text += "    THEN DELETE\r\n";
                }
                if (blnUpdate)
                {
                    // The update branch fires only for rows whose uploaded dirty flag is 1, so
                    // clean records sent by Sync leave their rows untouched.
                    text = text + "WHEN MATCHED AND " + EscapeSqlName("__MODIFIED__") + " = 1\r\n";
                    text += "    THEN UPDATE SET d.[CompanyTypeDesc] = s.[CompanyTypeDesc], d.[CompanyTypeInactive] = s.[CompanyTypeInactive]\r\n";
                }
                // Every row affected by the MERGE yields one output row: key, action text and
                // source index, in the column order ProcessMerge reads.
                text += "OUTPUT INSERTED.[CompanyTypeID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
                text += "SELECT * FROM @Output";
                return new SqlCommand(text, scConnection, stTransaction)
                {
                    CommandTimeout = 30000
                };
            }
        }

        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Same key match as the MERGE ON clause, used as a join so every target row with a key
            // in #Source is deleted.
            string cmdText = "DELETE d\r\nFROM [CompanyType] d\r\nINNER JOIN [#Source] s ON (((d.[CompanyTypeID] IS NOT NULL AND s.[CompanyTypeID] IS NOT NULL AND d.[CompanyTypeID] = s.[CompanyTypeID]) OR (d.[CompanyTypeID] IS NULL AND s.[CompanyTypeID] IS NULL)))";
            return new SqlCommand(cmdText, scConnection, stTransaction)
            {
                CommandTimeout = 30000
            };
        }

        protected static string EscapeSqlName(string strName)
        {
            // Wraps a name in brackets and doubles any closing bracket, e.g. a]b becomes [a]]b].
            return "[" + strName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Maps the three columns to their positions in a reader, for the constructor that
        /// tolerates other column orders; -1 marks a missing column.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldCompanyTypeID = -1;
            public int FieldCompanyTypeDesc = -1;
            public int FieldCompanyTypeInactive = -1;
            /// <summary>
            /// Field names are matched case-insensitively by lowercasing them; strFieldPrefix is
            /// prepended as given, so only a lowercase prefix can match.
            /// </summary>
            public Ordinals(SqlDataReader drReader, string strFieldPrefix = null)
            {
                List<string> lstFields = new List<string>();
                int loopTo = checked(drReader.FieldCount - 1);
                for (int i = 0; i <= loopTo; i = checked(i + 1))
                {
                    // Reading every column name up front lets each later lookup be a list search
                    // instead of a reader call.
                    lstFields.Add(drReader.GetName(i).ToLower());
                }
                // IndexOf returns -1 when no column matches and the first position when a name
                // appears more than once.
                FieldCompanyTypeID = lstFields.IndexOf((strFieldPrefix ?? "") + "companytypeid");
                FieldCompanyTypeDesc = lstFields.IndexOf((strFieldPrefix ?? "") + "companytypedesc");
                FieldCompanyTypeInactive = lstFields.IndexOf((strFieldPrefix ?? "") + "companytypeinactive");
            }
        }

        /// <summary>
        /// Counts returned by the bulk merge; Total is the sum of the three.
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
                // checked makes an overflowing sum throw OverflowException instead of wrapping.
                Total = checked(intInserted + intUpdated + intDeleted);
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
        /// <summary>
        /// Returns the first row whose description equals strDesc, or null when none exists; with
        /// several matches, which one comes first is not fixed, since no sort is given.
        /// </summary>
        public async static Task<DbSmsCompanyType> LoadCompanyTypeByDescriptionAsync(string strDesc, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // The condition is a raw SQL fragment, so its @Desc parameter is added to the command
            // afterwards, before execution.
            using (SqlCommand sqlCommand = CreateSelect(new string[] { "CompanyTypeDesc = @Desc" }, null, null, scConnection, stTransaction))
            {
                sqlCommand.Parameters.Add("@Desc", SqlDbType.NVarChar).Value = strDesc;
                return await LoadFromCommandAsync(sqlCommand);
            }
        }
    }
}
