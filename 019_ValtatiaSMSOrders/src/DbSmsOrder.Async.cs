/*
 * Async persistence for DbSmsOrder: it loads one order by key, saves an order as an insert or an
 * update, deletes it, and merges or deletes whole lists through a staging temp table. Single-row
 * methods get their commands from the CreateSelect, CreateInsert, CreateUpdate and CreateDelete
 * builders and fill parameters with the matching SetParams method. The bulk paths upload rows to
 * the temp table, run a merge or delete against it, drop the table, and then clear each object's
 * flags. The m_blnIsNew and m_blnIsDirty flags are the shared state that decides what gets
 * written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders;

internal partial class DbSmsOrder: INotifyPropertyChanged
{
    public static async Task<DbSmsOrder> LoadAsync(int OrderID, SqlConnection connection = null, SqlTransaction transaction = null)
    {
            // The filter is a single equality on OrderID, and a null connection or transaction is
            // handed through unchanged to CreateSelect.
            using var selCmd = DbSmsOrder.CreateSelect(new[] {"[OrderID] = @OrderID"}, new[] {DbSmsOrder.CreateParam("@OrderID", SqlDbType.Int, OrderID)}, null, connection, transaction);
            return await DbSmsOrder.LoadFromCommandAsync(selCmd);
    }
    public async Task SaveAsync(SqlConnection connection = null, SqlTransaction transaction = null)
    {
            if (m_blnIsNew)
            {
                using var insCmd = DbSmsOrder.CreateInsert(connection, transaction);
                SetParamsInsert(insCmd);
                // The insert runs as a reader so the first column of the first returned row can
                // become the new OrderID. If no row comes back, OrderID stays as it was but the
                // flags are still cleared.
                using (var reader = await insCmd.ExecuteReaderAsync())
                {
                    if (await reader.ReadAsync())
                        OrderID = Conversions.ToInteger(reader[0]);
                }

                m_blnIsNew = false;
                m_blnIsDirty = false;
            }
            else if (m_blnIsDirty)
            {
                // This branch is reached only for an existing, modified object; an existing clean
                // object causes no database call at all.
                using var updCmd = DbSmsOrder.CreateUpdate(connection, transaction);

                SetParamsUpdate(updCmd);
                await updCmd.ExecuteNonQueryAsync();
                m_blnIsNew = false;
                m_blnIsDirty = false;
            }
    }
    public async Task DeleteAsync(SqlConnection connection = null, SqlTransaction transaction = null)
    {
            // A new object was never written, so nothing is executed for it. The flags are not
            // changed either way.
            if (!m_blnIsNew)
            {
                using var delCmd = DbSmsOrder.CreateDelete(connection, transaction);
                SetParamsDelete(delCmd);
                await delCmd.ExecuteNonQueryAsync();
            }
    }
    public static async Task<Changes> BulkMergeNoDeletesAsync(List<DbSmsOrder> objectList, SqlConnection connection, SqlTransaction transaction)
    {
            // Only new or dirty objects are staged. For example, a list of five with two dirty
            // sends two rows, and the merge then allows inserts and updates but no deletes.
            var b = new LinkedList<DbSmsOrder>();
            foreach (var o in objectList)
            {
                if (o.m_blnIsNew || o.m_blnIsDirty)
                    b.AddLast(o);
            }

            return await DbSmsOrder.BulkMergeAsync(b.ToArray(), true, true, false, connection, transaction);
    }
    public static async Task<Changes> BulkMergeAllFields(List<DbSmsOrder> objectList, SqlConnection connection, SqlTransaction transaction)
    {
            // Every object is sent regardless of its flags, and all three merge options are
            // enabled.
            return await DbSmsOrder.BulkMergeAsync(objectList.ToArray(), true, true, true, connection, transaction);
    }
    public static async Task<int> BulkDeleteAsync(List<DbSmsOrder> objectList, SqlConnection connection, SqlTransaction transaction)
    {
            return await DbSmsOrder.BulkDeleteAsync(objectList.ToArray(), connection, transaction);
    }

    private static async Task<Changes> BulkMergeAsync(DbSmsOrder[] oa, bool blnInclInserts, bool blnInclUpdates, bool blnInclDeletes, SqlConnection connection, SqlTransaction transaction)
    {
            Exception errMerge = null;
            // This runs before the try, so if it fails the finally block does not run and no drop
            // is attempted.
            await CreateMergeSourceTempTableAsync(connection, transaction);
            Changes changesDone = default;
            try
            {
                await DbSmsOrder.UploadMergeRecordsToTempAsync(oa, connection, transaction);
                SqlCommand cmdDoMerge;
                using (cmdDoMerge = DbSmsOrder.CreateBulkMerge(blnInclInserts, blnInclUpdates, blnInclDeletes, null, connection, transaction))
                {
                    changesDone = await DbSmsOrder.ProcessMergeAsync(oa, cmdDoMerge, connection, transaction);
                }
            }
            catch (Exception err)
            {
                errMerge = err;
            }
            finally
            {
                // The temp table is dropped on success, or on failure when there is no
                // transaction. A failure inside a transaction leaves the table in place.
                if (errMerge is null || transaction is null)
                    DbSmsOrder.DropSourceTempTable(connection, transaction);
            }

            // The error is raised only after cleanup, and the flags below are left untouched so
            // the objects keep their pending state.
            if (errMerge is not null)
                throw errMerge;

            // reset IsNew and IsDirty flags
            foreach (var o in oa)
            {
                // Flags are cleared for every object that was sent, whether it was inserted,
                // updated or unchanged by the merge.
                o.m_blnIsNew = false;
                o.m_blnIsDirty = false;
            }

            return changesDone;
    }
    private static async Task<int> BulkDeleteAsync(DbSmsOrder[] objectList, SqlConnection connection, SqlTransaction transaction)
    {
            int deletedCount = 0;
            SqlBulkCopy bulkCopy;
            DataTable srcTable = new();
            SqlCommand cmdBulkInsert;
            // The staging table is created synchronously, before the try, so a failure here skips
            // the drop in the finally block.
            CreateDeleteSourceTempTable(connection, transaction);
            Exception errBulkCopy = null;
            {
                var withBlock = srcTable.Columns;
                // The staging rows carry only the original key column, which is all the delete
                // needs.
                withBlock.Add("ORIG_OrderID", typeof(int));
            }

            try
            {
                if (connection.State == ConnectionState.Closed)
                    connection.Open();
                {
                    // The stored procedure receives the temp table name; it is opened on the given
                    // connection and enlisted in the transaction when one is supplied.
                    var withBlock1 = new SqlCommand("sp_InsertTempTable", connection);
                    withBlock1.CommandType = CommandType.StoredProcedure;
                    withBlock1.Parameters.Add("@TableName", SqlDbType.VarChar).Value = "#SMSOrders_MergeSrc";
                    if (transaction is not null)
                        withBlock1.Transaction = transaction;
                    await withBlock1.ExecuteNonQueryAsync();
                }

                foreach (DbSmsOrder o in objectList)
                {
                    var DR = srcTable.NewRow();
                    DR["ORIG_OrderID"] = o.OrderID;
                    srcTable.Rows.Add(DR);
                }

                // The bulk copy reuses the caller's connection and transaction so the session temp
                // table is visible to it.
                bulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.Default, transaction);
                {
                    var withBlock2 = bulkCopy;
                    withBlock2.DestinationTableName = "#SMSOrders_MergeSrc";
                    withBlock2.ColumnMappings.Add("ORIG_OrderID", "ORIG_OrderID");
                    await withBlock2.WriteToServerAsync(srcTable);
                }

                CreateBulkDelete(connection, transaction);

                if (connection.State == ConnectionState.Closed)
                    connection.Open();
                {
                    var withBlock3 = new SqlCommand("sp_SMSOrders_BulkDelete", connection);
                    withBlock3.CommandType = CommandType.StoredProcedure;
                    if (transaction is not null)
                        withBlock3.Transaction = transaction;
                    // The returned count is the rows-affected value that ExecuteNonQueryAsync
                    // reports for the stored procedure call.
                    deletedCount = await withBlock3.ExecuteNonQueryAsync();
                }
                foreach (var o in objectList)
                {
                    o.m_blnIsNew = false;
                    o.m_blnIsDirty = false;
                }
            }
            catch (Exception err)
            {
                errBulkCopy = err;
            }
            finally
            {
                // The drop follows the same rule as the merge: it happens on success or when there
                // is no transaction.
                if (errBulkCopy is null || transaction is null)
                    DbSmsOrder.DropSourceTempTable(connection, transaction);
            }

            if (errBulkCopy is not null)
                throw errBulkCopy;
            return deletedCount;
    }
}
