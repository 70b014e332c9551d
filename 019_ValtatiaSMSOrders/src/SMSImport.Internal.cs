using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.SMSOrders.Data;

namespace Valtatia.SMSOrders
{
    public partial class SMSImport
    {
        #region "Provate properties"
        /// <summary>
        /// Class that contains the import statistics (OrderID created, items with wrong products etc)
        /// </summary>
        public class ImportResult
        {
            /// <summary>
            /// Fixed when the result is built; the importers set it after the order is saved, so it
            /// holds the database ID for a new order.
            /// </summary>
            private int _OrderID;
            public int OrderID
            {
                get
                {
                    return _OrderID;
                }
            }

            /// <summary>
            /// Incoming lines left out of the saved order. It is empty, not null, when every line
            /// was imported.
            /// </summary>
            private List<SMSOrderItem> _FailedItems;
            public List<SMSOrderItem> FailedItems
            {
                get
                {
                    return _FailedItems;
                }
            }

            /// <summary>
            /// Null unless the caller passes this list. The importers in this file never pass it,
            /// so callers must check for null.
            /// </summary>
            private List<SMSOrderFailedItem> _FailedItemsWithFailureMessage;
            public List<SMSOrderFailedItem> FailedItemsWithFailureMessage
            {
                get
                {
                    return _FailedItemsWithFailureMessage;
                }
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="intOrderID">ORDER ID. If ORDER ID is less than 0 an error has occured while creating a new order.</param>
            /// <param name="lstFailedItems">List of failed orderline items</param>
            public ImportResult(int intOrderID, List<SMSOrderItem> lstFailedItems, List<SMSOrderFailedItem> lstFailedItemsWithFailureMessage = null)
            {
                // The lists are stored as given, so later changes to them by the caller show
                // through these properties.
                _OrderID = intOrderID;
                _FailedItems = lstFailedItems;
                _FailedItemsWithFailureMessage = lstFailedItemsWithFailureMessage;
            }
        }

        /// <summary>
        /// Class that contains the import statistics (OrderID created, items with wrong products etc)
        /// </summary>
        public class ImportResultIgnoreInactiveProducts
        {
            private int _OrderID;
            public int OrderID
            {
                get
                {
                    return _OrderID;
                }
            }

            private List<SMSOrderFailedItem> _FailedItems;
            public List<SMSOrderFailedItem> FailedItems
            {
                get
                {
                    return _FailedItems;
                }
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="intOrderID">ORDER ID. If ORDER ID is less than 0 an error has occured while creating a new order.</param>
            /// <param name="lstFailedItems">List of failed orderline items</param>
            public ImportResultIgnoreInactiveProducts(int intOrderID, List<SMSOrderFailedItem> lstFailedItems)
            {
                _OrderID = intOrderID;
                _FailedItems = lstFailedItems;
            }
        }
        #endregion

