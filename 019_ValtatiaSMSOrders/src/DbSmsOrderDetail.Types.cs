using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsOrderDetail
    {
        /// <summary>
        /// Column positions in a reader for the constructor that reads by ordinal; -1 marks a
        /// column the query did not return.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldOrderID;
            public int FieldProductID;
            public int FieldOrderItemType;
            public int FieldItemUnitPrice;
            public int FieldItemQuantity;
            public int FieldOrderItemWeight;
            public int FieldOrderItemQuantity;
            public int FieldProductPick;
            public int FieldPriceChangeReason;
            public int FieldOrderItemWeightBased;
            public int FieldInPickingList;
            public int FieldOrderItemNote;
            public int FieldOrderDetailsID;
            public int FieldOrderItemPickInfo;
            public int FieldOrderItemCost;
            public int FieldOrderItemStatusCode;
            public int FieldOrderItemReady;
            public int FieldOrderItemIsProduced;
            public int FieldOrdersDetailMinBBD;
            public int FieldOrdersDetailMaxBBD;
            public int FieldOrdersDetailBatchNo;
            public int FieldOrdersDetailLock;
            public int FieldOrdersDetailLockDate;
            public int FieldOrdersDetailLockMachine;
            public int FieldOrdersDetailLevelUpdated;
            public int FieldOrdersDetailCartonCount;
            public int FieldOrdersDetailCartonPicked;
            public int FieldOrdersDetailOnlineLineID;
            public int FieldOrdersDetailLotNo;
            public int FieldOrdersDetailQtyPicked;
            public int FieldOrdersDetailWgtPicked;
            public int FieldOrdersDetailNotePicked;
            public int FieldOrderDetailMarkProduction;
            public int FieldOrderDetailPackageSize;
            public int FieldItemQuantityOriginal;
            public int FieldOrdersDetailEANCode;
            public int FieldOrdersDetailUnitPerLayer;
            public int FieldOrdersDetailLayerPerPallet;
            public int FieldOrdersDetailItemRefNo;
            public int FieldOrdersDetailItemVendorRefNo;
            public int FieldOrdersDetailUOM;
            public int FieldOrdersDetailConsumerUnit;
            public int FieldOrderItemPieces;
            public int FieldOrdersDetailLockBy;
            public int FieldOrdersDetailProductTax;
            public int FieldExternalOrderLineID;
            public int FieldExternalLineNumber;
            public int FieldOrdersDetailCredit;
            public int FieldExternalOrderedCount;
            public int FieldOrdersDetailMetaData;
        }

        /// <summary>
        /// Counts of the rows a bulk action inserted, updated and deleted.
        /// </summary>
        public class Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                Total = intInserted + intUpdated + intDeleted;
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }

            /// <summary>
            /// Counts the merge output rows by the action name in their first column.
            /// </summary>
            public static Changes FromReader(SqlDataReader drReader)
            {
                int intInserts = 0, intUpdates = 0, intDeletes = 0;
                while (drReader.Read())
                {
                    switch (Convert.ToString(drReader[0]).ToLower())
                    {
                        case "insert": intInserts++; break;
                        case "update": intUpdates++; break;
                        case "delete": intDeletes++; break;
                    }
                }
                return new Changes(intInserts, intUpdates, intDeletes);
            }
        }

        /// <summary>
        /// An update with the insert's parameters in the same order, keyed by order and product.
        /// </summary>
        protected SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            SqlCommand scCommand = CreateInsert(scConnection, stTransaction);
            scCommand.CommandText = "UPDATE [OrdersDetails] SET " +
                string.Join(", ", scCommand.Parameters.Cast<SqlParameter>().Skip(2).Select(p => EscapeSqlName(p.ParameterName.Substring(1)) + " = " + p.ParameterName)) +
                " WHERE [OrderID] = @OrderID AND [ProductID] = @ProductID";
            return scCommand;
        }

        protected SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return new SqlCommand("DELETE FROM [OrdersDetails] WHERE [OrderID] = @OrderID AND [ProductID] = @ProductID", scConnection, stTransaction)
            {
                CommandTimeout = SQLTIMEOUT,
                Parameters = { { "@OrderID", SqlDbType.Int }, { "@ProductID", SqlDbType.Int } }
            };
        }

        /// <summary>
        /// Merges the staged [#Source] rows into [OrdersDetails] by order and product; each output
        /// row starts with the action taken.
        /// </summary>
        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string[] astrColumns = CreateBulkMergeTable().Columns.Cast<DataColumn>().Select(c => c.ColumnName).Where(c => c != BULK_MERGE_MODIFIED_FLAG_FIELD).ToArray();
            string strSQL = "MERGE INTO [OrdersDetails] AS d\r\nUSING [#Source] AS s\r\nON (d.[OrderID] = s.[OrderID] AND d.[ProductID] = s.[ProductID])\r\n";
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                strSQL += "AND (" + string.Join(") AND (", astrPartitionFields.Select(f => "d." + EscapeSqlName(f) + " = s." + EscapeSqlName(f))) + ")\r\n";
            if (blnInsert)
                strSQL += "WHEN NOT MATCHED BY TARGET\r\n    THEN INSERT (" + string.Join(", ", astrColumns.Select(EscapeSqlName)) + ")\r\n    VALUES (" + string.Join(", ", astrColumns.Select(c => "s." + EscapeSqlName(c))) + ")\r\n";
            if (blnDelete)
            {
                if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                    strSQL += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(f => "d." + EscapeSqlName(f) + " = @" + f)) + ")\r\n";
                else
                    strSQL += "WHEN NOT MATCHED BY SOURCE\r\n";
                strSQL += "    THEN DELETE\r\n";
            }
            if (blnUpdate)
                strSQL += "WHEN MATCHED AND s." + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n    THEN UPDATE SET " + string.Join(", ", astrColumns.Skip(2).Select(c => "d." + EscapeSqlName(c) + " = s." + EscapeSqlName(c))) + "\r\n";
            strSQL += "OUTPUT $action, INSERTED.[OrderID], INSERTED.[ProductID];";
            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return new SqlCommand("DELETE d\r\nFROM [OrdersDetails] d\r\nINNER JOIN [#Source] s ON (d.[OrderID] = s.[OrderID] AND d.[ProductID] = s.[ProductID])", scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        protected static async Task<int> BulkDeleteAsync(DbSmsOrderDetail[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            bool blnFailed = false;
            await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
            try
            {
                using (DataTable dataTable = CreateBulkDeleteTable())
                {
                    foreach (DbSmsOrderDetail dbRecord in atRecords)
                    {
                        DataRow row = dataTable.NewRow();
                        dbRecord.SetRowDelete(row);
                        dataTable.Rows.Add(row);
                    }
                    using (var sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction) { DestinationTableName = "#Source" })
                    {
                        foreach (DataColumn dataColumn in dataTable.Columns)
                            sqlBulkCopy.ColumnMappings.Add(dataColumn.ColumnName, dataColumn.ColumnName);
                        await sqlBulkCopy.WriteToServerAsync(dataTable);
                    }
                }
                using (SqlCommand sqlCommand = CreateBulkDelete(scConnection, stTransaction))
                    return await sqlCommand.ExecuteNonQueryAsync();
            }
            catch
            {
                blnFailed = true;
                throw;
            }
            finally
            {
                if (!blnFailed || stTransaction == null)
                    await DropSourceTempTableAsync(scConnection, stTransaction);
            }
        }

        public static List<DbSmsOrderDetail> LoadByOrderID(int intOrderID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand sqlCommand = CreateSelect(new[] { "[OrderID] = @OrderID" }, new[] { CreateParam("@OrderID", SqlDbType.Int, intOrderID) }, null, scConnection, stTransaction))
                return LoadFromCommandList(sqlCommand);
        }

        public static async Task<List<DbSmsOrderDetail>> LoadByOrderIDAsync(int intOrderID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand sqlCommand = CreateSelect(new[] { "[OrderID] = @OrderID" }, new[] { CreateParam("@OrderID", SqlDbType.Int, intOrderID) }, null, scConnection, stTransaction))
                return await LoadFromCommandListAsync(sqlCommand);
        }

        protected static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }
    }
}
