/*
 * Reads and writes order-detail records, keyed by order ID and product ID, against SQL Server,
 * either one record at a time or as a list. Single-record Save uses the record's new and dirty
 * flags to choose between insert and update. The list methods upload rows into a server-side temp
 * table and then run one merge or delete statement against it. Merge results are counted into a
 * Changes value, and the flags of every record sent are cleared once the statement succeeds. The
 * temp table is created before each bulk call and dropped afterwards, except when the call fails
 * inside a caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsOrderDetail : INotifyPropertyChanged
    {
        /// <summary>
        /// Fills a merge row by column position, 0 to 50, so this order must match the columns of
        /// the table the row belongs to. A field without a value (a null string, or a boxed empty
        /// nullable) becomes null, and the ?? operator replaces that null with DBNull.Value so the
        /// column receives a database NULL.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = this.m_intOrderID;
            drRow[1] = this.m_intProductID;
            drRow[2] = this.m_strOrderItemType;
            drRow[3] = this.m_decItemUnitPrice;
            drRow[4] = (object)this.m_decItemQuantity ?? DBNull.Value;
            drRow[5] = (object)this.m_decOrderItemWeight ?? DBNull.Value;
            drRow[6] = (object)this.m_decOrderItemQuantity ?? DBNull.Value;
            drRow[7] = this.m_blnProductPick;
            drRow[8] = this.m_strPriceChangeReason;
            drRow[9] = this.m_blnOrderItemWeightBased;
            drRow[10] = this.m_blnInPickingList;
            drRow[11] = (object)this.m_strOrderItemNote ?? DBNull.Value;
            drRow[12] = (object)this.m_intOrderDetailsID ?? DBNull.Value;
            drRow[13] = (object)this.m_strOrderItemPickInfo ?? DBNull.Value;
            drRow[14] = (object)this.m_decOrderItemCost ?? DBNull.Value;
            drRow[15] = (object)this.m_strOrderItemStatusCode ?? DBNull.Value;
            drRow[16] = (object)this.m_blnOrderItemReady ?? DBNull.Value;
            drRow[17] = (object)this.m_blnOrderItemIsProduced ?? DBNull.Value;
            drRow[18] = (object)this.m_dOrdersDetailMinBBD ?? DBNull.Value;
            drRow[19] = (object)this.m_dOrdersDetailMaxBBD ?? DBNull.Value;
            drRow[20] = (object)this.m_strOrdersDetailBatchNo ?? DBNull.Value;
            drRow[21] = (object)this.m_blnOrdersDetailLock ?? DBNull.Value;
            drRow[22] = (object)this.m_dOrdersDetailLockDate ?? DBNull.Value;
            drRow[23] = (object)this.m_strOrdersDetailLockMachine ?? DBNull.Value;
            drRow[24] = (object)this.m_blnOrdersDetailLevelUpdated ?? DBNull.Value;
            drRow[25] = (object)this.m_intOrdersDetailCartonCount ?? DBNull.Value;
            drRow[26] = (object)this.m_intOrdersDetailCartonPicked ?? DBNull.Value;
            drRow[27] = (object)this.m_lngOrdersDetailOnlineLineID ?? DBNull.Value;
            drRow[28] = (object)this.m_strOrdersDetailLotNo ?? DBNull.Value;
            drRow[29] = (object)this.m_decOrdersDetailQtyPicked ?? DBNull.Value;
            drRow[30] = (object)this.m_decOrdersDetailWgtPicked ?? DBNull.Value;
            drRow[31] = (object)this.m_strOrdersDetailNotePicked ?? DBNull.Value;
            drRow[32] = (object)this.m_blnOrderDetailMarkProduction ?? DBNull.Value;
            drRow[33] = (object)this.m_decOrderDetailPackageSize ?? DBNull.Value;
            // The record's dirty flag travels with the row as its last column, next to the data
            // values.
            drRow[34] = (object)this.m_decItemQuantityOriginal ?? DBNull.Value;
            drRow[35] = (object)this.m_strOrdersDetailEANCode ?? DBNull.Value;
            drRow[36] = (object)this.m_intOrdersDetailUnitPerLayer ?? DBNull.Value;
            drRow[37] = (object)this.m_intOrdersDetailLayerPerPallet ?? DBNull.Value;
            drRow[38] = (object)this.m_strOrdersDetailItemRefNo ?? DBNull.Value;
            drRow[39] = (object)this.m_strOrdersDetailItemVendorRefNo ?? DBNull.Value;
            drRow[40] = (object)this.m_strOrdersDetailUOM ?? DBNull.Value;
            drRow[41] = (object)this.m_strOrdersDetailConsumerUnit ?? DBNull.Value;
            drRow[42] = (object)this.m_intOrderItemPieces ?? DBNull.Value;
            drRow[43] = (object)this.m_strOrdersDetailLockBy ?? DBNull.Value;
            drRow[44] = (object)this.m_blnOrdersDetailProductTax ?? DBNull.Value;
            drRow[45] = (object)this.m_strExternalOrderLineID ?? DBNull.Value;
            drRow[46] = (object)this.m_strExternalLineNumber ?? DBNull.Value;
            drRow[47] = (object)this.m_intOrdersDetailCredit ?? DBNull.Value;
            drRow[48] = (object)this.m_decExternalOrderedCount ?? DBNull.Value;
            drRow[49] = (object)this.m_strOrdersDetailMetaData ?? DBNull.Value;
            drRow[50] = this.m_blnIsDirty;
        }

        /// <summary>
        /// A delete row carries only the two key columns, OrderID and ProductID, because those
        /// alone identify the record.
        /// </summary>
        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = this.m_intOrderID;
            drRow[1] = this.m_intProductID;
        }

        /// <summary>
        /// Builds a count command with no filter and no parameters, and converts the single scalar
        /// result to an int with Conversions.ToInteger.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            int result;
            using (SqlCommand sqlCommand = DbSmsOrderDetail.CreateCount(null, null, scConnection, stTransaction))
            {
                result = Conversions.ToInteger(DbSmsOrderDetail.LoadFromScalar(sqlCommand));
            }
            return result;
        }

        /// <summary>
        /// Passes null for the filter, the parameters and the third option, so the select is
        /// unrestricted and returns every stored record as a list.
        /// </summary>
        public static List<DbSmsOrderDetail> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            List<DbSmsOrderDetail> result;
            using (SqlCommand sqlCommand = DbSmsOrderDetail.CreateSelect(null, null, null, scConnection, stTransaction))
            {
                result = DbSmsOrderDetail.LoadFromCommandList(sqlCommand);
            }
            return result;
        }

        /// <summary>
        /// Filters on both key columns. The two IDs are passed as typed Int parameters, not written
        /// into the SQL text.
        /// </summary>
        public static DbSmsOrderDetail LoadByID(int intOrderID, int intProductID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            DbSmsOrderDetail result;
            using (SqlCommand sqlCommand = DbSmsOrderDetail.CreateSelect(new string[]
            {
                "[OrderID] = @OrderID",
                "[ProductID] = @ProductID"
            }, new SqlParameter[]
            {
                DbSmsOrderDetail.CreateParam("@OrderID", SqlDbType.Int, intOrderID),
                DbSmsOrderDetail.CreateParam("@ProductID", SqlDbType.Int, intProductID)
            }, null, scConnection, stTransaction))
            {
                result = DbSmsOrderDetail.LoadFromCommand(sqlCommand);
            }
            return result;
        }

        /// <summary>
        /// A new record is inserted and the method returns at once. An existing dirty record is
        /// updated. A record that is neither new nor dirty causes no database call. The flags are
        /// cleared only after ExecuteNonQuery returns, so if it throws they stay set and a later
        /// Save tries the same path again.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (this.m_blnIsNew)
            {
                using (SqlCommand sqlCommand = CreateInsert(scConnection, stTransaction))
                {
                    this.SetParamsInsert(sqlCommand);
                    sqlCommand.ExecuteNonQuery();
                    this.m_blnIsNew = false;
                    this.m_blnIsDirty = false;
                    // Returning inside the using block still disposes the command, and it skips
                    // the update branch for a record that was just inserted.
                    return;
                }
            }
            if (this.m_blnIsDirty)
            {
                using (SqlCommand sqlCommand2 = this.CreateUpdate(scConnection, stTransaction))
                {
                    this.SetParamsUpdate(sqlCommand2);
                    sqlCommand2.ExecuteNonQuery();
                    this.m_blnIsNew = false;
                    this.m_blnIsDirty = false;
                }
            }
        }

        /// <summary>
        /// A record still marked new has no stored row, so no command is sent for it.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!this.m_blnIsNew)
            {
                using (SqlCommand sqlCommand = this.CreateDelete(scConnection, stTransaction))
                {
                    this.SetParamsDelete(sqlCommand);
                    sqlCommand.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Only new or dirty records are sent, and the merge is built with insert and update
        /// enabled and delete disabled. If nothing has changed, an empty array still goes through
        /// BulkMerge.
        /// </summary>
        public static DbSmsOrderDetail.Changes Save(List<DbSmsOrderDetail> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            LinkedList<DbSmsOrderDetail> linkedList = new LinkedList<DbSmsOrderDetail>();
            foreach (DbSmsOrderDetail dbSmsOrderDetail in lstRecords)
            {
                if (dbSmsOrderDetail.m_blnIsNew || dbSmsOrderDetail.m_blnIsDirty)
                {
                    linkedList.AddLast(dbSmsOrderDetail);
                }
            }
            return DbSmsOrderDetail.BulkMerge(linkedList.ToArray<DbSmsOrderDetail>(), true, true, false, scConnection, stTransaction);
        }

        /// <summary>
        /// Unlike Save, every record is sent whatever its flags, and the merge is built with the
        /// delete option enabled as well.
        /// </summary>
        public static DbSmsOrderDetail.Changes Sync(List<DbSmsOrderDetail> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return DbSmsOrderDetail.BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        /// <summary>
        /// Every record in the list is sent regardless of its flags. The return value is the row
        /// count reported by the delete statement.
        /// </summary>
        public static int Delete(List<DbSmsOrderDetail> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return DbSmsOrderDetail.BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }

        /// <summary>
        /// The steps run in a fixed order: create the temp table, upload the records, build the
        /// merge command, then execute it and count its output. Any exception is caught and stored
        /// rather than thrown immediately, so the finally block can decide whether to drop the temp
        /// table first.
        /// </summary>
        protected static DbSmsOrderDetail.Changes BulkMerge(DbSmsOrderDetail[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            DbSmsOrderDetail.Changes result = default(DbSmsOrderDetail.Changes);
            Exception error = null;
            DbSmsOrderDetail.CreateMergeSourceTempTable(scConnection, stTransaction);
            try
            {
                DbSmsOrderDetail.UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
                using (SqlCommand sqlCommand = DbSmsOrderDetail.CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    result = DbSmsOrderDetail.ProcessMerge(atRecords, sqlCommand, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                // The drop runs on success, or on any outcome when there is no transaction. After
                // a failure inside a caller's transaction, the table is left in place.
                if (error == null || stTransaction == null)
                {
                    DbSmsOrderDetail.DropSourceTempTable(scConnection, stTransaction);
                }
            }
            if (error != null)
            {
                // The stored exception is rethrown only after cleanup, so the flag reset below
                // never runs for a failed merge.
                throw error;
            }
            // The reset covers every record passed in, including the unchanged ones that Sync
            // sends.
            foreach (DbSmsOrderDetail dbSmsOrderDetail in atRecords)
            {
                dbSmsOrderDetail.m_blnIsNew = false;
                dbSmsOrderDetail.m_blnIsDirty = false;
            }
            return result;
        }

        /// <summary>
        /// Uses the same temp-table pattern as BulkMerge. Rows are built from the key columns only,
        /// bulk-copied into #Source, and then a delete statement runs against that table.
        /// </summary>
        protected static int BulkDelete(DbSmsOrderDetail[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int result = 0;
            Exception error = null;
            DbSmsOrderDetail.CreateDeleteSourceTempTable(scConnection, stTransaction);
            try
            {
                using (DataTable dataTable = DbSmsOrderDetail.CreateBulkDeleteTable())
                {
                    foreach (DbSmsOrderDetail dbSmsOrderDetail in atRecords)
                    {
                        DataRow row = dataTable.NewRow();
                        dbSmsOrderDetail.SetRowDelete(row);
                        dataTable.Rows.Add(row);
                    }
                    using (SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        sqlBulkCopy.DestinationTableName = "#Source";
                        // Each column is mapped to a column of the same name, so #Source must have
                        // columns named exactly as in the table built by CreateBulkDeleteTable.
                        foreach (DataColumn dataColumn in dataTable.Columns)
                        {
                            sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));
                        }
                        sqlBulkCopy.WriteToServer(dataTable);
                    }
                }
                using (SqlCommand sqlCommand = DbSmsOrderDetail.CreateBulkDelete(scConnection, stTransaction))
                {
                    // ExecuteNonQuery returns the number of rows the delete statement affected,
                    // and that number becomes the method's result.
                    result = sqlCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                if (error == null || stTransaction == null)
                {
                    DbSmsOrderDetail.DropSourceTempTable(scConnection, stTransaction);
                }
            }
            if (error != null)
            {
                throw error;
            }
            return result;
        }

        /// <summary>
        /// Counts the rows that the merge command returns by the action text in their first column,
        /// and ignores any other columns. For example, output rows "INSERT", "update" and "Insert"
        /// give Changes(2, 1, 0).
        /// </summary>
        protected static DbSmsOrderDetail.Changes ProcessMerge(DbSmsOrderDetail[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            int intInserts = 0;
            int intUpdates = 0;
            int intDeletes = 0;
            using (SqlDataReader sqlDataReader = scMerge.ExecuteReader())
            {
                try
                {
                    while (sqlDataReader.Read())
                    {
                        // The text is lower-cased first because the comparisons below are binary
                        // and therefore case-sensitive. A row whose text matches none of the three
                        // words adds to no counter.
                        string text = Conversions.ToString(sqlDataReader[0]).ToLower();
                        if (Operators.CompareString(text, "insert", false) == 0)
                        {
                            // Checked arithmetic makes a counter raise OverflowException instead
                            // of wrapping if it goes past int.MaxValue.
                            intInserts = checked(intInserts + 1);
                        }
                        else if (Operators.CompareString(text, "update", false) == 0)
                        {
                            intUpdates = checked(intUpdates + 1);
                        }
                        else if (Operators.CompareString(text, "delete", false) == 0)
                        {
                            intDeletes = checked(intDeletes + 1);
                        }
                    }
                }
                finally
                {
                    // The reader is closed even when a row fails to convert, which frees the
                    // connection for the next command.
                    sqlDataReader.Close();
                }
            }
            return new DbSmsOrderDetail.Changes(intInserts, intUpdates, intDeletes);
        }
    }
}
