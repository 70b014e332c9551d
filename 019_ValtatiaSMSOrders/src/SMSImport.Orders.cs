/*
 * Reads SMS orders from the database and rewrites an existing order from an incoming SMSOrder,
 * always inside connections and transactions the caller supplies. Reading loads one
 * accuracy-digits setting and one product lookup, then loads each matching order's delivery,
 * details and processed items and converts them into an SMSOrder. Resolving and updating build
 * their product and price helpers from two connection/transaction pairs. SMSImportException and
 * its subclasses pass through unchanged, and any other exception is rewrapped with the order
 * attached. Updating checks products, customer and inactive state first, then merges the incoming
 * items into the stored detail rows, deletes rows no longer present, and saves the order.
 */
using Valtatia.SMSOrders.Data;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders
{
    public partial class SMSImport
    {
        public static async Task<List<Valtatia.SMSOrders.Data.SMSOrder>> GetOrdersAsync(DateTime? fromDate, DateTime? toDate, int? id, string name, string phone, string hasInvoice, SqlConnection cnn, SqlTransaction trn)
        {
            List<Valtatia.SMSOrders.Data.SMSOrder> orders = new List<Valtatia.SMSOrders.Data.SMSOrder>();
            // Stays null when the config row is missing or its value is not an integer, and is
            // handed to every order conversion as it is.
            int? accuracyDigits = null;

            DbSmsConfig config = await DbSmsConfig.LoadByIDAsync("DefaultAccountingAccuracyDigits", cnn, trn);
            int digits;
            if (config != null && int.TryParse(config.fldConfigValue, out digits))
            {
                accuracyDigits = digits;
            }

            // The product lookup is loaded once and shared by all orders in the result instead of
            // being reloaded for each order.
            Lookup<int, DbSmsProduct> products = await DbSmsProduct.GetLookupAsync(cnn, trn);
            List<DbSmsOrder> dbOrders = await DbSmsOrder.SearchAsync(fromDate, toDate, id, name, phone, hasInvoice, cnn, trn);

            foreach (DbSmsOrder dbOrder in dbOrders)
            {
                // Each order row triggers three further loads on the same connection and
                // transaction, so N orders cost 3N extra queries.
                DbSmsOrderDelivery delivery = await DbSmsOrderDelivery.LoadByOrderIDAsync(dbOrder.OrderID, cnn, trn);
                List<DbSmsOrderDetail> details = await DbSmsOrderDetail.LoadByOrderIDAsync(dbOrder.OrderID, cnn, trn);
                List<DbSmsSpotlessProcessedOrderItem> processedItems = await DbSmsSpotlessProcessedOrderItem.LoadByOrderIDAsync(dbOrder.OrderID, cnn, trn);
                // Groups processed items by ProductID so the conversion can find all entries for a
                // product, since one product may have several; the cast relies on the runtime type
                // that ToLookup returns.
                Lookup<int, DbSmsSpotlessProcessedOrderItem> processedLookup = (Lookup<int, DbSmsSpotlessProcessedOrderItem>)processedItems.ToLookup(spoi => spoi.ProductID);
                orders.Add(dbOrder.ToSmsOrder(delivery, details, processedLookup, accuracyDigits, products));
            }

            return orders;
        }

        public static async Task<List<SMSOrderFailedItem>> ResolveOrderProductsAsync(SMSOrder order, bool ignoreInactiveProducts, SqlConnection cnnProductResolver, SqlTransaction trnProductResolver, SqlConnection cnnPrice, SqlTransaction trnPrice)
        {
            try
            {
                ProductResolver resolver = await ProductResolver.CreateAsync(cnnProductResolver, trnProductResolver, cnnPrice, trnPrice);
                return resolver.ResolveProducts(order, ignoreInactiveProducts);
            }
            catch (SMSImportCustomerNotFoundException)
            {
                throw;
            }
            catch (SMSImportProductsNotFoundException)
            {
                throw;
            }
            catch (SMSImportPayloadAlreadyProcessedException)
            {
                throw;
            }
            catch (SMSImportException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Only exceptions outside the SMSImportException family reach this clause; they
                // keep just their message and are tied to the order, while the clauses above
                // rethrow the SMSImport types with their original type and stack.
                throw new SMSImportException(ex.Message, order);
            }
        }

        public static async Task<ImportResult> UpdateOrderAsync(SMSOrder order, bool ignoreInactiveProducts, bool unresolvedProductsAsWarning, Dictionary<string, string> orderItemTypes, bool throwIfOrderInactive, SqlConnection cnnPrice, SqlTransaction trnPrice, SqlConnection cnn, SqlTransaction trn)
        {
            List<SMSOrderItem> failedOrderLines = new List<SMSOrderItem>();
            Dictionary<int, DbSmsOrderDetail> detailsByProduct = new Dictionary<int, DbSmsOrderDetail>();
            List<DbSmsOrderDetail> detailsToDelete = new List<DbSmsOrderDetail>();
            Dictionary<int, SMSOrderItem> orderItemsByProduct = new Dictionary<int, SMSOrderItem>();

            // A negative OrderID means the order has no stored row to update; zero passes this
            // check.
            if (order.OrderID < 0)
            {
                throw new SMSImportException("Cannot update order: OrderID is not set in order.", order);
            }

            try
            {
                // The order, its details and its delivery are loaded and saved through
                // cnnPrice/trnPrice, and cnn/trn are used only to build the pricing helper.
                SMSPricing pricing = await SMSPricing.CreateAsync(cnn, trn, cnnPrice, trnPrice);
                pricing.IgnoreInactiveProducts = ignoreInactiveProducts;

                List<SMSOrderFailedItem> failedItems = pricing.ResolveProducts(order);
                // Failed lines are kept so that the item loop below creates no detail for them and
                // so that they are reported in the ImportResult.
                failedOrderLines = failedItems.ConvertAll(failedItem => failedItem.OrderLine);
                // When unresolvedProductsAsWarning is true, the update continues and unresolved
                // lines become warnings instead of an error.
                if (failedItems.Count > 0 && !unresolvedProductsAsWarning)
                {
                    throw new SMSImportProductsNotFoundException(order, failedItems);
                }

                if (!pricing.SmsCompanyExists(order.CustomerID))
                {
                    throw new SMSImportCustomerNotFoundException(order);
                }

                if (order.EmployeeID <= 0)
                {
                    // An EmployeeID of zero or less is replaced by the import employee configured
                    // in pricing.
                    order.EmployeeID = pricing.ImportEmployeeID;
                }

                DbSmsOrder dbOrder = await DbSmsOrder.LoadByIDAsync(order.OrderID, cnnPrice, trnPrice);
                if (throwIfOrderInactive && dbOrder.OrderInactive)
                {
                    throw new SMSImportException("Order cannot be updated! It has been set to inactive.", order);
                }

                List<DbSmsOrderDetail> details = await DbSmsOrderDetail.LoadByOrderIDAsync(order.OrderID, cnnPrice, trnPrice);
                DbSmsOrderDelivery delivery = await DbSmsOrderDelivery.LoadByOrderIDAsync(order.OrderID, cnnPrice, trnPrice);

                foreach (DbSmsOrderDetail detail in details)
                {
                    // The indexer overwrites, so when two stored rows share a product the later
                    // row is the one kept in the map.
                    detailsByProduct[detail.ProductID] = detail;
                }

                // Copies the incoming header fields onto the loaded order row before anything is
                // saved.
                Database.UpdateOrder(order, dbOrder);

                // When the incoming order has no delivery details, the stored delivery (or null)
                // is saved unchanged.
                if (order.DeliveryDetails != null && delivery == null)
                {
                    delivery = Database.CreateOrderDelivery(order.DeliveryDetails);
                }
                else if (order.DeliveryDetails != null && delivery != null)
                {
                    Database.UpdateOrderDelivery(delivery, order.DeliveryDetails);
                }

                foreach (SMSOrderItem item in order.OrderItems)
                {
                    // Only the first item for each product is recorded here; this map is used just
                    // to decide which stored details are still wanted.
                    if (!orderItemsByProduct.ContainsKey(item.ProductID))
                    {
                        orderItemsByProduct.Add(item.ProductID, item);
                    }
                }

                foreach (DbSmsOrderDetail detail in details)
                {
                    // For example, stored products 1, 2 and 3 with incoming products 1 and 3 mark
                    // the detail for product 2, which is dropped from the list and deleted before
                    // the save.
                    if (!orderItemsByProduct.ContainsKey(detail.ProductID))
                    {
                        detailsToDelete.Add(detail);
                    }
                }

                foreach (DbSmsOrderDetail detail in detailsToDelete)
                {
                    details.Remove(detail);
                }

                foreach (SMSOrderItem item in order.OrderItems)
                {
                    // A new detail is built only when UpdateOrderItem returns false for the item
                    // and the item is not a failed line.
                    if (!Database.UpdateOrderItem(item, details) && !failedOrderLines.Contains(item))
                    {
                        DbSmsProduct product = pricing.GetSmsProduct(item.ProductID);
                        // A price under half a cent in either direction counts as unset: 0.004 or
                        // -0.003 is repriced for this customer at the current time, while 0.01 is
                        // kept.
                        if (Convert.ToDouble(Math.Abs(item.PriceExTax)) < 0.005)
                        {
                            item.PriceExTax = pricing.PriceItem(order.CustomerID, item.ProductID, DateTime.Now);
                        }

                        string itemType;
                        // A null map, or an item type it does not contain, leaves the incoming
                        // item type as it is.
                        if (orderItemTypes != null && orderItemTypes.ContainsKey(item.ItemType))
                        {
                            itemType = orderItemTypes[item.ItemType];
                        }
                        else
                        {
                            itemType = item.ItemType;
                        }

                        // The new detail takes the product's weight-based flag and its cost, which
                        // becomes 0 when the cost is null.
                        DbSmsOrderDetail newDetail = Database.CreateOrderItem(item, itemType, product.ProductWeightBased, product.ProductCost.GetValueOrDefault());
                        details.Add(newDetail);
                        detailsByProduct.Add(newDetail.ProductID, newDetail);
                    }
                }

                foreach (DbSmsOrderDetail detail in details)
                {
                    if (!detailsByProduct.ContainsKey(detail.ProductID))
                    {
                        detailsToDelete.Add(detailsByProduct[detail.ProductID]);
                    }
                }

                foreach (DbSmsOrderDetail detail in detailsToDelete)
                {
                    details.Remove(detail);
                }

                // Removed rows are deleted before the save, on the same price connection and
                // transaction.
                await DbSmsOrderDetail.DeleteAllAsync(detailsToDelete, cnnPrice, trnPrice);
                await Database.SaveOrderAsync(dbOrder, details, delivery, pricing.InvoiceNoPrefix, cnnPrice, trnPrice);

                // The failed-line list is empty unless unresolved products were allowed as
                // warnings.
                return new ImportResult(order.OrderID, failedOrderLines, null);
            }
            catch (SMSImportCustomerNotFoundException)
            {
                throw;
            }
            catch (SMSImportProductsNotFoundException)
            {
                throw;
            }
            catch (SMSImportPayloadAlreadyProcessedException)
            {
                throw;
            }
            catch (SMSImportException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new SMSImportException(ex.Message, order);
            }
        }
    }
}