        #region "Update order functions"
        /// <summary>
        /// Update order
        /// </summary>
        /// <param name="scSmsConnection">Sms database connection</param>
        /// <param name="stSmsTransaction">Sms database transaction</param>
        /// <param name="scPcsConnection">Pcs database connection</param>
        /// <param name="stPcsTransaction">Pcs database transaction</param>
        /// <param name="soOrder">SMSOrder object</param>
        /// <param name="blnIgnoreInactiveProducts">Ignore orderlines which contain inactive products</param>
        /// <param name="blnIgnoreMissingProducts">Ignore orderlines which contain missing products</param>
        /// <param name="dicUomTransform">Dictionary with UOM transforms. This is for buggy payloads which send NULL uom etc. Please check usage!</param>
        /// <param name="blnIgnoreInactiveOrders">Ignore orders that are inactive and not throw an exception. Set to false if updating an inactive order</param>
        /// <returns>ImportResult object with details about the import</returns>
        /// <remarks></remarks>
        private static ImportResult UpdateInternal(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, Data.SMSOrder soOrder, bool blnIgnoreInactiveProducts, bool blnIgnoreMissingProducts, Dictionary<string, string> dicUomTransform = null, bool blnIgnoreInactiveOrders = false)
        {
            // Brings an existing order in line with the incoming payload. Lines whose product is
            // only in the database are dropped. Lines whose product is in both are updated in
            // place. Lines whose product is only in the payload are created. Everything runs
            // inside the caller's transactions, and nothing here commits or rolls back.
            ImportResult imrResult;

            List<SMSOrderItem> lstFailedItems = new List<SMSOrderItem>();
            string strUom;

            DbSmsOrder dsoOrder;
            List<DbSmsOrderDetail> lstOrderDetails;
            Dictionary<int, DbSmsOrderDetail> dicOrderDetailsByProductID = new Dictionary<int, DbSmsOrderDetail>();
            List<DbSmsOrderDetail> lstRemove = new List<DbSmsOrderDetail>();

            DbSmsOrderDetail dsoOrderDetail;
            DbSmsOrderDelivery dodDelivery;
            Dictionary<int, SMSOrderItem> dicOrderItemsByProductID = new Dictionary<int, SMSOrderItem>();

            // An OrderID of 0 passes this check; only negative IDs are rejected.
            if (soOrder.OrderID < 0)
            {
                throw new SMSImportException("Cannot update order: OrderID is not set in order.", soOrder);
            }

            try
            {
                // Pricing reads from both databases through the transactions it is given, so its
                // lookups see changes already made by the caller in this transaction.
                var pricing = SMSPricing.Create(scPcsConnection, stPcsTransaction, scSmsConnection, stSmsTransaction);

                //Do not ignore inactive products as this will be set to false automatically if the company using the importer is inactive!
                pricing.IgnoreInactiveProducts = blnIgnoreInactiveProducts;

                // Resolve all products in the soOrder and change the productIDs to match the current IDs.  Inactive prodcuts can be
                // left intact as the order will have been checked for active products already.
                //
                var failedOrderItemsList = pricing.ResolveProducts(soOrder);

                // Convert the list back to a list of order items for compatibility with the following logic
                lstFailedItems = failedOrderItemsList.Select(fii => fii.OrderLine).ToList();


                // If we didn't manage to find at least one product then we have nothing to do so throw an error
                //
                if ((failedOrderItemsList.Count > 0) && (!blnIgnoreMissingProducts))
                {
                    throw new SMSImportProductsNotFoundException(soOrder, failedOrderItemsList);
                }
                if (!pricing.SmsCompanyExists(soOrder.CustomerID))
                {
                    throw new SMSImportCustomerNotFoundException(soOrder);
                }
                // Unlike the importers, this writes the fallback employee back onto the payload
                // object, so the caller sees the changed EmployeeID.
                if (soOrder.EmployeeID <= 0)
                {
                    soOrder.EmployeeID = pricing.ImportEmployeeID;
                }
                // Load our existing order and collection of order details
                dsoOrder = DbSmsOrder.LoadByID(soOrder.OrderID, scSmsConnection, stSmsTransaction);

                // The inactive-order check only runs when the flag is true. With false, an
                // inactive order is updated like any other.
                if (blnIgnoreInactiveOrders && dsoOrder.OrderInactive)
                {
                    throw new SMSImportException("Order cannot be updated! It has been set to inactive.", soOrder);
                }
                lstOrderDetails = DbSmsOrderDetail.LoadByOrderID(soOrder.OrderID, scSmsConnection, stSmsTransaction);
                dodDelivery = DbSmsOrderDelivery.LoadByOrderID(soOrder.OrderID, scSmsConnection, stSmsTransaction);

                // Dictionary of existing products keyed by product id (used to compare with incoming product)
                foreach (var oldOrderDetail in lstOrderDetails)
                {
                    dicOrderDetailsByProductID[oldOrderDetail.ProductID] = oldOrderDetail;
                }

                // Update the order
                Database.UpdateOrder(soOrder, dsoOrder);

                // When the payload has no delivery details, any stored delivery is kept as it is
                // and saved unchanged.
                if (soOrder.DeliveryDetails != null && dodDelivery == null)
                {
                    // Need to create order delivery record
                    dodDelivery = Database.CreateOrderDelivery(soOrder.DeliveryDetails);
                }
                else if (soOrder.DeliveryDetails != null && dodDelivery != null)
                {
                    // Need to update order delivery
                    Database.UpdateOrderDelivery(dodDelivery, soOrder.DeliveryDetails);
                }

                // Dictionary of incoming products keyed by product id (used to compare with existing product)
                foreach (var newOrderItem in soOrder.OrderItems)
                {
                    if (!dicOrderItemsByProductID.ContainsKey(newOrderItem.ProductID))
                    {
                        dicOrderItemsByProductID.Add(newOrderItem.ProductID, newOrderItem);
                    }
                }

                // Create list of existing products which don't exist in new order
                foreach (var oldOrderDetail in lstOrderDetails)
                {
                    if (!dicOrderItemsByProductID.ContainsKey(oldOrderDetail.ProductID))
                    {
                        // This product doesn't exist in the new order,  remove it
                        lstRemove.Add(oldOrderDetail);
                    }
                }

                // Remove the products which don't exist in new order from the save edition
                foreach (var detailToRemove in lstRemove)
                {
                    lstOrderDetails.Remove(detailToRemove);
                }

                // Update delivery and existing
                foreach (var orderItem in soOrder.OrderItems)
                {
                    // A return of true means a stored line for this product was found and updated.
                    // False means no stored line matched, so a new line is created below.
                    if (!Database.UpdateOrderItem(orderItem, lstOrderDetails))
                    {
                        // This product doesn't exist in the old order; create
                        // but first make sure it hasn't failed - if it failed then we shouldn't create it

                        if (lstFailedItems.Contains(orderItem) == false)
                        {
                            var dbProduct = pricing.GetSmsProduct(orderItem.ProductID);

                            // Override Price if it is not set, which could have happened when inserting AND Ignoring Inactive Products
                            if (Convert.ToDouble(Math.Abs(orderItem.PriceExTax)) < 0.005)
                            {
                                // Price Item
                                orderItem.PriceExTax = pricing.PriceItem(soOrder.CustomerID, orderItem.ProductID, DateTime.Now);
                            }


                            // The transform map is optional. A unit with no entry in the map is
                            // used as sent.
                            if (dicUomTransform != null && dicUomTransform.ContainsKey(orderItem.ItemType))
                            {
                                // Transform the uom
                                strUom = dicUomTransform[orderItem.ItemType];
                            }
                            else
                            {
                                // We shouldn't need to do any transforming if the source system is SMS
                                strUom = orderItem.ItemType;
                            }
                            // A product with no recorded cost is stored with a cost of 0.
                            dsoOrderDetail = Database.CreateOrderItem(orderItem, strUom, dbProduct.ProductWeightBased, dbProduct.ProductCost ?? 0);
                            lstOrderDetails.Add(dsoOrderDetail);

                            // Add it to the dictionary so it can be removed from the list in the next loop
                            //
                            dicOrderDetailsByProductID.Add(dsoOrderDetail.ProductID, dsoOrderDetail);
                        }
                    }
                }
                // Create list of incoming products which don't exist in existing order
                foreach (var orderItem in lstOrderDetails)
                {
                    if (!dicOrderDetailsByProductID.ContainsKey(orderItem.ProductID))
                    {
                        // This product doesn't exist in the old order,  remove it
                        lstRemove.Add(dicOrderDetailsByProductID[orderItem.ProductID]);
                    }
                }
                // Remove the products which don't exist in old order from the save edition
                foreach (var detailToRemove in lstRemove)
                {
                    lstOrderDetails.Remove(detailToRemove);
                }
                // Delete products in DB
                DbSmsOrderDetail.Delete(lstRemove, scSmsConnection, stSmsTransaction);

                // Saves the header, lines and delivery in one call on the caller's transaction, so
                // the deletes above and this save succeed or fail together only if the caller
                // commits or rolls back as a whole.
                Database.SaveOrder(dsoOrder, lstOrderDetails, dodDelivery, pricing.InvoiceNoPrefix, scSmsConnection, stSmsTransaction);

                imrResult = new ImportResult(soOrder.OrderID, lstFailedItems);
            }
            catch (SMSImportCustomerNotFoundException Ex)
            {
                throw;
            }
            catch (SMSImportProductsNotFoundException Ex)
            {
                throw;
            }
            catch (SMSImportPayloadAlreadyProcessedException Ex)
            {
                throw;
            }
            catch (SMSImportException Ex)
            {
                throw;
            }
            catch (Exception Ex)
            {
                // Any other error becomes an import exception that keeps only the message. In the
                // update path the original exception is not attached, unlike in the import and
                // cancel paths.
                throw new SMSImportException(Ex.Message, soOrder);
            }

            return imrResult;

        }


