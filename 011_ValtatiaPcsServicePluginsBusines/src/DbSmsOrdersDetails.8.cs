/*
 * Async data access for order detail rows identified by the pair OrderID and ProductID, layered
 * over command builders and loaders kept elsewhere in the partial class. Reads build a select
 * command and hand it to a loader. Single-row saves pick insert or update from the instance's new
 * and dirty flags, which the loaders and setters share. Bulk saves push rows into a temporary
 * merge source table, run one merge command against it, then clear those flags on every row that
 * was sent.
 */
#nullable disable

using Valtatia.BusinessCentral.Api;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrdersDetails : INotifyPropertyChanged
    {
        /// <summary>
        /// Passes no conditions or parameters to CreateSelect, so the rows returned are whatever
        /// that unfiltered select yields.
        /// </summary>
        public static async Task<List<DbSmsOrdersDetails>> ReadAllAsync(
            SqlConnection connection,
            SqlTransaction transaction = null)
        {
            using (SqlCommand command = CreateSelect(null, null, null, connection, transaction))
            {
                return await LoadFromCommandListAsync(command);
            }
        }

        public static async Task<DbSmsOrdersDetails> ReadAsync(
            int OrderID,
            int ProductID,
            SqlConnection connection,
            SqlTransaction transaction = null)
        {
            // Both key columns are matched, so at most the one row for this order and product pair
            // is targeted.
            using (SqlCommand command = CreateSelect(
                new string[] { "[OrderID] = @OrderID", "[ProductID] = @ProductID" },
                new SqlParameter[]
                {
                    CreateParam("@OrderID", SqlDbType.Int, OrderID),
                    CreateParam("@ProductID", SqlDbType.Int, ProductID)
                },
                null,
                connection,
                transaction))
            {
                return await LoadFromCommandAsync(command);
            }
        }

        public async Task SaveAsync(SqlConnection connection, SqlTransaction transaction)
        {
            // A new row is inserted even if it is not marked dirty; an existing row is written
            // only when dirty, otherwise no command runs.
            if (m_blnIsNew)
            {
                using (SqlCommand command = CreateInsert(connection, transaction))
                {
                    SetParamsInsert(command);
                    await command.ExecuteNonQueryAsync();
                    // The flags are reset only after the command returns, so if it throws the row
                    // keeps its state and a later save retries the same insert or update.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                using (SqlCommand command = CreateUpdate(connection, transaction))
                {
                    SetParamsUpdate(command);
                    await command.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        public async Task DeleteAsync(SqlConnection connection, SqlTransaction transaction)
        {
            // A row still flagged new was never written, so there is nothing to delete and no
            // command is sent.
            if (m_blnIsNew)
            {
                return;
            }

            using (SqlCommand command = CreateDelete(connection, transaction))
            {
                SetParamsDelete(command);
                await command.ExecuteNonQueryAsync();
            }
        }

        public static async Task<Changes> BulkSaveAsync(
            List<DbSmsOrdersDetails> dataset,
            SqlConnection connection,
            SqlTransaction transaction)
        {
            // Only new or dirty rows are collected; for example, of three rows where one is new,
            // one dirty and one unchanged, two are merged.
            var changed = new LinkedList<DbSmsOrdersDetails>();
            foreach (DbSmsOrdersDetails item in dataset)
            {
                if (item.m_blnIsNew || item.m_blnIsDirty)
                {
                    changed.AddLast(item);
                }
            }

            // Update and insert are enabled and delete is disabled, so target rows absent from
            // this batch are left alone.
            return await BulkMergeAsync(changed.ToArray(), true, true, false, connection, transaction);
        }

        public static async Task<Changes> BulkSaveAsync(
            List<DbSmsOrdersDetails> dataset,
            SqlConnection connection,
            SqlTransaction transaction,
            bool updateChanges)
        {
            return await BulkMergeAsync(dataset.ToArray(), true, true, true, connection, transaction);
        }

        public static async Task<int> BulkDeleteAsync(
            List<DbSmsOrdersDetails> dataset,
            SqlConnection connection,
            SqlTransaction transaction)
        {
            return await BulkDeleteAsync(dataset.ToArray(), connection, transaction);
        }

        public static async Task<Changes> BulkMergeAsync(
            DbSmsOrdersDetails[] dataset,
            bool updateChanges,
            bool insertChanges,
            bool deleteChanges,
            SqlConnection connection,
            SqlTransaction transaction)
        {
            Exception error = null;
            Changes result = null;

            // The temp table is created outside the try, so a failure here propagates directly
            // with nothing to drop.
            await CreateMergeSourceTempTableAsync(connection, transaction);
            try
            {
                try
                {
                    await UploadMergeRecordsToTempAsync(dataset, connection, transaction);
                    using (SqlCommand command = CreateBulkMerge(updateChanges, insertChanges, deleteChanges, null, connection, transaction))
                    {
                        result = await ProcessMergeAsync(dataset, command, connection, transaction);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is held until the finally block has decided about the temp
                    // table.
                    error = ex;
                }
            }
            finally
            {
                // On failure inside a caller's transaction the temp table is not dropped here;
                // without a transaction, or on success, it is always dropped.
                if (error == null || transaction == null)
                {
                    DropSourceTempTable(connection, transaction);
                }
            }

            if (error != null)
            {
                throw error;
            }

            foreach (DbSmsOrdersDetails item in dataset)
            {
                // Every row passed in is marked clean and not new, including rows the merge left
                // unchanged.
                item.m_blnIsNew = false;
                item.m_blnIsDirty = false;
            }

            return result;
        }
    }
}
