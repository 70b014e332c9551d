/*
 * Moves order-detail records between objects and a SQL Server table, either one row at a time or
 * in bulk. Single-row calls (count, load, save, delete) build a command through the Create*
 * helpers, run it and dispose it right away. Save picks insert or update from the new and dirty
 * flags. Bulk calls first create a temp source table and fill it with the records. They then run
 * one merge or delete statement against it and drop the table, rethrowing any error caught along
 * the way. Merge output rows are tallied into a Changes value, and the records' flags are cleared
 * only after the whole bulk step succeeds; every method passes the caller's connection and
 * optional transaction on to each command it runs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrdersDetails : INotifyPropertyChanged
    {
        /// <summary>
        /// Copies every field into a DataRow by column position 0 to 47, so the order here must
        /// match the column order of the table the row belongs to; a shift by one would put each
        /// later value under the wrong column. Nullable fields without a value, and null strings,
        /// are written as DBNull.Value, the ADO.NET marker for a database NULL. Positions 0 to 3, 7
        /// to 10 and 47 receive their field as it is.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = this.m_intOrderID;
            drRow[1] = this.m_intProductID;
            drRow[2] = this.m_strOrderItemType;
            drRow[3] = this.m_decItemUnitPrice;
            // Example: m_decItemQuantity holding 2.5 stores a boxed 2.5, while an empty
            // m_decItemQuantity stores DBNull.Value, never a C# null.
            drRow[4] = RuntimeHelpers.GetObjectValue(this.m_decItemQuantity.HasValue ? ((object)this.m_decItemQuantity.GetValueOrDefault()) : DBNull.Value);
            drRow[5] = RuntimeHelpers.GetObjectValue(this.m_decOrderItemWeight.HasValue ? ((object)this.m_decOrderItemWeight.GetValueOrDefault()) : DBNull.Value);
            drRow[6] = RuntimeHelpers.GetObjectValue(this.m_decOrderItemQuantity.HasValue ? ((object)this.m_decOrderItemQuantity.GetValueOrDefault()) : DBNull.Value);
            drRow[7] = this.m_blnProductPick;
            drRow[8] = this.m_strPriceChangeReason;
            drRow[9] = this.m_blnOrderItemWeightBased;
            drRow[10] = this.m_blnInPickingList;
            // For reference fields the null-coalescing operator does the same job: a note of
            // "fragile" is stored as that text, and a null note becomes DBNull.Value.
            drRow[11] = RuntimeHelpers.GetObjectValue((object)this.m_strOrderItemNote ?? DBNull.Value);
            drRow[12] = RuntimeHelpers.GetObjectValue(this.m_intOrderDetailsID.HasValue ? ((object)this.m_intOrderDetailsID.GetValueOrDefault()) : DBNull.Value);
            drRow[13] = RuntimeHelpers.GetObjectValue((object)this.m_strOrderItemPickInfo ?? DBNull.Value);
            drRow[14] = RuntimeHelpers.GetObjectValue(this.m_decOrderItemCost.HasValue ? ((object)this.m_decOrderItemCost.GetValueOrDefault()) : DBNull.Value);
            drRow[15] = RuntimeHelpers.GetObjectValue((object)this.m_strOrderItemStatusCode ?? DBNull.Value);
            drRow[16] = RuntimeHelpers.GetObjectValue(this.m_blnOrderItemReady.HasValue ? ((object)this.m_blnOrderItemReady.GetValueOrDefault()) : DBNull.Value);
            drRow[17] = RuntimeHelpers.GetObjectValue(this.m_blnOrderItemIsProduced.HasValue ? ((object)this.m_blnOrderItemIsProduced.GetValueOrDefault()) : DBNull.Value);
            drRow[18] = RuntimeHelpers.GetObjectValue(this.m_dOrdersDetailMinBBD.HasValue ? ((object)this.m_dOrdersDetailMinBBD.GetValueOrDefault()) : DBNull.Value);
            drRow[19] = RuntimeHelpers.GetObjectValue(this.m_dOrdersDetailMaxBBD.HasValue ? ((object)this.m_dOrdersDetailMaxBBD.GetValueOrDefault()) : DBNull.Value);
            drRow[20] = RuntimeHelpers.GetObjectValue((object)this.m_strOrdersDetailBatchNo ?? DBNull.Value);
            drRow[21] = RuntimeHelpers.GetObjectValue(this.m_blnOrdersDetailLock.HasValue ? ((object)this.m_blnOrdersDetailLock.GetValueOrDefault()) : DBNull.Value);
            drRow[22] = RuntimeHelpers.GetObjectValue(this.m_dOrdersDetailLockDate.HasValue ? ((object)this.m_dOrdersDetailLockDate.GetValueOrDefault()) : DBNull.Value);
            drRow[23] = RuntimeHelpers.GetObjectValue((object)this.m_strOrdersDetailLockMachine ?? DBNull.Value);
            drRow[24] = RuntimeHelpers.GetObjectValue(this.m_blnOrdersDetailLevelUpdated.HasValue ? ((object)this.m_blnOrdersDetailLevelUpdated.GetValueOrDefault()) : DBNull.Value);
            drRow[25] = RuntimeHelpers.GetObjectValue(this.m_intOrdersDetailCartonCount.HasValue ? ((object)this.m_intOrdersDetailCartonCount.GetValueOrDefault()) : DBNull.Value);
            drRow[26] = RuntimeHelpers.GetObjectValue(this.m_intOrdersDetailCartonPicked.HasValue ? ((object)this.m_intOrdersDetailCartonPicked.GetValueOrDefault()) : DBNull.Value);
            drRow[27] = RuntimeHelpers.GetObjectValue(this.m_lngOrdersDetailOnlineLineID.HasValue ? ((object)this.m_lngOrdersDetailOnlineLineID.GetValueOrDefault()) : DBNull.Value);
            drRow[28] = RuntimeHelpers.GetObjectValue((object)this.m_strOrdersDetailLotNo ?? DBNull.Value);
            drRow[29] = RuntimeHelpers.GetObjectValue(this.m_decOrdersDetailQtyPicked.HasValue ? ((object)this.m_decOrdersDetailQtyPicked.GetValueOrDefault()) : DBNull.Value);
            drRow[30] = RuntimeHelpers.GetObjectValue(this.m_decOrdersDetailWgtPicked.HasValue ? ((object)this.m_decOrdersDetailWgtPicked.GetValueOrDefault()) : DBNull.Value);
            drRow[31] = RuntimeHelpers.GetObjectValue((object)this.m_strOrdersDetailNotePicked ?? DBNull.Value);
            drRow[32] = RuntimeHelpers.GetObjectValue(this.m_blnOrderDetailMarkProduction.HasValue ? ((object)this.m_blnOrderDetailMarkProduction.GetValueOrDefault()) : DBNull.Value);
            drRow[33] = RuntimeHelpers.GetObjectValue(this.m_decOrderDetailPackageSize.HasValue ? ((object)this.m_decOrderDetailPackageSize.GetValueOrDefault()) : DBNull.Value);
            drRow[34] = RuntimeHelpers.GetObjectValue(this.m_decItemQuantityOriginal.HasValue ? ((object)this.m_decItemQuantityOriginal.GetValueOrDefault()) : DBNull.Value);
            drRow[35] = RuntimeHelpers.GetObjectValue((object)this.m_strOrdersDetailEANCode ?? DBNull.Value);
            drRow[36] = RuntimeHelpers.GetObjectValue(this.m_intOrdersDetailUnitPerLayer.HasValue ? ((object)this.m_intOrdersDetailUnitPerLayer.GetValueOrDefault()) : DBNull.Value);
            drRow[37] = RuntimeHelpers.GetObjectValue(this.m_intOrdersDetailLayerPerPallet.HasValue ? ((object)this.m_intOrdersDetailLayerPerPallet.GetValueOrDefault()) : DBNull.Value);
            drRow[38] = RuntimeHelpers.GetObjectValue((object)this.m_strOrdersDetailItemRefNo ?? DBNull.Value);
            drRow[39] = RuntimeHelpers.GetObjectValue((object)this.m_strOrdersDetailItemVendorRefNo ?? DBNull.Value);
            drRow[40] = RuntimeHelpers.GetObjectValue((object)this.m_strOrdersDetailUOM ?? DBNull.Value);
            drRow[41] = RuntimeHelpers.GetObjectValue((object)this.m_strOrdersDetailConsumerUnit ?? DBNull.Value);
            drRow[42] = RuntimeHelpers.GetObjectValue(this.m_intOrderItemPieces.HasValue ? ((object)this.m_intOrderItemPieces.GetValueOrDefault()) : DBNull.Value);
            drRow[43] = RuntimeHelpers.GetObjectValue((object)this.m_strOrdersDetailLockBy ?? DBNull.Value);
            drRow[44] = RuntimeHelpers.GetObjectValue(this.m_blnOrdersDetailProductTax.HasValue ? ((object)this.m_blnOrdersDetailProductTax.GetValueOrDefault()) : DBNull.Value);
            drRow[45] = RuntimeHelpers.GetObjectValue((object)this.m_strExternalOrderLineID ?? DBNull.Value);
            drRow[46] = RuntimeHelpers.GetObjectValue((object)this.m_strExternalLineNumber ?? DBNull.Value);
            // The last position takes the in-memory dirty flag itself rather than a nullable
            // field.
            drRow[47] = this.m_blnIsDirty;
        }

        /// <summary>
        /// Fills only positions 0 and 1 with the two key fields, OrderID and ProductID. These are
        /// all a row needs to identify a record for the bulk delete, and BulkDelete calls this once
        /// per record.
        /// </summary>
        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = this.m_intOrderID;
            drRow[1] = this.m_intProductID;
        }

        /// <summary>
        /// Returns the row count from a count command built with no conditions and no parameters.
        /// The scalar result is turned into an int by the Visual Basic conversion rules, and the
        /// command is disposed before the value is returned.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            int returnValue;
            using (SqlCommand scSelect = CreateCount(null, null, scConnection, stTransaction))
            {
                returnValue = Conversions.ToInteger(DbSmsOrdersDetails.LoadFromScalar(scSelect));
            }

            return returnValue;
        }

        /// <summary>
        /// Same as GetCount, but awaits the scalar read, so the connection stays busy until the
        /// task completes.
        /// </summary>
        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            int returnValue;
            using (SqlCommand scSelect = CreateCount(null, null, scConnection, stTransaction))
            {
                returnValue = Conversions.ToInteger(await DbSmsOrdersDetails.LoadFromScalarAsync(scSelect));
            }

            return returnValue;
        }

        /// <summary>
        /// Passes null for the conditions, the parameters and the third argument, so the select
        /// carries no filter and its result is turned into a new list by LoadFromCommandList.
        /// </summary>
        public static List<DbSmsOrdersDetails> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            List<DbSmsOrdersDetails> returnValue;
            using (SqlCommand scSelect = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                returnValue = DbSmsOrdersDetails.LoadFromCommandList(scSelect);
            }

            return returnValue;
        }

        /// <summary>
        /// Async form of LoadAll; the command is disposed only after the awaited list load
        /// finishes.
        /// </summary>
        public static async Task<List<DbSmsOrdersDetails>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            List<DbSmsOrdersDetails> returnValue;
            using (SqlCommand scSelect = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                returnValue = await DbSmsOrdersDetails.LoadFromCommandListAsync(scSelect);
            }

            return returnValue;
        }

        public static DbSmsOrdersDetails LoadByID(int intOrderID, int intProductID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DbSmsOrdersDetails returnValue;
            using (SqlCommand scSelect = CreateSelect(new[]
            {
                "[OrderID] = @OrderID",
                "[ProductID] = @ProductID"
            }, new[]
            {
                CreateParam("@OrderID", SqlDbType.Int, intOrderID),
                CreateParam("@ProductID", SqlDbType.Int, intProductID)
            }, null, scConnection, stTransaction))
            {
                returnValue = DbSmsOrdersDetails.LoadFromCommand(scSelect);
            }

            return returnValue;
        }

        /// <summary>
        /// Async form of LoadByID with the same key conditions and parameters.
        /// </summary>
        public static async Task<DbSmsOrdersDetails> LoadByIDAsync(int intOrderID, int intProductID,
            SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DbSmsOrdersDetails returnValue;
            using (SqlCommand scSelect = CreateSelect(new[]
            {
                "[OrderID] = @OrderID",
                "[ProductID] = @ProductID"
            }, new[]
            {
                CreateParam("@OrderID", SqlDbType.Int, intOrderID),
                CreateParam("@ProductID", SqlDbType.Int, intProductID)
            }, null, scConnection, stTransaction))
            {
                returnValue = await DbSmsOrdersDetails.LoadFromCommandAsync(scSelect);
            }

            return returnValue;
        }

        /// <summary>
        /// Chooses the statement from the two flags. A new record is inserted even if it is also
        /// dirty, because m_blnIsNew is tested first. An existing dirty record is updated, and a
        /// clean existing record sends no statement at all.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (SqlCommand scInsert = CreateInsert(scConnection: scConnection, stTransaction: stTransaction))
                {
                    // Parameters must be set on the command before it runs; SetParamsInsert reads
                    // this object's fields.
                    SetParamsInsert(scInsert);
                    scInsert.ExecuteNonQuery();
                    // Flags are reset only after ExecuteNonQuery returns. If the statement throws,
                    // the record keeps its new or dirty state and a later Save tries again.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                using (SqlCommand scUpdate = CreateUpdate(scConnection: scConnection, stTransaction: stTransaction))
                {
                    // Update parameters come from SetParamsUpdate, a separate routine from the
                    // insert one.
                    SetParamsUpdate(scUpdate);
                    scUpdate.ExecuteNonQuery();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// Async form of Save with the same flag rules; flags change only after the awaited
        /// statement finishes.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using (SqlCommand scInsert = CreateInsert(scConnection: scConnection, stTransaction: stTransaction))
                {
                    SetParamsInsert(scInsert);
                    await scInsert.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                using (SqlCommand scUpdate = CreateUpdate(scConnection: scConnection, stTransaction: stTransaction))
                {
                    SetParamsUpdate(scUpdate);
                    await scUpdate.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// A record still marked new was never written, so no statement is sent for it. The flags
        /// are left unchanged after the delete, so the object still counts as an existing record.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using (SqlCommand scDelete = CreateDelete(scConnection: scConnection, stTransaction: stTransaction))
                {
                    SetParamsDelete(scDelete);
                    scDelete.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Async form of Delete with the same guard on m_blnIsNew.
        /// </summary>
        public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using (SqlCommand scDelete = CreateDelete(scConnection: scConnection, stTransaction: stTransaction))
                {
                    SetParamsDelete(scDelete);
                    await scDelete.ExecuteNonQueryAsync();
                }
            }
        }

        /// <summary>
        /// Only records marked new or dirty are collected; clean ones are not uploaded. Example:
        /// from five records with two new and one dirty, three go into the array. The merge is
        /// asked to insert and update but not to delete. An empty list still runs the whole bulk
        /// path with an empty array.
        /// </summary>
        public static Changes Save(List<DbSmsOrdersDetails> lstRecords, SqlConnection scConnection,
            SqlTransaction stTransaction = null)
        {
            LinkedList<DbSmsOrdersDetails> lstUpdated = new LinkedList<DbSmsOrdersDetails>();
            foreach (DbSmsOrdersDetails dbrecord in lstRecords)
            {
                if (dbrecord.m_blnIsNew || dbrecord.m_blnIsDirty)
                {
                    lstUpdated.AddLast(dbrecord);
                }
            }

            // The LinkedList keeps the input order, and ToArray hands BulkMerge a fixed array
            // whose records all get their flags cleared on success.
            return BulkMerge(lstUpdated.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false,
                scConnection: scConnection, stTransaction: stTransaction);
        }

        /// <summary>
        /// Async form of the list Save, with the same filter on new or dirty records.
        /// </summary>
        public static async Task<Changes> SaveAsync(List<DbSmsOrdersDetails> lstRecords, SqlConnection scConnection,
            SqlTransaction stTransaction = null)
        {
            LinkedList<DbSmsOrdersDetails> lstUpdated = new LinkedList<DbSmsOrdersDetails>();
            foreach (DbSmsOrdersDetails dbrecord in lstRecords)
            {
                if (dbrecord.m_blnIsNew || dbrecord.m_blnIsDirty)
                {
                    lstUpdated.AddLast(dbrecord);
                }
            }

            return await DbSmsOrdersDetails.BulkMergeAsync(lstUpdated.ToArray(), blnInsert: true, blnUpdate: true,
                blnDelete: false, scConnection: scConnection, stTransaction: stTransaction);
        }

        /// <summary>
        /// Unlike the list Save, every record is uploaded whether clean or not, and the merge is
        /// also asked to delete. After success every record in the list has its flags cleared.
        /// </summary>
        public static Changes Sync(List<DbSmsOrdersDetails> lstRecords, SqlConnection scConnection,
            SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection: scConnection,
                stTransaction: stTransaction);
        }

        /// <summary>
        /// Async form of Sync with the same three merge switches turned on.
        /// </summary>
        public static async Task<Changes> SyncAsync(List<DbSmsOrdersDetails> lstRecords, SqlConnection scConnection,
            SqlTransaction stTransaction = null)
        {
            return await DbSmsOrdersDetails.BulkMergeAsync(lstRecords.ToArray(), blnInsert: true, blnUpdate: true,
                blnDelete: true, scConnection: scConnection, stTransaction: stTransaction);
        }

        /// <summary>
        /// Removes the given records by key through the bulk path and returns the row count
        /// reported for the delete statement. Records still marked new are not filtered out here,
        /// unlike in the single-record Delete.
        /// </summary>
        public static int Delete(List<DbSmsOrdersDetails> lstRecords, SqlConnection scConnection,
            SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection: scConnection, stTransaction: stTransaction);
        }

        /// <summary>
        /// Async form of the list Delete.
        /// </summary>
        public static async Task<int> DeleteAsync(List<DbSmsOrdersDetails> lstRecords, SqlConnection scConnection,
            SqlTransaction stTransaction = null)
        {
            return await DbSmsOrdersDetails.BulkDeleteAsync(lstRecords.ToArray(), scConnection: scConnection,
                stTransaction: stTransaction);
        }

        /// <summary>
        /// Runs the bulk merge in four steps that must stay in this order: create the temp source
        /// table, upload the records into it, run the merge command and count its output, then drop
        /// the table. Every step takes the same connection and transaction. Any exception is held
        /// until the finally block has run and is then thrown again, and record flags are cleared
        /// only when nothing failed.
        /// </summary>
        protected static Changes BulkMerge(DbSmsOrdersDetails[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete,
            SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes returnValue = default(Changes);
            Exception exception = null;
            // This call sits before the try block, so if creating the table throws, the exception
            // leaves the method directly and no drop is attempted.
            CreateMergeSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);
            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection: scConnection, stTransaction: stTransaction);
                // The merge command is built with the three switches from the caller; null is
                // passed for its fourth argument.
                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete,
                           null, scConnection, stTransaction))
                {
                    returnValue = DbSmsOrdersDetails.ProcessMerge(atRecords, scMerge, scConnection: scConnection,
                        stTransaction: stTransaction);
                }
            }
            catch (Exception ex)
            {
                // Storing the exception instead of letting it escape lets the finally block decide
                // about the drop first. SetProjectError and ClearProjectError keep the Visual
                // Basic Err object in step.
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                exception = ex2;
                ProjectData.ClearProjectError();
            }
            finally
            {
                // The table is dropped after success, or after a failure when no transaction was
                // given. On a failure inside a transaction the drop is skipped, so the exception
                // the caller sees is the original one, and the table remains in the session.
                if (exception == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);
                }
            }

            if (exception != null)
            {
                // The held exception is thrown only after the drop decision, so a failed merge
                // never reaches the flag reset below.
                throw exception;
            }

            // Reached only on success. Every record passed in, whether new, dirty or clean, is
            // marked as saved.
            DbSmsOrdersDetails[] array = atRecords;
            foreach (DbSmsOrdersDetails dbrecord in array)
            {
                dbrecord.m_blnIsNew = false;
                dbrecord.m_blnIsDirty = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Async form of BulkMerge. Only the merge execution and result reading are awaited; the
        /// temp table is created, filled and dropped with synchronous calls.
        /// </summary>
        protected static async Task<Changes> BulkMergeAsync(DbSmsOrdersDetails[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete,
            SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes returnValue = default(Changes);
            Exception exception = null;
            CreateMergeSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);
            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection: scConnection, stTransaction: stTransaction);
                using (SqlCommand scMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete,
                           null, scConnection, stTransaction))
                {
                    returnValue = await DbSmsOrdersDetails.ProcessMergeAsync(atRecords, scMerge, scConnection: scConnection,
                        stTransaction: stTransaction);
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                exception = ex2;
                ProjectData.ClearProjectError();
            }
            finally
            {
                // Same drop rule as BulkMerge: drop on success, or on failure when there is no
                // transaction.
                if (exception == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);
                }
            }

            if (exception != null)
            {
                throw exception;
            }

            DbSmsOrdersDetails[] array = atRecords;
            foreach (DbSmsOrdersDetails dbrecord in array)
            {
                dbrecord.m_blnIsNew = false;
                dbrecord.m_blnIsDirty = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Deletes by key using the same create, fill, run and drop pattern as BulkMerge, but fills
        /// the temp table itself. It builds one DataTable row per record holding only OrderID and
        /// ProductID, copies the rows with SqlBulkCopy, then runs the delete statement. The result
        /// is that statement's affected-row count.
        /// </summary>
        protected static int BulkDelete(DbSmsOrdersDetails[] atRecords, SqlConnection scConnection,
            SqlTransaction stTransaction)
        {
            int returnValue = 0;
            DataTable dtTable;
            DataRow drRow;
            Exception exception = null;
            // The bulk copy below targets #Source, so this call must have created that table on
            // the same connection before anything is copied.
            CreateDeleteSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);
            try
            {
                dtTable = CreateBulkDeleteTable();
                try
                {
                    DbSmsOrdersDetails[] array = atRecords;
                    foreach (DbSmsOrdersDetails dbrecord in array)
                    {
                        // Each row comes from CreateBulkDeleteTable's table, so SetRowDelete's
                        // positions 0 and 1 must be that table's key columns.
                        drRow = dtTable.NewRow();
                        dbrecord.SetRowDelete(drRow);
                        dtTable.Rows.Add(drRow);
                    }

                    // The bulk copy gets the same connection and transaction as the temp table. A
                    // # table is visible only to the session that created it, and a SqlBulkCopy on
                    // a connection with an open transaction must be handed that transaction.
                    using (SqlBulkCopy bcCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default,
                               stTransaction))
                    {
                        bcCopy.DestinationTableName = "#Source";
                        // Each DataTable column maps to the #Source column of the same name. Names
                        // must therefore match the temp table, while column order does not matter.
                        foreach (DataColumn dcColumn in dtTable.Columns)
                        {
                            bcCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName,
                                dcColumn.ColumnName));
                        }

                        bcCopy.WriteToServer(dtTable);
                    }
                }
                finally
                {
                    // The DataTable is released as soon as the copy ends, or fails, and before the
                    // delete statement runs.
                    if (dtTable != null)
                    {
                        dtTable.Dispose();
                    }
                }

                using (SqlCommand scDelete = CreateBulkDelete(scConnection: scConnection, stTransaction: stTransaction))
                {
                    // ExecuteNonQuery reports the rows affected by the delete statement, and that
                    // number becomes the method's result.
                    returnValue = scDelete.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                exception = ex2;
                ProjectData.ClearProjectError();
            }
            finally
            {
                // Same drop rule as BulkMerge, so a failure inside a transaction leaves #Source in
                // place and rethrows the original error.
                if (exception == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);
                }
            }

            if (exception != null)
            {
                throw exception;
            }

            return returnValue;
        }

        /// <summary>
        /// Async form of BulkDelete. The bulk copy and the delete are awaited, while the temp table
        /// is created and dropped synchronously.
        /// </summary>
        protected static async Task<int> BulkDeleteAsync(DbSmsOrdersDetails[] atRecords, SqlConnection scConnection,
            SqlTransaction stTransaction)
        {
            int returnValue = 0;
            DataTable dtTable;
            DataRow drRow;
            Exception exception = null;
            CreateDeleteSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);
            try
            {
                dtTable = CreateBulkDeleteTable();
                try
                {
                    DbSmsOrdersDetails[] array = atRecords;
                    foreach (DbSmsOrdersDetails dbrecord in array)
                    {
                        drRow = dtTable.NewRow();
                        dbrecord.SetRowDelete(drRow);
                        dtTable.Rows.Add(drRow);
                    }

                    using (SqlBulkCopy bcCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default,
                               stTransaction))
                    {
                        bcCopy.DestinationTableName = "#Source";
                        foreach (DataColumn dcColumn in dtTable.Columns)
                        {
                            bcCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dcColumn.ColumnName,
                                dcColumn.ColumnName));
                        }

                        await bcCopy.WriteToServerAsync(dtTable);
                    }
                }
                finally
                {
                    if (dtTable != null)
                    {
                        dtTable.Dispose();
                    }
                }

                using (SqlCommand scDelete = CreateBulkDelete(scConnection: scConnection, stTransaction: stTransaction))
                {
                    returnValue = await scDelete.ExecuteNonQueryAsync();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                exception = ex2;
                ProjectData.ClearProjectError();
            }
            finally
            {
                if (exception == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);
                }
            }

            if (exception != null)
            {
                throw exception;
            }

            return returnValue;
        }

        /// <summary>
        /// Reads the merge command's output row by row and counts the action text in its first
        /// column. The text is compared in lower case, so "INSERT" and "insert" count alike, and
        /// any other value is ignored. Example: rows INSERT, UPDATE, INSERT give Changes(2, 1, 0).
        /// </summary>
        protected static Changes ProcessMerge(DbSmsOrdersDetails[] atRecords, SqlCommand scMerge,
            SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserted = 0;
            int intUpdated = 0;
            int intDeleted = 0;
            using (SqlDataReader drResult = scMerge.ExecuteReader())
            {
                try
                {
                    while (drResult.Read())
                    {
                        // Conversions.ToString turns the column value into text using the Visual
                        // Basic rules before the case-insensitive comparison.
                        switch (Conversions.ToString(drResult[0]).ToLower())
                        {
                            case "insert":
                            {
                                intInserted++;
                                break;
                            }
                            case "update":
                            {
                                intUpdated++;
                                break;
                            }
                            case "delete":
                            {
                                intDeleted++;
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    // The reader is closed here even when reading throws, before the using block
                    // disposes it.
                    drResult.Close();
                }
            }

            // An empty result set gives Changes(0, 0, 0).
            return new Changes(intInserted, intUpdated, intDeleted);
        }

        /// <summary>
        /// Same counting as ProcessMerge, but the execute and each read are awaited. The counters
        /// live inside the using block, and the Changes value is built before the reader is
        /// disposed.
        /// </summary>
        protected static async Task<Changes> ProcessMergeAsync(DbSmsOrdersDetails[] atRecords, SqlCommand scMerge,
            SqlConnection scConnection, SqlTransaction stTransaction)
        {
            Changes returnValue;
            using (SqlDataReader drResult = await scMerge.ExecuteReaderAsync())
            {
                int intInserted = 0;
                int intUpdated = 0;
                int intDeleted = 0;
                try
                {
                    while (await drResult.ReadAsync())
                    {
                        switch (Conversions.ToString(drResult[0]).ToLower())
                        {
                            case "insert":
                            {
                                intInserted++;
                                break;
                            }
                            case "update":
                            {
                                intUpdated++;
                                break;
                            }
                            case "delete":
                            {
                                intDeleted++;
                                break;
                            }
                        }
                    }
                }
                finally
                {
                    drResult.Close();
                }

                returnValue = new Changes(intInserted, intUpdated, intDeleted);
            }

            return returnValue;
        }
    }
}
