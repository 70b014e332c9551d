/*
 * Imports an SMS order using two SQL connections. Product, customer and pricing lookups go through
 * SMSPricing, and the finished order is saved on the caller connection. The public entry points
 * open a transaction on each connection and run a shared internal import. They commit the server
 * transaction first, then the caller transaction, and roll back both if anything throws. The
 * internal import checks the customer, resolves products, builds the order header, an optional
 * delivery and the detail lines, prices lines given at zero, saves, and writes the new OrderID
 * back into the passed order. A separate method cancels an existing order inside a transaction the
 * caller supplies.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;


using System.ServiceModel;
using System.Linq;


namespace Valtatia.SMSOrders
{
public partial class SMSImport
{
	/// <summary>
	/// Runs inside the caller's transaction and never commits, so the caller decides whether the
	/// cancellation sticks.
	/// </summary>
	public static async Task UpdateOrderToInactiveAsync( System.Data.SqlClient.SqlConnection connection, System.Data.SqlClient.SqlTransaction transaction, Data.SMSOrder orderData )
    {
        // Only negative IDs are rejected here; any other value goes on to the database lookup.
        if( orderData.OrderID < 0 )
            throw new SMSImportException( "Cannot update order: OrderID is not set in order.", orderData );

        try
        {
            var o = DbSmsOrder.LoadByID( orderData.OrderID, connection, transaction );
                if( o == null )
                    throw new SMSImportException( "Order not found in database.", orderData );

                // Refusing an order that is already inactive keeps a second cancel from adding a
                // second "Order Cancelled" prefix to the note.
                if( o.OrderInactive == true )
                    throw new SMSImportException( "Order cannot be updated! It is already set to inactive.", orderData );

                // Takes one timestamp so the exported date, updated date and note date all match.
                var now = DateTime.Now;
                o.OrderInactive  = true;
                o.OrderExported  = true;
                o.OrderExportedDate = now;
                o.OrderUpdatedDate = now;
                // Puts the cancel date in dd/MM/yyyy form in front of the old note, joined by " -
                // ". A null note leaves the text ending in "- ".
                o.OrderNote = string.Format( "Order Cancelled on {0} - {1}", now.ToString( "dd/MM/yyyy" ), o.OrderNote );

                await o.SaveAsync( connection, transaction );
                
        }
        catch( SMSImportException )
        {
            // Rethrows import exceptions unchanged so their type and order data reach the caller.
            throw;
        }
        catch( System.Exception x )
        {
            // Wraps any other failure as an SMSImportException that keeps the message and the
            // original exception.
            throw new SMSImportException(x.Message, orderData, x);
        }
    }

    /// <summary>
    /// Sets ignoreMissingProducts to true, so products that cannot be resolved do not stop the
    /// import. Those lines are left out and reported in the returned ImportResult.
    /// </summary>
    public async static Task<ImportResult> ImportAsync(System.Data.SqlClient.SqlConnection callerConnection, System.Data.SqlClient.SqlConnection serverConnection, Data.SMSOrder orderData)
    {
        // The caller transaction starts first and is disposed last, in the outer finally.
        var caller_transaction = callerConnection.BeginTransaction();

        try
        {
            var server_transaction = serverConnection.BeginTransaction();

            try
            {
                var x = await ImportInternalAsync( callerConnection, caller_transaction, serverConnection, server_transaction, orderData, false, true );

                // The server transaction commits before the caller transaction. If the caller
                // commit then throws, the server work is already committed.
                server_transaction.Commit();
                caller_transaction.Commit();

                return x;
            }
            catch( Exception )
            {
                // A SqlTransaction's Connection becomes null once it is committed or rolled back.
                // This check skips a transaction that has already finished, such as a committed
                // server transaction when the caller commit failed.
                if( server_transaction.Connection != null )
                    server_transaction.Rollback();
                if( caller_transaction.Connection != null )
                    caller_transaction.Rollback();
                throw;
            }
            finally
            {
                if( server_transaction != null )
                    server_transaction.Dispose();
            }

        }
        finally
        {
            if( caller_transaction != null )
                caller_transaction.Dispose();
        }
    }
    
    /// <summary>
    /// Same two-transaction pattern with using blocks, but ignoreMissingProducts keeps its default
    /// of false. Any unresolved product throws and rolls back both sides. Only the new OrderID is
    /// returned.
    /// </summary>
    public static async Task<int> ImportRemote( System.Data.SqlClient.SqlConnection caller, System.Data.SqlClient.SqlConnection server, Data.SMSOrder orderData, bool ignoreInactiveProducts)
    {
                        using( var caller_transaction = caller.BeginTransaction() )
                        {
                            using( var server_transaction = server.BeginTransaction() )
                            {
                                try
                                {
                                    var x = await ImportInternalAsync( caller, caller_transaction, server, server_transaction, orderData, ignoreInactiveProducts );

                                    server_transaction.Commit();
                                    caller_transaction.Commit();
                                    return x.OrderID;
                                }
                                catch( Exception )
                                {

                                    if( server_transaction.Connection != null )
                                        server_transaction.Rollback();
                                    if( caller_transaction.Connection != null )
                                        caller_transaction.Rollback();

                                    throw;
                                }

                            }
                        }
    }

        /// <summary>
        /// Does the import without committing; transaction ownership stays with the calling method.
        /// altItemType is optional and can rename item types.
        /// </summary>
        private static async Task<ImportResult> ImportInternalAsync(
            System.Data.SqlClient.SqlConnection callerConnection, 
            System.Data.SqlClient.SqlTransaction callerTransaction, 
            System.Data.SqlClient.SqlConnection serverConnection, 
            System.Data.SqlClient.SqlTransaction serverTransaction, 
            Data.SMSOrder orderData, 
            bool ignoreInactiveProducts = false, 
            bool ignoreMissingProducts = false, 
            Dictionary<string, string> altItemType = null)
        {
            try
            {
                var sp = await SMSPricing.CreateAsync(serverConnection, serverTransaction, callerConnection, callerTransaction);

                sp.IgnoreInactiveProducts = ignoreInactiveProducts;
                // Uses the pricing default employee when none is given. For example, EmployeeID 0
                // or -1 becomes sp.ImportEmployeeID, while 17 stays 17.
                int eid = orderData.EmployeeID <= 0 ? sp.ImportEmployeeID : orderData.EmployeeID;
                
                if (!sp.SmsCompanyExists(orderData.CustomerID))
                    throw new SMSImportCustomerNotFoundException(orderData);

                var failedProducts = sp.ResolveProducts(orderData);

                // Unresolved products abort the import unless the caller opted to skip them.
                if (failedProducts.Count > 0 && !ignoreMissingProducts)
                    throw new SMSImportProductsNotFoundException(orderData, failedProducts);

                DbSmsOrder smsOrder = Database.CreateOrder(orderData, eid, sp.ImportLocationID);

                var items = new List<DbSmsOrderDetail>();
                // These are the order lines whose products failed; the loop below leaves them out
                // of the saved order.
                var spOrderItems = failedProducts.ConvertAll( fii => fii.OrderLine );

                DbSmsOrderDelivery delivery = null;

                if (orderData.DeliveryDetails != null)
                {
                    delivery = Database.CreateOrderDelivery(orderData.DeliveryDetails);
                }


                foreach (var orderLine in orderData.OrderItems)
                {
                    if (!spOrderItems.Contains(orderLine))
                    {
                        var smsp = sp.GetSmsProduct(orderLine.ProductID);

                        // A price under half a cent counts as not supplied. For example, 0.004 is
                        // replaced with the customer's current price, while 0.01 is kept. This
                        // changes the line in orderData itself.
                        if (Convert.ToDouble(Math.Abs(orderLine.PriceExTax)) < .005)
                            orderLine.PriceExTax = sp.PriceItem(orderData.CustomerID, orderLine.ProductID, DateTime.Now);

                        string itemType;

                        // If a mapping is given and contains this item type, the mapped value is
                        // used; otherwise the line's own type is kept.
                        if (altItemType != null && altItemType.ContainsKey(orderLine.ItemType))
                            itemType = altItemType[orderLine.ItemType];
                        else
                            itemType = orderLine.ItemType;

                        // A null product cost is stored as 0.
                        items.Add(Database.CreateOrderItem(orderLine, itemType, smsp.ProductWeightBased, smsp.ProductCost ?? 0));
                    }
                }

                // Saves the header, detail lines and optional delivery on the caller connection,
                // using the invoice number prefix from pricing.
                await Database.SaveOrderAsync(smsOrder, items, delivery, sp.InvoiceNoPrefix, callerConnection, callerTransaction);

                // Copies the new ID back into the input, so callers holding orderData can see it.
                orderData.OrderID = smsOrder.OrderID;

                // The result carries the skipped order lines so the caller can report them.
                return new ImportResult(orderData.OrderID, spOrderItems, null);
            }
            catch (SMSImportCustomerNotFoundException)
            {
                // Each known import exception is rethrown as is, so its specific type survives the
                // catch-all below.
                throw;
            }
            catch (SMSImportProductsNotFoundException)
            {
                throw;
            }
            catch( SMSImportPayloadAlreadyProcessedException)
            {
                throw;
            }
            catch (SMSImportException)
            {
                throw;
            }
            catch (System.Exception x)
            {
                // Anything else is wrapped as an SMSImportException together with the order data.
                throw new SMSImportException(x.Message, orderData, x);
            }
        }

        /// <summary>
        /// Variant of the internal import that tolerates only inactive products. Missing products
        /// still abort, and item types are never remapped.
        /// </summary>
        private static async Task<ImportResultIgnoreInactiveProducts> ImportInternalIgnoreInactivProductsAsync(
            System.Data.SqlClient.SqlConnection callerConnection,
            System.Data.SqlClient.SqlTransaction callerTransaction,
            System.Data.SqlClient.SqlConnection serverConnection,
            System.Data.SqlClient.SqlTransaction serverTransaction,
            Data.SMSOrder orderData,
            bool ignoreInactiveProducts = false)
        {
            try
            {
                var sp = await SMSPricing.CreateAsync(serverConnection, serverTransaction, callerConnection, callerTransaction);

                sp.IgnoreInactiveProducts = ignoreInactiveProducts;

                int eid = orderData.EmployeeID <= 0 ? sp.ImportEmployeeID : orderData.EmployeeID;

                if (!sp.SmsCompanyExists(orderData.CustomerID))
                    throw new SMSImportCustomerNotFoundException(orderData);

                var failedProducts = sp.ResolveProductsIgnoreInactive(orderData);

                // Any failure that is not an inactive product aborts the import. For example, one
                // inactive and one missing product throws. Two inactive products let the order
                // save without those lines.
                if (failedProducts.Any(x => !x.IsInactive))
                    throw new SMSImportProductsNotFoundException(orderData, failedProducts);

                DbSmsOrder smsOrder = Database.CreateOrder(orderData, eid, sp.ImportLocationID);

                var items = new List<DbSmsOrderDetail>();
                // The failed lines are excluded from the order just as in the other import.
                var failedItems = failedProducts.ConvertAll(fii => fii.OrderLine);

                DbSmsOrderDelivery delivery = null;

                if (orderData.DeliveryDetails != null)
                {
                    delivery = Database.CreateOrderDelivery(orderData.DeliveryDetails);
                }


                foreach (var orderLine in orderData.OrderItems)
                {
                    if (!failedItems.Contains(orderLine))
                    {
                        var smsp = sp.GetSmsProduct(orderLine.ProductID);

                        if (Convert.ToDouble(Math.Abs(orderLine.PriceExTax)) < .005)
                            orderLine.PriceExTax = sp.PriceItem(orderData.CustomerID, orderLine.ProductID, DateTime.Now);

                        string itemType = orderLine.ItemType;

                        items.Add(Database.CreateOrderItem(orderLine, itemType, smsp.ProductWeightBased, smsp.ProductCost ?? 0));
                    }
                }

                await Database.SaveOrderAsync(smsOrder, items, delivery, sp.InvoiceNoPrefix, callerConnection, callerTransaction);

                orderData.OrderID = smsOrder.OrderID;

                // Returns the full failure list, including the inactive flag for each entry,
                // rather than only the order lines.
                return new ImportResultIgnoreInactiveProducts(orderData.OrderID, failedProducts);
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
            catch (System.Exception x)
            {
                // Non-import exceptions are wrapped here the same way as in the other import.
                throw new SMSImportException(x.Message, orderData, x);
            }
        }
    }
}
