/*
 * Bulk-loads DbSmsOrdersDetails records into a session temp table named #Source so that set-based
 * SQL can delete or merge them, and summarises a merge result as insert, update and delete counts.
 * The delete path is self-contained: it creates a two-column #Source, fills it, runs the delete
 * command and drops the table. The merge path is split: CreateSourceTempTableAsync must run on the
 * same connection before BulkMergeAsync fills the wide #Source. The caller then runs its own
 * command and passes it to CalculateBatchChangesAsync, and calls DropSourceTempTableAsync
 * afterwards.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrdersDetails : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns the affected-row count from the delete command built by CreateBulkDelete, after
        /// copying each record's key values into #Source. Any failure is held until the finally
        /// block has run and is then rethrown.
        /// </summary>
        public static async Task<int> DeleteBatchBulkAsync(DbSmsOrdersDetails[] Records, SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            Exception exception = null;
            int result = default;

            // This runs outside the try, so if creating #Source fails, no drop is attempted.
            await CreateDeleteSourceTempTableAsync(sqlConnection, sqlTransaction);
            try
            {
                using (DataTable table = CreateBulkDeleteTable())
                {
                    foreach (DbSmsOrdersDetails record in Records)
                    {
                        DataRow row = table.NewRow();
                        record.SetRowDelete(row);
                        table.Rows.Add(row);
                    }

                    using (var sqlBulkCopy = new SqlBulkCopy(sqlConnection, SqlBulkCopyOptions.Default, sqlTransaction))
                    {
                        // Column mappings are by name, so each column of the DataTable must exist
                        // with the same name in #Source.
                        sqlBulkCopy.DestinationTableName = "#Source";

                        foreach (DataColumn column in table.Columns)
                            sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));

                        await sqlBulkCopy.WriteToServerAsync(table);
                    }
                }

                using (var command = CreateBulkDelete(sqlConnection, sqlTransaction))
                {
                    result = await command.ExecuteNonQueryAsync();
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                // The table is dropped after success, or after a failure when no transaction was
                // passed. It is left in place only when a failure occurs inside a transaction.
                if (exception == null || sqlTransaction == null)
                    DropSourceTempTable(sqlConnection, sqlTransaction);
            }

            if (exception != null)
                throw exception;

            return result;
        }

        /// <summary>
        /// Reads every row from the caller's command and counts it by its first column, ignoring
        /// case. For example, rows "INSERT", "update", "Delete" and "other" give one insert, one
        /// update and one delete; the fourth row matches no case and is not counted.
        /// </summary>
        public static async Task<DbSmsOrdersDetails.Changes> CalculateBatchChangesAsync(DbSmsOrdersDetails[] Records, SqlCommand sqlCommand, SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            int inserts = default, updates = default, deletes = default;

            using (SqlDataReader reader = await sqlCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (await reader.ReadAsync())
                    {
                        switch (Conversions.ToString(reader[0]).ToLower())
                        {
                            case "insert":
                                ++inserts;
                                break;
                            case "update":
                                ++updates;
                                break;
                            case "delete":
                                ++deletes;
                                break;
                        }
                    }
                }
                finally
                {
                    reader.Close();
                }
            }

            return new DbSmsOrdersDetails.Changes(inserts, updates, deletes);
        }

        /// <summary>
        /// Does not create #Source itself, so CreateSourceTempTableAsync must already have run on
        /// this connection and transaction, or the bulk copy has no destination.
        /// </summary>
        public static async Task BulkMergeAsync(DbSmsOrdersDetails[] Records, SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            using (DataTable table = CreateBulkMergeTable())
            {
                foreach (DbSmsOrdersDetails record in Records)
                {
                    DataRow row = table.NewRow();
                    record.SetRowMerge(row);
                    table.Rows.Add(row);
                }

                using (var sqlBulkCopy = new SqlBulkCopy(sqlConnection, SqlBulkCopyOptions.Default, sqlTransaction))
                {
                    sqlBulkCopy.DestinationTableName = "#Source";
                    
                    foreach (DataColumn column in table.Columns)
                        sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));

                    await sqlBulkCopy.WriteToServerAsync(table);
                }
            }
        }

        public static async Task CreateSourceTempTableAsync(SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            // __RecordIndex__ numbers the inserted rows from 0 upward. __MODIFIED__ is NOT NULL
            // with no default, so every bulk-copied row must supply a value for it.
            string cTempCmd = "CREATE TABLE [#Source] ([OrderID] INT, [ProductID] INT, [OrderItemType] VARCHAR(MAX), [ItemUnitPrice] SMALLMONEY, [ItemQuantity] DECIMAL(29,9), [OrderItemWeight] DECIMAL(29,9), [OrderItemQuantity] DECIMAL(29,9), [ProductPick] BIT, [PriceChangeReason] VARCHAR(MAX), [OrderItemWeightBased] BIT, [InPickingList] BIT, [OrderItemNote] NVARCHAR(MAX), [OrderDetailsID] INT, [OrderItemPickInfo] VARCHAR(MAX), [OrderItemCost] DECIMAL(29,9), [OrderItemStatusCode] VARCHAR(MAX), [OrderItemReady] BIT, [OrderItemIsProduced] BIT, [OrdersDetailMinBBD] DATETIME, [OrdersDetailMaxBBD] DATETIME, [OrdersDetailBatchNo] NVARCHAR(MAX), [OrdersDetailLock] BIT, [OrdersDetailLockDate] DATETIME, [OrdersDetailLockMachine] NVARCHAR(MAX), [OrdersDetailLevelUpdated] BIT, [OrdersDetailCartonCount] INT, [OrdersDetailCartonPicked] INT, [OrdersDetailOnlineLineID] BIGINT, [OrdersDetailLotNo] NVARCHAR(MAX), [OrdersDetailQtyPicked] DECIMAL(29,9), [OrdersDetailWgtPicked] DECIMAL(29,9), [OrdersDetailNotePicked] NVARCHAR(MAX), [OrderDetailMarkProduction] BIT, [OrderDetailPackageSize] DECIMAL(29,9), [ItemQuantityOriginal] DECIMAL(29,9), [OrdersDetailEANCode] VARCHAR(MAX), [OrdersDetailUnitPerLayer] INT, [OrdersDetailLayerPerPallet] INT, [OrdersDetailItemRefNo] VARCHAR(MAX), [OrdersDetailItemVendorRefNo] VARCHAR(MAX), [OrdersDetailUOM] VARCHAR(MAX), [OrdersDetailConsumerUnit] VARCHAR(MAX), [OrderItemPieces] INT, [OrdersDetailLockBy] VARCHAR(MAX), [OrdersDetailProductTax] BIT, [ExternalOrderLineID] VARCHAR(MAX), [ExternalLineNumber] NVARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (var sqlCommand = new SqlCommand(cTempCmd, sqlConnection, sqlTransaction))
            {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                await sqlCommand.ExecuteNonQueryAsync();
            }
        }

        public static async Task CreateDeleteSourceTempTableAsync(SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            // Holds only the key pair, OrderID and ProductID, that the bulk delete needs. Because
            // #Source shares its name with the merge table, only one of the two can exist on a
            // connection at a time.
            string cTempCmd = "CREATE TABLE [#Source] ([OrderID] INT, [ProductID] INT)";
            using (var sqlCommand = new SqlCommand(cTempCmd, sqlConnection, sqlTransaction))
            {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                await sqlCommand.ExecuteNonQueryAsync();
            }
        }

        public static async Task DropSourceTempTableAsync(SqlConnection sqlConnection, SqlTransaction sqlTransaction)
        {
            // Must run on the same connection that created #Source, since a local temp table
            // exists only within that session.
            string cTempCmd = "DROP TABLE [#Source]";
            using (var sqlCommand = new SqlCommand(cTempCmd, sqlConnection, sqlTransaction))
            {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                await sqlCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Returns the first column of the first row that the command yields, or null when the
        /// command returns no rows.
        /// </summary>
        public static async Task<object> GetDefaultIdentityAsync(SqlCommand sqlCommand)
        {
            return await sqlCommand.ExecuteScalarAsync();
        }
    }
}
