/*
 * Imports downloaded orders into the SMS and PCS databases one order at a time, recording a
 * message for each outcome rather than stopping at the first problem. Both connections stay open
 * for the whole batch, and the company table is read once before the loop. Each order then gets
 * its own pair of transactions, so its company update, header and lines are committed or rolled
 * back together. An order that fails a check, imports no lines or throws leaves nothing behind,
 * and the combined result is failed when any error was recorded.
 */
using Valtatia.PcsServicePlugins.Garronor.Config;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.SMSOrders;
using Valtatia.SMSOrders.Data;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.Garronor.Services
{
    public class OrderImportService : IOrderImportService
    {
        /// <summary>
        /// The connections are opened here and disposed when the method returns, so callers pass
        /// only connection strings. Success and error messages build up across all orders and are
        /// returned together at the end.
        /// </summary>
        public async Task<Result> ImportOrders(List<OrderResponse> orderResponses, IPluginDatabaseService pluginDatabaseService, DownloadOrderConfig orderConfig)
        {
            List<Success> lstSuccesses = new List<Success>();
            List<Error> lstErrors = new List<Error>();

            using (SqlConnection smsConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString))
            {
                using (SqlConnection pcsConnection = new SqlConnection(pluginDatabaseService.PcsConnectionString))
                {
                    await pcsConnection.OpenAsync();
                    await smsConnection.OpenAsync();

                    // Read once before the loop as a map keyed by company code, and every order
                    // looks up its customer here.
                    var byCompanyCode = await DbSmsCompany.GetByCompanyCode(smsConnection, null, false);
                    foreach (var orderResponse in orderResponses)
                    {
                        DbSmsCompany company;
                        // A new transaction pair for each order keeps the orders independent.
                        // Leaving this block through continue disposes both uncommitted
                        // transactions, which rolls them back.
                        using (SqlTransaction pcsTransaction = pcsConnection.BeginTransaction())
                        using (SqlTransaction smsTransaction = smsConnection.BeginTransaction())
                        {
                            // TryGetValue leaves company null when the code is not found, and the
                            // first check below turns that into an error. Company is declared
                            // outside the try so the catch message can still name it.
                            byCompanyCode.TryGetValue(orderResponse.CustomerCode, out company);
                            try
                            {
                                if (company == null)
                                {
                                    lstErrors.Add(new Error($"Order No {orderResponse.OrderId} was not saved could not map the company/customer code {orderResponse.CustomerCode}."));
                                    continue;
                                }
                                // With a null provider the text is parsed in the current culture.
                                // AdjustToUniversal converts the ordered date to UTC, while the
                                // delivery date below keeps the kind it was parsed with.
                                if (!DateTime.TryParse(orderResponse.OrderedDate, null, DateTimeStyles.AdjustToUniversal, out var orderedDate))
                                {
                                    lstErrors.Add(new Error($"Order No {orderResponse.OrderId} was not saved could not parse the ordered date."));
                                    continue;
                                }

                                if (!DateTime.TryParse(orderResponse.DeliveryDate, null, DateTimeStyles.None, out var deliveryDate))
                                {
                                    lstErrors.Add(new Error($"Order No {orderResponse.OrderId} was not saved could not parse the delivery date."));
                                    continue;
                                }

                                // The customer's route is brought in line with the order's route
                                // inside the SMS transaction, so the change is undone if this
                                // order later rolls back.
                                if (company.CompanyTruckRunNo != orderResponse.DeliveryRouteId)
                                {
                                    company.CompanyTruckRunNo = orderResponse.DeliveryRouteId;
                                    await company.SaveAsync(smsConnection, smsTransaction);
                                }

                                // OrderNumber falls back to the order id when the purchase order
                                // number is blank: a PO of "" with OrderId 512 gives "512".
                                SMSOrder historicalOrder = new SMSOrder
                                {
                                    EmployeeID = orderConfig.SmsEmployee.EmployeeID, // Booked by employee
                                    CustomerID = company.CompanyID, // select the customer
                                    SalesRepID = orderConfig.SmsSalesRep.EmployeeID, // Sales rep
                                    OrderDate = orderedDate, // Order date
                                    OrderNumber = string.IsNullOrWhiteSpace(orderResponse.PurchaseOrderNumber) ? orderResponse.OrderId.ToString() : orderResponse.PurchaseOrderNumber, // Order reference
                                    DespatchDate = deliveryDate, // Delivery date
                                    OrderSource = $"SyreLix_Approve",
                                    OrderCreationSource = $"SyreLix",
                                    OrderNote = orderResponse.OrderComment,
                                    Active = true,
                                    OrderLocationID = 0,
                                    IsPickup = false,
                                    ExternalOrderID = orderResponse.OrderId.ToString()
                                };

                                // Line ids run 1, 2, 3 in response order and start again at 1 for
                                // each order.
                                int newOrderLineID = 1;

                                foreach (var line in orderResponse.OrderDetails)
                                {
                                    SMSOrderItem sMSOrderItem = new SMSOrderItem
                                    {
                                        Qty = line.QuantityOrdered, // Qty incl pack 
                                        ItemType = line.UnitOfMeasure, // Qty type
                                        HasBeenPicked = false, // Has been picked
                                        ItemNotes = line.LineItemComment, // Line item comment
                                        OrderDetailsID = newOrderLineID, // New order line
                                        ProductCode = line.ItemCode, // Product code
                                        WeightBased = line.IsWeightBased, // Weight based product
                                        Taxable = false, // Taxable
                                        PriceExTax = line.ItemPrice, // Item price
                                        ExternalOrderLineID = line.OrderItemId.ToString()
                                    };

                                    newOrderLineID++;
                                    historicalOrder.OrderItems.Add(sMSOrderItem);
                                }
                                
                                var importResult = SMSImport.ImportIgnoreInactive(smsConnection, smsTransaction, pcsConnection, pcsTransaction, historicalOrder);
                                // Commits when at least one line was imported. With 3 lines and 1
                                // failed, 3 != 1, so the order commits; with all 3 failed it rolls
                                // back. An order with no lines also rolls back whenever the import
                                // reports no failures.
                                if (orderResponse.OrderDetails.Count != importResult.FailedItems.Count)
                                {
                                    smsTransaction.Commit();
                                    pcsTransaction.Commit();
                                    lstSuccesses.Add(new Success($"Purchase Order {orderResponse.PurchaseOrderNumber} For {company?.CompanyName} Successfully imported!"));
                                }
                                else
                                {
                                    // rollback if no items imported for an order 
                                    smsTransaction.Rollback();
                                    pcsTransaction.Rollback();
                                }

                                // Line failures are reported even when the rest of the order was
                                // committed.
                                foreach (var failedItem in importResult.FailedItems)
                                {
                                    lstErrors.Add(new Error("Product " + failedItem.OrderLine.ProductCode + " was not saved " + failedItem.FailureReason));
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception rolls back whatever is still open in both databases
                                // for this order only; the loop carries on with the next order.
                                try { smsTransaction.Rollback(); } catch (Exception) { }
                                try { pcsTransaction.Rollback(); } catch (Exception) { }
                                lstErrors.Add(new Error("Failed to import Order " + orderResponse.PurchaseOrderNumber + " For " + company?.CompanyName + " Message: " + ex.Message + " \\n StackTrace: " + ex.StackTrace));
                            }
                        }
                    }

                    // Any error makes the whole result failed, but successes are attached in both
                    // branches so callers still see which orders went in.
                    return lstErrors.Count > 0 ? Result.Fail(lstErrors).WithSuccesses(lstSuccesses) : Result.Ok().WithSuccesses(lstSuccesses);
                }
            }
        }
    }
}