        /// <summary>
        /// Update an order
        /// </summary>
        /// <param name="scSmsConnection">Sms database connection</param>
        /// <param name="stSmsTransaction">Sms database transaction</param>
        /// <param name="scPcsConnection">Pcs database connection</param>
        /// <param name="stPcsTransaction">Pcs database transaction</param>
        /// <param name="soOrder">SMSOrder object</param>
        /// <param name="blnIgnoreInactiveProducts">Ignore orderlines which contain inactive products</param>
        /// <param name="blnIgnoreMissingProducts">Ignore orderlines which contain missing products</param>
        /// <param name="dicUomTransform">Dictionary with UOM transforms. This is for buggy payloads which send NULL uom etc. Please check usage!</param>
        /// <param name="blnIgnoreInactiveOrders">Ignore orders that are inactive and not throw an exception. Set to false if updating an inactive order</param>
        /// <returns>ImportResult object with details about the import</returns>
        /// <remarks></remarks>
        private static async Task<ImportResult> UpdateInternalAsync(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, Data.SMSOrder soOrder, bool blnIgnoreInactiveProducts, bool blnIgnoreMissingProducts, Dictionary<string, string> dicUomTransform = null, bool blnIgnoreInactiveOrders = false)
        {
            // Async form of the update above. It follows the same steps in the same order, and
            // only the database loads and the delete are awaited.
            ImportResult imrResult;

            List<SMSOrderItem> lstFailedItems = new List<SMSOrderItem>();
            string strUom;

            DbSmsOrder dsoOrder;
            List<DbSmsOrderDetail> lstOrderDetails;
            Dictionary<int, DbSmsOrderDetail> dicOrderDetailsByProductID = new Dictionary<int, DbSmsOrderDetail>();
            List<DbSmsOrderDetail> lstRemove = new List<DbSmsOrderDetail>();

            DbSmsOrderDetail dsoOrderDetail;
            DbSmsOrderDelivery dodDelivery;
            Dictionary<int, SMSOrderItem> dicOrderItemsByProductID = new Dictionary<int, SMSOrderItem>();

            // An OrderID of 0 passes this check; only negative IDs are rejected.
            if (soOrder.OrderID < 0)
            {
               throw new SMSImportException("Cannot update order: OrderID is not set in order.", soOrder);
            }

            try
            {
                var pricing = SMSPricing.Create(scPcsConnection, stPcsTransaction, scSmsConnection, stSmsTransaction);

                //Do not ignore inactive products as this will be set to false automatically if the company using the importer is inactive!
                pricing.IgnoreInactiveProducts = blnIgnoreInactiveProducts;

                // Resolve all products in the soOrder and change the productIDs to match the current IDs.  Inactive prodcuts can be
                // left intact as the order will have been checked for active products already.
                //
                var failedOrderItemsList = pricing.ResolveProducts(soOrder);

                // Convert the list back to a list of order items for compatibility with the following logic
                lstFailedItems = failedOrderItemsList.Select(fii => fii.OrderLine).ToList();


                // If we didn't manage to find at least one product then we have nothing to do so throw an error
                //
                if (failedOrderItemsList.Count > 0 && !blnIgnoreMissingProducts)
                {
                    throw new SMSImportProductsNotFoundException(soOrder, failedOrderItemsList);
                }
                if (!pricing.SmsCompanyExists(soOrder.CustomerID))
                {
                    throw new SMSImportCustomerNotFoundException(soOrder);
                }
                // The fallback employee is written back onto the payload object.
                if (soOrder.EmployeeID <= 0)
                {
                    soOrder.EmployeeID = pricing.ImportEmployeeID;
                }
                // Load our existing order and collection of order details
                dsoOrder = await DbSmsOrder.LoadByIDAsync(soOrder.OrderID, scSmsConnection, stSmsTransaction);

                // The inactive-order check only runs when the flag is true.
                if (blnIgnoreInactiveOrders && dsoOrder.OrderInactive)
                {
                    throw new SMSImportException("Order cannot be updated! It has been set to inactive.", soOrder);
                }
                lstOrderDetails = await DbSmsOrderDetail.LoadByOrderIDAsync(soOrder.OrderID, scSmsConnection, stSmsTransaction);
                dodDelivery = await DbSmsOrderDelivery.LoadByOrderIDAsync(soOrder.OrderID, scSmsConnection, stSmsTransaction);

                // Dictionary of existing products keyed by product id (used to compare with incoming product)
                foreach (var oldOrderDetail in lstOrderDetails)
                {
                    // The indexer overwrites on a repeated key, so the last stored line for a
                    // product wins.
                    dicOrderDetailsByProductID[oldOrderDetail.ProductID] = oldOrderDetail;
                }

                // Update the order
                Database.UpdateOrder(soOrder, dsoOrder);

                // With no delivery details in the payload, the stored delivery is kept unchanged.
                if (soOrder.DeliveryDetails != null && dodDelivery == null)
                {
                    // Need to create order delivery record
                    dodDelivery = Database.CreateOrderDelivery(soOrder.DeliveryDetails);
                }
                else if (soOrder.DeliveryDetails != null && dodDelivery != null)
                {
                    // Need to update order delivery
                    Database.UpdateOrderDelivery(dodDelivery, soOrder.DeliveryDetails);
                }

                // Dictionary of incoming products keyed by product id (used to compare with existing product)
                foreach (var newOrderItem in soOrder.OrderItems)
                {
                    if (!dicOrderItemsByProductID.ContainsKey(newOrderItem.ProductID))
                    {
                        dicOrderItemsByProductID.Add(newOrderItem.ProductID, newOrderItem);
                    }
                }

                // Create list of existing products which don't exist in new order
                foreach (var oldOrderDetail in lstOrderDetails)
                {
                    if (!dicOrderItemsByProductID.ContainsKey(oldOrderDetail.ProductID))
                    {
                        // This product doesn't exist in the new order,  remove it
                        lstRemove.Add(oldOrderDetail);
                    }
                }

                // Remove the products which don't exist in new order from the save edition
                foreach (var detailToRemove in lstRemove)
                {
                    lstOrderDetails.Remove(detailToRemove);
                }

                // Update delivery and existing
                foreach (var orderItem in soOrder.OrderItems)
                {
                    if (!Database.UpdateOrderItem(orderItem, lstOrderDetails))
                    {
                        // This product doesn't exist in the old order; create
                        // but first make sure it hasn't failed - if it failed then we shouldn't create it

                        var dbProduct = pricing.GetSmsProduct(orderItem.ProductID);

                        if (lstFailedItems.Contains(orderItem) == false)
                        {
                            // Override Price if it is not set, which could have happened when inserting AND Ignoring Inactive Products
                            if (Convert.ToDouble(Math.Abs(orderItem.PriceExTax)) < 0.005)
                            {
                                // Price Item
                                orderItem.PriceExTax = pricing.PriceItem(soOrder.CustomerID, orderItem.ProductID, DateTime.Now);
                            }


                            if (dicUomTransform != null && dicUomTransform.ContainsKey(orderItem.ItemType))
                            {
                                // Transform the uom
                                strUom = dicUomTransform[orderItem.ItemType];
                            }
                            else
                            {
                                // We shouldn't need to do any transforming if the source system is SMS
                                strUom = orderItem.ItemType;
                            }
                            dsoOrderDetail = Database.CreateOrderItem(orderItem, strUom, dbProduct.ProductWeightBased, dbProduct.ProductCost ?? 0);
                            lstOrderDetails.Add(dsoOrderDetail);

                            // Add it to the dictionary so it can be removed from the list in the next loop
                            //
                            dicOrderDetailsByProductID.Add(dsoOrderDetail.ProductID, dsoOrderDetail);
                        }
                    }
                }
                // Create list of incoming products which don't exist in existing order
                foreach (var orderItem in lstOrderDetails)
                {
                    if (!dicOrderDetailsByProductID.ContainsKey(orderItem.ProductID))
                    {
                        // This product doesn't exist in the old order,  remove it
                        lstRemove.Add(dicOrderDetailsByProductID[orderItem.ProductID]);
                    }
                }
                // Remove the products which don't exist in old order from the save edition
                foreach (var detailToRemove in lstRemove)
                {
                    lstOrderDetails.Remove(detailToRemove);
                }
                // Delete products in DB
                await DbSmsOrderDetail.DeleteAllAsync(lstRemove, scSmsConnection, stSmsTransaction);

                Database.SaveOrder(dsoOrder, lstOrderDetails, dodDelivery, pricing.InvoiceNoPrefix, scSmsConnection, stSmsTransaction);

                imrResult = new ImportResult(soOrder.OrderID, lstFailedItems);
            }
            catch (SMSImportCustomerNotFoundException Ex)
            {
                throw;
            }
            catch (SMSImportProductsNotFoundException Ex)
            {
                throw;
            }
            catch (SMSImportPayloadAlreadyProcessedException Ex)
            {
                throw;
            }
            catch (SMSImportException Ex)
            {
                throw;
            }
            catch (Exception Ex)
            {
                // The original exception is not attached; only its message is kept.
                throw new SMSImportException(Ex.Message, soOrder);
            }

            return imrResult;

        }

