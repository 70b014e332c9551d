using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// Generated class for db entity SmsCompany
    /// </summary>
    public partial class DbSmsCompany : INotifyPropertyChanged
    {
        /// <summary>
        /// Deletes data asynchronously (only if the object is not new)
        /// </summary>
        /// <param name="cnn">Connection</param>
        /// <param name="txn">Transaction (nullable)</param>
        /// <returns></returns>
        public async Task DeleteDbAsync(SqlConnection cnn, SqlTransaction txn)
        {
            // A new object has no database row yet, so nothing is deleted for it.
            if (!m_blnIsNew)
            {
                using (var cmd = CreateDelete(cnn, txn))
                {
                    SetParamsDelete(cmd);
                    await cmd.ExecuteNonQueryAsync();
                }
            }
        }
        /// <summary>
        /// Saves new and changed objects of given list asynchronously
        /// </summary>
        /// <param name="objList">List of given objects</param>
        /// <param name="connection">Connection</param>
        /// <param name="transaction">Transaction (nullable)</param>
        /// <returns></returns>
        public static async Task<Changes> SaveUpdatedObjectsDbAsync(List<DbSmsCompany> objList, SqlConnection connection, SqlTransaction transaction)
        {
            var objsForMerge = new LinkedList<DbSmsCompany>();

            foreach (var obj in objList)
            {
                if (obj.m_blnIsNew || obj.m_blnIsDirty)
                {
                    objsForMerge.AddLast(obj);
                }
            }
            // Deletes are off here, so only new or dirty objects are merged. An empty selection
            // still creates, fills and drops the temp table.
            return await BulkMergeAsync(objsForMerge.ToArray(), true, true, false, connection, transaction);
        }
        /// <summary>
        /// Saves list of given objects asynchronously
        /// </summary>
        /// <param name="objsToSave">List of given objects</param>
        /// <param name="cnn">Connection</param>
        /// <param name="txn">Transaction (nullable)</param>
        /// <returns></returns>
        public static async Task<Changes> BulkMergeAsync(List<DbSmsCompany> objsToSave, SqlConnection cnn, SqlTransaction txn)
        {
            // Unlike SaveUpdatedObjectsDbAsync, this passes the delete flag as true.
            return await BulkMergeAsync(objsToSave.ToArray(), true, true, true, cnn, txn);
        }
        /// <summary>
        /// Deletes list of given objects asynchronously
        /// </summary>
        /// <param name="objsToSave">List of given objects</param>
        /// <param name="cnn">Connection</param>
        /// <param name="txn">Transaction (nullable)</param>
        /// <returns></returns>
        public static async Task<int> BulkDeleteAsync(List<DbSmsCompany> objsToSave, SqlConnection cnn, SqlTransaction txn)
        {
            return await BulkDeleteAsync(objsToSave.ToArray(), cnn, txn);
        }
        /// <summary>
        /// Bulk deletes objects from db asynchronously
        /// </summary>
        /// <param name="objsToSave">Array of given objects</param>
        /// <param name="cnn">Connection</param>
        /// <param name="txn">Transaction (nullable)</param>
        private static async Task<int> BulkDeleteAsync(DbSmsCompany[] objsToSave, SqlConnection cnn, SqlTransaction txn)
        {
            Exception lastException = null;
            int intResult = 0;

            // The temp table is created outside the try, so a failure here propagates directly and
            // no drop is attempted.
            await CreateDeleteSourceTempTableAsync(cnn, txn);
            try
            {
                using (var sourceBulkDelete = CreateBulkDeleteTable())
                {
                    foreach (var objToDelete in objsToSave)
                    {
                        var r = sourceBulkDelete.NewRow();
                        objToDelete.SetRowDelete(r);
                        sourceBulkDelete.Rows.Add(r);
                    }
                    using (var blk = new SqlBulkCopy(cnn, SqlBulkCopyOptions.Default, txn))
                    {
                        // The delete and the merge both use #Source on the same connection, so
                        // they must not run at the same time on one connection.
                        blk.DestinationTableName = "#Source";
                        // Columns are mapped by name, so the DataTable column order does not need
                        // to match #Source.
                        foreach (DataColumn c in sourceBulkDelete.Columns)
                        {
                            blk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(c.ColumnName, c.ColumnName));
                        }
                        await blk.WriteToServerAsync(sourceBulkDelete);
                    }
                }
                using (var cmd = CreateBulkDelete(cnn, txn))
                {
                    // The value returned is the number of rows the delete command affected.
                    var returnValue = await cmd.ExecuteNonQueryAsync();
                    intResult = returnValue;
                }
            }
            catch (Exception ex)
            {
                lastException = ex;
            }
            finally
            {
                // A failed run inside a transaction skips the drop, so #Source stays on the
                // connection; it is dropped on success, or on failure when there is no
                // transaction.
                if (lastException == null || txn == null)
                {
                    DropSourceTempTable(cnn, txn);
                }
            }
            // The exception is rethrown only after the temp table cleanup has run.
            if (lastException != null)
            {
                throw lastException;
            }
            return intResult;
        }
        /// <summary>
        /// Saves (multiple merge) array of given objects to db asynchronously
        /// </summary>
        /// <param name="objsToSave">Array of given objects</param>
        /// <param name="DoInserts">Flag if inserts are performed</param>
        /// <param name="DoUpdates">Flag if updates are performed</param>
        /// <param name="DoDeletes">Flag if deletes are performed</param>
        /// <param name="cnn">Connection</param>
        /// <param name="txn">Transaction</param>
        private static async Task<Changes> BulkMergeAsync(DbSmsCompany[] objsToSave, bool DoInserts, bool DoUpdates, bool DoDeletes, SqlConnection cnn, SqlTransaction txn)
        {
            Exception lastException = null;
            Changes chngResult = default(Changes);
            await CreateMergeSourceTempTableAsync(cnn, txn);
            try
            {
                await UploadMergeRecordsToTempAsync(objsToSave, cnn, txn);
                using (var cmd = CreateBulkMerge(DoInserts, DoUpdates, DoDeletes, null, cnn, txn))
                {
                    chngResult = await ProcessMergeAsync(objsToSave, cmd, cnn, txn);
                }
            }
            catch (Exception ex)
            {
                lastException = ex;
            }
            finally
            {
                // Same rule as the bulk delete: the drop is skipped only when the merge failed
                // inside a transaction.
                if (lastException == null || txn == null)
                {
                    DropSourceTempTable(cnn, txn);
                }
            }
            if (lastException != null)
            {
                throw lastException;
            }
            // Flags are cleared only after the whole merge succeeded, so on an exception the
            // objects stay new or dirty and are picked up again by the next save.
            foreach (DbSmsCompany obj in objsToSave)
            {
                obj.m_blnIsNew = false;
                obj.m_blnIsDirty = false;
            }
            return chngResult;
        }
        /// <summary>
        /// Uploads array of given objects to temp table asynchronously
        /// </summary>
        /// <param name="objsMerge">Array of given objects to upload</param>
        /// <param name="cnn">Connection</param>
        /// <param name="txn">Transaction (nullable)</param>
        private static async Task UploadMergeRecordsToTempAsync(DbSmsCompany[] objsMerge, SqlConnection cnn, SqlTransaction txn)
        {
            var mergeTable = CreateMergeTable(objsMerge);
            foreach (DbSmsCompany obj in objsMerge)
            {
                DataRow r = mergeTable.NewRow();
                obj.SetDataRow(r);
                mergeTable.Rows.Add(r);
            }
            // KeepNulls sends nulls as nulls instead of letting column defaults apply. TableLock
            // locks the temp table for the duration of the copy.
            using (var blk = new SqlBulkCopy(cnn, SqlBulkCopyOptions.CheckConstraints | SqlBulkCopyOptions.KeepNulls | SqlBulkCopyOptions.TableLock, txn))
            {
                blk.DestinationTableName = "#Source";
                foreach (DataColumn c in mergeTable.Columns)
                {
                    blk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(c.ColumnName, c.ColumnName));
                }
                await blk.WriteToServerAsync(mergeTable);
            }
        }
        /// <summary>
        /// Processes merge of given array of objects into db asynchronously
        /// </summary>
        /// <param name="objsMerge">Array of given objects to merge</param>
        /// <param name="cmd">SQL command</param>
        /// <param name="cnn">Connection</param>
        /// <param name="txn">Transaction (nullable)</param>
        private static async Task<Changes> ProcessMergeAsync(DbSmsCompany[] objsMerge, SqlCommand cmd, SqlConnection cnn, SqlTransaction txn)
        {
            int intInserts = 0;
            int intUpdates = 0;
            int intDeletes = 0;
            using (var dr = await cmd.ExecuteReaderAsync())
            {
                while (await dr.ReadAsync())
                {
                    if (!dr.IsDBNull(2))
                    {
                        // Column 2 is read as a position in objsMerge, so the temp table rows must
                        // keep the array order. Column 0 then becomes that object's CompanyID. A
                        // null position means no key is copied back.
                        objsMerge[Conversions.ToInteger(dr[2])].CompanyID = Conversions.ToInteger(dr[0]);
                    }
                    // The action text is compared in lower case. Any value other than insert,
                    // update or delete is not counted.
                    switch (Conversions.ToString(dr[1]).ToLower())
                    {
                        case "insert":
                            {
                                // Checked arithmetic throws OverflowException instead of wrapping
                                // past int.MaxValue.
                                intInserts = checked(intInserts + 1);
                                break;
                            }
                        case "update":
                            {
                                intUpdates = checked(intUpdates + 1);
                                break;
                            }
                        case "delete":
                            {
                                intDeletes = checked(intDeletes + 1);
                                break;
                            }
                    }
                }
            }
            Changes chgResult = new Changes(intInserts, intUpdates, intDeletes);
            return chgResult;
        }
    }
}
