using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.SMSOrders.Data;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    public partial class SMSImport
    {
        /// <summary>
        /// Rejects a payload ID that is already recorded, then imports with isResubmit false. It
        /// then writes one processed-item row per order line and finally the processed-order
        /// header. Commit or rollback is left to the caller, who owns both transactions.
        /// </summary>
        public static async Task<int> ImportAsync(SqlConnection conn, SqlTransaction trans, SqlConnection integrationConn, SqlTransaction integrationTrans, SMSOrder order, string payloadID, string spotlessBranchID, string mincomAxis)
        {
            int orderID;
            // The check reads inside the caller's transaction. A header row from an earlier import
            // that was rolled back is therefore not found, and that payload can be imported again.
            var existingSpotlessProcessingOrder = await DbSmsSpotlessProcessedOrder.LoadByPayloadIDAsync(payloadID, conn, trans);

            if (existingSpotlessProcessingOrder != null)
                throw new SMSImportPayloadAlreadyProcessedException(order);

            // Loaded once per import and handed to ImportInternalAsync.
            var unitOfMeasureDictionary = await DbSmsSpotlessUnitOfMeasure.LoadSpotlessToSmsDictionaryUpperAsync(conn, trans);

            orderID = (await ImportInternalAsync(conn, trans, integrationConn, integrationTrans, order, false, false, unitOfMeasureDictionary)).OrderID;

            // Each row keeps ProductID and the line number as text. The loaders later group these
            // rows by ProductID, so two lines with the same product fall into one group.
            foreach (var item in order.OrderItems)
            {
                await new DbSmsSpotlessProcessedOrderItem
                {
                    OrderID = orderID,
                    ProductID = item.ProductID,
                    LineNumber = item.SpotlessLineNum.ToString()
                }.SaveAsync(conn, trans);
            }

            var dbSpotlessProcessedOrder = new DbSmsSpotlessProcessedOrder
            {
                PayloadID = payloadID,
                OrderID = orderID,
                BuyerOrderID = order.OrderNumber,
                SpotlessBranchID = spotlessBranchID,
                MincomAxis = mincomAxis
            };

            // The header is written last, after every item row. A failure before this point leaves
            // no header, so the payload check at the start passes on a retry.
            await dbSpotlessProcessedOrder.SaveAsync(conn, trans);

            return orderID;
        }

        /// <summary>
        /// Matches ImportAsync except that isResubmit is passed through to ImportInternalAsync. The
        /// payload check still runs first, so a resubmission under an already recorded payload ID
        /// still throws SMSImportPayloadAlreadyProcessedException.
        /// </summary>
        public static async Task<int> ImportWithTransactionAsync(SqlConnection conn, SqlTransaction trans, SqlConnection integrationConn, SqlTransaction integrationTrans, SMSOrder order, string payloadID, string spotlessBranchID, string mincomAxis, bool isResubmit)
        {
            int orderID;
            var existingSpotlessProcessingOrder = await DbSmsSpotlessProcessedOrder.LoadByPayloadIDAsync(payloadID, conn, trans);

            if (existingSpotlessProcessingOrder != null)
                throw new SMSImportPayloadAlreadyProcessedException(order);

            var unitOfMeasureDictionary = await DbSmsSpotlessUnitOfMeasure.LoadSpotlessToSmsDictionaryUpperAsync(conn, trans);

            orderID = (await ImportInternalAsync(conn, trans, integrationConn, integrationTrans, order, isResubmit, false, unitOfMeasureDictionary)).OrderID;

            foreach (var item in order.OrderItems)
            {
                await new DbSmsSpotlessProcessedOrderItem
                {
                    OrderID = orderID,
                    ProductID = item.ProductID,
                    LineNumber = item.SpotlessLineNum.ToString()
                }.SaveAsync(conn, trans);
            }

            var dbSpotlessProcessedOrder = new DbSmsSpotlessProcessedOrder
            {
                PayloadID = payloadID,
                OrderID = orderID,
                BuyerOrderID = order.OrderNumber,
                SpotlessBranchID = spotlessBranchID,
                MincomAxis = mincomAxis
            };

            await dbSpotlessProcessedOrder.SaveAsync(conn, trans);

            return orderID;
        }

        /// <summary>
        /// Owns both transactions. It passes a null unit-of-measure dictionary and writes no
        /// processed-order or processed-item rows, so the payload check used by the other imports
        /// never sees these orders.
        /// </summary>
        public static async Task<int> ImportFromSpotlessOrderWithTransactionAsync(SqlConnection conn, SqlConnection integrationConn, SMSOrder order)
        {
            using (var trans = conn.BeginTransaction())
            {
                using (var integrationTrans = integrationConn.BeginTransaction())
                {
                    try
                    {
                        var orderID = (await ImportInternalAsync(conn, trans, integrationConn, integrationTrans, order, false, false, null)).OrderID;
                        // The integration transaction commits before the main one.
                        integrationTrans.Commit();
                        trans.Commit();
                        return orderID;
                    }
                    catch (Exception)
                    {
                        // A SqlTransaction's Connection becomes null once it has been committed or
                        // rolled back. If the integration commit succeeded and the main commit
                        // then threw, only the main transaction is rolled back here, because
                        // Rollback on a completed transaction would throw and hide the original
                        // exception.
                        if (integrationTrans.Connection != null)
                            integrationTrans.Rollback();
                        if (trans.Connection != null)
                            trans.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no order row has the given ID.
        /// </summary>
        private static async Task<SMSOrder> LoadSmsOrderFromOrderIDAsync(int orderID, SqlConnection conn, SqlTransaction trans)
        {
            int? accountingAccuracyDigits = null;
            var configValue = await DbSmsConfig.LoadByIDAsync("DefaultAccountingAccuracyDigits", conn, trans);
            // A missing or non-numeric config value leaves the digits null. For example, "2" gives
            // 2 and "two" gives null.
            if (configValue != null && int.TryParse(configValue.fldConfigValue, out var accountingAccuracyDigitsCandidate))
            {
                accountingAccuracyDigits = accountingAccuracyDigitsCandidate;
            }

            var spotlessToSMSProductLookup = await DbSmsProduct.GetLookupAsync(conn, trans);

            var spotlessOrderItems = await DbSmsSpotlessProcessedOrderItem.LoadByOrderIDAsync(orderID, conn, trans);

            // Enumerable.ToLookup returns a Lookup<TKey, TElement>, so this cast succeeds.
            Lookup<int, DbSmsSpotlessProcessedOrderItem> spotlessOrderLookup = (Lookup<int, DbSmsSpotlessProcessedOrderItem>)spotlessOrderItems.ToLookup(spoi => spoi.ProductID);

            var dbOrder = await DbSmsOrder.LoadByIDAsync(orderID, conn, trans);

            if (dbOrder != null)
            {
                var deliveryDetails = await DbSmsOrderDelivery.LoadByOrderIDAsync(dbOrder.OrderID, conn, trans);
                var orderDetails = await DbSmsOrderDetail.LoadByOrderIDAsync(dbOrder.OrderID, conn, trans);

                return dbOrder.ToSmsOrder(deliveryDetails, orderDetails, spotlessOrderLookup, accountingAccuracyDigits, spotlessToSMSProductLookup);
            }

            return null;
        }

		/// <summary>
		/// This function loads multiple instances of orders saved with the SMSOrder class.  The function then returns a
		/// List of those instances.
		///  </summary>
        public static async Task<List<SMSOrder>> LoadSmsOrderForAllOrdersAsync(SqlConnection conn, SqlTransaction trans, DateTime? dtStart, DateTime? dtEnd, int? status, string companyName, string orderNumber, string reference)
        {
            // Every matching order is loaded in full, one after another, on the caller's
            // connection and transaction. No matches returns an empty list.
            var dbOrders = await DbSmsOrder.SearchAsync(null, dtStart, dtEnd, status, companyName, orderNumber, reference, null, 1, 9999999, conn, trans);

            var smsOrderList = new List<SMSOrder>();
            foreach (var dbOrder in dbOrders)
            {
                var deliveryDetails = await DbSmsOrderDelivery.LoadByOrderIDAsync(dbOrder.OrderID, conn, trans);
                var orderDetails = await DbSmsOrderDetail.LoadByOrderIDAsync(dbOrder.OrderID, conn, trans);

                int? accountingAccuracyDigits = null;
                // The config value, product lookup and parse rule are the same as in
                // LoadSmsOrderFromOrderIDAsync, but here they are read again for each order.
                var configValue = await DbSmsConfig.LoadByIDAsync("DefaultAccountingAccuracyDigits", conn, trans);
                if (configValue != null && int.TryParse(configValue.fldConfigValue, out var accountingAccuracyDigitsCandidate))
                {
                    accountingAccuracyDigits = accountingAccuracyDigitsCandidate;
                }

                var spotlessToSMSProductLookup = await DbSmsProduct.GetLookupAsync(conn, trans);

                var spotlessOrderItems = await DbSmsSpotlessProcessedOrderItem.LoadByOrderIDAsync(dbOrder.OrderID, conn, trans);

                Lookup<int, DbSmsSpotlessProcessedOrderItem> spotlessOrderLookup = (Lookup<int, DbSmsSpotlessProcessedOrderItem>)spotlessOrderItems.ToLookup(spoi => spoi.ProductID);

                // ToSmsOrder receives the same inputs as the single-order loader, so both paths
                // build an order the same way.
                smsOrderList.Add(dbOrder.ToSmsOrder(deliveryDetails, orderDetails, spotlessOrderLookup, accountingAccuracyDigits, spotlessToSMSProductLookup));
            }

            return smsOrderList;
        }
    }
}