        #endregion

        #region "Cancel Order"
        /// <summary>
        /// Cancel order. The Order will not be deleted but set to trash folder and order status set to inactive and exported
        /// </summary>
        /// <param name="scSmsConnection">Sms database connection</param>
        /// <param name="stSmsTransaction">Sms database transaction</param>
        /// <param name="soOrder">SMSOrder object</param>
        /// <returns>Nothing</returns>
        /// <remarks></remarks>
        private static void CancelOrderInternal(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, Data.SMSOrder soOrder)
        {
            if (soOrder.OrderID < 0)
            {
                // An OrderID of 0 passes this check, and a missing row is reported separately
                // below.
                throw new SMSImportException("Cannot update order: OrderID is not set in order.", soOrder);
            }

            try
            {
                var dbOrder = DbSmsOrder.LoadByID(soOrder.OrderID, scSmsConnection, stSmsTransaction);
                if (dbOrder == null)
                {
                    throw new SMSImportException("Order not found in database.", soOrder);
                }
                // Cancelling twice is refused, so the note prefix is never added twice.
                if (dbOrder.OrderInactive == true)
                {
                    throw new SMSImportException("Order cannot be updated! It is already set to inactive.", soOrder);
                }
                // One timestamp is shared by the export and update fields and the note, so they
                // all match.
                var dtNow = DateTime.Now;
                dbOrder.OrderInactive = true;
                dbOrder.OrderExported = true;
                dbOrder.OrderExportedDate = dtNow;
                dbOrder.OrderUpdatedDate = dtNow;
                // The note gets a day/month/year prefix written in front of the old text, which is
                // kept after the dash.
                dbOrder.OrderNote = $"Order Cancelled on {dtNow.ToString("dd/MM/yyyy")} - {dbOrder.OrderNote}";
                dbOrder.Save(scSmsConnection, stSmsTransaction);
            }
            catch (SMSImportException Ex)
            {
                throw;
            }
            catch (Exception Ex)
            {
                throw new SMSImportException(Ex.Message, soOrder, Ex);
            }
        }

