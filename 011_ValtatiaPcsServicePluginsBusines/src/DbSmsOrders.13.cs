/*
 * Writes batches of DbSmsOrders rows to SQL Server in bulk, either merging them or deleting them.
 * Each batch is first copied with SqlBulkCopy into the #Source table. A command built by
 * CreateBulkMerge or CreateBulkDelete then runs against that table. For merges, ProcessMergeAsync
 * reads the command's result rows, assigns OrderID values back to the matching items and counts
 * the rows by action. The #Source table is dropped afterwards, except when a call fails inside a
 * transaction.
 */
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
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        #region Public SSC

        public async static Task<Changes> BulkMergeAsync(List<DbSmsOrders> list, SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            // Only items flagged as new or dirty are sent. For example, a list of five items with
            // two dirty ones uploads just those two.
            var items = new LinkedList<DbSmsOrders>();

            foreach (var it in list)
            {
                if (it.m_blnIsNew || it.m_blnIsDirty)
                {
                    items.AddLast(it);
                }
            }

            // Insert and update are enabled and delete is disabled. The index of each item in this
            // array is what the merge results refer back to.
            return await BulkMergeAsync(items.ToArray(), true, true, false, sqlConnection, sqlTransaction);
        }

        public async static Task<Changes> BulkMergeWithDeleteAsync(List<DbSmsOrders> list, SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            // Sends every item regardless of its flags, and enables the delete option as well as
            // insert and update.
            return await BulkMergeAsync(list.ToArray(), true, true, true, sqlConnection, sqlTransaction);
        }

        private async static Task<Changes> BulkMergeAsync(DbSmsOrders[] items, bool insert, bool update, bool delete, SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            Exception e = null;

            // The temp table is created before the try block, so a failure here propagates before
            // the cleanup logic exists and nothing is dropped.
            await CreateMergeSourceTempTableAsync(sqlConnection, sqlTransaction);

            Changes result = default(Changes);

            try
            {
                await UploadMergeRecordsToTempAsync(items, sqlConnection, sqlTransaction);

                var sqlCommand = CreateBulkMerge(insert, update, delete, null, sqlConnection, sqlTransaction);

                try
                {
                    result = await ProcessMergeAsync(items, sqlCommand, sqlConnection, sqlTransaction);
                }
                finally
                {
                    sqlCommand.Dispose();
                }
            }
            catch (Exception exc)
            {
                e = exc;
            }
            finally
            {
                // On success, or when no transaction is in use, #Source is dropped. On a failure
                // inside a transaction, the drop is skipped and the exception is rethrown below.
                if (e == null || sqlTransaction == null)
                {
                    DropSourceTempTable(sqlConnection, sqlTransaction);
                }
            }

            if (e != null)
            {
                throw e;
            }

            // The flags are cleared only after the merge succeeds. A failed batch keeps its items
            // marked new or dirty, so the same items are sent again on the next call.
            foreach (var item in items)
            {
                item.m_blnIsNew = false;
                item.m_blnIsDirty = false;
            }

            return result;
        }

        public async static Task<int> BulkDeleteAsync(List<DbSmsOrders> items, SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            return await BulkDeleteAsync(items.ToArray(), sqlConnection, sqlTransaction);
        }

        /// <summary>
        /// Has the same create, upload, run and drop flow as the merge, but returns the
        /// affected-row count from ExecuteNonQueryAsync instead of a Changes value.
        /// </summary>
        private async static Task<int> BulkDeleteAsync(DbSmsOrders[] items, SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            Exception e = null;

            await CreateDeleteSourceTempTableAsync(sqlConnection, sqlTransaction);

            try
            {
                using (var table = CreateBulkDeleteTable())
                {
                    foreach (var item in items)
                    {
                        var row = table.NewRow();

                        item.SetRowDelete(row);

                        table.Rows.Add(row);
                    }

                    using (var bulkCopy = new SqlBulkCopy(sqlConnection, SqlBulkCopyOptions.Default, sqlTransaction))
                    {
                        // Writes into the #Source table created just above, which must already
                        // exist on this connection.
                        bulkCopy.DestinationTableName = "#Source";

                        foreach (DataColumn column in table.Columns)
                        {
                            // Columns are mapped by name, so the DataTable's column order does not
                            // need to match #Source. However, every column name must exist in
                            // #Source, or the write fails.
                            bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                        }

                        await bulkCopy.WriteToServerAsync(table);
                    }
                }

                using (var sqlCommand = CreateBulkDelete(sqlConnection, sqlTransaction))
                {
                    // Returning from inside the try still runs the finally block, so #Source is
                    // dropped before the count reaches the caller.
                    return await sqlCommand.ExecuteNonQueryAsync();
                }
            }
            catch (Exception exc)
            {
                e = exc;
            }
            finally
            {
                if (e == null || sqlTransaction == null)
                {
                    DropSourceTempTable(sqlConnection, sqlTransaction);
                }
            }

            if (e != null)
            {
                throw e;
            }

            return default(int);
        }

        #endregion

        #region Private SSC

        private async static Task UploadMergeRecordsToTempAsync(DbSmsOrders[] items, SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            using (var table = CreateBulkMergeTable())
            {
                foreach (var item in items)
                {
                    var row = table.NewRow();

                    // SetRowUpsert fills the row from the item. The rows are added in array order,
                    // matching the indexes that the merge later reports back.
                    item.SetRowUpsert(row);

                    table.Rows.Add(row);
                }

                using (var bulkCopy = new SqlBulkCopy(sqlConnection, SqlBulkCopyOptions.Default, sqlTransaction))
                {
                    bulkCopy.DestinationTableName = "#Source";

                    foreach (DataColumn column in table.Columns)
                    {
                        bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                    }

                    await bulkCopy.WriteToServerAsync(table);
                }
            }
        }

        private async static Task<Changes> ProcessMergeAsync(DbSmsOrders[] items, SqlCommand sqlCommand, SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            int insertCount = 0;
            int updateCount = 0;
            int deleteCount = 0;

            using (var sqlDataReader = await sqlCommand.ExecuteReaderAsync())
            {
                while (await sqlDataReader.ReadAsync())
                {
                    // Result column 2 holds the item's array index, column 0 the database OrderID,
                    // and column 1 the action name. For example, the row (42, "INSERT", 3) sets
                    // items[3].OrderID to 42 and adds one to the insert count. When column 2 is
                    // null, no item is updated.
                    if (!sqlDataReader.IsDBNull(2))
                    {
                        items[Conversions.ToInteger(sqlDataReader[2])].OrderID = Conversions.ToInteger(sqlDataReader[0]);
                    }

                    // ToLower makes the action match case-insensitive. Any action other than
                    // insert, update or delete is read but not counted.
                    switch (Conversions.ToString(sqlDataReader[1]).ToLower())
                    {
                        case "insert":
                            // The checked arithmetic throws OverflowException instead of wrapping
                            // if a count passes int.MaxValue.
                            insertCount = checked(insertCount + 1);
                            break;

                        case "update":
                            updateCount = checked(updateCount + 1);
                            break;

                        case "delete":
                            deleteCount = checked(deleteCount + 1);
                            break;
                    } // End switch
                } // End while
            } // End using

            return new Changes(insertCount, updateCount, deleteCount);
        }

        #endregion
    }
}
