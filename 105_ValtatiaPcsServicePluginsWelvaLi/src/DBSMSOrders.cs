/*
 * Reads and writes rows of the Orders table and its detail lines through ADO.NET commands against
 * SQL Server, as static helpers with no fields and no state kept between calls. Most methods run
 * on an open SqlConnection that the caller owns and leaves open, while GetSONumber and GetID open
 * and close their own connection from a connection string. CalculateDiscount totals an order's
 * lines, applies the company percentage and writes the amount back through Update. Each insert
 * runs its INSERT and then SELECT @@Identity on the same connection, and transaction where given,
 * to return the new OrderID. Several lookups catch every exception and return a default, whereas
 * inserts and updates rethrow wrapped in ApplicationException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Microsoft.VisualBasic;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    /// <summary>
    /// Every member is static and takes the connection or connection string it needs as an
    /// argument, so no instance is ever required.
    /// </summary>
    public class DBSMSOrders
    {
        /// <summary>
        /// Returns true when the order's OrderTotal is below zero, treating a negative total as a
        /// credit order. The flag starts false, so a missing order, a NULL total or an exception
        /// thrown before any total is read all yield false. The caller's connection must already be
        /// open; the method neither opens nor closes it.
        /// </summary>
        public static bool CheckOrderCredit(SqlConnection SqlConnection, long lngOrderID)
        {
            string strSQL;
            bool blnCreditOrder;
            blnCreditOrder = false;
            try
            {
                // The ID is bound as a parameter, so lngOrderID never becomes part of the SQL
                // text.
                strSQL = "SELECT  OrderID, OrderInstructions, OrderTotal FROM Orders WHERE (OrderID = @OrderID)";
                using (var cmdOrders = new SqlCommand(strSQL, SqlConnection))
                {
                    // AddWithValue infers the SQL type from the argument, so the long ID is sent
                    // as bigint.
                    cmdOrders.Parameters.AddWithValue("@OrderID", lngOrderID);
                    using (var rdrOrders = cmdOrders.ExecuteReader())
                    {
                        // With no matching row the loop body never runs and the flag stays false;
                        // if several rows came back, the last non-NULL total read would decide the
                        // result.
                        while (rdrOrders.Read())
                        {
                            if (rdrOrders["OrderTotal"] != DBNull.Value)
                            {
                                // Example: a total of -15.50 sets true, while 0 and 42.00 both set
                                // false, so a zero-value order does not count as a credit.
                                if (Convert.ToDecimal(rdrOrders["OrderTotal"]) < 0)
                                {
                                    blnCreditOrder = true;
                                }
                                else
                                {
                                    blnCreditOrder = false;
                                }
                            }
                        }
                        rdrOrders.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a closed connection or a failed conversion, ends here and
                // is not rethrown; the method goes on to return the flag as it stood.
                Exception ex = e;
            }
            return blnCreditOrder;
        }

        /// <summary>
        /// Recomputes the order's discount amount from its lines and the company's CompanyDiscount
        /// percentage, then stores it in Orders.OrderDiscount through the non-transactional Update.
        /// Returns false only when an exception occurs somewhere, the write included. True means
        /// the steps ran, not that a discount was written: a NULL or zero company discount, or an
        /// order with no lines, writes nothing and still returns true.
        /// </summary>
        internal static bool CalculateDiscount(SqlConnection sqlConn, long lngOrderID)
        {
            // Returns True if successful
            string strSQL;
            DataSet dsOrders;
            decimal dblDiscountTotal;
            decimal dblSubTotal = 0;
            decimal dblDiscount;
            bool functionReturnValue;
            try
            {
                // Returns one row per order line joined to its company, so every row carries the
                // same CompanyDiscount. The inner join to Product drops lines whose ProductID has
                // no Product row, and such lines add nothing to the subtotal.
                strSQL = "SELECT Company.CompanyID, Company.CompanyName, Company.CompanyDiscount, Orders.OrderID, OrdersDetails.OrderItemWeightBased, OrdersDetails.OrderItemQuantity, OrdersDetails.OrderItemWeight, OrdersDetails.ItemUnitPrice FROM Company INNER JOIN Orders ON Company.CompanyID = Orders.CompanyID INNER JOIN OrdersDetails ON Orders.OrderID = OrdersDetails.OrderID INNER JOIN Product ON OrdersDetails.ProductID = Product.ProductID WHERE (Orders.OrderID = @OrderID)";

                using (var cmdOrders = new SqlCommand(strSQL, sqlConn))
                {
                    cmdOrders.Parameters.AddWithValue("@OrderID", lngOrderID);
                    // Fill opens the connection itself if it is closed and returns it to its
                    // earlier state afterwards, so this read works either way.
                    var adpOrders = new SqlDataAdapter(cmdOrders);
                    dsOrders = new DataSet();
                    // Fill names the table tOrders; it is the only table in the new DataSet, which
                    // is why the loop below reads it as Tables[0].
                    adpOrders.Fill(dsOrders, "tOrders");
                }

                // Stays 0 unless a row supplies a positive percentage, and only a value above 0
                // leads to the write after the loop.
                dblDiscount = 0;
                foreach (DataRow dr in dsOrders.Tables[0].Rows)
                {
                    // A NULL or zero discount on any row resets the percentage to 0 and leaves the
                    // loop at once, so the subtotal is ignored and nothing is written.
                    if (dr["CompanyDiscount"] == DBNull.Value)
                    {
                        dblDiscount = 0;
                        break;
                    }
                    if (Convert.ToDecimal(dr["CompanyDiscount"]) == 0)
                    {
                        dblDiscount = 0;
                        break;
                    }
                    // Reassigned on every row, but because it comes from the joined company row
                    // the value is the same for each line of the order.
                    dblDiscount = Convert.ToDecimal(dr["CompanyDiscount"]);
                    // Weight-based lines are priced by weight and the rest by quantity. The weight
                    // is first formatted by FormatNumber to two decimals and parsed back, so only
                    // two decimal places of it reach the multiplication; the quantity is used as
                    // stored.
                    if (Convert.ToBoolean(dr["OrderItemWeightBased"]) == true)
                    {
                        // Example: ItemUnitPrice 12.00 and OrderItemWeight 2.5 add 12.00 × 2.50 =
                        // 30.00 to the subtotal.
                        dblSubTotal = dblSubTotal + Convert.ToDecimal(dr["ItemUnitPrice"]) * decimal.Parse(Strings.FormatNumber(dr["OrderItemWeight"], 2));
                    }
                    else
                    {
                        // Example: ItemUnitPrice 4.00 and OrderItemQuantity 3 add 12.00, taking
                        // the subtotal from the line above to 42.00.
                        dblSubTotal = dblSubTotal + Convert.ToDecimal(dr["ItemUnitPrice"]) * Convert.ToDecimal(dr["OrderItemQuantity"]);
                    }
                }
                // A negative percentage is skipped here as well, so only a positive
                // CompanyDiscount results in a write.
                if (dblDiscount > 0)
                {
                    // CompanyDiscount is a percentage, but the stored value is an amount: with the
                    // 42.00 subtotal and a discount of 5 this gives 42.00 × 0.05 = 2.10, formatted
                    // to two decimals and parsed back. The call below narrows the ID with a
                    // checked cast, so an ID above Int32.MaxValue throws OverflowException instead
                    // of wrapping around.
                    dblDiscountTotal = decimal.Parse(Strings.FormatNumber((dblSubTotal * (dblDiscount / 100)), 2));

                    //update order discount 
                    Update(sqlConn, checked((int)lngOrderID), new SqlParameter("@OrderDiscount", dblDiscountTotal));
                }
                // Reached both after a successful write and when no write was needed.
                functionReturnValue = true;
            }
            catch (Exception e)
            {
                Exception ex = e;
                // Any exception, including the ApplicationException thrown by Update or the
                // overflow from the cast, turns into false, and the caller receives no detail of
                // the failure.
                functionReturnValue = false;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Strips a count-plus-word token such as "5 CARTONS" or "2 HOOKS" from an order note and
        /// trims what is left. Detection works on an upper-cased copy, but removal is a
        /// case-sensitive Replace on the note as given, so only text that exactly matches the
        /// rebuilt upper-case token is removed. On an exception the note is returned as it stood at
        /// that point.
        /// </summary>
        internal static string RemoveCartonHookFromOrderNote(string strNote)
        {
            string functionReturnValue = "";
            string[] strParse;
            string strParametre;
            try
            {
                // Starts from the full note, so a note containing neither word comes back exactly
                // as given, not even trimmed.
                functionReturnValue = strNote;
                // remove carton/hook from order note
                // parse words
                if (Strings.InStr((Strings.UCase(functionReturnValue)), "CARTONS", Constants.vbBinaryCompare) > 0)
                {
                    // Splitting on the word gives the text before and after it; a length of
                    // exactly 2 means the word occurs once, so a note naming cartons twice is left
                    // untouched.
                    strParse = Strings.UCase(functionReturnValue).Split(new string[] { "CARTONS" }, System.StringSplitOptions.None);
                    if (strParse.Length == 2)
                    {
                        for (int i = 0, loopTo = strParse.Length - 1; i <= loopTo; i++)
                        {
                            // IsNumeric accepts a piece only when all of it, surrounding spaces
                            // aside, is a number, so the count must be the only text on its side
                            // of the word. Example: "5 CARTONS 2 HOOKS" splits into "5 " and " 2
                            // HOOKS", and only "5 " is numeric.
                            if (Information.IsNumeric(strParse[i]))
                            {
                                // Rebuilds the token from the trimmed count and the word joined by
                                // one space, so "5 " becomes "5 CARTONS"; a note written
                                // "5CARTONS" or with two spaces does not match and keeps its text.
                                strParametre = strParse[i].Trim() + " " + "CARTONS";
                                // Continuing the example, removing "5 CARTONS" and trimming leaves
                                // "2 HOOKS" for the hook pass below.
                                functionReturnValue = functionReturnValue.Replace(strParametre, "").Trim();
                            }
                        }
                    }
                }

                // Works on the already reduced note, so both counts can go in one call: "2 HOOKS"
                // splits into "2 " and "", the token "2 HOOKS" is removed, and the result is the
                // empty string.
                if (Strings.InStr((Strings.UCase(functionReturnValue)), "HOOKS", Constants.vbBinaryCompare) > 0)
                {
                    strParse = Strings.UCase(functionReturnValue).Split(new string[] { "HOOKS" }, System.StringSplitOptions.None);
                    if (strParse.Length == 2)
                    {
                        for (int i = 0, loopTo1 = strParse.Length - 1; i <= loopTo1; i++)
                        {
                            if (Information.IsNumeric(strParse[i]))
                            {
                                strParametre = strParse[i].Trim() + " " + "HOOKS";
                                functionReturnValue = functionReturnValue.Replace(strParametre, "").Trim();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure keeps whatever text had been produced so far rather than raising.
                Exception ex = e;
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Loads every line of one order, with its header, company, address, employee, group,
        /// credit reason and product details, into a DataSet holding one table named OrdersDetails.
        /// Exceptions are caught: a failure before the DataSet is created leaves the result null,
        /// while a failure inside Fill returns the DataSet created just before it, possibly with no
        /// rows.
        /// </summary>
        internal static DataSet OrderReportDataSet(SqlConnection sqlConn, long lngOrderID)
        {
            DataSet functionReturnValue = default;
            try
            {
                // Starts from OrdersDetails, so an order without lines returns no rows. Joins to
                // company, suburb, state, company type, group, employee and credit reason are
                // outer and give NULLs when missing, but the inner joins to Product, ProductType
                // and ProductPackaging drop any line lacking its product, type or packaging row.
                string strSQL = "SELECT OrdersDetails.OrderID, Orders.OrderAccountID, CreditReason.CreditReasonDescription, Orders.CreditInvoiceNum, Orders.CreditNote, Orders.EmployeeID, [Employee].EmployeeFirstName, [Employee].EmployeeLastName, Orders.CompanyID , Company.CompanyCode, Company.CompanyName, Company.CompanyAddress, Company.CompanyStatus, Company.CompanyTruckRunNo, Company.CompanyDeliveryPriority, Company.CompanyCreditDays, Company.CompanyRebate, Company.CompanyDiscount , Company.CompanyCustomText1, Company.CompanyCustomText2, Company.CompanyCustomText3, Company.CompanyCustomText4, Company.CompanyCustomText5, Suburb.SuburbName, Suburb.SuburbPostcode, [State].StateName , Company.CompanyPostalAddress, Company.CompanyTel, Company.CompanyFax, Company.CompanyEmailAddress,  Orders.OrderNo, Company.GroupID, [Group].GroupName, Orders.OrderedDate, Orders.OrderCheckoutDate, Orders.OrderInstructions , Orders.OrderNote, Orders.OrderDiscount, Orders.OrderHalfPackaged, Orders.OrderPackaged, Orders.OrderDelivery, Orders.OrderReady,  Orders.OrderExported, Orders.OrderInactive, OrdersDetails.ProductID, [Product].ProductPLUCode , [Product].ProductDescription, [Product].ProductWeight, [Product].CyhperType, CompanyType.CompanyTypeDesc, [ProductType].ProductType, [ProductPackaging].ProductPackaging, [Product].ProductTax,  [Product].ProductCustomText1 , [Product].ProductCustomText2, [Product].ProductCustomerCode, OrdersDetails.OrderItemWeightBased, OrdersDetails.OrderItemType, OrdersDetails.ItemUnitPrice, OrdersDetails.ItemQuantity, OrdersDetails.OrderItemWeight, OrdersDetails.OrderItemQuantity , OrdersDetails.ProductPick,  OrdersDetails.PriceChangeReason, OrdersDetails.OrderItemNote, OrdersDetails.InPickingList, Orders.OrderCartonCount, Orders.OrderHookCount, OrdersDetails.OrderDetailsID, Company.SuburbID, Company.StateID, Orders.CreditReasonID , [Product].ProductTypeID, [Product].ProductPackagingID,  Company.CompanyTypeID, Orders.OrderConNoteNo, Orders.OrderPurchaseOrderNo  FROM OrdersDetails INNER JOIN Orders ON Orders.OrderID = OrdersDetails.OrderID  LEFT OUTER JOIN CreditReason ON CreditReason.CreditReasonID = Orders.CreditReasonID  LEFT OUTER JOIN Company ON Company.CompanyID = Orders.CompanyID LEFT OUTER JOIN Suburb ON Suburb.SuburbID = Company.SuburbID LEFT OUTER JOIN [State] ON [State].StateID = Company.StateID LEFT OUTER JOIN CompanyType ON CompanyType.CompanyTypeID = Company.CompanyTypeID LEFT OUTER JOIN [Group] ON [Group].GroupID = Company.GroupID LEFT OUTER JOIN Employee ON [Employee].EmployeeID = Orders.EmployeeID INNER JOIN Product ON [Product].ProductID = OrdersDetails.ProductID INNER JOIN ProductType ON [ProductType].ProductTypeID = [Product].ProductTypeID  INNER JOIN ProductPackaging ON [ProductPackaging].ProductPackagingID = [Product].ProductPackagingID WHERE (OrdersDetails.OrderID = @OrderID)";

                using (var cmdOrderReport = new SqlCommand(strSQL, sqlConn))
                {
                    cmdOrderReport.Parameters.AddWithValue("@OrderID", lngOrderID);
                    var adpOrderReport = new SqlDataAdapter(cmdOrderReport);
                    // Created before Fill, so if Fill throws the caller still receives this
                    // DataSet rather than null.
                    functionReturnValue = new DataSet();
                    // Fill creates the table under the name OrdersDetails, the name by which
                    // callers find these rows in the returned DataSet.
                    adpOrderReport.Fill(functionReturnValue, "OrdersDetails");
                }
            }
            catch (Exception e)
            {
                Exception ex = e;
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Looks up OrderNo for an OrderID on a connection it opens and disposes itself, so no
        /// caller-owned connection is needed. Returns the empty string when there is no row or the
        /// number is NULL. There is no try block, so a bad connection string, a failed open or a
        /// failed query reaches the caller.
        /// </summary>
        internal static string GetSONumber(string strConnectionString, long lngSaleOrderID)
        {
            string strSQL;
            string strNumber;
            strNumber = "";
            strSQL = "SELECT OrderNo FROM Orders WHERE (OrderID = @OrderID)";
            using (var sqlConn = new SqlConnection(strConnectionString))
            {
                // Opened here and released when the using block ends, even if the query throws.
                sqlConn.Open();
                using (var cmdSInvoice = new SqlCommand(strSQL, sqlConn))
                {
                    cmdSInvoice.Parameters.AddWithValue("@OrderID", lngSaleOrderID);
                    using (var rdrSInvoice = cmdSInvoice.ExecuteReader())
                    {
                        while (rdrSInvoice.Read())
                        {
                            // Only a non-NULL OrderNo replaces the empty default; with several
                            // rows the last one read wins.
                            if (rdrSInvoice[0] != DBNull.Value)
                            {
                                // The direct cast requires OrderNo to arrive as a string; any
                                // other column type throws InvalidCastException.
                                strNumber = (string)rdrSInvoice[0];
                            }
                        }
                        rdrSInvoice.Close();
                    }
                }
                sqlConn.Close();
            }

            return strNumber;
        }

        /// <summary>
        /// Returns the description of the order's freight company, found through
        /// Orders.FreightCompanyID. A missing order, a NULL FreightCompanyID or an ID with no
        /// FreightCompany row gives no row through the inner join, and the result stays the empty
        /// string. No exception is caught, so query errors reach the caller.
        /// </summary>
        internal static string GetCourier(SqlConnection sqlConn, long lngSelectOrderID)
        {
            string functionReturnValue = "";
            string strSQL;
            strSQL = "SELECT FreightCompany.FreightCompanyDescription FROM Orders INNER JOIN FreightCompany ON Orders.FreightCompanyID = FreightCompany.FreightCompanyID WHERE (Orders.OrderID = @OrderID)";

            using (var cmdOrder = new SqlCommand(strSQL, sqlConn))
            {
                cmdOrder.Parameters.AddWithValue("@OrderID", lngSelectOrderID);
                using (var rdrOrder = cmdOrder.ExecuteReader())
                {
                    while (rdrOrder.Read())
                    {
                        // Cast straight to string without a DBNull check, so this requires a
                        // non-NULL description.
                        functionReturnValue = (string)rdrOrder[0];
                    }
                    rdrOrder.Close();
                }
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Returns the order's CreditNote text, or the empty string when the order is missing, the
        /// note is NULL or anything throws; errors are caught and not reported.
        /// </summary>
        internal static string GetCreditNote(SqlConnection sqlConn, long lngOrderID)
        {
            string strSQL;
            string strCreditNote = "";
            try
            {
                strCreditNote = "";
                strSQL = "SELECT CreditNote FROM Orders WHERE (OrderID = @OrderID)";
                using (var cmdOrder = new SqlCommand(strSQL, sqlConn))
                {
                    cmdOrder.Parameters.AddWithValue("@OrderID", lngOrderID);
                    using (var rdrOrder = cmdOrder.ExecuteReader())
                    {
                        while (rdrOrder.Read())
                        {
                            if (rdrOrder[0] != DBNull.Value)
                            {
                                // Cast directly to string, so a non-NULL CreditNote must be stored
                                // as character data.
                                strCreditNote = (string)rdrOrder[0];
                            }
                        }
                        rdrOrder.Close();
                    }
                }
            }
            catch (Exception e)
            {
                Exception ex = e;
            }

            return strCreditNote;
        }

        /// <summary>
        /// Returns the stored OrderDiscount amount, the value CalculateDiscount writes, or 0 when
        /// the order is missing or the column is NULL. There is no try block, so errors from the
        /// query or the conversion reach the caller.
        /// </summary>
        internal static decimal GetDiscount(SqlConnection SqlConnection, long lngOrderID)
        {
            string strSQL;
            decimal dblDiscount;
            dblDiscount = 0;
            strSQL = "SELECT OrderDiscount FROM Orders WHERE (OrderID = @OrderID)";
            var cmdOrders = new SqlCommand(strSQL, SqlConnection);
            cmdOrders.Parameters.AddWithValue("@OrderID", lngOrderID);
            var rdrOrders = cmdOrders.ExecuteReader();
            while (rdrOrders.Read())
            {
                if (rdrOrders[0] != DBNull.Value)
                {
                    // Example: after the CalculateDiscount example above this reads back 2.10.
                    dblDiscount = Convert.ToDecimal(rdrOrders[0]);
                }
            }
            // Closing the reader frees the connection for the caller's next command; unless
            // MultipleActiveResultSets is enabled, a second command on this connection fails while
            // a reader is still open.
            rdrOrders.Close();
            return dblDiscount;
        }

        /// <summary>
        /// Returns OrderCartonCount and passes the hook, fresh-carton, frozen-carton and pallet
        /// counts back through ref arguments, all from the same Orders row. A ref argument is
        /// written only when its column is non-NULL, so the caller's earlier value survives a NULL
        /// or a missing order, while the return value falls back to 0. Exceptions are caught, and
        /// counts already copied are kept.
        /// </summary>
        internal static int GetCartonCount(SqlConnection sqlConn, long lngOrderID, ref int intHookCount, ref int intCartonFreshCount, ref int intCartonFrozenCount, ref int intPalletCount, ref decimal decTotalWgt)
        {
            string strSQL;
            int intCartonCount;
            DataSet dsOrders;
            intCartonCount = 0;
            dsOrders = new DataSet();
            try
            {
                strSQL = "SELECT OrderID, OrderHookCount, OrderCartonCount, OrderFreshCarton, OrderFrozenCarton, OrderPalletCount FROM Orders WHERE (OrderID = @OrderID)";
                using (var cmdOrders = new SqlCommand(strSQL, sqlConn))
                {
                    cmdOrders.Parameters.AddWithValue("@OrderID", lngOrderID);
                    using (var rdrOrders = cmdOrders.ExecuteReader())
                    {
                        while (rdrOrders.Read())
                        {
                            // Each column is checked for NULL on its own, so one NULL count does
                            // not stop the others from being copied.
                            if (rdrOrders["OrderCartonCount"] != DBNull.Value)
                            {
                                // Convert.ToInt32 throws for a value outside the int range; that
                                // lands in the catch below and leaves this and the later counts as
                                // they were.
                                intCartonCount = Convert.ToInt32(rdrOrders["OrderCartonCount"]);
                            }
                            if (rdrOrders["OrderHookCount"] != DBNull.Value)
                            {
                                intHookCount = Convert.ToInt32(rdrOrders["OrderHookCount"]);
                            }
                            if (rdrOrders["OrderFreshCarton"] != DBNull.Value)
                            {
                                intCartonFreshCount = Convert.ToInt32(rdrOrders["OrderFreshCarton"]);
                            }
                            if (rdrOrders["OrderFrozenCarton"] != DBNull.Value)
                            {
                                intCartonFrozenCount = Convert.ToInt32(rdrOrders["OrderFrozenCarton"]);
                            }
                            if (rdrOrders["OrderPalletCount"] != DBNull.Value)
                            {
                                intPalletCount = Convert.ToInt32(rdrOrders["OrderPalletCount"]);
                            }
                        }
                        rdrOrders.Close();
                    }
                }
                // get order items
                strSQL = "Select OrderItemNote, OrderItemType FROM OrdersDetails WHERE (OrderID = @OrderID)";
                using (var cmdOrders = new SqlCommand(strSQL, sqlConn))
                {
                    cmdOrders.Parameters.AddWithValue("@OrderID", lngOrderID);
                    var adpOrders = new SqlDataAdapter(cmdOrders);
                    adpOrders.Fill(dsOrders, "OrdersDetails");
                }
            }
            catch (Exception e)
            {
                Exception ex = e;
            }
            return intCartonCount;
        }

        /// <summary>
        /// Finds the OrderID for an order number on a connection it opens itself. Every exception
        /// is caught, so -1 means no match, a NULL ID or any failure, unlike the 0 returned by the
        /// Check methods below. If several orders share the number, the last row read wins, and
        /// since the query has no ORDER BY which row that is remains unspecified.
        /// </summary>
        internal static long GetID(string strConnectionString, string strSONumber)
        {
            string strSQL;
            long lngSaleID;
            lngSaleID = -1L;
            try
            {
                strSQL = "SELECT OrderID FROM Orders WHERE (OrderNo = @OrderNo)";
                using (var sqlConn = new SqlConnection(strConnectionString))
                {
                    sqlConn.Open();
                    using (var cmdSInvoice = new SqlCommand(strSQL, sqlConn))
                    {
                        cmdSInvoice.Parameters.AddWithValue("@OrderNo", strSONumber);
                        using (var rdrSInvoice = cmdSInvoice.ExecuteReader())
                        {
                            while (rdrSInvoice.Read())
                            {
                                if (rdrSInvoice[0] != DBNull.Value)
                                {
                                    lngSaleID = Convert.ToInt64(rdrSInvoice[0]);
                                }
                            }
                            rdrSInvoice.Close();
                        }
                    }
                    sqlConn.Close();
                }
            }
            catch (Exception e)
            {
                Exception ex = e;
            }

            return lngSaleID;
        }

        /// <summary>
        /// Returns the OrderID of an order with this number for this company, or 0 when none
        /// exists. Rows arrive sorted by OrderID descending, but the loop overwrites the result on
        /// every row, so the value kept is the last one read, the lowest matching ID. Example: IDs
        /// 107 and 93 both match; the reader yields 107 then 93, and 93 is returned. No exception
        /// is caught.
        /// </summary>
        internal static int CheckByOrderNumber(SqlConnection sqlConn, int intCompanyID, string strOrderNumber)
        {
            string strSQL;
            int intOrderID;
            intOrderID = 0;
            strSQL = "SELECT OrderID FROM Orders WHERE (OrderNo = @OrderNo) And (CompanyID = @CompanyID) ORDER BY OrderID DESC";
            using (var cmdOrders = new SqlCommand(strSQL, sqlConn))
            {
                cmdOrders.Parameters.AddWithValue("@OrderNo", strOrderNumber);
                cmdOrders.Parameters.AddWithValue("@CompanyID", intCompanyID);
                using (var rdrOrders = cmdOrders.ExecuteReader())
                {
                    while (rdrOrders.Read())
                    {
                        // Convert.ToInt32 throws OverflowException for an OrderID above
                        // Int32.MaxValue, and that exception reaches the caller.
                        intOrderID = Convert.ToInt32(rdrOrders[0]);
                    }
                    rdrOrders.Close();
                }
            }
            return intOrderID;
        }

        /// <summary>
        /// Looks up orders by OrderAccountID and returns an OrderID, passing back the OrderExported
        /// flag and OrderItemsPicked count of that same row through the ref arguments. With no
        /// match it returns 0 and leaves both ref arguments as the caller set them. No exception is
        /// caught.
        /// </summary>
        internal static int CheckByOrderAccountID(SqlConnection sqlConn, string strOrderAccountID, ref bool blnOrderExported, ref decimal decOrderItemPicked)
        {
            string strSQL;
            int intOrderID;
            intOrderID = 0;

            // The leading spaces in each fragment keep the joined SQL words apart.
            strSQL = "SELECT OrderID, OrderExported, OrderItemsPicked FROM Orders " +
                     " WHERE (OrderAccountID = @OrderAccountID) " +
                     " ORDER BY OrderID DESC";
            using (var cmdOrders = new SqlCommand(strSQL, sqlConn))
            {
                cmdOrders.Parameters.AddWithValue("@OrderAccountID", strOrderAccountID);
                using (var rdrOrders = cmdOrders.ExecuteReader())
                {
                    while (rdrOrders.Read())
                    {
                        // As in CheckByOrderNumber, the descending sort combined with overwriting
                        // on each row leaves the lowest matching OrderID, and the two ref values
                        // come from that same final row.
                        intOrderID = Convert.ToInt32(rdrOrders["OrderID"]);
                        blnOrderExported = GeneralMethods.ParseBoolean(rdrOrders["OrderExported"]);
                        // The raw column value, which may be DBNull, is passed to
                        // GeneralMethods.ParseDecimal together with -1 and decimal.Zero, and
                        // whatever that helper returns is stored in the ref argument.
                        decOrderItemPicked = GeneralMethods.ParseDecimal(rdrOrders["OrderItemsPicked"], -1, decimal.Zero);
                    }
                    rdrOrders.Close();
                }
            }
            return intOrderID;
        }

        /// <summary>
        /// Overload of CheckByOrderNumber that also passes back the exported flag and picked count
        /// of the chosen row through ref arguments. Matching, sorting and the lowest-ID outcome are
        /// the same, and the ref arguments stay untouched when nothing matches.
        /// </summary>
        internal static int CheckByOrderNumber(SqlConnection sqlConn, int intCompanyID, string strOrderNumber, ref bool blnOrderExported, ref decimal decOrderItemPicked)
        {
            string strSQL;
            int intOrderID;
            intOrderID = 0;

            strSQL = "SELECT OrderID, OrderExported, OrderItemsPicked FROM Orders WHERE (OrderNo = @OrderNo) And (CompanyID = @CompanyID) ORDER BY OrderID DESC";
            using (var cmdOrders = new SqlCommand(strSQL, sqlConn))
            {
                cmdOrders.Parameters.AddWithValue("@OrderNo", strOrderNumber);
                cmdOrders.Parameters.AddWithValue("@CompanyID", intCompanyID);
                using (var rdrOrders = cmdOrders.ExecuteReader())
                {
                    while (rdrOrders.Read())
                    {
                        intOrderID = Convert.ToInt32(rdrOrders["OrderID"]);
                        blnOrderExported = GeneralMethods.ParseBoolean(rdrOrders["OrderExported"]);
                        decOrderItemPicked = GeneralMethods.ParseDecimal(rdrOrders["OrderItemsPicked"], -1, decimal.Zero);
                    }
                    rdrOrders.Close();
                }
            }
            return intOrderID;
        }

        /// <summary>
        /// Returns the OrderID stored against a SalesForceOrderSFID value, or 0 when none exists;
        /// with several matches, the descending sort and the per-row overwrite leave the lowest ID,
        /// as in the lookups above. No exception is caught.
        /// </summary>
        internal static int CheckBySalesForeSFID(SqlConnection sqlConn, string strSalesForceOrderSFID)
        {
            string strSQL;
            int intOrderID;
            intOrderID = 0;

            // The closing parenthesis is enough to separate the condition from ORDER BY, so the
            // joined string still parses without a space.
            strSQL = "SELECT OrderID FROM Orders WHERE (SalesForceOrderSFID = @SalesForceOrderSFID)" +
                     "ORDER BY OrderID DESC";
            using (var cmdOrders = new SqlCommand(strSQL, sqlConn))
            {
                cmdOrders.Parameters.AddWithValue("@SalesForceOrderSFID", strSalesForceOrderSFID);
                using (var rdrOrders = cmdOrders.ExecuteReader())
                {
                    while (rdrOrders.Read())
                    {
                        intOrderID = Convert.ToInt32(rdrOrders[0]);
                    }
                    rdrOrders.Close();
                }
            }
            return intOrderID;
        }

        /// <summary>
        /// Inserts one Orders row with 41 column values and returns its new identity. Non-nullable
        /// arguments are bound directly; nullable values and the strings other than instructions,
        /// order number and note are bound as DBNull when null. The insert and the identity query
        /// run as two commands on the caller's open connection with no transaction, and any failure
        /// is rethrown as ApplicationException with the original as InnerException.
        /// </summary>
        internal static int InsertOrder(SqlConnection scConnection, int intEmployeeID, DateTime dtOrderedDate, string strOrderInstructions, bool blnOrderPackaged, bool blnOrderPickup, DateTime dtOrderCheckoutDate, bool blnOrderInactive, string strOrderNo, bool blnOrderHalfPackaged, int? intCompanyID, string strOrderNote, bool blnOrderDelivery, bool? blnOrderReady, bool? blnOrderExported, int? intOrderHookCount, int? intOrderCartonCount, string strOrderAccountID, bool? blnOrderSlip, DateTime? dtOrderLockDateTime, bool? blnOrderLocked, int? intOrdersLocationID, bool? blnOrderPrinted, string strCreditInvoiceNum, string strCreditNote, int? intCreditReasonID, int? intSalesRepID, int? intFreightCompanyID, decimal? decOrderDiscount, bool? blnOrderUploaded, DateTime? dtOrderUpdatePackedDate, decimal? decOrderItemsOrdered, decimal? decOrderItemsPicked, decimal? decOrderTotal, DateTime? dtOrderExportedDate, string strOrderSource, decimal? decOrderTotalInc, decimal? decOrderCreditID, string strOrderBuyerCode, string strOrderSupplierCode, string strOrderShipToDCCode, string strOrderVersionNo)
        {
            int functionReturnValue = default;
            try
            {
                // The column list and the VALUES list must stay in the same order, and each
                // placeholder needs a matching Parameters.Add below; a placeholder with no
                // parameter makes SQL Server reject the statement.
                string strSQL = "INSERT INTO [Orders] ([EmployeeID], [OrderedDate], [OrderInstructions], [OrderPackaged], [OrderPickup], [OrderCheckoutDate], [OrderInactive], [OrderNo], [OrderHalfPackaged], [CompanyID], [OrderNote], [OrderDelivery], [OrderReady], [OrderExported], [OrderHookCount], [OrderCartonCount], [OrderAccountID], [OrderSlip], [OrderLockDateTime], [OrderLocked], [OrdersLocationID], [OrderPrinted], [CreditInvoiceNum], [CreditNote], [CreditReasonID], [SalesRepID], [FreightCompanyID], [OrderDiscount], [OrderUploaded], [OrderUpdatePackedDate], [OrderItemsOrdered], [OrderItemsPicked], [OrderTotal], [OrderExportedDate], [OrderSource], [OrderTotalInc], [OrderCreditID], [OrderBuyerCode], [OrderSupplierCode], [OrderShipToDCCode], [OrderVersionNo]) VALUES (@EmployeeID, @OrderedDate, @OrderInstructions, @OrderPackaged, @OrderPickup, @OrderCheckoutDate, @OrderInactive, @OrderNo, @OrderHalfPackaged, @CompanyID, @OrderNote, @OrderDelivery, @OrderReady, @OrderExported, @OrderHookCount, @OrderCartonCount, @OrderAccountID, @OrderSlip, @OrderLockDateTime, @OrderLocked, @OrdersLocationID, @OrderPrinted, @CreditInvoiceNum, @CreditNote, @CreditReasonID, @SalesRepID, @FreightCompanyID, @OrderDiscount, @OrderUploaded, @OrderUpdatePackedDate, @OrderItemsOrdered, @OrderItemsPicked, @OrderTotal, @OrderExportedDate, @OrderSource, @OrderTotalInc, @OrderCreditID, @OrderBuyerCode, @OrderSupplierCode, @OrderShipToDCCode, @OrderVersionNo)";
                using (var scCommand = new SqlCommand(strSQL, scConnection))
                {
                    // Typed Add calls fix the SQL type instead of inferring it from the value;
                    // NVarChar parameters added without a size take their length from the value
                    // they carry.
                    scCommand.Parameters.Add("@EmployeeID", SqlDbType.Int).Value = intEmployeeID;
                    scCommand.Parameters.Add("@OrderedDate", SqlDbType.DateTime).Value = dtOrderedDate;
                    // OrderInstructions, OrderNo and OrderNote are assigned exactly as given,
                    // without the null-to-DBNull step the later string columns get.
                    scCommand.Parameters.Add("@OrderInstructions", SqlDbType.NVarChar).Value = strOrderInstructions;
                    scCommand.Parameters.Add("@OrderPackaged", SqlDbType.Bit).Value = blnOrderPackaged;
                    scCommand.Parameters.Add("@OrderPickup", SqlDbType.Bit).Value = blnOrderPickup;
                    scCommand.Parameters.Add("@OrderCheckoutDate", SqlDbType.DateTime).Value = dtOrderCheckoutDate;
                    scCommand.Parameters.Add("@OrderInactive", SqlDbType.Bit).Value = blnOrderInactive;
                    scCommand.Parameters.Add("@OrderNo", SqlDbType.NVarChar).Value = strOrderNo;
                    scCommand.Parameters.Add("@OrderHalfPackaged", SqlDbType.Bit).Value = blnOrderHalfPackaged;
                    // Nullable arguments map null to DBNull.Value so the column is stored as NULL;
                    // otherwise the boxed value is stored as passed.
                    if (!intCompanyID.HasValue)
                    {
                        scCommand.Parameters.Add("@CompanyID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@CompanyID", SqlDbType.Int).Value = intCompanyID;
                    }
                    scCommand.Parameters.Add("@OrderNote", SqlDbType.NVarChar).Value = strOrderNote;
                    scCommand.Parameters.Add("@OrderDelivery", SqlDbType.Bit).Value = blnOrderDelivery;
                    if (!blnOrderReady.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderReady", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderReady", SqlDbType.Bit).Value = blnOrderReady;
                    }
                    if (!blnOrderExported.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderExported", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderExported", SqlDbType.Bit).Value = blnOrderExported;
                    }
                    if (!intOrderHookCount.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderHookCount", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderHookCount", SqlDbType.Int).Value = intOrderHookCount;
                    }
                    if (!intOrderCartonCount.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderCartonCount", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderCartonCount", SqlDbType.Int).Value = intOrderCartonCount;
                    }
                    if (strOrderAccountID == null)
                    {
                        scCommand.Parameters.Add("@OrderAccountID", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderAccountID", SqlDbType.NVarChar).Value = strOrderAccountID;
                    }
                    if (!blnOrderSlip.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderSlip", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderSlip", SqlDbType.Bit).Value = blnOrderSlip;
                    }
                    if (!dtOrderLockDateTime.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderLockDateTime", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderLockDateTime", SqlDbType.DateTime).Value = dtOrderLockDateTime;
                    }
                    if (!blnOrderLocked.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderLocked", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderLocked", SqlDbType.Bit).Value = blnOrderLocked;
                    }
                    if (!intOrdersLocationID.HasValue)
                    {
                        scCommand.Parameters.Add("@OrdersLocationID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrdersLocationID", SqlDbType.Int).Value = intOrdersLocationID;
                    }
                    if (!blnOrderPrinted.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderPrinted", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderPrinted", SqlDbType.Bit).Value = blnOrderPrinted;
                    }
                    if (strCreditInvoiceNum == null)
                    {
                        scCommand.Parameters.Add("@CreditInvoiceNum", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@CreditInvoiceNum", SqlDbType.NVarChar).Value = strCreditInvoiceNum;
                    }
                    if (strCreditNote == null)
                    {
                        scCommand.Parameters.Add("@CreditNote", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@CreditNote", SqlDbType.NVarChar).Value = strCreditNote;
                    }
                    if (!intCreditReasonID.HasValue)
                    {
                        scCommand.Parameters.Add("@CreditReasonID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@CreditReasonID", SqlDbType.Int).Value = intCreditReasonID;
                    }
                    if (!intSalesRepID.HasValue)
                    {
                        scCommand.Parameters.Add("@SalesRepID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@SalesRepID", SqlDbType.Int).Value = intSalesRepID;
                    }
                    if (!intFreightCompanyID.HasValue)
                    {
                        scCommand.Parameters.Add("@FreightCompanyID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@FreightCompanyID", SqlDbType.Int).Value = intFreightCompanyID;
                    }
                    // OrderDiscount alone is typed Money; the other decimal values in this insert
                    // are sent as Decimal.
                    if (!decOrderDiscount.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderDiscount", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderDiscount", SqlDbType.Money).Value = decOrderDiscount;
                    }
                    if (!blnOrderUploaded.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderUploaded", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderUploaded", SqlDbType.Bit).Value = blnOrderUploaded;
                    }
                    if (!dtOrderUpdatePackedDate.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderUpdatePackedDate", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderUpdatePackedDate", SqlDbType.DateTime).Value = dtOrderUpdatePackedDate;
                    }
                    if (!decOrderItemsOrdered.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderItemsOrdered", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderItemsOrdered", SqlDbType.Decimal).Value = decOrderItemsOrdered;
                    }
                    if (!decOrderItemsPicked.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderItemsPicked", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderItemsPicked", SqlDbType.Decimal).Value = decOrderItemsPicked;
                    }
                    if (!decOrderTotal.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderTotal", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderTotal", SqlDbType.Decimal).Value = decOrderTotal;
                    }
                    if (!dtOrderExportedDate.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderExportedDate", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderExportedDate", SqlDbType.DateTime).Value = dtOrderExportedDate;
                    }
                    if (strOrderSource == null)
                    {
                        scCommand.Parameters.Add("@OrderSource", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderSource", SqlDbType.NVarChar).Value = strOrderSource;
                    }
                    if (!decOrderTotalInc.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderTotalInc", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderTotalInc", SqlDbType.Decimal).Value = decOrderTotalInc;
                    }
                    // OrderCreditID arrives as decimal? and is bound as Decimal, unlike the int ID
                    // columns above.
                    if (!decOrderCreditID.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderCreditID", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderCreditID", SqlDbType.Decimal).Value = decOrderCreditID;
                    }
                    if (strOrderBuyerCode == null)
                    {
                        scCommand.Parameters.Add("@OrderBuyerCode", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderBuyerCode", SqlDbType.NVarChar).Value = strOrderBuyerCode;
                    }
                    if (strOrderSupplierCode == null)
                    {
                        scCommand.Parameters.Add("@OrderSupplierCode", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderSupplierCode", SqlDbType.NVarChar).Value = strOrderSupplierCode;
                    }
                    if (strOrderShipToDCCode == null)
                    {
                        scCommand.Parameters.Add("@OrderShipToDCCode", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderShipToDCCode", SqlDbType.NVarChar).Value = strOrderShipToDCCode;
                    }
                    if (strOrderVersionNo == null)
                    {
                        scCommand.Parameters.Add("@OrderVersionNo", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderVersionNo", SqlDbType.NVarChar).Value = strOrderVersionNo;
                    }
                    // Must run before the identity query, and both commands must share this
                    // connection so that @@Identity sees the row just inserted.
                    scCommand.ExecuteNonQuery();
                }
                // @@Identity returns the last identity value produced on this connection in any
                // scope, so an insert made by a trigger on Orders into another identity table
                // would change the value returned. If no identity was produced the result is NULL,
                // and Convert.ToInt32 throws on it.
                using (var scCommand = new SqlCommand("SELECT @@Identity", scConnection))
                {
                    functionReturnValue = Convert.ToInt32(scCommand.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                Exception ex = e;
                // The new message appends the inner message, and the original exception stays
                // available as InnerException.
                throw new ApplicationException("clsSMSOrders.Insert: Error inserting record to table \"Orders\": " + ex.Message, ex);
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Transactional variant of InsertOrder covering 37 columns: it leaves out the buyer,
        /// supplier, ship-to and version code columns, which then take whatever the table supplies,
        /// and binds both commands to stTransaction. The caller owns the transaction, so commit and
        /// rollback happen outside, and a rollback also discards the row whose identity this method
        /// returned.
        /// </summary>
        internal static int InsertOrderEDI(SqlConnection scConnection, SqlTransaction stTransaction, int intEmployeeID, DateTime dtOrderedDate, string strOrderInstructions, bool blnOrderPackaged, bool blnOrderPickup, DateTime dtOrderCheckoutDate, bool blnOrderInactive, string strOrderNo, bool blnOrderHalfPackaged, int? intCompanyID, string strOrderNote, bool blnOrderDelivery, bool? blnOrderReady, bool? blnOrderExported, int? intOrderHookCount, int? intOrderCartonCount, string strOrderAccountID, bool? blnOrderSlip, DateTime? dtOrderLockDateTime, bool? blnOrderLocked, int? intOrdersLocationID, bool? blnOrderPrinted, string strCreditInvoiceNum, string strCreditNote, int? intCreditReasonID, int? intSalesRepID, int? intFreightCompanyID, decimal? decOrderDiscount, bool? blnOrderUploaded, DateTime? dtOrderUpdatePackedDate, decimal? decOrderItemsOrdered, decimal? decOrderItemsPicked, decimal? decOrderTotal, DateTime? dtOrderExportedDate, string strOrderSource, decimal? decOrderTotalInc, decimal? decOrderCreditID)
        {
            int functionReturnValue = default;
            try
            {
                string strSQL = "INSERT INTO [Orders] ([EmployeeID], [OrderedDate], [OrderInstructions], [OrderPackaged], [OrderPickup], [OrderCheckoutDate], [OrderInactive], [OrderNo], [OrderHalfPackaged], [CompanyID], [OrderNote], [OrderDelivery], [OrderReady], [OrderExported], [OrderHookCount], [OrderCartonCount], [OrderAccountID], [OrderSlip], [OrderLockDateTime], [OrderLocked], [OrdersLocationID], [OrderPrinted], [CreditInvoiceNum], [CreditNote], [CreditReasonID], [SalesRepID], [FreightCompanyID], [OrderDiscount], [OrderUploaded], [OrderUpdatePackedDate], [OrderItemsOrdered], [OrderItemsPicked], [OrderTotal], [OrderExportedDate], [OrderSource], [OrderTotalInc], [OrderCreditID]) VALUES (@EmployeeID, @OrderedDate, @OrderInstructions, @OrderPackaged, @OrderPickup, @OrderCheckoutDate, @OrderInactive, @OrderNo, @OrderHalfPackaged, @CompanyID, @OrderNote, @OrderDelivery, @OrderReady, @OrderExported, @OrderHookCount, @OrderCartonCount, @OrderAccountID, @OrderSlip, @OrderLockDateTime, @OrderLocked, @OrdersLocationID, @OrderPrinted, @CreditInvoiceNum, @CreditNote, @CreditReasonID, @SalesRepID, @FreightCompanyID, @OrderDiscount, @OrderUploaded, @OrderUpdatePackedDate, @OrderItemsOrdered, @OrderItemsPicked, @OrderTotal, @OrderExportedDate, @OrderSource, @OrderTotalInc, @OrderCreditID)";
                // A command on a connection with an open local transaction must have that
                // transaction attached or execution throws InvalidOperationException; the
                // three-argument constructor attaches it.
                using (var scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
                {
                    scCommand.Parameters.Add("@EmployeeID", SqlDbType.Int).Value = intEmployeeID;
                    scCommand.Parameters.Add("@OrderedDate", SqlDbType.DateTime).Value = dtOrderedDate;
                    scCommand.Parameters.Add("@OrderInstructions", SqlDbType.NVarChar).Value = strOrderInstructions;
                    scCommand.Parameters.Add("@OrderPackaged", SqlDbType.Bit).Value = blnOrderPackaged;
                    scCommand.Parameters.Add("@OrderPickup", SqlDbType.Bit).Value = blnOrderPickup;
                    scCommand.Parameters.Add("@OrderCheckoutDate", SqlDbType.DateTime).Value = dtOrderCheckoutDate;
                    scCommand.Parameters.Add("@OrderInactive", SqlDbType.Bit).Value = blnOrderInactive;
                    scCommand.Parameters.Add("@OrderNo", SqlDbType.NVarChar).Value = strOrderNo;
                    scCommand.Parameters.Add("@OrderHalfPackaged", SqlDbType.Bit).Value = blnOrderHalfPackaged;
                    if (!intCompanyID.HasValue)
                    {
                        scCommand.Parameters.Add("@CompanyID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@CompanyID", SqlDbType.Int).Value = intCompanyID;
                    }
                    scCommand.Parameters.Add("@OrderNote", SqlDbType.NVarChar).Value = strOrderNote;
                    scCommand.Parameters.Add("@OrderDelivery", SqlDbType.Bit).Value = blnOrderDelivery;
                    if (!blnOrderReady.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderReady", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderReady", SqlDbType.Bit).Value = blnOrderReady;
                    }
                    if (!blnOrderExported.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderExported", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderExported", SqlDbType.Bit).Value = blnOrderExported;
                    }
                    if (!intOrderHookCount.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderHookCount", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderHookCount", SqlDbType.Int).Value = intOrderHookCount;
                    }
                    if (!intOrderCartonCount.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderCartonCount", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderCartonCount", SqlDbType.Int).Value = intOrderCartonCount;
                    }
                    if (strOrderAccountID == null)
                    {
                        scCommand.Parameters.Add("@OrderAccountID", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderAccountID", SqlDbType.NVarChar).Value = strOrderAccountID;
                    }
                    if (!blnOrderSlip.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderSlip", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderSlip", SqlDbType.Bit).Value = blnOrderSlip;
                    }
                    if (!dtOrderLockDateTime.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderLockDateTime", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderLockDateTime", SqlDbType.DateTime).Value = dtOrderLockDateTime;
                    }
                    if (!blnOrderLocked.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderLocked", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderLocked", SqlDbType.Bit).Value = blnOrderLocked;
                    }
                    if (!intOrdersLocationID.HasValue)
                    {
                        scCommand.Parameters.Add("@OrdersLocationID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrdersLocationID", SqlDbType.Int).Value = intOrdersLocationID;
                    }
                    if (!blnOrderPrinted.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderPrinted", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderPrinted", SqlDbType.Bit).Value = blnOrderPrinted;
                    }
                    if (strCreditInvoiceNum == null)
                    {
                        scCommand.Parameters.Add("@CreditInvoiceNum", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@CreditInvoiceNum", SqlDbType.NVarChar).Value = strCreditInvoiceNum;
                    }
                    if (strCreditNote == null)
                    {
                        scCommand.Parameters.Add("@CreditNote", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@CreditNote", SqlDbType.NVarChar).Value = strCreditNote;
                    }
                    if (!intCreditReasonID.HasValue)
                    {
                        scCommand.Parameters.Add("@CreditReasonID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@CreditReasonID", SqlDbType.Int).Value = intCreditReasonID;
                    }
                    if (!intSalesRepID.HasValue)
                    {
                        scCommand.Parameters.Add("@SalesRepID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@SalesRepID", SqlDbType.Int).Value = intSalesRepID;
                    }
                    if (!intFreightCompanyID.HasValue)
                    {
                        scCommand.Parameters.Add("@FreightCompanyID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@FreightCompanyID", SqlDbType.Int).Value = intFreightCompanyID;
                    }
                    if (!decOrderDiscount.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderDiscount", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderDiscount", SqlDbType.Money).Value = decOrderDiscount;
                    }
                    if (!blnOrderUploaded.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderUploaded", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderUploaded", SqlDbType.Bit).Value = blnOrderUploaded;
                    }
                    if (!dtOrderUpdatePackedDate.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderUpdatePackedDate", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderUpdatePackedDate", SqlDbType.DateTime).Value = dtOrderUpdatePackedDate;
                    }
                    if (!decOrderItemsOrdered.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderItemsOrdered", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderItemsOrdered", SqlDbType.Decimal).Value = decOrderItemsOrdered;
                    }
                    if (!decOrderItemsPicked.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderItemsPicked", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderItemsPicked", SqlDbType.Decimal).Value = decOrderItemsPicked;
                    }
                    if (!decOrderTotal.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderTotal", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderTotal", SqlDbType.Decimal).Value = decOrderTotal;
                    }
                    if (!dtOrderExportedDate.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderExportedDate", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderExportedDate", SqlDbType.DateTime).Value = dtOrderExportedDate;
                    }
                    if (strOrderSource == null)
                    {
                        scCommand.Parameters.Add("@OrderSource", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderSource", SqlDbType.NVarChar).Value = strOrderSource;
                    }
                    if (!decOrderTotalInc.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderTotalInc", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderTotalInc", SqlDbType.Decimal).Value = decOrderTotalInc;
                    }
                    if (!decOrderCreditID.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderCreditID", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderCreditID", SqlDbType.Decimal).Value = decOrderCreditID;
                    }
                    // Runs inside the caller's transaction, so the row stays uncommitted until the
                    // caller commits.
                    scCommand.ExecuteNonQuery();
                }
                // The identity query needs the transaction attached for the same reason as the
                // insert command.
                using (var scCommand = new SqlCommand("SELECT @@Identity", scConnection, stTransaction))
                {
                    functionReturnValue = Convert.ToInt32(scCommand.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                Exception ex = e;
                // Failures are rethrown wrapped; nothing here rolls the transaction back, so that
                // is left to the caller.
                throw new ApplicationException("clsSMSOrders.Insert: Error inserting record to table \"Orders\": " + ex.Message, ex);
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Overload of InsertOrderEDI that takes one more argument and fills a 38th column,
        /// OrderDeliveryDate. Binding, the transaction rule, identity retrieval and error wrapping
        /// match the 37-column overload.
        /// </summary>
        internal static int InsertOrderEDI(SqlConnection scConnection, SqlTransaction stTransaction, int intEmployeeID, DateTime dtOrderedDate, string strOrderInstructions, bool blnOrderPackaged, bool blnOrderPickup, DateTime dtOrderCheckoutDate, bool blnOrderInactive, string strOrderNo, bool blnOrderHalfPackaged, int? intCompanyID, string strOrderNote, bool blnOrderDelivery, bool? blnOrderReady, bool? blnOrderExported, int? intOrderHookCount, int? intOrderCartonCount, string strOrderAccountID, bool? blnOrderSlip, DateTime? dtOrderLockDateTime, bool? blnOrderLocked, int? intOrdersLocationID, bool? blnOrderPrinted, string strCreditInvoiceNum, string strCreditNote, int? intCreditReasonID, int? intSalesRepID, int? intFreightCompanyID, decimal? decOrderDiscount, bool? blnOrderUploaded, DateTime? dtOrderUpdatePackedDate, decimal? decOrderItemsOrdered, decimal? decOrderItemsPicked, decimal? decOrderTotal, DateTime? dtOrderExportedDate, string strOrderSource, decimal? decOrderTotalInc, decimal? decOrderCreditID, DateTime? dtOrderDeliveryDate)
        {
            int functionReturnValue = default;
            try
            {
                string strSQL = "INSERT INTO [Orders] ([EmployeeID], [OrderedDate], [OrderInstructions], [OrderPackaged], [OrderPickup], [OrderCheckoutDate], [OrderInactive], [OrderNo], [OrderHalfPackaged], [CompanyID], [OrderNote], [OrderDelivery], [OrderReady], [OrderExported], [OrderHookCount], [OrderCartonCount], [OrderAccountID], [OrderSlip], [OrderLockDateTime], [OrderLocked], [OrdersLocationID], [OrderPrinted], [CreditInvoiceNum], [CreditNote], [CreditReasonID], [SalesRepID], [FreightCompanyID], [OrderDiscount], [OrderUploaded], [OrderUpdatePackedDate], [OrderItemsOrdered], [OrderItemsPicked], [OrderTotal], [OrderExportedDate], [OrderSource], [OrderTotalInc], [OrderCreditID], [OrderDeliveryDate]) VALUES (@EmployeeID, @OrderedDate, @OrderInstructions, @OrderPackaged, @OrderPickup, @OrderCheckoutDate, @OrderInactive, @OrderNo, @OrderHalfPackaged, @CompanyID, @OrderNote, @OrderDelivery, @OrderReady, @OrderExported, @OrderHookCount, @OrderCartonCount, @OrderAccountID, @OrderSlip, @OrderLockDateTime, @OrderLocked, @OrdersLocationID, @OrderPrinted, @CreditInvoiceNum, @CreditNote, @CreditReasonID, @SalesRepID, @FreightCompanyID, @OrderDiscount, @OrderUploaded, @OrderUpdatePackedDate, @OrderItemsOrdered, @OrderItemsPicked, @OrderTotal, @OrderExportedDate, @OrderSource, @OrderTotalInc, @OrderCreditID, @OrderDeliveryDate)";
                using (var scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
                {
                    scCommand.Parameters.Add("@EmployeeID", SqlDbType.Int).Value = intEmployeeID;
                    scCommand.Parameters.Add("@OrderedDate", SqlDbType.DateTime).Value = dtOrderedDate;
                    scCommand.Parameters.Add("@OrderInstructions", SqlDbType.NVarChar).Value = strOrderInstructions;
                    scCommand.Parameters.Add("@OrderPackaged", SqlDbType.Bit).Value = blnOrderPackaged;
                    scCommand.Parameters.Add("@OrderPickup", SqlDbType.Bit).Value = blnOrderPickup;
                    scCommand.Parameters.Add("@OrderCheckoutDate", SqlDbType.DateTime).Value = dtOrderCheckoutDate;
                    scCommand.Parameters.Add("@OrderInactive", SqlDbType.Bit).Value = blnOrderInactive;
                    scCommand.Parameters.Add("@OrderNo", SqlDbType.NVarChar).Value = strOrderNo;
                    scCommand.Parameters.Add("@OrderHalfPackaged", SqlDbType.Bit).Value = blnOrderHalfPackaged;
                    if (!intCompanyID.HasValue)
                    {
                        scCommand.Parameters.Add("@CompanyID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@CompanyID", SqlDbType.Int).Value = intCompanyID;
                    }
                    scCommand.Parameters.Add("@OrderNote", SqlDbType.NVarChar).Value = strOrderNote;
                    scCommand.Parameters.Add("@OrderDelivery", SqlDbType.Bit).Value = blnOrderDelivery;
                    if (!blnOrderReady.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderReady", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderReady", SqlDbType.Bit).Value = blnOrderReady;
                    }
                    if (!blnOrderExported.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderExported", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderExported", SqlDbType.Bit).Value = blnOrderExported;
                    }
                    if (!intOrderHookCount.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderHookCount", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderHookCount", SqlDbType.Int).Value = intOrderHookCount;
                    }
                    if (!intOrderCartonCount.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderCartonCount", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderCartonCount", SqlDbType.Int).Value = intOrderCartonCount;
                    }
                    if (strOrderAccountID == null)
                    {
                        scCommand.Parameters.Add("@OrderAccountID", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderAccountID", SqlDbType.NVarChar).Value = strOrderAccountID;
                    }
                    if (!blnOrderSlip.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderSlip", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderSlip", SqlDbType.Bit).Value = blnOrderSlip;
                    }
                    if (!dtOrderLockDateTime.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderLockDateTime", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderLockDateTime", SqlDbType.DateTime).Value = dtOrderLockDateTime;
                    }
                    if (!blnOrderLocked.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderLocked", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderLocked", SqlDbType.Bit).Value = blnOrderLocked;
                    }
                    if (!intOrdersLocationID.HasValue)
                    {
                        scCommand.Parameters.Add("@OrdersLocationID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrdersLocationID", SqlDbType.Int).Value = intOrdersLocationID;
                    }
                    if (!blnOrderPrinted.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderPrinted", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderPrinted", SqlDbType.Bit).Value = blnOrderPrinted;
                    }
                    if (strCreditInvoiceNum == null)
                    {
                        scCommand.Parameters.Add("@CreditInvoiceNum", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@CreditInvoiceNum", SqlDbType.NVarChar).Value = strCreditInvoiceNum;
                    }
                    if (strCreditNote == null)
                    {
                        scCommand.Parameters.Add("@CreditNote", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@CreditNote", SqlDbType.NVarChar).Value = strCreditNote;
                    }
                    if (!intCreditReasonID.HasValue)
                    {
                        scCommand.Parameters.Add("@CreditReasonID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@CreditReasonID", SqlDbType.Int).Value = intCreditReasonID;
                    }
                    if (!intSalesRepID.HasValue)
                    {
                        scCommand.Parameters.Add("@SalesRepID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@SalesRepID", SqlDbType.Int).Value = intSalesRepID;
                    }
                    if (!intFreightCompanyID.HasValue)
                    {
                        scCommand.Parameters.Add("@FreightCompanyID", SqlDbType.Int).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@FreightCompanyID", SqlDbType.Int).Value = intFreightCompanyID;
                    }
                    if (!decOrderDiscount.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderDiscount", SqlDbType.Money).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderDiscount", SqlDbType.Money).Value = decOrderDiscount;
                    }
                    if (!blnOrderUploaded.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderUploaded", SqlDbType.Bit).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderUploaded", SqlDbType.Bit).Value = blnOrderUploaded;
                    }
                    if (!dtOrderUpdatePackedDate.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderUpdatePackedDate", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderUpdatePackedDate", SqlDbType.DateTime).Value = dtOrderUpdatePackedDate;
                    }
                    if (!decOrderItemsOrdered.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderItemsOrdered", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderItemsOrdered", SqlDbType.Decimal).Value = decOrderItemsOrdered;
                    }
                    if (!decOrderItemsPicked.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderItemsPicked", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderItemsPicked", SqlDbType.Decimal).Value = decOrderItemsPicked;
                    }
                    if (!decOrderTotal.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderTotal", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderTotal", SqlDbType.Decimal).Value = decOrderTotal;
                    }
                    if (!dtOrderExportedDate.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderExportedDate", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderExportedDate", SqlDbType.DateTime).Value = dtOrderExportedDate;
                    }
                    if (strOrderSource == null)
                    {
                        scCommand.Parameters.Add("@OrderSource", SqlDbType.NVarChar).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderSource", SqlDbType.NVarChar).Value = strOrderSource;
                    }
                    if (!decOrderTotalInc.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderTotalInc", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderTotalInc", SqlDbType.Decimal).Value = decOrderTotalInc;
                    }
                    if (!decOrderCreditID.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderCreditID", SqlDbType.Decimal).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderCreditID", SqlDbType.Decimal).Value = decOrderCreditID;
                    }
                    // The delivery date is the only binding this overload adds; a null value
                    // stores NULL.
                    if (!dtOrderDeliveryDate.HasValue)
                    {
                        scCommand.Parameters.Add("@OrderDeliveryDate", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    else
                    {
                        scCommand.Parameters.Add("@OrderDeliveryDate", SqlDbType.DateTime).Value = dtOrderDeliveryDate;
                    }
                    scCommand.ExecuteNonQuery();
                }
                using (var scCommand = new SqlCommand("SELECT @@Identity", scConnection, stTransaction))
                {
                    functionReturnValue = Convert.ToInt32(scCommand.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                Exception ex = e;
                throw new ApplicationException("clsSMSOrders.Insert: Error inserting record to table \"Orders\": " + ex.Message, ex);
            }
            return functionReturnValue;
        }
        /// <summary>
        /// Updates chosen columns of one Orders row inside the caller's transaction. Each
        /// SqlParameter's name, minus its leading "@", is taken as the column name, so callers pick
        /// columns by naming parameters after them. At least one parameter is needed: with none the
        /// SET list is empty, the statement fails, and the error surfaces as ApplicationException
        /// like every other failure here.
        /// </summary>
        internal static void Update(SqlConnection scConnection, SqlTransaction stTransaction, int intOrderID, params SqlParameter[] aspParams)
        {
            string strSQL;
            var paramNames = new List<string>();
            try
            {
                foreach (SqlParameter param in aspParams)
                {
                    // The name check runs before any SQL is built, and its ApplicationException is
                    // caught below and wrapped again, so the caller finds it as the
                    // InnerException.
                    if (!param.ParameterName.StartsWith("@"))
                    {
                        throw new ApplicationException("Parameter name missing leading '@'. Parameter: " + param.ParameterName);
                    }
                    // Example: @OrderDiscount yields "[OrderDiscount] = @OrderDiscount"; the
                    // brackets let the name be read as a column identifier even when it is a
                    // reserved word.
                    paramNames.Add("[" + param.ParameterName.TrimStart('@') + "] = " + param.ParameterName);
                }
                // With @OrderDiscount and @OrderNote this produces UPDATE [Orders] SET
                // [OrderDiscount] = @OrderDiscount, [OrderNote] = @OrderNote WHERE [OrderID] =
                // @OrderID. A caller parameter named @OrderID would clash with the one added
                // below.
                strSQL = "UPDATE [Orders] SET " + string.Join(", ", paramNames.ToArray()) + " WHERE [OrderID] = @OrderID";
                using (var scCommand = new SqlCommand(strSQL, scConnection, stTransaction))
                {
                    // The row is selected by an int ID, so a caller holding a long ID must narrow
                    // it first, as CalculateDiscount does with a checked cast.
                    scCommand.Parameters.Add("@OrderID", SqlDbType.Int).Value = intOrderID;
                    // The caller's own SqlParameter objects join this command's collection;
                    // ADO.NET allows a parameter in only one collection at a time, so adding the
                    // same objects to another command raises ArgumentException unless they are
                    // removed first.
                    scCommand.Parameters.AddRange(aspParams);
                    // The affected-row count is not checked, so an OrderID that matches no row
                    // completes without error.
                    scCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Exception ex = e;
                throw new ApplicationException("clsSMSOrders.Update: Error updating record in table \"Orders\": " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Same as the transactional Update but runs with no transaction on the caller's
        /// connection; CalculateDiscount writes the discount through this overload. If the
        /// connection has an open local transaction this command throws, because none is attached
        /// to it.
        /// </summary>
        internal static void Update(SqlConnection scConnection, int intOrderID, params SqlParameter[] aspParams)
        {
            string strSQL;
            var paramNames = new List<string>();
            try
            {
                foreach (SqlParameter param in aspParams)
                {
                    if (!param.ParameterName.StartsWith("@"))
                    {
                        throw new ApplicationException("Parameter name missing leading '@'. Parameter: " + param.ParameterName);
                    }
                    paramNames.Add("[" + param.ParameterName.TrimStart('@') + "] = " + param.ParameterName);
                }
                strSQL = "UPDATE [Orders] SET " + string.Join(", ", paramNames.ToArray()) + " WHERE [OrderID] = @OrderID";
                using (var scCommand = new SqlCommand(strSQL, scConnection))
                {
                    scCommand.Parameters.Add("@OrderID", SqlDbType.Int).Value = intOrderID;
                    scCommand.Parameters.AddRange(aspParams);
                    // With no transaction attached the change is committed as soon as the
                    // statement runs.
                    scCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Exception ex = e;
                throw new ApplicationException("clsSMSOrders.Update: Error updating record in table \"Orders\": " + ex.Message, ex);
            }
        }
    }
}