        /// <summary>
        /// Cancel order. The Order will not be deleted but set to trash folder and order status set to inactive and exported.
        /// </summary>
        /// <param name="scSmsConnection">Sms database connection</param>
        /// <param name="stSmsTransaction">Sms database transaction</param>
        /// <param name="soOrder">SMSOrder object</param>
        /// <returns>Nothing</returns>
        /// <remarks></remarks>
        private static async Task CancelOrderInternalAsync(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, Data.SMSOrder soOrder)
        {
            if (soOrder.OrderID < 0)
            {
                throw new SMSImportException("Cannot update order: OrderID is not set in order.", soOrder);
            }

            try
            {
                var dbOrder = await DbSmsOrder.LoadByIDAsync(soOrder.OrderID, scSmsConnection, stSmsTransaction);
                if (dbOrder == null)
                {
                    throw new SMSImportException("Order not found in database.", soOrder);
                }
                if (dbOrder.OrderInactive == true)
                {
                    throw new SMSImportException("Order cannot be updated! It is already set to inactive.", soOrder);
                }
                var dtNow = DateTime.Now;
                dbOrder.OrderInactive = true;
                dbOrder.OrderExported = true;
                dbOrder.OrderExportedDate = dtNow;
                dbOrder.OrderUpdatedDate = dtNow;
                dbOrder.OrderNote = $"Order Cancelled on {dtNow.ToString("dd/MM/yyyy")} - {dbOrder.OrderNote}";
                await dbOrder.SaveAsync(scSmsConnection, stSmsTransaction);
            }
            catch (SMSImportException Ex)
            {
                throw;
            }
            catch (Exception Ex)
            {
                throw new SMSImportException(Ex.Message, soOrder, Ex);
            }
        }

