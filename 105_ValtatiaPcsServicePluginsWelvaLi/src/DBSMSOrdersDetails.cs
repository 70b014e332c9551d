/*
 * Reads and writes rows of the OrdersDetails table in SQL Server through static ADO.NET calls.
 * Each order line is addressed by its OrderID and ProductID pair. Almost every method runs on a
 * SqlConnection the caller supplies, and the overloads that take a SqlTransaction enlist their
 * command in it, leaving commit or rollback to the caller. DeleteZeroOrderedQty is the exception:
 * it opens its own connection from a connection string. The write methods rethrow failures as
 * ApplicationException, while GetAdditionalInfo and DeleteZeroOrderedQty catch them and return
 * their default result.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    /// <summary>
    /// Has only static members and no fields, so calls share no state beyond the connection and
    /// transaction passed to each one.
    /// </summary>
    public class DBSMSOrdersDetails
    {
        /// <summary>
        /// Fills a DataTable with every column of every line of one order, sorted by
        /// OrderDetailsID; an order with no lines gives an empty table whose columns are still
        /// defined. SqlDataAdapter.Fill opens a closed connection and closes it again, so sqlConn
        /// may be open or closed here.
        /// </summary>
        internal static DataTable GetOrderDetails(SqlConnection sqlConn, int intOrderID)
        {
            string strSQLSelectCommand = "SELECT *  FROM OrdersDetails " + " WHERE OrderID=@OrderID" + " ORDER BY OrderDetailsID";
            DataTable tblOrders;
            using (SqlCommand cmdExecute1 = new SqlCommand(strSQLSelectCommand, sqlConn))
            using (SqlDataAdapter adp1 = new SqlDataAdapter(cmdExecute1))
            {
                cmdExecute1.Parameters.AddWithValue("@OrderID", intOrderID);
                // The table is named "Orders", so a caller that looks it up by name sees that name
                // and not the source table's name.
                tblOrders = new DataTable("Orders");
                adp1.Fill(tblOrders);
            }
            return tblOrders;
        }

        /// <summary>
        /// Reads the minimum and maximum best-before dates and the batch number of one order line
        /// into the ref arguments. It returns true only when the final evaluation saw both dates
        /// present. A ref argument is written only when its column is non-null, so otherwise the
        /// caller's value survives.
        /// </summary>
        internal static bool GetAdditionalInfo(SqlConnection SQLConnection, long lngOrderID, long lngProductID, ref DateTime dtBBDMin, ref DateTime dtBBDMax, ref string strBatchNo)
        {
            string strSQLSelectCommand = null;
            bool blnBBDOK = false;

            try
            {
                strSQLSelectCommand = "SELECT OrdersDetailMinBBD, OrdersDetailMaxBBD, OrdersDetailBatchNo " + "FROM OrdersDetails " + "WHERE (OrderID = @OrderID) And (ProductID = @ProductID)";

                SqlCommand cmdExecute1 = new SqlCommand(strSQLSelectCommand, SQLConnection);
                cmdExecute1.Parameters.AddWithValue("@OrderID", lngOrderID);
                cmdExecute1.Parameters.AddWithValue("@ProductID", lngProductID);

                // ExecuteReader needs sqlConn to be open. On a closed connection it throws, the
                // catch below ends the call, and the method returns false with the ref arguments
                // unchanged.
                SqlDataReader r1 = cmdExecute1.ExecuteReader();
                // More than one row comes back when the same product appears twice in the order,
                // and each row overwrites the values of the one before. For example, row 1 has min
                // 1 March and max 1 April, which sets the flag true; row 2 has both dates null,
                // which resets it to false, so false is returned while the dates from row 1 stay
                // in the ref arguments.
                while ((r1.Read()))
                {
                    // A non-null minimum sets the flag and the maximum check below can clear it
                    // again. A row with a null minimum but a present maximum changes neither, so
                    // the flag keeps whatever the previous row left.
                    if (!object.ReferenceEquals(r1["OrdersDetailMinBBD"], DBNull.Value))
                    {
                        dtBBDMin = Conversions.ToDate(r1["OrdersDetailMinBBD"]);
                        blnBBDOK = true;
                    }
                    if (!object.ReferenceEquals(r1["OrdersDetailMaxBBD"], DBNull.Value))
                    {
                        dtBBDMax = Conversions.ToDate(r1["OrdersDetailMaxBBD"]);
                    }
                    else
                    {
                        blnBBDOK = false;
                    }
                    // The batch number is copied whenever present and has no effect on the
                    // returned flag.
                    if (!object.ReferenceEquals(r1["OrdersDetailBatchNo"], DBNull.Value))
                    {
                        strBatchNo = Conversions.ToString(r1["OrdersDetailBatchNo"]);
                    }
                }

                r1.Close();
            }
            catch (Exception ex)
            {
                // The Visual Basic runtime calls record and then clear the error state, so the
                // exception stops here. The method returns the flag as it stood when the failure
                // happened, and any ref values already assigned are kept.
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
            return blnBBDOK;
        }

        /// <summary>
        /// Returns a DataSet holding one table named "OrdersDetails", with OrderID, ProductID and
        /// OrdersDetailCartonCount for each line of the order. Fill manages a closed connection
        /// itself, and no ordering is requested, so row order is whatever the server returns.
        /// </summary>
        internal static DataSet GetDataSetCartonCount(SqlConnection SQLConnection, long lngOrderID)
        {
            string strSQLSelectCommand = "SELECT OrderID, ProductID, OrdersDetailCartonCount FROM OrdersDetails " + "WHERE (OrderID = @OrderID)";

            DataSet dsCartonCount;

            using (SqlCommand cmdExecute = new SqlCommand(strSQLSelectCommand, SQLConnection))
            {
                cmdExecute.Parameters.AddWithValue("@OrderID", lngOrderID);
                SqlDataAdapter adpOrdersDetails = new SqlDataAdapter(cmdExecute);
                dsCartonCount = new DataSet();
                adpOrdersDetails.Fill(dsCartonCount, "OrdersDetails");
            }

            return dsCartonCount;
        }

        /// <summary>
        /// Counts the lines that match both the order and the product: 0 means the line is absent,
        /// 1 means it exists, and more means duplicates. ExecuteScalar needs an open connection.
        /// The value returned is what GeneralMethods.ParseInteger gives for the scalar with -1 as
        /// its second argument.
        /// </summary>
        internal static int CheckOrderLineExisting(SqlConnection sqlConn, long lngOrderID, int intProductID)
        {
            string strSQLSelectCommand;
            int intCount = 0;

            // COUNT always yields one row, with 0 when nothing matches, so the scalar is not null
            // for a query the server accepts.
            strSQLSelectCommand = "SELECT Count(ProductID) FROM OrdersDetails " + "WHERE (OrderID = @OrderID) And (ProductID = @ProductID) ";
            using (SqlCommand cmdExecute1 = new SqlCommand(strSQLSelectCommand, sqlConn))
            {
                cmdExecute1.Parameters.AddWithValue("@OrderID", lngOrderID);
                cmdExecute1.Parameters.AddWithValue("@ProductID", intProductID);
                intCount = GeneralMethods.ParseInteger(cmdExecute1.ExecuteScalar(), -1);
            }

            return intCount;
        }
        /// <summary>
        /// Same count, but the command joins stTransaction. SqlClient refuses to run a command on a
        /// connection with a pending local transaction unless the command carries that transaction.
        /// Inside it, the count also sees rows the same transaction inserted and has not yet
        /// committed.
        /// </summary>
        internal static int CheckOrderLineExisting(SqlConnection sqlConn, SqlTransaction stTransaction, long lngOrderID, int intProductID)
        {
            string strSQLSelectCommand;
            int intCount = 0;

            strSQLSelectCommand = "SELECT Count(ProductID) FROM OrdersDetails " + "WHERE (OrderID = @OrderID) And (ProductID = @ProductID) ";
            using (SqlCommand cmdExecute1 = new SqlCommand(strSQLSelectCommand, sqlConn, stTransaction))
            {
                cmdExecute1.Parameters.AddWithValue("@OrderID", lngOrderID);
                cmdExecute1.Parameters.AddWithValue("@ProductID", intProductID);
                intCount = GeneralMethods.ParseInteger(cmdExecute1.ExecuteScalar(), -1);
            }

            return intCount;
        }

        /// <summary>
        /// Deletes zero-quantity lines across all orders, not just one. Because it uses its own
        /// connection, the delete is outside any transaction a caller holds on another connection.
        /// It returns the number of rows removed, or 0 when opening or deleting fails.
        /// </summary>
        internal static int DeleteZeroOrderedQty(string strConnectionString_SMS)
        {
            string strSQLExecCommand;
            int intAffectedRecords = 0;
            try
            {
                using (SqlConnection sqlConn = new SqlConnection(strConnectionString_SMS))
                {
                    sqlConn.Open();

                    // Rows whose ItemQuantity is NULL are kept, because NULL = 0 is not true in
                    // SQL.
                    strSQLExecCommand = "DELETE FROM OrdersDetails " + "WHERE (ItemQuantity = 0)";
                    using (SqlCommand cmdExecute2 = new SqlCommand(strSQLExecCommand, sqlConn))
                        intAffectedRecords = cmdExecute2.ExecuteNonQuery();

                    // Closing here and the Dispose at the end of the using block both release the
                    // connection, so a failure before this line still closes it.
                    sqlConn.Close();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                ProjectData.ClearProjectError();
            }
            return intAffectedRecords;
        }

        /// <summary>
        /// Sets OrderItemReady to false only on lines of this order where it is NULL; lines already
        /// true or false are left alone. The return value is the number changed, so an order with
        /// three lines, one of them NULL, gives 1. The connection must be open.
        /// </summary>
        internal static int SetItemReadyStatusNullToFalse(SqlConnection sqlConn, long lngOrderID)
        {
            string strSQLUpdateCommand = "UPDATE OrdersDetails " + "SET OrderItemReady = @OrderItemReady " + "WHERE (OrderID = @OrderID) AND (OrderItemReady IS NULL)";

            int intAffectedRecords;
            using (SqlCommand cmdExecute1 = new SqlCommand(strSQLUpdateCommand, sqlConn))
            {
                cmdExecute1.Parameters.AddWithValue("@OrderID", lngOrderID);
                cmdExecute1.Parameters.AddWithValue("@OrderItemReady", false);

                intAffectedRecords = cmdExecute1.ExecuteNonQuery();
            }

            return intAffectedRecords;
        }

        /// <summary>
        /// Overwrites the fixed column set of every line that matches the order and product, inside
        /// stTransaction. If nothing matches, no row changes and no error is raised. The row count
        /// is discarded, so the caller cannot tell whether a line was updated.
        /// </summary>
        internal static void Update(SqlConnection scConnection, SqlTransaction stTransaction, int intOrderID, int intProductID, string strOrderItemType, decimal decItemUnitPrice, decimal decItemQuantity, decimal decOrderItemWeight, bool blnProductPick, string strPriceChangeReason, bool blnOrderItemWeightBased, bool blnInPickingList, string strOrderItemNote, decimal? decOrderItemQuantity, int? intOrderDetailsID, string strOrderItemPickInfo, string strOrderItemStatusCode, bool? blnOrderItemReady, decimal? decOrderItemCost)
        {
            try
            {
                // OrderDetailsID is part of the SET list, so it is rewritten as well, and passing
                // null for it stores NULL.
                string upd = "UPDATE [OrdersDetails] SET [OrderItemType] = @OrderItemType, [ItemUnitPrice] = @ItemUnitPrice, [ItemQuantity] = @ItemQuantity, [OrderItemWeight] = @OrderItemWeight, [ProductPick] = @ProductPick, [PriceChangeReason] = @PriceChangeReason, [OrderItemWeightBased] = @OrderItemWeightBased, [InPickingList] = @InPickingList, [OrderItemNote] = @OrderItemNote, [OrderItemQuantity] = @OrderItemQuantity, [OrderDetailsID] = @OrderDetailsID, [OrderItemPickInfo] = @OrderItemPickInfo, [OrderItemStatusCode] = @OrderItemStatusCode, [OrderItemReady] = @OrderItemReady, [OrderItemCost] = @OrderItemCost WHERE [OrderID] = @OrderID AND [ProductID] = @ProductID";
                using (SqlCommand cmd = new SqlCommand(upd, scConnection, stTransaction))
                {
                    cmd.Parameters.Add("@OrderID", SqlDbType.Int).Value = intOrderID;
                    cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = intProductID;
                    // strOrderItemType, strPriceChangeReason and strOrderItemNote are assigned
                    // directly. Unlike the checked fields further down, a null here is not turned
                    // into DBNull.Value.
                    cmd.Parameters.Add("@OrderItemType", SqlDbType.NVarChar).Value = strOrderItemType;
                    // SqlDbType.Money keeps four decimal places, and ItemQuantity and
                    // OrderItemWeight are sent with the same type, so digits beyond the fourth are
                    // rounded by the server.
                    cmd.Parameters.Add("@ItemUnitPrice", SqlDbType.Money).Value = decItemUnitPrice;
                    cmd.Parameters.Add("@ItemQuantity", SqlDbType.Money).Value = decItemQuantity;
                    cmd.Parameters.Add("@OrderItemWeight", SqlDbType.Money).Value = decOrderItemWeight;
                    cmd.Parameters.Add("@ProductPick", SqlDbType.Bit).Value = blnProductPick;
                    cmd.Parameters.Add("@PriceChangeReason", SqlDbType.NVarChar).Value = strPriceChangeReason;
                    cmd.Parameters.Add("@OrderItemWeightBased", SqlDbType.Bit).Value = blnOrderItemWeightBased;
                    cmd.Parameters.Add("@InPickingList", SqlDbType.Bit).Value = blnInPickingList;
                    cmd.Parameters.Add("@OrderItemNote", SqlDbType.NVarChar).Value = strOrderItemNote;

                    // An empty nullable boxes to a null reference, and a parameter whose Value is
                    // null is not sent as SQL NULL. Each optional field therefore assigns
                    // DBNull.Value explicitly when it has no value.
                    if (!decOrderItemQuantity.HasValue)
                    {
                        cmd.Parameters.Add("@OrderItemQuantity", SqlDbType.Money).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemQuantity", SqlDbType.Money).Value = decOrderItemQuantity;
                    }

                    if (!intOrderDetailsID.HasValue)
                    {
                        cmd.Parameters.Add("@OrderDetailsID", SqlDbType.Int).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderDetailsID", SqlDbType.Int).Value = intOrderDetailsID;
                    }

                    if (strOrderItemPickInfo == null)
                    {
                        cmd.Parameters.Add("@OrderItemPickInfo", SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemPickInfo", SqlDbType.NVarChar).Value = strOrderItemPickInfo;
                    }

                    if (strOrderItemStatusCode == null)
                    {
                        cmd.Parameters.Add("@OrderItemStatusCode", SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemStatusCode", SqlDbType.NVarChar).Value = strOrderItemStatusCode;
                    }

                    if (!blnOrderItemReady.HasValue)
                    {
                        cmd.Parameters.Add("@OrderItemReady", SqlDbType.Bit).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemReady", SqlDbType.Bit).Value = blnOrderItemReady;
                    }

                    if (!decOrderItemCost.HasValue)
                    {
                        cmd.Parameters.Add("@OrderItemCost", SqlDbType.Decimal).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemCost", SqlDbType.Decimal).Value = decOrderItemCost;
                    }

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a constraint violation, a closed connection or a type
                // conversion, is rethrown as ApplicationException. The message carries a fixed
                // prefix plus the original message, and the original exception is kept as
                // InnerException.
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw new System.ApplicationException("clsSMSOrdersDetails.Update: Error updating record in table \"OrdersDetails\": " + ex2.Message, ex2);
            }
        }

        internal static void Update(SqlConnection scConnection, int intOrderID, int intProductID, params SqlParameter[] aspParams)
        {
            string strUpdateCommandText;
            var lstUpdateSet = new List<string>();

            try
            {
                // Each parameter name, minus its leading '@', becomes the column name, so names
                // must match real columns exactly. The check throws inside the try, so a bad name
                // reaches the caller wrapped in the ApplicationException below.
                foreach (var p in aspParams)
                    if (!p.ParameterName.StartsWith("@"))
                        throw new System.ApplicationException("Parameter name missing leading '@'. Parameter: " + p.ParameterName);
                    else
                        lstUpdateSet.Add("[" + p.ParameterName.TrimStart('@') + "] = " + p.ParameterName);
                // With no parameters the text becomes "SET  WHERE ...", which the server rejects,
                // and that surfaces as the wrapped ApplicationException. @OrderID and @ProductID
                // are already used for the key, so the SET list cannot reuse those names.
                strUpdateCommandText = "UPDATE [OrdersDetails] SET " + string.Join(", ", lstUpdateSet.ToArray()) + " WHERE [OrderID] = @OrderID AND [ProductID] = @ProductID";
                using (SqlCommand cmdExecute1 = new SqlCommand(strUpdateCommandText, scConnection))
                {
                    cmdExecute1.Parameters.Add("@OrderID", SqlDbType.Int).Value = intOrderID;
                    cmdExecute1.Parameters.Add("@ProductID", SqlDbType.Int).Value = intProductID;
                    // The caller's own SqlParameter objects are attached, so their types and
                    // values, including DBNull.Value for NULL, go to the server as the caller set
                    // them.
                    cmdExecute1.Parameters.AddRange(aspParams);
                    cmdExecute1.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw new System.ApplicationException("clsSMSOrdersDetails.Update: Error updating record in table \"OrdersDetails\": " + ex2.Message, ex2);
            }
        }
        /// <summary>
        /// Same dynamic column update, but the command joins stTransaction, which is required when
        /// the connection has a pending local transaction. The change becomes permanent only when
        /// the caller commits.
        /// </summary>
        internal static void Update(SqlConnection scConnection, SqlTransaction stTransaction, int intOrderID, int intProductID, params SqlParameter[] aspParams)
        {
            string strUpdateCommandText;
            var lstUpdateSet = new List<string>();

            try
            {
                foreach (var p in aspParams)
                    if (!p.ParameterName.StartsWith("@"))
                        throw new System.ApplicationException("Parameter name missing leading '@'. Parameter: " + p.ParameterName);
                    else
                        lstUpdateSet.Add("[" + p.ParameterName.TrimStart('@') + "] = " + p.ParameterName);
                strUpdateCommandText = "UPDATE [OrdersDetails] SET " + string.Join(", ", lstUpdateSet.ToArray()) + " WHERE [OrderID] = @OrderID AND [ProductID] = @ProductID";
                using (SqlCommand cmdExecute1 = new SqlCommand(strUpdateCommandText, scConnection, stTransaction))
                {
                    cmdExecute1.Parameters.Add("@OrderID", SqlDbType.Int).Value = intOrderID;
                    cmdExecute1.Parameters.Add("@ProductID", SqlDbType.Int).Value = intProductID;
                    cmdExecute1.Parameters.AddRange(aspParams);
                    cmdExecute1.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw new System.ApplicationException("clsSMSOrdersDetails.Update: Error updating record in table \"OrdersDetails\": " + ex2.Message, ex2);
            }
        }

        /// <summary>
        /// Adds decAddingQty to ItemQuantity on the server, so 5 plus 2.5 stores 7.5, and a
        /// negative amount lowers the quantity. Every matching line is changed. A NULL ItemQuantity
        /// stays NULL, because NULL plus a number is NULL in SQL.
        /// </summary>
        internal static void AddMoreOrderQty(SqlConnection scConnection, SqlTransaction stTransaction, int intOrderID, int intProductID, decimal decAddingQty)
        {
            string strUpdateCommandText;
            try
            {                                
                // The sum is computed in a single UPDATE, so the value read and the value written
                // come from the same statement, with no separate read in between.
                strUpdateCommandText = "UPDATE [OrdersDetails] SET [ItemQuantity]= [ItemQuantity] + @AddingQuantity WHERE [OrderID] = @OrderID AND [ProductID] = @ProductID";
                using (SqlCommand cmdExecute1 = new SqlCommand(strUpdateCommandText, scConnection, stTransaction))
                {
                    cmdExecute1.Parameters.Add("@OrderID", SqlDbType.Int).Value = intOrderID;
                    cmdExecute1.Parameters.Add("@ProductID", SqlDbType.Int).Value = intProductID;
                    cmdExecute1.Parameters.Add("@AddingQuantity", SqlDbType.Decimal).Value = decAddingQty;

                    cmdExecute1.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw new System.ApplicationException("clsSMSOrdersDetails.Update: Error updating record in table \"OrdersDetails\": " + ex2.Message, ex2);
            }
        }


        /// <summary>
        /// Removes every line of the order. It takes no transaction, so the connection must not
        /// have a pending local transaction. An order with no lines deletes nothing and raises no
        /// error.
        /// </summary>
        internal static void DeleteOrderDetail(SqlConnection scConnection, int intOrderID)
        {
            try
            {
                string strSQLDeleteCommand = "DELETE FROM [OrdersDetails] WHERE [OrderID] = @OrderID ";
                using (SqlCommand cmdExecute = new SqlCommand(strSQLDeleteCommand, scConnection))
                {
                    cmdExecute.Parameters.AddWithValue("@OrderID", intOrderID);
                    cmdExecute.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw new System.ApplicationException("clsSMSOrdersDetails.DeleteOrder: Error deleting data from table \"OrdersDetails\": " + ex2.Message, ex2);
            }
        }
        /// <summary>
        /// Removes only the lines of one product within the order; duplicate lines for that product
        /// are all deleted.
        /// </summary>
        internal static void DeleteOrderDetail(SqlConnection scConnection, int intOrderID, int intProductID)
        {
            try
            {
                string strSQLDeleteCommand = "DELETE FROM [OrdersDetails] WHERE [OrderID] = @OrderID AND [ProductID] = @ProductID";
                using (SqlCommand cmdExecute = new SqlCommand(strSQLDeleteCommand, scConnection))
                {
                    cmdExecute.Parameters.AddWithValue("@OrderID", intOrderID);
                    cmdExecute.Parameters.AddWithValue("@ProductID", intProductID);
                    cmdExecute.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw new System.ApplicationException("clsSMSOrdersDetails.DeleteOrder: Error deleting data from table \"OrdersDetails\": " + ex2.Message, ex2);
            }
        }

        /// <summary>
        /// Inserts one line with the full column set, including the carton-layout and reference
        /// fields that Insert leaves out. The command is not enlisted in a transaction, so the
        /// connection must not have one pending. Each optional argument that is null is stored as
        /// NULL.
        /// </summary>
        internal static void InsertOrderDetail(SqlConnection scConnection, int intOrderID, int intProductID, string strOrderItemType, decimal decItemUnitPrice, decimal decItemQuantity, decimal decOrderItemWeight, bool blnProductPick, string strPriceChangeReason, bool blnOrderItemWeightBased, bool blnInPickingList, string strOrderItemNote, decimal? decOrderItemQuantity, int? intOrderDetailsID, string strOrderItemPickInfo, string strOrderItemStatusCode, bool? blnOrderItemReady, decimal? decOrderItemCost, 
            bool? blnOrderDetailMarkProduction, decimal? decItemQuantityOriginal, string strOrdersDetailEANCode, string strOrdersDetailItemRefNo, string strOrdersDetailItemVendorRefNo, string strOrdersDetailUOM, int? intOrdersDetailUnitPerLayer, int? intOrdersDetailLayerPerPallet, string strOrdersDetailConsumerUnit)
        {
            try
            {
                string ins = "INSERT INTO [OrdersDetails] ([OrderID], [ProductID], [OrderItemType], [ItemUnitPrice], [ItemQuantity], [OrderItemWeight], [ProductPick], [PriceChangeReason], [OrderItemWeightBased], [InPickingList], [OrderItemNote], [OrderItemQuantity], [OrderDetailsID], [OrderItemPickInfo], [OrderItemStatusCode], [OrderItemReady], [OrderItemCost], [OrderDetailMarkProduction], ItemQuantityOriginal, OrdersDetailEANCode, OrdersDetailItemRefNo, OrdersDetailItemVendorRefNo, OrdersDetailUOM, OrdersDetailUnitPerLayer, OrdersDetailLayerPerPallet, OrdersDetailConsumerUnit) VALUES (@OrderID, @ProductID, @OrderItemType, @ItemUnitPrice, @ItemQuantity, @OrderItemWeight, @ProductPick, @PriceChangeReason, @OrderItemWeightBased, @InPickingList, @OrderItemNote, @OrderItemQuantity, @OrderDetailsID, @OrderItemPickInfo, @OrderItemStatusCode, @OrderItemReady, @OrderItemCost, @OrderDetailMarkProduction, @ItemQuantityOriginal, @OrdersDetailEANCode, @OrdersDetailItemRefNo, @OrdersDetailItemVendorRefNo, @OrdersDetailUOM, @OrdersDetailUnitPerLayer, @OrdersDetailLayerPerPallet, @OrdersDetailConsumerUnit)";
                using (SqlCommand cmd = new SqlCommand(ins, scConnection))
                {
                    cmd.Parameters.Add("@OrderID", SqlDbType.Int).Value = intOrderID;
                    cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = intProductID;
                    // As in Update, the three plain string arguments are assigned without any
                    // DBNull.Value conversion.
                    cmd.Parameters.Add("@OrderItemType", SqlDbType.NVarChar).Value = strOrderItemType;
                    cmd.Parameters.Add("@ItemUnitPrice", SqlDbType.Money).Value = decItemUnitPrice;
                    cmd.Parameters.Add("@ItemQuantity", SqlDbType.Money).Value = decItemQuantity;
                    cmd.Parameters.Add("@OrderItemWeight", SqlDbType.Money).Value = decOrderItemWeight;
                    cmd.Parameters.Add("@ProductPick", SqlDbType.Bit).Value = blnProductPick;
                    cmd.Parameters.Add("@PriceChangeReason", SqlDbType.NVarChar).Value = strPriceChangeReason;
                    cmd.Parameters.Add("@OrderItemWeightBased", SqlDbType.Bit).Value = blnOrderItemWeightBased;
                    cmd.Parameters.Add("@InPickingList", SqlDbType.Bit).Value = blnInPickingList;
                    cmd.Parameters.Add("@OrderItemNote", SqlDbType.NVarChar).Value = strOrderItemNote;

                    if (!decOrderItemQuantity.HasValue)
                    {
                        cmd.Parameters.Add("@OrderItemQuantity", SqlDbType.Money).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemQuantity", SqlDbType.Money).Value = decOrderItemQuantity;
                    }

                    if (!intOrderDetailsID.HasValue)
                    {
                        cmd.Parameters.Add("@OrderDetailsID", SqlDbType.Int).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderDetailsID", SqlDbType.Int).Value = intOrderDetailsID;
                    }

                    if (strOrderItemPickInfo == null)
                    {
                        cmd.Parameters.Add("@OrderItemPickInfo", SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemPickInfo", SqlDbType.NVarChar).Value = strOrderItemPickInfo;
                    }

                    if (strOrderItemStatusCode == null)
                    {
                        cmd.Parameters.Add("@OrderItemStatusCode", SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemStatusCode", SqlDbType.NVarChar).Value = strOrderItemStatusCode;
                    }

                    if (!blnOrderItemReady.HasValue)
                    {
                        cmd.Parameters.Add("@OrderItemReady", SqlDbType.Bit).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemReady", SqlDbType.Bit).Value = blnOrderItemReady;
                    }

                    if (!decOrderItemCost.HasValue)
                    {
                        cmd.Parameters.Add("@OrderItemCost", SqlDbType.Decimal).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemCost", SqlDbType.Decimal).Value = decOrderItemCost;
                    }

                    // Unlike every other optional field, a missing production mark is stored as
                    // false rather than NULL.
                    if (!blnOrderDetailMarkProduction.HasValue)
                    {
                        cmd.Parameters.Add("@OrderDetailMarkProduction", SqlDbType.Bit).Value = false;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderDetailMarkProduction", SqlDbType.Bit).Value = blnOrderDetailMarkProduction;
                    }

                    // ItemQuantityOriginal is sent as Decimal, while ItemQuantity above uses
                    // Money.
                    if (!decItemQuantityOriginal.HasValue)
                    {
                        cmd.Parameters.Add("@ItemQuantityOriginal", SqlDbType.Decimal).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@ItemQuantityOriginal", SqlDbType.Decimal).Value = decItemQuantityOriginal;
                    }

                    if (strOrdersDetailEANCode == null)
                    {
                        cmd.Parameters.Add("@OrdersDetailEANCode", SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrdersDetailEANCode", SqlDbType.NVarChar).Value = strOrdersDetailEANCode;
                    }

                    if (strOrdersDetailItemRefNo == null)
                    {
                        cmd.Parameters.Add("@OrdersDetailItemRefNo", SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrdersDetailItemRefNo", SqlDbType.NVarChar).Value = strOrdersDetailItemRefNo;
                    }

                    if (strOrdersDetailItemVendorRefNo == null)
                    {
                        cmd.Parameters.Add("@OrdersDetailItemVendorRefNo", SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrdersDetailItemVendorRefNo", SqlDbType.NVarChar).Value = strOrdersDetailItemVendorRefNo;
                    }

                    if (strOrdersDetailUOM == null)
                    {
                        cmd.Parameters.Add("@OrdersDetailUOM", SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrdersDetailUOM", SqlDbType.NVarChar).Value = strOrdersDetailUOM;
                    }

                    // The per-layer and per-pallet counts are Int parameters, so the caller must
                    // convert them beforehand.
                    if (!intOrdersDetailUnitPerLayer.HasValue)
                    {
                        cmd.Parameters.Add("@OrdersDetailUnitPerLayer", SqlDbType.Int).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrdersDetailUnitPerLayer", SqlDbType.Int).Value = intOrdersDetailUnitPerLayer;
                    }

                    if (!intOrdersDetailLayerPerPallet.HasValue)
                    {
                        cmd.Parameters.Add("@OrdersDetailLayerPerPallet", SqlDbType.Int).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrdersDetailLayerPerPallet", SqlDbType.Int).Value = intOrdersDetailLayerPerPallet;
                    }

                    if (strOrdersDetailConsumerUnit == null)
                    {
                        cmd.Parameters.Add("@OrdersDetailConsumerUnit", SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrdersDetailConsumerUnit", SqlDbType.NVarChar).Value = strOrdersDetailConsumerUnit;
                    }




                        // Exactly one row is inserted per call, and nothing here checks for an
                        // existing line with the same order and product; CheckOrderLineExisting
                        // answers that question beforehand.
                        cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                // Insert failures such as key or constraint violations come back as
                // ApplicationException, with the original exception kept as InnerException.
                throw new System.ApplicationException("clsSMSOrdersDetails.Insert: Error inserting record to table \"OrdersDetails\": " + ex2.Message, ex2);
            }
        }

        /// <summary>
        /// Inserts a line inside stTransaction using only the 17 core columns.
        /// OrderDetailMarkProduction, ItemQuantityOriginal and the other extra columns get whatever
        /// the table supplies when a column is omitted. The row stays invisible to other
        /// connections until the caller commits, subject to their isolation level.
        /// </summary>
        internal static void Insert(SqlConnection scConnection, SqlTransaction stTransaction, int intOrderID, int intProductID, string strOrderItemType, decimal decItemUnitPrice, decimal decItemQuantity, decimal decOrderItemWeight, bool blnProductPick, string strPriceChangeReason, bool blnOrderItemWeightBased, bool blnInPickingList, string strOrderItemNote, decimal? decOrderItemQuantity, int? intOrderDetailsID, string strOrderItemPickInfo, string strOrderItemStatusCode, bool? blnOrderItemReady, decimal? decOrderItemCost)
        {
            try
            {
                string ins = "INSERT INTO [OrdersDetails] ([OrderID], [ProductID], [OrderItemType], [ItemUnitPrice], [ItemQuantity], [OrderItemWeight], [ProductPick], [PriceChangeReason], [OrderItemWeightBased], [InPickingList], [OrderItemNote], [OrderItemQuantity], [OrderDetailsID], [OrderItemPickInfo], [OrderItemStatusCode], [OrderItemReady], [OrderItemCost]) VALUES (@OrderID, @ProductID, @OrderItemType, @ItemUnitPrice, @ItemQuantity, @OrderItemWeight, @ProductPick, @PriceChangeReason, @OrderItemWeightBased, @InPickingList, @OrderItemNote, @OrderItemQuantity, @OrderDetailsID, @OrderItemPickInfo, @OrderItemStatusCode, @OrderItemReady, @OrderItemCost)";
                using (SqlCommand cmd = new SqlCommand(ins, scConnection, stTransaction))
                {
                    cmd.Parameters.Add("@OrderID", SqlDbType.Int).Value = intOrderID;
                    cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = intProductID;
                    cmd.Parameters.Add("@OrderItemType", SqlDbType.NVarChar).Value = strOrderItemType;
                    cmd.Parameters.Add("@ItemUnitPrice", SqlDbType.Money).Value = decItemUnitPrice;
                    cmd.Parameters.Add("@ItemQuantity", SqlDbType.Money).Value = decItemQuantity;
                    cmd.Parameters.Add("@OrderItemWeight", SqlDbType.Money).Value = decOrderItemWeight;
                    cmd.Parameters.Add("@ProductPick", SqlDbType.Bit).Value = blnProductPick;
                    cmd.Parameters.Add("@PriceChangeReason", SqlDbType.NVarChar).Value = strPriceChangeReason;
                    cmd.Parameters.Add("@OrderItemWeightBased", SqlDbType.Bit).Value = blnOrderItemWeightBased;
                    cmd.Parameters.Add("@InPickingList", SqlDbType.Bit).Value = blnInPickingList;
                    cmd.Parameters.Add("@OrderItemNote", SqlDbType.NVarChar).Value = strOrderItemNote;
                    // Same DBNull.Value mapping for optional fields as in Update, because a null
                    // Value would not be sent as SQL NULL.
                    if (!decOrderItemQuantity.HasValue)
                    {
                        cmd.Parameters.Add("@OrderItemQuantity", SqlDbType.Money).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemQuantity", SqlDbType.Money).Value = decOrderItemQuantity;
                    }

                    if (!intOrderDetailsID.HasValue)
                    {
                        cmd.Parameters.Add("@OrderDetailsID", SqlDbType.Int).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderDetailsID", SqlDbType.Int).Value = intOrderDetailsID;
                    }

                    if (strOrderItemPickInfo == null)
                    {
                        cmd.Parameters.Add("@OrderItemPickInfo", SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemPickInfo", SqlDbType.NVarChar).Value = strOrderItemPickInfo;
                    }

                    if (strOrderItemStatusCode == null)
                    {
                        cmd.Parameters.Add("@OrderItemStatusCode", SqlDbType.NVarChar).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemStatusCode", SqlDbType.NVarChar).Value = strOrderItemStatusCode;
                    }

                    if (!blnOrderItemReady.HasValue)
                    {
                        cmd.Parameters.Add("@OrderItemReady", SqlDbType.Bit).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemReady", SqlDbType.Bit).Value = blnOrderItemReady;
                    }

                    if (!decOrderItemCost.HasValue)
                    {
                        cmd.Parameters.Add("@OrderItemCost", SqlDbType.Decimal).Value = System.DBNull.Value;
                    }
                    else
                    {
                        cmd.Parameters.Add("@OrderItemCost", SqlDbType.Decimal).Value = decOrderItemCost;
                    }

                    // If the transaction is rolled back later, this insert is undone with it.
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception ex2 = ex;
                throw new System.ApplicationException("clsSMSOrdersDetails.Insert: Error inserting record to table \"OrdersDetails\": " + ex2.Message, ex2);
            }
        }
    }
}
