/*
 * Writes batches of PCS_Order rows to SQL Server by staging them in a session temp table named
 * #Source and then running one set-based statement against it. For saves, SaveAsync creates
 * #Source with every order column plus an identity and a __MODIFIED__ flag. It then bulk-copies
 * one row per order built by SetRowMerge, runs the MERGE text from CreateBulkMerge, and tallies
 * the $action values through ProcessMergeAsync into a Changes value. For bulk deletes,
 * BulkDeleteAsync creates a one-column #Source, bulk-copies the keys from SetRowDelete and runs
 * the join delete from CreateBulkDelete. Both paths use the same #Source name, so create, upload,
 * statement and drop must run in that order on one connection, and the drop must happen before
 * #Source is created again in that session.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbPcsOrder : INotifyPropertyChanged
    {
        /// <summary>
        /// Copies the list into an array and delegates to the array overload, so the count and the
        /// temp-table handling are identical; a null list fails before any SQL is sent.
        /// </summary>
        public static async Task<int> BulkDeleteAsync(List<DbPcsOrder> poListOfDatabases, SqlConnection poConnection, SqlTransaction poTransaction)
        {
            int returnAsync;
            returnAsync = await BulkDeleteAsync(poListOfDatabases.ToArray(), poConnection, poTransaction);

            return returnAsync;
        }

        /// <summary>
        /// Upserts all given orders in one round of staging and MERGE, returning how many output
        /// rows the server reported per action. The steps are ordered because each needs the one
        /// before: the MERGE reads #Source, which must exist and be filled first. Any failure is
        /// held, the temp table is dropped where allowed, and the exception is rethrown only after
        /// that cleanup. On success every passed order is marked as neither new nor dirty. With an
        /// empty array nothing is staged and the result has all counts zero.
        /// </summary>
        public static async Task<Changes> SaveAsync(DbPcsOrder[] paDbPcsOrders, bool pbIncludeParentRecordsOnlyOnInsert, bool pbClearIntNullOnInsert, bool pbClearIntNullOnUpdate, SqlConnection poConnection, SqlTransaction poTransaction)
        {
            // Holds a failure from any step so the finally block can decide on the drop before the
            // exception is rethrown.
            Exception exception = null;
            SqlCommand command;
            // Starts as the all-zero Changes and takes the MERGE counts only once
            // ProcessMergeAsync completes.
            Changes returnAsync = default;
            try
            {
                // Creating #Source inside the try means a failure here still reaches the cleanup
                // and rethrow below.
                await CreateMergeSourceTempTableAsync(poConnection, poTransaction);
                // Fills #Source with one row per order; the unmapped identity column numbers them
                // from 0 in upload order, so three orders get 0, 1 and 2.
                await UploadMergeRecordsToTempAsync(paDbPcsOrders, poConnection, poTransaction);
                // The MERGE must run on the connection and transaction that created #Source,
                // because a local temp table is visible only to its own session.
                command = CreateBulkMerge(pbIncludeParentRecordsOnlyOnInsert, pbClearIntNullOnInsert, pbClearIntNullOnUpdate, null, poConnection, poTransaction);
                try
                {
                    // Runs the MERGE and counts the $action rows it outputs; the command is
                    // disposed in the finally whether or not this throws.
                    returnAsync = await ProcessMergeAsync(paDbPcsOrders, command, poConnection, poTransaction);
                }
                finally
                {
                    // 'UBPGRADE_WARNING: La siguiente línea también dispone del objeto Command
                    ((IDisposable)command).Dispose();
                }
            }
            catch (Exception ex)
            {
                // Records the error in the Visual Basic runtime's project-error state and clears
                // it again, keeping only the exception object for the later rethrow.
                ProjectData.SetProjectError(ex);
                var exception1 = ex;
                exception = exception1;
                ProjectData.ClearProjectError();
            }
            finally
            {
                // #Source is dropped after success, or after a failure when no transaction is in
                // use; after a failure inside a transaction the drop is skipped, leaving #Source
                // to the caller's transaction handling or the end of the session.
                if ((exception is null) || poTransaction is null)
                    DropSourceTempTable(poConnection, poTransaction);
            }
            // Rethrowing here, after the finally, means the flag reset below happens only when
            // every step succeeded; on failure the orders keep their new and dirty state.
            if (exception is not null) throw exception;
            // Marks each passed order as saved, so a later SetRowMerge writes __MODIFIED__ = 0 for
            // it unless m_blnIsDirty is set again.
            foreach (var item in paDbPcsOrders)
            {
                item.m_blnIsNew = false;
                item.m_blnIsDirty = false;
            }

            return returnAsync;
        }

        /// <summary>
        /// Deletes every PCS_Order row whose key appears among the given orders and returns the
        /// server's count of deleted rows. Only the keys are staged: create #Source, bulk-copy one
        /// row per order, then run the join delete. A key with no stored row is passed over without
        /// error, so three orders of which one is absent return 2. Creating #Source happens before
        /// the try, so an error in that CREATE propagates at once without reaching the drop logic.
        /// </summary>
        public static async Task<int> BulkDeleteAsync(DbPcsOrder[] paDbPcsOrders, SqlConnection poConnection, SqlTransaction poTransaction)
        {
            // Holds a failure so the drop decision in the finally can see it before it is
            // rethrown.
            Exception exception = null;
            DataTable loBulkData;
            DataRow loBulkRow;
            SqlBulkCopy loBulkCopy;
            int returnAsync = default;
            await CreateDeleteSourceTempTableAsync(poConnection, poTransaction);
            try
            {
                // The DataTable has just OrderID, matching the single column of the delete
                // #Source.
                loBulkData = CreateBulkDeleteTable();
                try
                {
                    // One staging row per order, duplicates included; the join delete still
                    // removes each matching table row once, so keys A, A and B with both stored
                    // return 2.
                    foreach (var loChanged in paDbPcsOrders)
                    {
                        loBulkRow = loBulkData.NewRow();
                        loChanged.SetRowDelete(loBulkRow);
                        loBulkData.Rows.Add(loBulkRow);
                    }

                    // The bulk copy uses the same connection and transaction, which it needs both
                    // to see this session's #Source and to take part in the caller's transaction.
                    loBulkCopy = new SqlBulkCopy(poConnection, SqlBulkCopyOptions.Default, poTransaction);
                    try
                    {
                        loBulkCopy.DestinationTableName = "#Source";
                        IEnumerator enumerator = default;
                        try
                        {
                            // Maps each DataTable column to the #Source column of the same name;
                            // mapping by name makes column order irrelevant, but every name must
                            // exist in #Source or the copy fails.
                            enumerator = loBulkData.Columns.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                var loColumn = (DataColumn)enumerator.Current;
                                loBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(loColumn.ColumnName, loColumn.ColumnName));
                            }
                        }
                        finally
                        {
                            // The non-generic column enumerator is disposed only if it implements
                            // IDisposable, as a foreach over such a collection would do.
                            if (enumerator is IDisposable) (enumerator as IDisposable).Dispose();
                        }

                        // All keys go in one bulk operation, which must finish before the delete
                        // runs because the delete reads #Source.
                        await loBulkCopy.WriteToServerAsync(loBulkData);
                    }
                    finally
                    {
                        // 'UBPGRADE_WARNING: La siguiente línea también dispone del objeto Instance
                        ((IDisposable)loBulkCopy).Dispose();
                    }
                }
                finally
                {
                    // 'UBPGRADE_WARNING: La siguiente línea también dispone del objeto TableInstance
                    ((IDisposable)loBulkData).Dispose();
                }

                SqlCommand loBulkDelete;
                // Built on the same connection and transaction so the join sees the staged keys.
                loBulkDelete = CreateBulkDelete(poConnection, poTransaction);
                try
                {
                    // ExecuteNonQueryAsync returns the rows affected by the DELETE, which is the
                    // number of PCS_Order rows removed, not the number of staged keys.
                    returnAsync = await loBulkDelete.ExecuteNonQueryAsync();
                }
                finally
                {
                    // 'UBPGRADE_WARNING: La siguiente línea también dispone del objeto Instance
                    ((IDisposable)loBulkDelete).Dispose();
                }
            }
            catch (Exception ex)
            {
                // Keeps the exception for the rethrow after cleanup; the project-error calls only
                // update the Visual Basic runtime's error state.
                ProjectData.SetProjectError(ex);
                var exception1 = ex;
                exception = exception1;
                ProjectData.ClearProjectError();
            }
            finally
            {
                // Same drop rule as in SaveAsync: the drop is skipped only when a step failed
                // while a transaction was supplied.
                if (exception is null || poTransaction is null)
                    DropSourceTempTable(poConnection, poTransaction);
            }
            if (exception is not null) throw exception;
            return returnAsync;
        }

        /// <summary>
        /// Executes the given command as a reader and counts each output row by its first column,
        /// which the MERGE from CreateBulkMerge fills with $action. The value is lowercased before
        /// comparison, so INSERT and insert count the same, and any other value is ignored. For a
        /// reader returning INSERT, UPDATE, UPDATE the result is Changes(1, 2, 0). The command must
        /// already carry its connection and transaction.
        /// </summary>
        public static async Task<Changes> ProcessMergeAsync(DbPcsOrder[] paDbPcsOrders, SqlCommand poCommand, SqlConnection poConnection, SqlTransaction poTransaction)
        {
            int loInserted = 0, loUpdated = 0, loDeleted = 0;
            // The using declaration disposes the reader at scope end; the Close in the finally
            // ends it as soon as counting stops or fails.
            using var dr = await poCommand.ExecuteReaderAsync();

            try
            {
                while (await dr.ReadAsync())
                {
                    // Only column 0 is read, so the extra OUTPUT columns that CreateBulkMerge can
                    // request leave the counts unchanged.
                    string lcCommand = Conversions.ToString(RuntimeHelpers.GetObjectValue(dr[0])).ToLower();
                    if (lcCommand == "insert")
                    {
                        loInserted += 1;
                    }
                    else if (lcCommand == "update")
                    {
                        loUpdated += 1;
                    }
                    else if (lcCommand == "delete")
                    {
                        // The MERGE from CreateBulkMerge has no delete clause, so with that
                        // command this count stays at zero.
                        loDeleted += 1;
                    }
                }
            }
            finally
            {
                dr.Close();
            }
            return new Changes(loInserted, loUpdated, loDeleted);
        }

        /// <summary>
        /// Creates the one-column #Source used by BulkDeleteAsync; the CREATE fails if #Source
        /// already exists in the session, so any earlier run on that connection must have dropped
        /// it.
        /// </summary>
        public static async Task CreateDeleteSourceTempTableAsync(SqlConnection poConnection, SqlTransaction poTransaction)
        {
            string sSQL;
            sSQL = "CREATE TABLE [#Source] ([OrderID] UNIQUEIDENTIFIER)";
            var loDelCommand = new SqlCommand(sSQL, poConnection, poTransaction);
            try
            {
                // SQLTIMEOUT limits how long the CREATE may run before the client gives up.
                loDelCommand.CommandTimeout = SQLTIMEOUT;
                await loDelCommand.ExecuteNonQueryAsync();
            }
            finally
            {
                // 'UBPGRADE_WARNING: La siguiente línea también dispone del objeto Command
                ((IDisposable)loDelCommand).Dispose();
            }
        }

        /// <summary>
        /// Creates the merge #Source, whose column names must match CreateBulkMergeTable because
        /// the bulk copy maps by name, and whose types must accept the DataTable values.
        /// </summary>
        public static async Task CreateMergeSourceTempTableAsync(SqlConnection poConnection, SqlTransaction poTransaction)
        {
            string sSQL;
            // __RecordIndex__ is an identity from 0 left out of the mappings, so the server
            // numbers staged rows itself; __MODIFIED__ is NOT NULL, so every staged row must carry
            // the dirty flag, which SetRowMerge sets in every case.
            sSQL = "CREATE TABLE [#Source] ([OrderID] UNIQUEIDENTIFIER, [OrderDate] DATETIME, [OrderRequiredDate] DATETIME, [OrderReceivedDate] DATETIME, [OperatorCode] DECIMAL(29,9), [OrderIsCompleted] BIT, [OrderNote] NVARCHAR(MAX), [OrderIsExported] BIT, [OrderIsLocked] BIT, [OrderLockDatetime] DATETIME, [OrderIsInactive] BIT, [SupplierCode] NVARCHAR(MAX), [OrderNumber] NVARCHAR(MAX), [OrderInvoiceNumber] NVARCHAR(MAX), [OrderBillTo] NVARCHAR(MAX), [OrderShipTo] NVARCHAR(MAX), [OrderShippingCost] DECIMAL(29,9), [OrderOtherCost] DECIMAL(29,9), [OrderInternalNote] NVARCHAR(MAX), [OrderShipTo1] NVARCHAR(MAX), [OrderShipTo2] NVARCHAR(MAX), [OrderShipTo3] NVARCHAR(MAX), [OrderIsCollect] BIT, [OrderTemperature] DECIMAL(29,9), [OrderIsCredit] BIT, [OrderParentID] UNIQUEIDENTIFIER, [OrderIsHalal] BIT, [OrderBatchDescription] NVARCHAR(MAX), [OrderBatchComment] NVARCHAR(MAX), [OrderCondition] BIT, [OrderIsSent] BIT, [OrderLocation] BIGINT, [ExternalOrderID] NVARCHAR(MAX), [OrderExportedBC] BIT, [OrderExportedBCDate] DATETIME2(7), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            var loDelCommand = new SqlCommand(sSQL, poConnection, poTransaction);
            try
            {
                loDelCommand.CommandTimeout = SQLTIMEOUT;
                await loDelCommand.ExecuteNonQueryAsync();

            }
            finally
            {
                // 'UBPGRADE_WARNING: La siguiente línea también dispone del objeto Command
                ((IDisposable)loDelCommand).Dispose();
            }
        }

        /// <summary>
        /// Shape of the rows uploaded for a bulk delete: only the key, typed Guid to land in the
        /// UNIQUEIDENTIFIER column of #Source.
        /// </summary>
        public static DataTable CreateBulkDeleteTable()
        {
            var loBulkData = new DataTable("LocationToDelete");
            loBulkData.Columns.Add("OrderID", typeof(Guid));
            return loBulkData;
        }

        /// <summary>
        /// Builds the DataTable whose columns mirror the merge #Source minus __RecordIndex__, which
        /// the server fills. The CLR types line up with the SQL types: Guid for UNIQUEIDENTIFIER,
        /// DateTime for DATETIME and DATETIME2, decimal for DECIMAL(29,9), bool for BIT, long for
        /// BIGINT and string for NVARCHAR(MAX).
        /// </summary>
        public static DataTable CreateBulkMergeTable()
        {
            // The DataTable name plays no part in the bulk copy, which targets #Source through
            // DestinationTableName.
            var loBulkData = new DataTable("LocationToDelete");
            loBulkData.Columns.Add("OrderID", typeof(Guid));
            loBulkData.Columns.Add("OrderDate", typeof(DateTime));
            loBulkData.Columns.Add("OrderRequiredDate", typeof(DateTime));
            loBulkData.Columns.Add("OrderReceivedDate", typeof(DateTime));
            loBulkData.Columns.Add("OperatorCode", typeof(decimal));
            loBulkData.Columns.Add("OrderIsCompleted", typeof(bool));
            loBulkData.Columns.Add("OrderNote", typeof(string));
            loBulkData.Columns.Add("OrderIsExported", typeof(bool));
            loBulkData.Columns.Add("OrderIsLocked", typeof(bool));
            loBulkData.Columns.Add("OrderLockDatetime", typeof(DateTime));
            loBulkData.Columns.Add("OrderIsInactive", typeof(bool));
            loBulkData.Columns.Add("SupplierCode", typeof(string));
            loBulkData.Columns.Add("OrderNumber", typeof(string));
            loBulkData.Columns.Add("OrderInvoiceNumber", typeof(string));
            loBulkData.Columns.Add("OrderBillTo", typeof(string));
            loBulkData.Columns.Add("OrderShipTo", typeof(string));
            loBulkData.Columns.Add("OrderShippingCost", typeof(decimal));
            loBulkData.Columns.Add("OrderOtherCost", typeof(decimal));
            loBulkData.Columns.Add("OrderInternalNote", typeof(string));
            loBulkData.Columns.Add("OrderShipTo1", typeof(string));
            loBulkData.Columns.Add("OrderShipTo2", typeof(string));
            loBulkData.Columns.Add("OrderShipTo3", typeof(string));
            loBulkData.Columns.Add("OrderIsCollect", typeof(bool));
            loBulkData.Columns.Add("OrderTemperature", typeof(decimal));
            loBulkData.Columns.Add("OrderIsCredit", typeof(bool));
            loBulkData.Columns.Add("OrderParentID", typeof(Guid));
            loBulkData.Columns.Add("OrderIsHalal", typeof(bool));
            loBulkData.Columns.Add("OrderBatchDescription", typeof(string));
            loBulkData.Columns.Add("OrderBatchComment", typeof(string));
            loBulkData.Columns.Add("OrderCondition", typeof(bool));
            loBulkData.Columns.Add("OrderIsSent", typeof(bool));
            // OrderLocation is long so its values fit the BIGINT column of #Source.
            loBulkData.Columns.Add("OrderLocation", typeof(long));
            loBulkData.Columns.Add("ExternalOrderID", typeof(string));
            loBulkData.Columns.Add("OrderExportedBC", typeof(bool));
            loBulkData.Columns.Add("OrderExportedBCDate", typeof(DateTime));
            // __MODIFIED__ is the last mapped column and decides which MERGE branch each staged
            // row takes.
            loBulkData.Columns.Add("__MODIFIED__", typeof(bool));
            return loBulkData;
        }

        /// <summary>
        /// Builds one DataTable row per order through SetRowMerge and bulk-copies them all into
        /// #Source, which CreateMergeSourceTempTableAsync must already have created on the same
        /// connection. The SqlBulkCopy and the DataTable are each disposed in a finally block
        /// whether the copy succeeds or throws. An empty array uploads zero rows without error.
        /// </summary>
        public static async Task UploadMergeRecordsToTempAsync(DbPcsOrder[] paDbPcsOrders, SqlConnection poConnection, SqlTransaction poTransaction)
        {
            DataTable loBulkData;
            DataRow loBulkRow;
            SqlBulkCopy loBulkCopy;
            loBulkData = CreateBulkMergeTable();
            try
            {
                foreach (var loChanged in paDbPcsOrders)
                {
                    loBulkRow = loBulkData.NewRow();
                    // SetRowMerge fills every column, using DBNull for unset fields, and writes
                    // the order's dirty flag into __MODIFIED__.
                    loChanged.SetRowMerge(loBulkRow);
                    loBulkData.Rows.Add(loBulkRow);
                }

                loBulkCopy = new SqlBulkCopy(poConnection, SqlBulkCopyOptions.Default, poTransaction);
                try
                {
                    // The leading # makes the name resolve to this session's local temp table.
                    loBulkCopy.DestinationTableName = "#Source";
                    IEnumerator enumerator = default;
                    try
                    {
                        enumerator = loBulkData.Columns.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            var loColumn = (DataColumn)enumerator.Current;
                            // Same name-to-name mapping as the delete path; a DataTable column
                            // with no same-named #Source column makes the copy fail.
                            loBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(loColumn.ColumnName, loColumn.ColumnName));
                        }
                    }
                    finally
                    {
                        if (enumerator is IDisposable) (enumerator as IDisposable).Dispose();
                    }

                    // All rows go in one bulk operation under the given transaction, so when a
                    // transaction is passed, its rollback also removes them.
                    await loBulkCopy.WriteToServerAsync(loBulkData);
                }
                finally
                {
                    // 'UBPGRADE_WARNING: La siguiente línea también dispone del objeto Instance
                    ((IDisposable)loBulkCopy).Dispose();
                }
            }
            finally
            {
                // 'UBPGRADE_WARNING: La siguiente línea también dispone del objeto TableInstance
                ((IDisposable)loBulkData).Dispose();
            }
        }

        /// <summary>
        /// Deletes the rows whose OrderID equals PK_OrderID with a parameterised statement and
        /// returns the rows affected, 0 when none match. Unlike SaveAsync it leaves the new and
        /// dirty flags as they are.
        /// </summary>
        public async Task<int> DeleteAsync(SqlConnection poConnection, SqlTransaction poTransaction)
        {
            int returnAsync;
            var loDelCommand = "DELETE FROM [PCS_Order] WHERE [OrderID] = @OrderID";
            var loDelSQLCommand = new SqlCommand(loDelCommand, poConnection, poTransaction);
            try
            {
                // The key is sent as a uniqueidentifier parameter of size 16, the byte length of a
                // Guid.
                loDelSQLCommand.Parameters.Add(new SqlParameter { ParameterName = "OrderID", Direction = ParameterDirection.Input, Size = 16, SqlDbType = SqlDbType.UniqueIdentifier, Value = PK_OrderID });
                returnAsync = await loDelSQLCommand.ExecuteNonQueryAsync();
            }
            finally
            {
                // 'UBPGRADE_WARNING: La siguiente línea también dispone del objeto Instance
                ((IDisposable)loDelSQLCommand).Dispose();
            }

            return returnAsync;
        }

        /// <summary>
        /// Returns a Task like ProcessMergeAsync and counts the same way, reading column 0 and
        /// lowercasing it; a reader yielding DELETE then INSERT gives Changes(1, 0, 1).
        /// </summary>
        public static async Task<Changes> ProcessMerge(DbPcsOrder[] paDbPcsOrders, SqlCommand poCommand, SqlConnection poConnection, SqlTransaction poTransaction)
        {
            int loInserted = 0, loUpdated = 0, loDeleted = 0;
            using var dr = await poCommand.ExecuteReaderAsync();

            try
            {
                while (await dr.ReadAsync())
                {
                    // A first value that is not one of the three actions adds nothing to any
                    // count.
                    string lcCommand = Conversions.ToString(RuntimeHelpers.GetObjectValue(dr[0])).ToLower();
                    if (lcCommand == "insert")
                    {
                        loInserted += 1;
                    }
                    else if (lcCommand == "update")
                    {
                        loUpdated += 1;
                    }
                    else if (lcCommand == "delete")
                    {
                        loDeleted += 1;
                    }
                }
            }
            finally
            {
                dr.Close();
            }
            return new Changes(loInserted, loUpdated, loDeleted);
        }

        /// <summary>
        /// Builds, but does not execute, the MERGE that applies #Source to PCS_Order by matching on
        /// OrderID. Rows flagged __MODIFIED__ = 1 get every column overwritten with the staged
        /// value, clauses for rows flagged 0 each test one staged column for NULL, and unmatched
        /// rows are inserted with all columns. pbClearIntNullOnUpdate and
        /// pbIncludeParentRecordsOnlyOnInsert change only the OUTPUT list. The caller owns the
        /// returned command and must dispose it.
        /// </summary>
        public static SqlCommand CreateBulkMerge(bool pbIncludeParentRecordsOnlyOnInsert, bool pbClearIntNullOnInsert, bool pbClearIntNullOnUpdate, bool? pbIsCountryIDAdminInsert = default, SqlConnection loConnection = null, SqlTransaction loTransaction = null)
        {
            string sSQL;
            // HOLDLOCK keeps the key ranges it reads locked for the whole statement, so another
            // session cannot insert the same OrderID between the match test and the insert.
            sSQL = "MERGE [PCS_Order] WITH (HOLDLOCK) AS [Target] ";
            sSQL += "USING [#Source] [Source] ON [Source].[OrderID] = [Target].[OrderID] ";
            // Full overwrite for dirty rows: each CASE yields the staged value either way, so a
            // NULL staged for an unset field clears the stored column.
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 1 THEN ";
            sSQL += "UPDATE SET [Target].[OrderDate] = CASE [Source].[OrderDate] WHEN NULL THEN NULL ELSE [Source].[OrderDate] END, ";
            sSQL += "[Target].[OrderRequiredDate] = CASE [Source].[OrderRequiredDate] WHEN NULL THEN NULL ELSE [Source].[OrderRequiredDate] END, ";
            sSQL += "[Target].[OrderReceivedDate] = CASE [Source].[OrderReceivedDate] WHEN NULL THEN NULL ELSE [Source].[OrderReceivedDate] END, ";
            sSQL += "[Target].[OperatorCode] = CASE [Source].[OperatorCode] WHEN NULL THEN NULL ELSE [Source].[OperatorCode] END, ";
            sSQL += "[Target].[OrderIsCompleted] = CASE [Source].[OrderIsCompleted] WHEN NULL THEN NULL ELSE [Source].[OrderIsCompleted] END, ";
            sSQL += "[Target].[OrderNote] = CASE [Source].[OrderNote] WHEN NULL THEN NULL ELSE [Source].[OrderNote] END, ";
            sSQL += "[Target].[OrderIsExported] = CASE [Source].[OrderIsExported] WHEN NULL THEN NULL ELSE [Source].[OrderIsExported] END, ";
            sSQL += "[Target].[OrderIsLocked] = CASE [Source].[OrderIsLocked] WHEN NULL THEN NULL ELSE [Source].[OrderIsLocked] END, ";
            sSQL += "[Target].[OrderLockDatetime] = CASE [Source].[OrderLockDatetime] WHEN NULL THEN NULL ELSE [Source].[OrderLockDatetime] END, ";
            sSQL += "[Target].[OrderIsInactive] = CASE [Source].[OrderIsInactive] WHEN NULL THEN NULL ELSE [Source].[OrderIsInactive] END, ";
            sSQL += "[Target].[SupplierCode] = CASE [Source].[SupplierCode] WHEN NULL THEN NULL ELSE [Source].[SupplierCode] END, ";
            sSQL += "[Target].[OrderNumber] = CASE [Source].[OrderNumber] WHEN NULL THEN NULL ELSE [Source].[OrderNumber] END, ";
            sSQL += "[Target].[OrderInvoiceNumber] = CASE [Source].[OrderInvoiceNumber] WHEN NULL THEN NULL ELSE [Source].[OrderInvoiceNumber] END, ";
            sSQL += "[Target].[OrderBillTo] = CASE [Source].[OrderBillTo] WHEN NULL THEN NULL ELSE [Source].[OrderBillTo] END, ";
            sSQL += "[Target].[OrderShipTo] = CASE [Source].[OrderShipTo] WHEN NULL THEN NULL ELSE [Source].[OrderShipTo] END, ";
            sSQL += "[Target].[OrderShippingCost] = CASE [Source].[OrderShippingCost] WHEN NULL THEN NULL ELSE [Source].[OrderShippingCost] END, ";
            sSQL += "[Target].[OrderOtherCost] = CASE [Source].[OrderOtherCost] WHEN NULL THEN NULL ELSE [Source].[OrderOtherCost] END, ";
            sSQL += "[Target].[OrderInternalNote] = CASE [Source].[OrderInternalNote] WHEN NULL THEN NULL ELSE [Source].[OrderInternalNote] END, ";
            sSQL += "[Target].[OrderShipTo1] = CASE [Source].[OrderShipTo1] WHEN NULL THEN NULL ELSE [Source].[OrderShipTo1] END, ";
            sSQL += "[Target].[OrderShipTo2] = CASE [Source].[OrderShipTo2] WHEN NULL THEN NULL ELSE [Source].[OrderShipTo2] END, ";
            sSQL += "[Target].[OrderShipTo3] = CASE [Source].[OrderShipTo3] WHEN NULL THEN NULL ELSE [Source].[OrderShipTo3] END, ";
            sSQL += "[Target].[OrderIsCollect] = CASE [Source].[OrderIsCollect] WHEN NULL THEN NULL ELSE [Source].[OrderIsCollect] END, ";
            sSQL += "[Target].[OrderTemperature] = CASE [Source].[OrderTemperature] WHEN NULL THEN NULL ELSE [Source].[OrderTemperature] END, ";
            sSQL += "[Target].[OrderIsCredit] = CASE [Source].[OrderIsCredit] WHEN NULL THEN NULL ELSE [Source].[OrderIsCredit] END, ";
            // OrderParentID is compared with a fixed uniqueidentifier constant instead of NULL; a
            // staged value equal to that constant is written as NULL, and a NULL staged value
            // falls to the ELSE and is written as NULL too.
            sSQL += "[Target].[OrderParentID] = CASE [Source].[OrderParentID] WHEN CAST(0x0 AS UNIQUEIDENTIFIER) THEN NULL ELSE [Source].[OrderParentID] END, ";
            sSQL += "[Target].[OrderIsHalal] = CASE [Source].[OrderIsHalal] WHEN NULL THEN NULL ELSE [Source].[OrderIsHalal] END, ";
            sSQL += "[Target].[OrderBatchDescription] = CASE [Source].[OrderBatchDescription] WHEN NULL THEN NULL ELSE [Source].[OrderBatchDescription] END, ";
            sSQL += "[Target].[OrderBatchComment] = CASE [Source].[OrderBatchComment] WHEN NULL THEN NULL ELSE [Source].[OrderBatchComment] END, ";
            sSQL += "[Target].[OrderCondition] = CASE [Source].[OrderCondition] WHEN NULL THEN NULL ELSE [Source].[OrderCondition] END, ";
            sSQL += "[Target].[OrderIsSent] = CASE [Source].[OrderIsSent] WHEN NULL THEN NULL ELSE [Source].[OrderIsSent] END, ";
            sSQL += "[Target].[OrderLocation] = CASE [Source].[OrderLocation] WHEN NULL THEN NULL ELSE [Source].[OrderLocation] END, ";
            sSQL += "[Target].[ExternalOrderID] = CASE [Source].[ExternalOrderID] WHEN NULL THEN NULL ELSE [Source].[ExternalOrderID] END, ";
            sSQL += "[Target].[OrderExportedBC] = CASE [Source].[OrderExportedBC] WHEN NULL THEN NULL ELSE [Source].[OrderExportedBC] END, ";
            sSQL += "[Target].[OrderExportedBCDate] = CASE [Source].[OrderExportedBCDate] WHEN NULL THEN NULL ELSE [Source].[OrderExportedBCDate] END ";
            // Each clause from here to the insert tests a clean row (__MODIFIED__ = 0) plus one
            // staged column being non-NULL, and its UPDATE sets only that one column.
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderDate] IS NOT NULL THEN UPDATE SET [Target].[OrderDate] = [Source].[OrderDate] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderRequiredDate] IS NOT NULL THEN UPDATE SET [Target].[OrderRequiredDate] = [Source].[OrderRequiredDate] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderReceivedDate] IS NOT NULL THEN UPDATE SET [Target].[OrderReceivedDate] = [Source].[OrderReceivedDate] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OperatorCode] IS NOT NULL THEN UPDATE SET [Target].[OperatorCode] = [Source].[OperatorCode] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderIsCompleted] IS NOT NULL THEN UPDATE SET [Target].[OrderIsCompleted] = [Source].[OrderIsCompleted] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderNote] IS NOT NULL THEN UPDATE SET [Target].[OrderNote] = [Source].[OrderNote] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderIsExported] IS NOT NULL THEN UPDATE SET [Target].[OrderIsExported] = [Source].[OrderIsExported] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderIsLocked] IS NOT NULL THEN UPDATE SET [Target].[OrderIsLocked] = [Source].[OrderIsLocked] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderLockDatetime] IS NOT NULL THEN UPDATE SET [Target].[OrderLockDatetime] = [Source].[OrderLockDatetime] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderIsInactive] IS NOT NULL THEN UPDATE SET [Target].[OrderIsInactive] = [Source].[OrderIsInactive] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[SupplierCode] IS NOT NULL THEN UPDATE SET [Target].[SupplierCode] = [Source].[SupplierCode] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderNumber] IS NOT NULL THEN UPDATE SET [Target].[OrderNumber] = [Source].[OrderNumber] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderInvoiceNumber] IS NOT NULL THEN UPDATE SET [Target].[OrderInvoiceNumber] = [Source].[OrderInvoiceNumber] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderBillTo] IS NOT NULL THEN UPDATE SET [Target].[OrderBillTo] = [Source].[OrderBillTo] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderShipTo] IS NOT NULL THEN UPDATE SET [Target].[OrderShipTo] = [Source].[OrderShipTo] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderShippingCost] IS NOT NULL THEN UPDATE SET [Target].[OrderShippingCost] = [Source].[OrderShippingCost] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderOtherCost] IS NOT NULL THEN UPDATE SET [Target].[OrderOtherCost] = [Source].[OrderOtherCost] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderInternalNote] IS NOT NULL THEN UPDATE SET [Target].[OrderInternalNote] = [Source].[OrderInternalNote] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderShipTo1] IS NOT NULL THEN UPDATE SET [Target].[OrderShipTo1] = [Source].[OrderShipTo1] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderShipTo2] IS NOT NULL THEN UPDATE SET [Target].[OrderShipTo2] = [Source].[OrderShipTo2] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderShipTo3] IS NOT NULL THEN UPDATE SET [Target].[OrderShipTo3] = [Source].[OrderShipTo3] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderIsCollect] IS NOT NULL THEN UPDATE SET [Target].[OrderIsCollect] = [Source].[OrderIsCollect] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderTemperature] IS NOT NULL THEN UPDATE SET [Target].[OrderTemperature] = [Source].[OrderTemperature] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderIsCredit] IS NOT NULL THEN UPDATE SET [Target].[OrderIsCredit] = [Source].[OrderIsCredit] ";
            // The parent key uses the same constant as above: the clause tests that the staged
            // OrderParentID differs from it, and a NULL staged value makes that comparison
            // unknown, so the clause is not taken for it.
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderParentID] <> CAST(0x0 AS UNIQUEIDENTIFIER) THEN UPDATE SET [Target].[OrderParentID] = [Source].[OrderParentID] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderIsHalal] IS NOT NULL THEN UPDATE SET [Target].[OrderIsHalal] = [Source].[OrderIsHalal] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderBatchDescription] IS NOT NULL THEN UPDATE SET [Target].[OrderBatchDescription] = [Source].[OrderBatchDescription] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderBatchComment] IS NOT NULL THEN UPDATE SET [Target].[OrderBatchComment] = [Source].[OrderBatchComment] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderCondition] IS NOT NULL THEN UPDATE SET [Target].[OrderCondition] = [Source].[OrderCondition] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderIsSent] IS NOT NULL THEN UPDATE SET [Target].[OrderIsSent] = [Source].[OrderIsSent] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderLocation] IS NOT NULL THEN UPDATE SET [Target].[OrderLocation] = [Source].[OrderLocation] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[ExternalOrderID] IS NOT NULL THEN UPDATE SET [Target].[ExternalOrderID] = [Source].[ExternalOrderID] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderExportedBC] IS NOT NULL THEN UPDATE SET [Target].[OrderExportedBC] = [Source].[OrderExportedBC] ";
            sSQL += "WHEN MATCHED AND [Source].[__MODIFIED__] = 0 AND [Source].[OrderExportedBCDate] IS NOT NULL THEN UPDATE SET [Target].[OrderExportedBCDate] = [Source].[OrderExportedBCDate] ";
            // Orders with no stored OrderID are inserted with every staged column, NULLs included;
            // __RecordIndex__ and __MODIFIED__ are not inserted.
            sSQL += "WHEN NOT MATCHED THEN ";
            sSQL += "INSERT ([OrderID], [OrderDate], [OrderRequiredDate], [OrderReceivedDate], [OperatorCode], [OrderIsCompleted], [OrderNote], [OrderIsExported], [OrderIsLocked], [OrderLockDatetime], [OrderIsInactive], [SupplierCode], [OrderNumber], [OrderInvoiceNumber], [OrderBillTo], [OrderShipTo], [OrderShippingCost], [OrderOtherCost], [OrderInternalNote], [OrderShipTo1], [OrderShipTo2], [OrderShipTo3], [OrderIsCollect], [OrderTemperature], [OrderIsCredit], [OrderParentID], [OrderIsHalal], [OrderBatchDescription], [OrderBatchComment], [OrderCondition], [OrderIsSent], [OrderLocation], [ExternalOrderID], [OrderExportedBC], [OrderExportedBCDate]) ";
            sSQL += "VALUES (";
            sSQL += "[Source].[OrderID], [Source].[OrderDate], [Source].[OrderRequiredDate], [Source].[OrderReceivedDate], [Source].[OperatorCode], [Source].[OrderIsCompleted], [Source].[OrderNote], [Source].[OrderIsExported], [Source].[OrderIsLocked], [Source].[OrderLockDatetime], [Source].[OrderIsInactive], [Source].[SupplierCode], [Source].[OrderNumber], [Source].[OrderInvoiceNumber], [Source].[OrderBillTo], [Source].[OrderShipTo], [Source].[OrderShippingCost], [Source].[OrderOtherCost], [Source].[OrderInternalNote], [Source].[OrderShipTo1], [Source].[OrderShipTo2], [Source].[OrderShipTo3], [Source].[OrderIsCollect], [Source].[OrderTemperature], [Source].[OrderIsCredit], [Source].[OrderParentID], [Source].[OrderIsHalal], [Source].[OrderBatchDescription], [Source].[OrderBatchComment], [Source].[OrderCondition], [Source].[OrderIsSent], [Source].[OrderLocation], [Source].[ExternalOrderID], [Source].[OrderExportedBC], [Source].[OrderExportedBCDate])";
            // This branch takes precedence over pbIncludeParentRecordsOnlyOnInsert and adds one
            // 0/1 flag per column after the action, 1 when the statement turned a non-NULL stored
            // value into NULL. For an update that changes OrderNote from a value to NULL that flag
            // is 1; for an insert every flag is 0 because Deleted holds NULLs.
            if (pbClearIntNullOnUpdate)
            {
                sSQL += " OUTPUT $action, CASE WHEN [Inserted].[OrderDate] IS NULL AND [Deleted].[OrderDate] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderRequiredDate] IS NULL AND [Deleted].[OrderRequiredDate] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderReceivedDate] IS NULL AND [Deleted].[OrderReceivedDate] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OperatorCode] IS NULL AND [Deleted].[OperatorCode] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderIsCompleted] IS NULL AND [Deleted].[OrderIsCompleted] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderNote] IS NULL AND [Deleted].[OrderNote] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderIsExported] IS NULL AND [Deleted].[OrderIsExported] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderIsLocked] IS NULL AND [Deleted].[OrderIsLocked] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderLockDatetime] IS NULL AND [Deleted].[OrderLockDatetime] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderIsInactive] IS NULL AND [Deleted].[OrderIsInactive] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[SupplierCode] IS NULL AND [Deleted].[SupplierCode] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderNumber] IS NULL AND [Deleted].[OrderNumber] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderInvoiceNumber] IS NULL AND [Deleted].[OrderInvoiceNumber] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderBillTo] IS NULL AND [Deleted].[OrderBillTo] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderShipTo] IS NULL AND [Deleted].[OrderShipTo] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderShippingCost] IS NULL AND [Deleted].[OrderShippingCost] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderOtherCost] IS NULL AND [Deleted].[OrderOtherCost] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderInternalNote] IS NULL AND [Deleted].[OrderInternalNote] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderShipTo1] IS NULL AND [Deleted].[OrderShipTo1] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderShipTo2] IS NULL AND [Deleted].[OrderShipTo2] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderShipTo3] IS NULL AND [Deleted].[OrderShipTo3] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderIsCollect] IS NULL AND [Deleted].[OrderIsCollect] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderTemperature] IS NULL AND [Deleted].[OrderTemperature] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderIsCredit] IS NULL AND [Deleted].[OrderIsCredit] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderParentID] IS NULL AND [Deleted].[OrderParentID] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderIsHalal] IS NULL AND [Deleted].[OrderIsHalal] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderBatchDescription] IS NULL AND [Deleted].[OrderBatchDescription] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderBatchComment] IS NULL AND [Deleted].[OrderBatchComment] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderCondition] IS NULL AND [Deleted].[OrderCondition] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderIsSent] IS NULL AND [Deleted].[OrderIsSent] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderLocation] IS NULL AND [Deleted].[OrderLocation] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[ExternalOrderID] IS NULL AND [Deleted].[ExternalOrderID] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderExportedBC] IS NULL AND [Deleted].[OrderExportedBC] IS NOT NULL THEN 1 ELSE 0 END, CASE WHEN [Inserted].[OrderExportedBCDate] IS NULL AND [Deleted].[OrderExportedBCDate] IS NOT NULL THEN 1 ELSE 0 END ";
            }
            else
            {
                // Otherwise pbIncludeParentRecordsOnlyOnInsert reduces the output to the action
                // alone, and without it the staged values follow the action.
                if (pbIncludeParentRecordsOnlyOnInsert)
                {
                    sSQL += " OUTPUT $action";
                }
                else
                {
                    // These columns are the staged #Source values, not the stored ones;
                    // ProcessMergeAsync reads only the first column, so they do not affect its
                    // counts.
                    sSQL += " OUTPUT $action, [Source].[OrderDate], [Source].[OrderRequiredDate], [Source].[OrderReceivedDate], [Source].[OperatorCode], [Source].[OrderIsCompleted], [Source].[OrderNote], [Source].[OrderIsExported], [Source].[OrderIsLocked], [Source].[OrderLockDatetime], [Source].[OrderIsInactive], [Source].[SupplierCode], [Source].[OrderNumber], [Source].[OrderInvoiceNumber], [Source].[OrderBillTo], [Source].[OrderShipTo], [Source].[OrderShippingCost], [Source].[OrderOtherCost], [Source].[OrderInternalNote], [Source].[OrderShipTo1], [Source].[OrderShipTo2], [Source].[OrderShipTo3], [Source].[OrderIsCollect], [Source].[OrderTemperature], [Source].[OrderIsCredit], [Source].[OrderParentID], [Source].[OrderIsHalal], [Source].[OrderBatchDescription], [Source].[OrderBatchComment], [Source].[OrderCondition], [Source].[OrderIsSent], [Source].[OrderLocation], [Source].[ExternalOrderID], [Source].[OrderExportedBC], [Source].[OrderExportedBCDate] ";
                }
            }
            // No CommandTimeout is set here, so the command keeps the SqlCommand default of 30
            // seconds unless the caller changes it.
            var loMergeCommand = new SqlCommand(sSQL, loConnection, loTransaction);
            return loMergeCommand;
        }

        /// <summary>
        /// Drops #Source only if it exists, so calling it after a partial failure, or twice in a
        /// row, raises no error. The existence check looks the name up in tempdb, where local temp
        /// tables are stored, and resolves it to this session's table.
        /// </summary>
        public static void DropSourceTempTable(SqlConnection poConnection, SqlTransaction poTransaction)
        {
            string sSQL;
            sSQL = "IF OBJECT_ID(N'[tempdb].[dbo].[#Source]', N'U') IS NOT NULL ";
            sSQL += "BEGIN ";
            sSQL += "DROP TABLE [#Source] ";
            sSQL += "END";
            var loDelCommand = new SqlCommand(sSQL, poConnection, poTransaction);
            try
            {
                loDelCommand.CommandTimeout = SQLTIMEOUT;
                // Runs synchronously although its callers are async, so the calling thread waits
                // until the drop completes.
                loDelCommand.ExecuteNonQuery();
            }
            finally
            {
                // 'UBPGRADE_WARNING: La siguiente línea también dispone del objeto Command
                ((IDisposable)loDelCommand).Dispose();
            }
        }

        /// <summary>
        /// Builds, but does not run, the join delete that removes each PCS_Order row whose OrderID
        /// appears in #Source; a row matched by several staged keys is deleted once, and the caller
        /// must dispose the command.
        /// </summary>
        public static SqlCommand CreateBulkDelete(SqlConnection poConnection, SqlTransaction poTransaction)
        {
            string sSQL;
            sSQL = "DELETE [Target] FROM [PCS_Order] [Target] JOIN [#Source] [List] ON [Target].[OrderID] = [List].[OrderID]";
            var loDeleteCommand = new SqlCommand(sSQL, poConnection, poTransaction);
            return loDeleteCommand;
        }

        /// <summary>
        /// Fills a staging row for the MERGE from this order's fields, turning each null field into
        /// DBNull so the DataRow accepts it and #Source receives NULL. Both branches write the same
        /// columns the same way; the dirty flag reaches the server only through __MODIFIED__, where
        /// it picks between the full overwrite and the per-column clauses in CreateBulkMerge. The
        /// row must come from CreateBulkMergeTable because every column is set by name.
        /// </summary>
        public void SetRowMerge(DataRow poRow)
        {
            // The key is set in every case, since the MERGE joins #Source to PCS_Order on it.
            poRow["OrderID"] = m_PK_OrderID;
            if (m_blnIsDirty)
            {
                poRow["OrderDate"] = m_OrderDate ?? Convert.DBNull;
                poRow["OrderRequiredDate"] = m_OrderRequiredDate ?? Convert.DBNull;
                poRow["OrderReceivedDate"] = m_OrderReceivedDate ?? Convert.DBNull;
                poRow["OperatorCode"] = m_OperatorCode ?? Convert.DBNull;
                poRow["OrderIsCompleted"] = m_OrderIsCompleted ?? Convert.DBNull;
                poRow["OrderNote"] = m_OrderNote ?? Convert.DBNull;
                poRow["OrderIsExported"] = m_OrderIsExported ?? Convert.DBNull;
                poRow["OrderIsLocked"] = m_OrderIsLocked ?? Convert.DBNull;
                poRow["OrderLockDatetime"] = m_OrderLockDatetime ?? Convert.DBNull;
                poRow["OrderIsInactive"] = m_OrderIsInactive ?? Convert.DBNull;
                poRow["SupplierCode"] = m_SupplierCode ?? Convert.DBNull;
                poRow["OrderNumber"] = m_OrderNumber ?? Convert.DBNull;
                poRow["OrderInvoiceNumber"] = m_OrderInvoiceNumber ?? Convert.DBNull;
                poRow["OrderBillTo"] = m_OrderBillTo ?? Convert.DBNull;
                poRow["OrderShipTo"] = m_OrderShipTo ?? Convert.DBNull;
                poRow["OrderShippingCost"] = m_OrderShippingCost ?? Convert.DBNull;
                poRow["OrderOtherCost"] = m_OrderOtherCost ?? Convert.DBNull;
                poRow["OrderInternalNote"] = m_OrderInternalNote ?? Convert.DBNull;
                poRow["OrderShipTo1"] = m_OrderShipTo1 ?? Convert.DBNull;
                poRow["OrderShipTo2"] = m_OrderShipTo2 ?? Convert.DBNull;
                poRow["OrderShipTo3"] = m_OrderShipTo3 ?? Convert.DBNull;
                poRow["OrderIsCollect"] = m_OrderIsCollect ?? Convert.DBNull;
                poRow["OrderTemperature"] = m_OrderTemperature ?? Convert.DBNull;
                poRow["OrderIsCredit"] = m_OrderIsCredit ?? Convert.DBNull;
                // A null parent becomes DBNull and so a NULL in #Source, which the MERGE handles
                // apart from the constant it compares OrderParentID against.
                poRow["OrderParentID"] = m_OrderParentID ?? Convert.DBNull;
                poRow["OrderIsHalal"] = m_OrderIsHalal ?? Convert.DBNull;
                poRow["OrderBatchDescription"] = m_OrderBatchDescription ?? Convert.DBNull;
                poRow["OrderBatchComment"] = m_OrderBatchComment ?? Convert.DBNull;
                poRow["OrderCondition"] = m_OrderCondition ?? Convert.DBNull;
                poRow["OrderIsSent"] = m_OrderIsSent ?? Convert.DBNull;
                poRow["OrderLocation"] = m_OrderLocation ?? Convert.DBNull;
                poRow["ExternalOrderID"] = m_ExternalOrderID ?? Convert.DBNull;
                poRow["OrderExportedBC"] = m_OrderExportedBC ?? Convert.DBNull;
                poRow["OrderExportedBCDate"] = m_OrderExportedBCDate ?? Convert.DBNull;
            }
            else
            {
                poRow["OrderDate"] = m_OrderDate ?? Convert.DBNull;
                poRow["OrderRequiredDate"] = m_OrderRequiredDate ?? Convert.DBNull;
                poRow["OrderReceivedDate"] = m_OrderReceivedDate ?? Convert.DBNull;
                poRow["OperatorCode"] = m_OperatorCode ?? Convert.DBNull;
                poRow["OrderIsCompleted"] = m_OrderIsCompleted ?? Convert.DBNull;
                poRow["OrderNote"] = m_OrderNote ?? Convert.DBNull;
                poRow["OrderIsExported"] = m_OrderIsExported ?? Convert.DBNull;
                poRow["OrderIsLocked"] = m_OrderIsLocked ?? Convert.DBNull;
                poRow["OrderLockDatetime"] = m_OrderLockDatetime ?? Convert.DBNull;
                poRow["OrderIsInactive"] = m_OrderIsInactive ?? Convert.DBNull;
                poRow["SupplierCode"] = m_SupplierCode ?? Convert.DBNull;
                poRow["OrderNumber"] = m_OrderNumber ?? Convert.DBNull;
                poRow["OrderInvoiceNumber"] = m_OrderInvoiceNumber ?? Convert.DBNull;
                poRow["OrderBillTo"] = m_OrderBillTo ?? Convert.DBNull;
                poRow["OrderShipTo"] = m_OrderShipTo ?? Convert.DBNull;
                poRow["OrderShippingCost"] = m_OrderShippingCost ?? Convert.DBNull;
                poRow["OrderOtherCost"] = m_OrderOtherCost ?? Convert.DBNull;
                poRow["OrderInternalNote"] = m_OrderInternalNote ?? Convert.DBNull;
                poRow["OrderShipTo1"] = m_OrderShipTo1 ?? Convert.DBNull;
                poRow["OrderShipTo2"] = m_OrderShipTo2 ?? Convert.DBNull;
                poRow["OrderShipTo3"] = m_OrderShipTo3 ?? Convert.DBNull;
                poRow["OrderIsCollect"] = m_OrderIsCollect ?? Convert.DBNull;
                poRow["OrderTemperature"] = m_OrderTemperature ?? Convert.DBNull;
                poRow["OrderIsCredit"] = m_OrderIsCredit ?? Convert.DBNull;
                poRow["OrderParentID"] = m_OrderParentID ?? Convert.DBNull;
                poRow["OrderIsHalal"] = m_OrderIsHalal ?? Convert.DBNull;
                poRow["OrderBatchDescription"] = m_OrderBatchDescription ?? Convert.DBNull;
                poRow["OrderBatchComment"] = m_OrderBatchComment ?? Convert.DBNull;
                poRow["OrderCondition"] = m_OrderCondition ?? Convert.DBNull;
                poRow["OrderIsSent"] = m_OrderIsSent ?? Convert.DBNull;
                poRow["OrderLocation"] = m_OrderLocation ?? Convert.DBNull;
                poRow["ExternalOrderID"] = m_ExternalOrderID ?? Convert.DBNull;
                poRow["OrderExportedBC"] = m_OrderExportedBC ?? Convert.DBNull;
                poRow["OrderExportedBCDate"] = m_OrderExportedBCDate ?? Convert.DBNull;
            }

            // True sends the row to the full-overwrite branch; false sends it to the per-column
            // clauses.
            poRow["__MODIFIED__"] = m_blnIsDirty;
        }

        /// <summary>
        /// Fills a delete staging row with only the key; the row must come from
        /// CreateBulkDeleteTable, whose single column has this name.
        /// </summary>
        public void SetRowDelete(DataRow poRow)
        {
            poRow["OrderID"] = m_PK_OrderID;
        }

        /// <summary>
        /// Counts of MERGE output rows per action, filled by ProcessMergeAsync; as a struct it is
        /// copied on assignment, and its default value has all three counts zero.
        /// </summary>
        public struct Changes
        {
            public int Inserted;
            public int Updated;
            public int Deleted;

            /// <summary>
            /// Takes the counts positionally in the order inserted, updated, deleted, the same
            /// order ProcessMergeAsync passes them.
            /// </summary>
            public Changes(int Inserted, int Updated, int Deleted)
            {
                this.Inserted = Inserted;
                this.Updated = Updated;
                this.Deleted = Deleted;
            }
        }

        // Changes Struct
    }
}