        #endregion
        #region "Import new order"

        /// <summary>
        /// Import order into SMS
        /// </summary>
        /// <param name="scSmsConnection">Sms database connection</param>
        /// <param name="stSmsTransaction">Sms database transaction</param>
        /// <param name="scPcsConnection">Pcs database connection</param>
        /// <param name="stPcsTransaction">Pcs database transaction</param>
        /// <param name="soOrder">SMSOrder object</param>
        /// <param name="blnIgnoreInactiveProducts">Ignore orderlines which contain inactive products</param>
        /// <param name="blnIgnoreMissingProducts">Ignore orderlines which contain missing products</param>
        /// <param name="dicUomTransform">Dictionary with UOM transforms. This is for buggy payloads which send NULL uom etc. Please check usage!</param>
        /// <returns>ImportResult object with details about the import</returns>
        /// <remarks></remarks>
        private static ImportResult ImportInternal(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, Data.SMSOrder soOrder, bool blnIgnoreInactiveProducts, bool blnIgnoreMissingProducts, Dictionary<string, string> dicUomTransform = null)
        {
            ImportResult imrResult;

            SMSPricing pricing;

            int intEmployeeID;

            DbSmsOrder dsoOrder;
            List<DbSmsOrderDetail> lstOrderDetails;
            DbSmsOrderDelivery dodDelivery = null;

            List<SMSOrderItem> lstFailedItems = new List<SMSOrderItem>();
            string strUom;

            DbSmsProduct dbProduct;

            try
            {
                pricing = SMSPricing.Create(scPcsConnection, stPcsTransaction, scSmsConnection, stSmsTransaction);

                //Do not ignore inactive products as this will be set to false automatically if the company using the importer is inactive!
                pricing.IgnoreInactiveProducts = blnIgnoreInactiveProducts;

                // The fallback employee is kept in a local here, so the payload's EmployeeID is
                // left unchanged.
                intEmployeeID = soOrder.EmployeeID <= 0 ? pricing.ImportEmployeeID : soOrder.EmployeeID;

                // The customer is checked before products are resolved, so a bad customer is
                // reported even when products are also missing.
                if (!pricing.SmsCompanyExists(soOrder.CustomerID))
                {
                    throw new SMSImportCustomerNotFoundException(soOrder);
                }


                // Resolve all products in the soOrder and change the productIDs to match the current IDs.  Inactive prodcuts can be
                // left intact as the order will have been checked for active products already.
                //
                var failedOrderItemsList = pricing.ResolveProducts(soOrder);


                // If we didn't manage to find at least one product then we have nothing to do so throw an error
                //
                if ((failedOrderItemsList.Count > 0) && (!blnIgnoreMissingProducts))
                {
                    throw new SMSImportProductsNotFoundException(soOrder, failedOrderItemsList);
                }

                // Builds the order in memory only; nothing is written until SaveOrder.
                dsoOrder = Database.CreateOrder(soOrder, intEmployeeID, pricing.ImportLocationID);
                lstOrderDetails = new List<DbSmsOrderDetail>();

                // Convert the list back to a list of order items for compatibility with the following logic
                lstFailedItems = failedOrderItemsList.Select(fii => fii.OrderLine).ToList();


                if (soOrder.DeliveryDetails != null)
                {
                    dodDelivery = Database.CreateOrderDelivery(soOrder.DeliveryDetails);
                }
                foreach (var item in soOrder.OrderItems)
                {
                    // Failed lines are matched by the same line objects that resolution returned.
                    if (!lstFailedItems.Contains(item))
                    {
                        dbProduct = pricing.GetSmsProduct(item.ProductID);

                        // Override Price if it is not set, which could have happened when inserting AND Ignoring Inactive Products
                        if (Convert.ToDouble(Math.Abs(item.PriceExTax)) < 0.005)
                        {
                            // Price Item
                            item.PriceExTax = pricing.PriceItem(soOrder.CustomerID, item.ProductID, DateTime.Now);
                        }


                        if (dicUomTransform != null && dicUomTransform.ContainsKey(item.ItemType))
                        {
                            // Transform the uom
                            strUom = dicUomTransform[item.ItemType];
                        }
                        else
                        {
                            // We shouldn't need to do any transforming if the source system is SMS
                            strUom = item.ItemType;
                        }
                        // A product with no recorded cost is stored with a cost of 0.
                        lstOrderDetails.Add(Database.CreateOrderItem(item, strUom, dbProduct.ProductWeightBased, dbProduct.ProductCost ?? 0));

                    }
                }


                // The order ID is assigned by this save, which is why the payload is updated only
                // after it.
                Database.SaveOrder(dsoOrder, lstOrderDetails, dodDelivery, pricing.InvoiceNoPrefix, scSmsConnection, stSmsTransaction);

                // The caller can use the payload's OrderID afterwards, for example to update or
                // cancel this order later.
                soOrder.OrderID = dsoOrder.OrderID;

                imrResult = new ImportResult(soOrder.OrderID, lstFailedItems);
            }
            catch (SMSImportCustomerNotFoundException Ex)
            {
                throw;
            }
            catch (SMSImportProductsNotFoundException Ex)
            {
                throw;
            }
            catch (SMSImportPayloadAlreadyProcessedException Ex)
            {
                throw;
            }
            catch (SMSImportException Ex)
            {
                throw;
            }
            catch (Exception Ex)
            {
                throw new SMSImportException(Ex.Message, soOrder, Ex);
            }

            return imrResult;
        }

