/*
 * Writes DbSmsOrders records to SQL Server in bulk through a session-scoped local temp table named
 * #Source, and reads single records or lists back from commands. Save and Sync go through
 * BulkMerge, which creates #Source with one column per order field plus a row index and a modified
 * flag. BulkMerge then bulk-copies rows filled by SetRowMerge into #Source, runs the command from
 * CreateBulkMerge, and lets ProcessMerge write returned keys back into the records and count the
 * actions. Deleting a list follows the same route with a one-column #Source holding only OrderID.
 * Every step of one call must use the same open connection and transaction, and because the
 * #Source name is shared, one bulk call must finish before another starts on that connection.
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

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {

        #region  Methods

        /// <summary>
        /// Deletes this record's row using the command built by CreateDelete and the parameters set
        /// by SetParamsDelete. The connection must be open, and any transaction passed must belong
        /// to that connection.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // A record still flagged new has never been merged, so it has no row to remove; the
            // call returns without touching the database.
            if (m_blnIsNew)
            {
                return;
            }

            using (SqlCommand scCommand = CreateDelete(scConnection, stTransaction))
            {
                SetParamsDelete(scCommand);
                // The affected-row count is discarded, so deleting a row that is already gone
                // raises no error here.
                scCommand.ExecuteNonQuery();
            }
        }
        
        /// <summary>
        /// Async form of Delete, with the same early return for records that were never saved.
        /// </summary>
        public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                return;
            }

            using (SqlCommand scCommand = CreateDelete(scConnection, stTransaction))
            {
                SetParamsDelete(scCommand);
                await scCommand.ExecuteNonQueryAsync();
            }
        }
        #endregion
        
        #region  Static methods

        /// <summary>
        /// Upserts only the records that are new or dirty. For example, a list of three records
        /// where one is new, one is edited and one is untouched sends two rows, and the untouched
        /// record keeps its flags. Insert and update are enabled and delete is off, so table rows
        /// that are absent from the list are left alone.
        /// </summary>
        public static Changes Save(List<DbSmsOrders> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var llstUpserts = new LinkedList<DbSmsOrders>();
            foreach (DbSmsOrders trec in lstRecords)
            {
                // The single & evaluates both flags, and a record is skipped only when it is
                // neither new nor dirty.
                if (trec.m_blnIsNew == false & trec.m_blnIsDirty == false)
                {
                    // skip
                }
                else
                {
                    llstUpserts.AddLast(trec);
                }
            }

            // An empty filtered set still creates #Source, uploads no rows, runs the merge command
            // and drops the table, so a Save with nothing to do still makes round trips.
            return BulkMerge(llstUpserts.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection: scConnection, stTransaction: stTransaction);
        }
        
        /// <summary>
        /// Async form of Save with the same filtering. Only the filtered records are passed on, so
        /// only they have their flags cleared afterwards.
        /// </summary>
        public static async Task<Changes> SaveAsync(List<DbSmsOrders> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var llstUpserts = new LinkedList<DbSmsOrders>();
            foreach (DbSmsOrders trec in lstRecords)
            {
                if (trec.m_blnIsNew == false & trec.m_blnIsDirty == false)
                {
                    // skip
                }
                else
                {
                    llstUpserts.AddLast(trec);
                }
            }

            return await BulkMergeAsync(llstUpserts.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection: scConnection, stTransaction: stTransaction);
        }
        
        /// <summary>
        /// Sends every record, changed or not, with insert, update and delete all enabled. Which
        /// rows delete removes is decided by the command that CreateBulkMerge builds. On success,
        /// every record passed has its new and dirty flags cleared.
        /// </summary>
        public static Changes Sync(List<DbSmsOrders> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection: scConnection, stTransaction: stTransaction);
        }
        
        /// <summary>
        /// Async form of Sync, passing the whole list with all three actions enabled.
        /// </summary>
        public static async Task<Changes> SyncAsync(List<DbSmsOrders> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection: scConnection, stTransaction: stTransaction);
        }

        /// <summary>
        /// Removes rows by OrderID for every record passed, whatever its new or dirty flags, and
        /// returns the count reported by the delete command. The records' flags are not changed.
        /// </summary>
        public static int Delete(List<DbSmsOrders> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection: scConnection, stTransaction: stTransaction);
        }
        
        /// <summary>
        /// Async form of the list Delete, returning the same row count.
        /// </summary>
        public static async Task<int> DeleteAsync(List<DbSmsOrders> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection: scConnection, stTransaction: stTransaction);
        }


        #endregion

        #region  Bulk Merge Support


        /// <summary>
        /// Runs one whole merge. It creates #Source, uploads atRecords, runs the merge command and
        /// collects counts, then drops #Source and clears the records' flags. The table is created
        /// before the try, so if CREATE TABLE fails the exception goes straight to the caller and
        /// no drop is attempted.
        /// </summary>
        protected static Changes BulkMerge(DbSmsOrders[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes objChanges = default;

            // We defer re-throwing an exception caught in the finally block to allow the finally block to
            // clean up. This pattern is required to support older .net
            Exception objEx = null;
            // CREATE TABLE fails if an earlier failed call inside a transaction left #Source on
            // this session. Such a transaction must be rolled back first, and the rollback also
            // undoes that table's creation.
            CreateMergeSourceTempTable(scConnection, stTransaction);
            try
            {
                // Upload records to temp table
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
                // The merge command is built only after the upload has finished and runs on the
                // same connection and transaction, which is what lets it see #Source.
                using (SqlCommand scCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    objChanges = ProcessMerge(atRecords, scCommand, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                // The VB runtime error state is set and cleared at once, so only the captured
                // exception carries the failure past the finally block.
                ProjectData.SetProjectError(ex);
                Exception exProjectError = ex;
                objEx = exProjectError;
                ProjectData.ClearProjectError();
            }
            finally
            {
                // When a transaction was passed and a step failed, #Source stays in place so the
                // caller can roll the transaction back. Otherwise, on success or with no
                // transaction, it is dropped so the next bulk call on this connection can create
                // it again.
                if (objEx is not null && stTransaction is not null)
                {
                    // leave temp table in place if we're in a transaction and an error occurred
                }
                else
                {
                    // If this drop itself throws, that exception leaves the method instead of the
                    // one captured above.
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if (objEx is not null)
            {
                // The exception is rethrown only after cleanup. The flag reset below is skipped,
                // so records that failed to save stay new or dirty and are sent again by the next
                // Save.
                throw objEx;
            }

            // Reset dirty and new flags, now saved
            foreach (DbSmsOrders trecord in atRecords)
            {
                // Clearing both flags means a later Save skips these records until a change marks
                // them dirty again.
                trecord.m_blnIsNew = false;
                trecord.m_blnIsDirty = false;
            }

            return objChanges;
        }

        /// <summary>
        /// Async form of BulkMerge with the same order of steps: create, upload, merge, conditional
        /// drop, rethrow, then reset the flags.
        /// </summary>
        protected static async Task<Changes> BulkMergeAsync(DbSmsOrders[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes objChanges = default;

            // We defer re-throwing an exception caught in the finally block to allow the finally block to
            // clean up. This pattern is required to support older .net
            Exception objEx = null;
            // This call is outside the try, so a failure here reaches the caller directly and
            // nothing is dropped.
            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                // Upload records to temp table
                await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);
                using (SqlCommand scCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    objChanges = await ProcessMergeAsync(atRecords, scCommand, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception exProjectError = ex;
                objEx = exProjectError;
                ProjectData.ClearProjectError();
            }
            finally
            {
                // Same rule as the blocking form: after a failure inside a transaction, #Source is
                // left for the rollback to remove.
                if (objEx is not null && stTransaction is not null)
                {
                    // leave temp table in place if we're in a transaction and an error occurred
                }
                else
                {
                    await DropSourceTempTableAsync(scConnection, stTransaction);
                }
            }

            if (objEx is not null)
            {
                throw objEx;
            }

            // Reset dirty and new flags, now saved
            foreach (DbSmsOrders trecord in atRecords)
            {
                trecord.m_blnIsNew = false;
                trecord.m_blnIsDirty = false;
            }

            return objChanges;
        }
        
        /// <summary>
        /// Deletes by key. It creates a one-column #Source, bulk-copies each record's OrderID
        /// through SetRowDelete, runs the command from CreateBulkDelete and returns its
        /// ExecuteNonQuery count. It uses the same capture, cleanup and rethrow rules as BulkMerge.
        /// </summary>
        protected static int BulkDelete(DbSmsOrders[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int rv = default;
            
            // We defer re-throwing an exception caught in the finally block to allow the finally block to
            // clean up. This pattern is required to support older .net
            Exception objEx = null;
            CreateDeleteSourceTempTable(scConnection, stTransaction);
            try
            {
                // The DataTable is needed only until the upload ends, so the inner finally
                // disposes it whether or not the bulk copy succeeds.
                DataTable objTable = CreateBulkDeleteTable();
                try
                {
                    foreach (DbSmsOrders trecord in atRecords)
                    {
                        DataRow objRow = objTable.NewRow();
                        // SetRowDelete fills the row's single OrderID column; an empty atRecords
                        // uploads nothing and the delete still runs.
                        trecord.SetRowDelete(objRow);
                        objTable.Rows.Add(objRow);
                    }

                    // SqlBulkCopy must be given the connection's transaction when one is active,
                    // so passing stTransaction keeps the upload in the same unit of work as the
                    // delete.
                    using (var objBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        // A table name starting with # is a local temporary table, visible only to
                        // this connection's session, so the upload must use the connection that
                        // created it.
                        objBulkCopy.DestinationTableName = "#Source";
                        // Columns are mapped by name rather than position, so each DataTable
                        // column name must match a #Source column.
                        foreach (DataColumn objColumn in objTable.Columns)
                            objBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(objColumn.ColumnName, objColumn.ColumnName));
                        objBulkCopy.WriteToServer(objTable);
                    }
                }
                finally
                {
                    if (objTable is not null)
                        ((IDisposable)objTable).Dispose();
                }

                using (SqlCommand scMerge = CreateBulkDelete(scConnection, stTransaction))
                {
                    // rv is the row count the server reports for this command; ExecuteNonQuery
                    // gives -1 when row counting is turned off.
                    rv = scMerge.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception exProjectError = ex;
                objEx = exProjectError;
                ProjectData.ClearProjectError();
            }
            finally
            {
                if (objEx is not null && stTransaction is not null)
                {
                    // leave temp table in place if we're in a transaction and an error occurred
                }
                else
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            if (objEx is not null)
            {
                throw objEx;
            }

            return rv;
        }
        
        /// <summary>
        /// Async form of BulkDelete. It creates the same one-column table, uploads OrderIDs with
        /// WriteToServerAsync and returns the count from ExecuteNonQueryAsync.
        /// </summary>
        protected static async Task<int> BulkDeleteAsync(DbSmsOrders[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int rv = default;
            
            // We defer re-throwing an exception caught in the finally block to allow the finally block to
            // clean up. This pattern is required to support older .net
            Exception objEx = null;
            // This call is outside the try, so a failure creating the table propagates without a
            // drop.
            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                DataTable objTable = CreateBulkDeleteTable();
                try
                {
                    foreach (DbSmsOrders trecord in atRecords)
                    {
                        DataRow objRow = objTable.NewRow();
                        trecord.SetRowDelete(objRow);
                        objTable.Rows.Add(objRow);
                    }

                    using (var objBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        objBulkCopy.DestinationTableName = "#Source";
                        foreach (DataColumn objColumn in objTable.Columns)
                            objBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(objColumn.ColumnName, objColumn.ColumnName));
                        await objBulkCopy.WriteToServerAsync(objTable);
                    }
                }
                finally
                {
                    if (objTable is not null)
                        ((IDisposable)objTable).Dispose();
                }

                using (SqlCommand scMerge = CreateBulkDelete(scConnection, stTransaction))
                {
                    rv = await scMerge.ExecuteNonQueryAsync();
                }

            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception exProjectError = ex;
                objEx = exProjectError;
                ProjectData.ClearProjectError();
            }
            finally
            {
                // As in the blocking form, #Source survives only when a transaction was passed and
                // a step failed.
                if (objEx is not null && stTransaction is not null)
                {
                    // leave temp table in place if we're in a transaction and an error occurred
                }
                else
                {
                    await DropSourceTempTableAsync(scConnection, stTransaction);
                }
            }

            if (objEx is not null)
            {
                throw objEx;
            }

            return rv;
        }

        /// <summary>
        /// Reads one result row per affected target row. Column 1 names the action; when column 2
        /// is not null, it is a zero-based index into atRecords, and that record gets column 0 as
        /// its OrderID. For example, result rows (57, "INSERT", 0) and (12, "update", 1) set
        /// atRecords[0].OrderID to 57 and atRecords[1].OrderID to 12, and return 1 insert, 1 update
        /// and 0 deletes.
        /// </summary>
        protected static Changes ProcessMerge(DbSmsOrders[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserts = default, intUpdates = default, intDeletes = default;

            using (SqlDataReader scReader = scMerge.ExecuteReader())
            {
                try
                {
                    while (scReader.Read())
                    {
                        // A null index skips writing the key back, but the action below is still
                        // counted.
                        if (!scReader.IsDBNull(2))
                        {
                            // The index refers to positions in atRecords, which were uploaded in
                            // array order into a #Source whose __RecordIndex__ starts at 0 and
                            // steps by 1. An index outside the array throws and stops the reading.
                            atRecords[Conversions.ToInteger(scReader[2])].OrderID = Conversions.ToInteger(scReader[0]);
                        }

                        // Matching is case-insensitive through ToLower, and any other action text
                        // adds to none of the three counts.
                        switch (Conversions.ToString(scReader[1]).ToLower())
                        {
                            case "insert":
                                {
                                    // The checked addition makes a count past int.MaxValue throw
                                    // OverflowException instead of wrapping to a negative number.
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
                finally
                {
                    // The reader is closed in finally even if a conversion throws mid-read.
                    // Without MARS a connection allows only one open reader, and the DROP TABLE
                    // that follows runs on this same connection.
                    scReader.Close();
                }
            }

            // The counts describe what the server reported, not the size of atRecords; unchanged
            // records sent by Sync may produce no row at all.
            return new Changes(intInserts, intUpdates, intDeletes);
        }

        /// <summary>
        /// Async form of ProcessMerge. It advances with ReadAsync and applies the same key
        /// write-back and counting to each row.
        /// </summary>
        protected static async Task<Changes> ProcessMergeAsync(DbSmsOrders[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserts = default, intUpdates = default, intDeletes = default;

            using (SqlDataReader scReader = await scMerge.ExecuteReaderAsync())
            {
                try
                {
                    while (await scReader.ReadAsync())
                    {
                        if (!scReader.IsDBNull(2))
                        {
                            // Same rule as the blocking form: the index in column 2 selects the
                            // record that receives the key from column 0.
                            atRecords[Conversions.ToInteger(scReader[2])].OrderID = Conversions.ToInteger(scReader[0]);
                        }

                        switch (Conversions.ToString(scReader[1]).ToLower())
                        {
                            case "insert":
                                {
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
                finally
                {
                    scReader.Close();
                }
            }

            return new Changes(intInserts, intUpdates, intDeletes);
        }

        /// <summary>
        /// Builds one DataTable row per record through SetRowMerge, in array order, and bulk-copies
        /// them into #Source. __RecordIndex__ is not a DataTable column, so the server fills it
        /// from IDENTITY(0, 1) as the rows are inserted.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsOrders[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            DataTable objTable = CreateBulkMergeTable();
            try
            {
                foreach (DbSmsOrders trecord in atRecords)
                {
                    DataRow objRow = objTable.NewRow();
                    // SetRowMerge fills every column of the row, including the modified flag
                    // column added last by CreateBulkMergeTable.
                    trecord.SetRowMerge(objRow);
                    objTable.Rows.Add(objRow);
                }

                // stTransaction must be the connection's active transaction when there is one, or
                // SqlBulkCopy refuses the upload.
                using (var objBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    objBulkCopy.DestinationTableName = "#Source";
                    // Every #Source column except __RecordIndex__ is filled only through these
                    // name mappings. __MODIFIED__ is declared NOT NULL, so the upload fails unless
                    // a mapped column supplies it.
                    foreach (DataColumn objColumn in objTable.Columns)
                        objBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(objColumn.ColumnName, objColumn.ColumnName));
                    objBulkCopy.WriteToServer(objTable);
                }
            }
            finally
            {
                if (objTable is not null)
                    ((IDisposable)objTable).Dispose();
            }
        }

        /// <summary>
        /// Async form of the upload, with the same row building and name mapping.
        /// WriteToServerAsync is awaited before the table is disposed.
        /// </summary>
        protected static async Task UploadMergeRecordsToTempAsync(DbSmsOrders[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            DataTable objTable = CreateBulkMergeTable();
            try
            {
                foreach (DbSmsOrders trecord in atRecords)
                {
                    DataRow objRow = objTable.NewRow();
                    trecord.SetRowMerge(objRow);
                    objTable.Rows.Add(objRow);
                }

                using (var objBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    objBulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn objColumn in objTable.Columns)
                        objBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(objColumn.ColumnName, objColumn.ColumnName));
                    await objBulkCopy.WriteToServerAsync(objTable);
                }
            }
            finally
            {
                if (objTable is not null)
                    ((IDisposable)objTable).Dispose();
            }
        }


        /// <summary>
        /// Creates the merge staging table. Its column names must stay in step with
        /// CreateBulkMergeTable, whose rows SetRowMerge fills, and with the identical DDL in
        /// CreateMergeSourceTempTableAsync; a column added to one and not the others breaks the
        /// name mapping.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // MAX-length text columns accept strings of any length. SMALLMONEY holds only about
            // plus or minus 214,748.36, so larger OrderDiscount or OrderCompanyDiscount values
            // make the upload fail. __RecordIndex__ numbers rows 0, 1, 2 and so on in insert
            // order.
            string strSql = "CREATE TABLE [#Source] ([OrderID] INT, [EmployeeID] INT, [OrderedDate] DATETIME, [OrderInstructions] VARCHAR(MAX), [OrderPackaged] BIT, [OrderPickup] BIT, [OrderCheckoutDate] DATETIME, [OrderInactive] BIT, [OrderNo] VARCHAR(MAX), [OrderHalfPackaged] BIT, [CompanyID] INT, [OrderNote] VARCHAR(MAX), [OrderDelivery] BIT, [OrderAccountID] VARCHAR(MAX), [OrderReady] BIT, [OrderExported] BIT, [OrderHookCount] INT, [OrderCartonCount] INT, [OrderSlip] BIT, [OrderLockDateTime] DATETIME, [OrderLocked] BIT, [OrderUploaded] BIT, [OrderUpdatePackedDate] DATETIME, [OrderItemsOrdered] DECIMAL(29,9), [OrderItemsPicked] DECIMAL(29,9), [OrderTotal] DECIMAL(29,9), [CreditInvoiceNum] VARCHAR(MAX), [CreditNote] VARCHAR(MAX), [CreditReasonID] INT, [SalesRepID] INT, [FreightCompanyID] INT, [OrderDiscount] SMALLMONEY, [OrdersLocationID] INT, [OrderPrinted] BIT, [OrderExportedDate] DATETIME, [OrderSource] NVARCHAR(MAX), [OrderTotalInc] DECIMAL(29,9), [OrderCreditID] DECIMAL(29,9), [OrderFreshCarton] INT, [OrderFrozenCarton] INT, [OrderPalletCount] INT, [OrderIsFromStore] BIT, [OrderCreatedSource] NVARCHAR(MAX), [OrderIsSync] BIT, [OrderExportedProDoc] BIT, [OrderExportedDateProDoc] DATETIME, [OrderExportedSalesForce] BIT, [OrderExportedDateSalesForce] DATETIME, [OrderFirstPrintedDateTime] DATETIME, [SalesForceOrderSFID] NVARCHAR(MAX), [IsGroupInvoicing] BIT, [OrderMYOBInv] NVARCHAR(MAX), [OrderRemoteID] UNIQUEIDENTIFIER, [OrderCompanyDiscount] SMALLMONEY, [OrderPrintedDate] DATETIME, [OrderWeightPicked] DECIMAL(29,9), [OrderPurchaseOrderNo] NVARCHAR(MAX), [OrderConNoteNo] NVARCHAR(MAX), [OrderPOAUploaded] BIT, [OrderASNUploaded] BIT, [OrderEmailedDate] DATETIME, [OrderUpdatedDate] DATETIME, [OrderCurrencyCode] VARCHAR(MAX), [OrderExchangeRate] DECIMAL(29,9), [OrderExchangeRateDate] DATETIME, [OrderExchangeRateDealNumber] VARCHAR(MAX), [OrderExchangeRateLocked] BIT, [OrderPOReceiveConfirmed] BIT, [OrderProcessed] BIT, [OrderProcessedDate] DATETIME, [OrderEmailed] BIT, [OrderASNNumber] VARCHAR(MAX), [IncotermID] INT, [OrderEmailNotified] BIT, [OrderEmailNotifiedDate] DATETIME, [OrderApplyFreight] BIT, [OrderBuyerCode] VARCHAR(MAX), [OrderSupplierCode] VARCHAR(MAX), [OrderShipToDCCode] VARCHAR(MAX), [OrderVersionNo] VARCHAR(MAX), [OrderDeliveryDate] DATETIME, [OrderLockMachine] VARCHAR(MAX), [OrderLockBy] VARCHAR(MAX), [PaymentTermID] INT, [OrderCreditDays] VARCHAR(MAX), [OrderPickSlipPrinted] BIT, [OrderPickSlipPrintedDate] DATETIME, [OrderExcludeReport] BIT, [OrderPriceReset] BIT, [OrderPriceResetDate] DATETIME, [ExternalOrderID] NVARCHAR(MAX), [OrderConfirmationSMS] BIT, [OrderConfirmationSMSDate] DATETIME, [OrderExportedBC] BIT, [OrderExportedBCDate] DATETIME, [OrderManualDiscount] DECIMAL(29,9), [OrderTypeID] INT, [LinkedOrderID] BIGINT, [PickUpLocation] NVARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (SqlCommand scCommand = new(strSql, scConnection, stTransaction))
            {
                // Each helper sets SQLTIMEOUT on its own command, so the CREATE and DROP
                // statements share one timeout.
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }
        
        /// <summary>
        /// Async copy of the merge table DDL, which must be changed together with the blocking copy
        /// so both paths upload the same columns.
        /// </summary>
        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = "CREATE TABLE [#Source] ([OrderID] INT, [EmployeeID] INT, [OrderedDate] DATETIME, [OrderInstructions] VARCHAR(MAX), [OrderPackaged] BIT, [OrderPickup] BIT, [OrderCheckoutDate] DATETIME, [OrderInactive] BIT, [OrderNo] VARCHAR(MAX), [OrderHalfPackaged] BIT, [CompanyID] INT, [OrderNote] VARCHAR(MAX), [OrderDelivery] BIT, [OrderAccountID] VARCHAR(MAX), [OrderReady] BIT, [OrderExported] BIT, [OrderHookCount] INT, [OrderCartonCount] INT, [OrderSlip] BIT, [OrderLockDateTime] DATETIME, [OrderLocked] BIT, [OrderUploaded] BIT, [OrderUpdatePackedDate] DATETIME, [OrderItemsOrdered] DECIMAL(29,9), [OrderItemsPicked] DECIMAL(29,9), [OrderTotal] DECIMAL(29,9), [CreditInvoiceNum] VARCHAR(MAX), [CreditNote] VARCHAR(MAX), [CreditReasonID] INT, [SalesRepID] INT, [FreightCompanyID] INT, [OrderDiscount] SMALLMONEY, [OrdersLocationID] INT, [OrderPrinted] BIT, [OrderExportedDate] DATETIME, [OrderSource] NVARCHAR(MAX), [OrderTotalInc] DECIMAL(29,9), [OrderCreditID] DECIMAL(29,9), [OrderFreshCarton] INT, [OrderFrozenCarton] INT, [OrderPalletCount] INT, [OrderIsFromStore] BIT, [OrderCreatedSource] NVARCHAR(MAX), [OrderIsSync] BIT, [OrderExportedProDoc] BIT, [OrderExportedDateProDoc] DATETIME, [OrderExportedSalesForce] BIT, [OrderExportedDateSalesForce] DATETIME, [OrderFirstPrintedDateTime] DATETIME, [SalesForceOrderSFID] NVARCHAR(MAX), [IsGroupInvoicing] BIT, [OrderMYOBInv] NVARCHAR(MAX), [OrderRemoteID] UNIQUEIDENTIFIER, [OrderCompanyDiscount] SMALLMONEY, [OrderPrintedDate] DATETIME, [OrderWeightPicked] DECIMAL(29,9), [OrderPurchaseOrderNo] NVARCHAR(MAX), [OrderConNoteNo] NVARCHAR(MAX), [OrderPOAUploaded] BIT, [OrderASNUploaded] BIT, [OrderEmailedDate] DATETIME, [OrderUpdatedDate] DATETIME, [OrderCurrencyCode] VARCHAR(MAX), [OrderExchangeRate] DECIMAL(29,9), [OrderExchangeRateDate] DATETIME, [OrderExchangeRateDealNumber] VARCHAR(MAX), [OrderExchangeRateLocked] BIT, [OrderPOReceiveConfirmed] BIT, [OrderProcessed] BIT, [OrderProcessedDate] DATETIME, [OrderEmailed] BIT, [OrderASNNumber] VARCHAR(MAX), [IncotermID] INT, [OrderEmailNotified] BIT, [OrderEmailNotifiedDate] DATETIME, [OrderApplyFreight] BIT, [OrderBuyerCode] VARCHAR(MAX), [OrderSupplierCode] VARCHAR(MAX), [OrderShipToDCCode] VARCHAR(MAX), [OrderVersionNo] VARCHAR(MAX), [OrderDeliveryDate] DATETIME, [OrderLockMachine] VARCHAR(MAX), [OrderLockBy] VARCHAR(MAX), [PaymentTermID] INT, [OrderCreditDays] VARCHAR(MAX), [OrderPickSlipPrinted] BIT, [OrderPickSlipPrintedDate] DATETIME, [OrderExcludeReport] BIT, [OrderPriceReset] BIT, [OrderPriceResetDate] DATETIME, [ExternalOrderID] NVARCHAR(MAX), [OrderConfirmationSMS] BIT, [OrderConfirmationSMSDate] DATETIME, [OrderExportedBC] BIT, [OrderExportedBCDate] DATETIME, [OrderManualDiscount] DECIMAL(29,9), [OrderTypeID] INT, [LinkedOrderID] BIGINT, [PickUpLocation] NVARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (SqlCommand scCommand = new(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// The delete staging table holds only OrderID, matching the single column of
        /// CreateBulkDeleteTable. It reuses the #Source name, so a merge and a delete cannot
        /// overlap on one connection.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = "CREATE TABLE [#Source] ([OrderID] INT)";
            using (SqlCommand scCommand = new(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Async form of the delete staging table, with the same one-column layout.
        /// </summary>
        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = "CREATE TABLE [#Source] ([OrderID] INT)";
            using (SqlCommand scCommand = new(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Drops #Source whichever layout created it, which is why one method serves both the merge
        /// and delete paths; it throws if the table does not exist.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = "DROP TABLE [#Source]";
            using (SqlCommand scCommand = new(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Async form of the drop, used by both async bulk paths.
        /// </summary>
        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = "DROP TABLE [#Source]";
            using (SqlCommand scCommand = new(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }
        #endregion

        #region  Support methods

        /// <summary>
        /// Builds the in-memory mirror of the merge #Source. Column names must equal the #Source
        /// names because of the name mapping, and the CLR types must convert to the SQL types: Guid
        /// to UNIQUEIDENTIFIER, long to BIGINT, and decimal to DECIMAL(29,9) or SMALLMONEY. The
        /// "Orders" table name plays no part in the upload, which targets #Source.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            var dt = new DataTable("Orders");
            dt.Columns.Add("OrderID", typeof(int));
            dt.Columns.Add("EmployeeID", typeof(int));
            dt.Columns.Add("OrderedDate", typeof(DateTime));
            dt.Columns.Add("OrderInstructions", typeof(string));
            dt.Columns.Add("OrderPackaged", typeof(bool));
            dt.Columns.Add("OrderPickup", typeof(bool));
            dt.Columns.Add("OrderCheckoutDate", typeof(DateTime));
            dt.Columns.Add("OrderInactive", typeof(bool));
            dt.Columns.Add("OrderNo", typeof(string));
            dt.Columns.Add("OrderHalfPackaged", typeof(bool));
            dt.Columns.Add("CompanyID", typeof(int));
            dt.Columns.Add("OrderNote", typeof(string));
            dt.Columns.Add("OrderDelivery", typeof(bool));
            dt.Columns.Add("OrderAccountID", typeof(string));
            dt.Columns.Add("OrderReady", typeof(bool));
            dt.Columns.Add("OrderExported", typeof(bool));
            dt.Columns.Add("OrderHookCount", typeof(int));
            dt.Columns.Add("OrderCartonCount", typeof(int));
            dt.Columns.Add("OrderSlip", typeof(bool));
            dt.Columns.Add("OrderLockDateTime", typeof(DateTime));
            dt.Columns.Add("OrderLocked", typeof(bool));
            dt.Columns.Add("OrderUploaded", typeof(bool));
            dt.Columns.Add("OrderUpdatePackedDate", typeof(DateTime));
            dt.Columns.Add("OrderItemsOrdered", typeof(decimal));
            dt.Columns.Add("OrderItemsPicked", typeof(decimal));
            dt.Columns.Add("OrderTotal", typeof(decimal));
            dt.Columns.Add("CreditInvoiceNum", typeof(string));
            dt.Columns.Add("CreditNote", typeof(string));
            dt.Columns.Add("CreditReasonID", typeof(int));
            dt.Columns.Add("SalesRepID", typeof(int));
            dt.Columns.Add("FreightCompanyID", typeof(int));
            dt.Columns.Add("OrderDiscount", typeof(decimal));
            dt.Columns.Add("OrdersLocationID", typeof(int));
            dt.Columns.Add("OrderPrinted", typeof(bool));
            dt.Columns.Add("OrderExportedDate", typeof(DateTime));
            dt.Columns.Add("OrderSource", typeof(string));
            dt.Columns.Add("OrderTotalInc", typeof(decimal));
            dt.Columns.Add("OrderCreditID", typeof(decimal));
            dt.Columns.Add("OrderFreshCarton", typeof(int));
            dt.Columns.Add("OrderFrozenCarton", typeof(int));
            dt.Columns.Add("OrderPalletCount", typeof(int));
            dt.Columns.Add("OrderIsFromStore", typeof(bool));
            dt.Columns.Add("OrderCreatedSource", typeof(string));
            dt.Columns.Add("OrderIsSync", typeof(bool));
            dt.Columns.Add("OrderExportedProDoc", typeof(bool));
            dt.Columns.Add("OrderExportedDateProDoc", typeof(DateTime));
            dt.Columns.Add("OrderExportedSalesForce", typeof(bool));
            dt.Columns.Add("OrderExportedDateSalesForce", typeof(DateTime));
            dt.Columns.Add("OrderFirstPrintedDateTime", typeof(DateTime));
            dt.Columns.Add("SalesForceOrderSFID", typeof(string));
            dt.Columns.Add("IsGroupInvoicing", typeof(bool));
            dt.Columns.Add("OrderMYOBInv", typeof(string));
            dt.Columns.Add("OrderRemoteID", typeof(Guid));
            dt.Columns.Add("OrderCompanyDiscount", typeof(decimal));
            dt.Columns.Add("OrderPrintedDate", typeof(DateTime));
            dt.Columns.Add("OrderWeightPicked", typeof(decimal));
            dt.Columns.Add("OrderPurchaseOrderNo", typeof(string));
            dt.Columns.Add("OrderConNoteNo", typeof(string));
            dt.Columns.Add("OrderPOAUploaded", typeof(bool));
            dt.Columns.Add("OrderASNUploaded", typeof(bool));
            dt.Columns.Add("OrderEmailedDate", typeof(DateTime));
            dt.Columns.Add("OrderUpdatedDate", typeof(DateTime));
            dt.Columns.Add("OrderCurrencyCode", typeof(string));
            dt.Columns.Add("OrderExchangeRate", typeof(decimal));
            dt.Columns.Add("OrderExchangeRateDate", typeof(DateTime));
            dt.Columns.Add("OrderExchangeRateDealNumber", typeof(string));
            dt.Columns.Add("OrderExchangeRateLocked", typeof(bool));
            dt.Columns.Add("OrderPOReceiveConfirmed", typeof(bool));
            dt.Columns.Add("OrderProcessed", typeof(bool));
            dt.Columns.Add("OrderProcessedDate", typeof(DateTime));
            dt.Columns.Add("OrderEmailed", typeof(bool));
            dt.Columns.Add("OrderASNNumber", typeof(string));
            dt.Columns.Add("IncotermID", typeof(int));
            dt.Columns.Add("OrderEmailNotified", typeof(bool));
            dt.Columns.Add("OrderEmailNotifiedDate", typeof(DateTime));
            dt.Columns.Add("OrderApplyFreight", typeof(bool));
            dt.Columns.Add("OrderBuyerCode", typeof(string));
            dt.Columns.Add("OrderSupplierCode", typeof(string));
            dt.Columns.Add("OrderShipToDCCode", typeof(string));
            dt.Columns.Add("OrderVersionNo", typeof(string));
            dt.Columns.Add("OrderDeliveryDate", typeof(DateTime));
            dt.Columns.Add("OrderLockMachine", typeof(string));
            dt.Columns.Add("OrderLockBy", typeof(string));
            dt.Columns.Add("PaymentTermID", typeof(int));
            dt.Columns.Add("OrderCreditDays", typeof(string));
            dt.Columns.Add("OrderPickSlipPrinted", typeof(bool));
            dt.Columns.Add("OrderPickSlipPrintedDate", typeof(DateTime));
            dt.Columns.Add("OrderExcludeReport", typeof(bool));
            dt.Columns.Add("OrderPriceReset", typeof(bool));
            dt.Columns.Add("OrderPriceResetDate", typeof(DateTime));
            dt.Columns.Add("ExternalOrderID", typeof(string));
            dt.Columns.Add("OrderConfirmationSMS", typeof(bool));
            dt.Columns.Add("OrderConfirmationSMSDate", typeof(DateTime));
            dt.Columns.Add("OrderExportedBC", typeof(bool));
            dt.Columns.Add("OrderExportedBCDate", typeof(DateTime));
            dt.Columns.Add("OrderManualDiscount", typeof(decimal));
            dt.Columns.Add("OrderTypeID", typeof(int));
            dt.Columns.Add("LinkedOrderID", typeof(long));
            dt.Columns.Add("PickUpLocation", typeof(string));
            // This column's name comes from the constant, and it must match a #Source column for
            // the name mapping to find it.
            dt.Columns.Add(BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool));
            return dt;
        }

        /// <summary>
        /// A single OrderID column matching the delete #Source; SetRowDelete fills it for each
        /// record.
        /// </summary>
        protected static DataTable CreateBulkDeleteTable()
        {
            var dt = new DataTable("Orders");
            dt.Columns.Add("OrderID", typeof(int));
            return dt;
        }

        /// <summary>
        /// ExecuteScalar returns the first column of the first row, null when there are no rows and
        /// DBNull.Value when that cell is NULL, so callers must handle all three.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        /// <summary>
        /// Builds a record from the first row through the DbSmsOrders(SqlDataReader) constructor.
        /// It returns null when there are no rows, and any further rows are ignored.
        /// </summary>
        protected static DbSmsOrders LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsOrders rv = null;
            using (SqlDataReader drwReader = scCommand.ExecuteReader())
            {
                try
                {
                    // The reader is positioned on the row before the constructor reads it, and
                    // only this one Read call happens.
                    if (drwReader.Read())
                        rv = new DbSmsOrders(drwReader);
                }
                finally
                {
                    drwReader.Close();
                }
            }

            return rv;
        }

        /// <summary>
        /// Async form of LoadFromCommand: the command runs with ExecuteReaderAsync and it returns
        /// the same first-row-or-null result.
        /// </summary>
        protected static async Task<DbSmsOrders> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsOrders rv = null;
            using (SqlDataReader drwReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (drwReader.Read())
                        rv = new DbSmsOrders(drwReader);
                }
                finally
                {
                    drwReader.Close();
                }
            }

            return rv;
        }

        /// <summary>
        /// Produces one record per row in reader order. An empty result gives an empty list, never
        /// null.
        /// </summary>
        protected static List<DbSmsOrders> LoadFromCommandList(SqlCommand scCommand)
        {
            var lstRecords = new List<DbSmsOrders>();
            using (SqlDataReader drwReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (drwReader.Read())
                        lstRecords.Add(new DbSmsOrders(drwReader));
                }
                finally
                {
                    drwReader.Close();
                }
            }

            return lstRecords;
        }

        /// <summary>
        /// Async form of LoadFromCommandList, with the same empty-list result when no rows come
        /// back.
        /// </summary>
        protected static async Task<List<DbSmsOrders>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            var lstRecords = new List<DbSmsOrders>();
            using (SqlDataReader drwReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (drwReader.Read())
                        lstRecords.Add(new DbSmsOrders(drwReader));
                }
                finally
                {
                    drwReader.Close();
                }
            }

            return lstRecords;
        }

        /// <summary>
        /// Builds a typed parameter. GetObjectValue copies boxed value types and passes other
        /// objects through unchanged. A null Value counts in ADO.NET as no value supplied, so
        /// callers that want SQL NULL must pass DBNull.Value.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            return new SqlParameter(strName, sdtType) { Value = RuntimeHelpers.GetObjectValue(objValue) };
        }
        #endregion

    }
}