        #endregion
        #region "Import new order Ignore Inactive Products"
        /// <summary>
        /// Import order into SMS
        /// </summary>
        /// <param name="scSmsConnection">Sms database connection</param>
        /// <param name="stSmsTransaction">Sms database transaction</param>
        /// <param name="scPcsConnection">Pcs database connection</param>
        /// <param name="stPcsTransaction">Pcs database transaction</param>
        /// <param name="soOrder">SMSOrder object</param>
        /// <param name="blnIgnoreInactiveProducts">Ignore orderlines which contain inactive products</param>
        /// <returns>ImportResult object with details about the import</returns>
        /// <remarks></remarks>
        private static ImportResultIgnoreInactiveProducts ImportInternalIgnoreInactiveProducts(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, Data.SMSOrder soOrder, bool blnIgnoreInactiveProducts)
        {
            ImportResultIgnoreInactiveProducts imrResult;

            SMSPricing pricing;

            int intEmployeeID;

            DbSmsOrder dsoOrder;
            List<DbSmsOrderDetail> lstOrderDetails;
            DbSmsOrderDelivery dodDelivery = null;

            List<SMSOrderFailedItem> lstFailedItems;
            List<SMSOrderItem> lstFailedItemsOnly;
            string strUom;

            DbSmsProduct dbProduct;

            try
            {
                pricing = SMSPricing.Create(scPcsConnection, stPcsTransaction, scSmsConnection, stSmsTransaction);

                //Do not ignore inactive products as this will be set to false automatically if the company using the importer is inactive!
                pricing.IgnoreInactiveProducts = blnIgnoreInactiveProducts;

                intEmployeeID = soOrder.EmployeeID <= 0 ? pricing.ImportEmployeeID : soOrder.EmployeeID;

                if (!pricing.SmsCompanyExists(soOrder.CustomerID))
                {
                    throw new SMSImportCustomerNotFoundException(soOrder);
                }

                // Failed lines come back with their reason, which decides below whether the order
                // can still be imported.
                lstFailedItems = pricing.ResolveProductsIgnoreInactive(soOrder);

                // A single line that failed for a reason other than being inactive rejects the
                // whole order, even if every other line resolved.
                if (lstFailedItems.Any(x => x.IsInactive == false))
                {
                    // An item failed for another reason other than the product being inactive
                    // that we want to ignore.  Therefore we can't import an order
                    throw new SMSImportProductsNotFoundException(soOrder, lstFailedItems);
                }

                dsoOrder = Database.CreateOrder(soOrder, intEmployeeID, pricing.ImportLocationID);
                lstOrderDetails = new List<DbSmsOrderDetail>();

                // Convert the list back to a list of order items for compatibility with the following logic
                lstFailedItemsOnly = lstFailedItems.Select(fii => fii.OrderLine).ToList();

                if (soOrder.DeliveryDetails != null)
                {
                    dodDelivery = Database.CreateOrderDelivery(soOrder.DeliveryDetails);
                }
                foreach (var item in soOrder.OrderItems)
                {
                    // Only inactive lines can reach this point as failed, and they are left out of
                    // the order.
                    if (!lstFailedItemsOnly.Contains(item))
                    {
                        dbProduct = pricing.GetSmsProduct(item.ProductID);

                        // Override Price if it is not set, which could have happened when inserting AND Ignoring Inactive Products
                        if (Convert.ToDouble(Math.Abs(item.PriceExTax)) < 0.005)
                        {
                            // Price Item
                            item.PriceExTax = pricing.PriceItem(soOrder.CustomerID, item.ProductID, DateTime.Now);
                        }


                        // No unit transform is applied in this variant; the unit is taken as sent.
                        strUom = item.ItemType;
                        lstOrderDetails.Add(Database.CreateOrderItem(item, strUom, dbProduct.ProductWeightBased, dbProduct.ProductCost ?? 0));

                    }
                }


                Database.SaveOrder(dsoOrder, lstOrderDetails, dodDelivery, pricing.InvoiceNoPrefix, scSmsConnection, stSmsTransaction);

                soOrder.OrderID = dsoOrder.OrderID;

                // The result carries the failed items with their reasons, not just the bare lines.
                imrResult = new ImportResultIgnoreInactiveProducts(soOrder.OrderID, lstFailedItems);
            }
            catch (SMSImportCustomerNotFoundException Ex)
            {
                throw;
            }
            catch (SMSImportProductsNotFoundException Ex)
            {
                throw;
            }
            catch (SMSImportPayloadAlreadyProcessedException Ex)
            {
                throw;
            }
            catch (SMSImportException Ex)
            {
                throw;
            }
            catch (Exception Ex)
            {
                throw new SMSImportException(Ex.Message, soOrder, Ex);
            }

            return imrResult;
        }

        /// <summary>
        /// Import a new order
        /// </summary>
        /// <param name="scSmsConnection">Sms database connection</param>
        /// <param name="stSmsTransaction">Sms database transaction</param>
        /// <param name="scPcsConnection">Pcs database connection</param>
        /// <param name="stPcsTransaction">Pcs database transaction</param>
        /// <param name="soOrder">SMSOrder object</param>
        /// <param name="blnIgnoreInactiveProducts">Ignore orderlines which contain inactive products</param>
        /// <returns>ImportResult object with details about the import</returns>
        /// <remarks></remarks>
        private static async Task<ImportResultIgnoreInactiveProducts> ImportInternalIgnoreInactiveProductsAsync(SqlConnection scSmsConnection, SqlTransaction stSmsTransaction, SqlConnection scPcsConnection, SqlTransaction stPcsTransaction, Data.SMSOrder soOrder, bool blnIgnoreInactiveProducts)
        {
            ImportResultIgnoreInactiveProducts imrResult;

            SMSPricing pricing;

            int intEmployeeID;

            DbSmsOrder dsoOrder;
            List<DbSmsOrderDetail> lstOrderDetails;
            DbSmsOrderDelivery dodDelivery = null;

            List<SMSOrderFailedItem> lstFailedItems;
            List<SMSOrderItem> lstFailedItemsOnly;
            string strUom;

            DbSmsProduct dbProduct;

            try
            {
                pricing = SMSPricing.Create(scPcsConnection, stPcsTransaction, scSmsConnection, stSmsTransaction);

                //Do not ignore inactive products as this will be set to false automatically if the company using the importer is inactive!
                pricing.IgnoreInactiveProducts = blnIgnoreInactiveProducts;

                intEmployeeID = soOrder.EmployeeID <= 0 ? pricing.ImportEmployeeID : soOrder.EmployeeID;

                if (!pricing.SmsCompanyExists(soOrder.CustomerID))
                {
                    throw new SMSImportCustomerNotFoundException(soOrder);
                }

                lstFailedItems = pricing.ResolveProductsIgnoreInactive(soOrder);

                // Any failure that is not an inactive product rejects the whole order.
                if (lstFailedItems.Any(x => x.IsInactive == false))
                {
                    // An item failed for another reason other than the product being inactive
                    // that we want to ignore.  Therefore we can't import an order
                    throw new SMSImportProductsNotFoundException(soOrder, lstFailedItems);
                }

                dsoOrder = Database.CreateOrder(soOrder, intEmployeeID, pricing.ImportLocationID);
                lstOrderDetails = new List<DbSmsOrderDetail>();

                // Convert the list back to a list of order items for compatibility with the following logic
                lstFailedItemsOnly = lstFailedItems.Select(fii => fii.OrderLine).ToList();

                if (soOrder.DeliveryDetails != null)
                {
                    dodDelivery = Database.CreateOrderDelivery(soOrder.DeliveryDetails);
                }
                foreach (var item in soOrder.OrderItems)
                {
                    if (!lstFailedItemsOnly.Contains(item))
                    {
                        dbProduct = pricing.GetSmsProduct(item.ProductID);

                        // Override Price if it is not set, which could have happened when inserting AND Ignoring Inactive Products
                        if (Convert.ToDouble(Math.Abs(item.PriceExTax)) < 0.005)
                        {
                            // Price Item
                            item.PriceExTax = pricing.PriceItem(soOrder.CustomerID, item.ProductID, DateTime.Now);
                        }


                        // The unit is used as sent, with no transform.
                        strUom = item.ItemType;
                        lstOrderDetails.Add(Database.CreateOrderItem(item, strUom, dbProduct.ProductWeightBased, dbProduct.ProductCost ?? 0));
                    }
                }


                await Database.SaveOrderAsync(dsoOrder, lstOrderDetails, dodDelivery, pricing.InvoiceNoPrefix, scSmsConnection, stSmsTransaction);

                // The payload gets the ID assigned by the save.
                soOrder.OrderID = dsoOrder.OrderID;

                imrResult = new ImportResultIgnoreInactiveProducts(soOrder.OrderID, lstFailedItems);
            }
            catch (SMSImportCustomerNotFoundException Ex)
            {
                throw;
            }
            catch (SMSImportProductsNotFoundException Ex)
            {
                throw;
            }
            catch (SMSImportPayloadAlreadyProcessedException Ex)
            {
                throw;
            }
            catch (SMSImportException Ex)
            {
                throw;
            }
            catch (Exception Ex)
            {
                throw new SMSImportException(Ex.Message, soOrder, Ex);
            }

            return imrResult;
        }

        #endregion

    }
}
