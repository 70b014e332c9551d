/*
 * Imports incoming sales orders into the SMS database, screens out orders already imported, and
 * turns SMS credits into sales credit requests. All other sync calls are passed to an injected
 * ISyncService. CreateOrders matches each order to a company by SellToCustomerNo and attaches
 * products to its lines through AssignOrderLineProducts. It then hands the matched orders to
 * CommitOrders, which imports each one inside a pair of transactions, one on the SMS connection
 * and one on the PCS connection. Every step gathers FluentResults errors and successes, and these
 * are merged into a single result.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;
using FluentResults;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public class RenvariaSyncService : IClientSyncService, ISalesOrdersSyncService, ISalesCreditSyncService
{
    /// <summary>
    /// Receives the customer, product, sales order, purchase invoice and supplier sync calls
    /// unchanged.
    /// </summary>
    private readonly ISyncService _ssSyncService;

    public RenvariaSyncService(ISyncService ssSyncService)
    {
        _ssSyncService = ssSyncService;
    }

    public async Task<Result> SyncCustomers(List<DbSmsCompany> clrCustomersResponse, IPluginDatabaseService pdsDatabase,
        CustomerConfig ccCustomerConfig)
    {
        return await _ssSyncService.SyncCustomers(clrCustomersResponse, pdsDatabase, ccCustomerConfig);
    }

    public async Task<Result<SyncProductResult>> SyncProducts(IPluginDatabaseService pdsDatabase, List<DbSmsProduct> prProductResponse, TaskConfigBase taskConfig)
    {
        return await _ssSyncService.SyncProducts(pdsDatabase, prProductResponse, taskConfig);
    }

    public List<SyncSalesInvoiceResult> SyncSalesOrder(List<DbSmsOrders> lstOrders)
    {
        return _ssSyncService.SyncSalesOrder(lstOrders);
    }

    public List<SyncPurchaseInvoiceResult> SyncPurchaseInvoices(List<DbPcsOrder> lstOrders)
    {
        return _ssSyncService.SyncPurchaseInvoices(lstOrders);
    }

    public async Task<Result> SyncSuppliers(List<DbPcsSupplier> srSuppliersResponse,
        IPluginDatabaseService pdsDatabase)
    {
        return await _ssSyncService.SyncSuppliers(srSuppliersResponse, pdsDatabase);
    }

    /// <summary>
    /// Orders whose customer cannot be matched are reported and left out of the commit. Matched
    /// orders are queued, and their lines are resolved to products before any order is committed.
    /// </summary>
    public async Task<Result> CreateOrders(List<DbSmsOrders> lstSalesOrders, IPluginDatabaseService pdsDatabase, SalesOrdersConfig taskData)
    {
        List<Error> lstErrors = [];
        List<Success> lstSuccesses = [];
        List<Result> lstResults = [];

        using SqlConnection scSmsConnection = new SqlConnection(pdsDatabase.SmsConnectionString);

        await scSmsConnection.OpenAsync();

        List<DbSmsOrders> lstOrdersToImport = [];

        // The dictionary is keyed by integration system company ID, so SellToCustomerNo must match
        // one of those keys exactly under the dictionary's comparer.
        Dictionary<string, DbSmsCompany> dcCompanies = await DbSmsCompany.LoadByIntegrationSystemCompanyIDAsync(scSmsConnection, null);

        foreach (DbSmsOrders smsOrder in lstSalesOrders)
        {
            if (!dcCompanies.TryGetValue(smsOrder.SellToCustomerNo, out DbSmsCompany? dbCompany))
            {
                lstErrors.Add(new Error($"Sell to customer not found for Order. Customer No. {smsOrder.SellToCustomerNo}"));
                continue;
            }

            smsOrder.Customer = dbCompany;
            lstOrdersToImport.Add(smsOrder);
            // This success only records that the order was queued. Whether it was actually
            // committed is reported by the result from CommitOrders.
            lstSuccesses.Add(new Success($"Order {smsOrder.OrderNo} succesfully added for import."));

            // This opens a fresh PCS connection and reloads the product dictionary for each order.
            // Lines with an unknown PLU are removed from smsOrder.OrderLines in place, so
            // CommitOrders sees only resolved lines while the order itself still goes ahead.
            lstResults.Add(await AssignOrderLineProducts(scSmsConnection, pdsDatabase, smsOrder.OrderLines));
        }

        lstResults.Add(await CommitOrders(lstOrdersToImport, pdsDatabase, scSmsConnection, taskData));

        // Merge joins every collected reason into one result, which fails if any merged result
        // failed.
        lstResults.Add(lstErrors.Count > 0 ? Result.Fail(lstErrors).WithSuccesses(lstSuccesses) : Result.Ok().WithSuccesses(lstSuccesses));

        return lstResults.Merge();
    }

    /// <summary>
    /// Opens one PCS connection that is shared by all orders. Each order gets its own transaction
    /// on both the PCS and SMS connections, so one order's failure never undoes another order.
    /// </summary>
    private async Task<Result> CommitOrders(List<DbSmsOrders> lstSalesOrders, IPluginDatabaseService pdsDatabase, SqlConnection scSmsConnection, SalesOrdersConfig taskData)
    {
        List<Success> lstSuccesses = [];
        List<Error> lstErrors = [];

        using SqlConnection scPcsConnection = new SqlConnection(pdsDatabase.PcsConnectionString);

        await scPcsConnection.OpenAsync();

        foreach (DbSmsOrders smsOrder in lstSalesOrders)
        {
            using SqlTransaction scSqlTransaction = scPcsConnection.BeginTransaction();

            using SqlTransaction scSmsTransaction = scSmsConnection.BeginTransaction();

            try
            {
                // Returning here leaves both transactions uncommitted. Disposing them through
                // their using declarations rolls them back.
                if (smsOrder.Customer == null)
                {
                    lstErrors.Add(new Error($"Order No {smsOrder.OrderNo} was not saved could not map the company/customer."));
                    continue;
                }

                // Employee and sales rep come from the task configuration. Every order is stamped
                // as a Business Central, non-pickup order at location 0.
                var sms = new Valtatia.SMSOrders.Data.SMSOrder
                {
                    EmployeeID = taskData.SmsEmployee.EmployeeID,
                    CustomerID = smsOrder.Customer.CompanyID,
                    SalesRepID = taskData.SmsSalesRep.EmployeeID,
                    OrderDate = smsOrder.OrderedDate,
                    OrderNumber = smsOrder.OrderNo,
                    DespatchDate = smsOrder.OrderCheckoutDate,
                    OrderSource = "Business_Central",
                    OrderCreationSource = "Business_Central",
                    Active = true,
                    OrderLocationID = 0,
                    IsPickup = false
                };

                // Line IDs restart at 1 for each order and follow line order, so three lines get
                // 1, 2 and 3.
                int setId = 1;
                
                foreach (DbSmsOrdersDetails orderLine in smsOrder.OrderLines)
                {
                    // Product was set by AssignOrderLineProducts. A null ItemQuantity throws on
                    // .Value, and the catch below then rolls back the whole order.
                    var smsOrderItem = new Valtatia.SMSOrders.Data.SMSOrderItem
                    {
                        Qty = orderLine.ItemQuantity!.Value,
                        ItemType = orderLine.OrderItemType,
                        HasBeenPicked = false,
                        ItemNotes = "",
                        OrderDetailsID = setId,
                        ProductCode = orderLine.Product.ProductPLUCode,
                        WeightBased = orderLine.Product.ProductWeightBased,
                        Taxable = orderLine.Product.ProductTax,
                        PriceExTax = orderLine.ItemUnitPrice
                    };

                    setId++;
                    
                    sms.OrderItems.Add(smsOrderItem);
                }

                var importResult = Valtatia.SMSOrders.SMSImport.ImportIgnoreInactive(scSmsConnection, scSmsTransaction, scPcsConnection, scSqlTransaction, sms);

                    // Commits when at least one item imported. For example, three items with one
                    // failure are committed, while two items with two failures are rolled back. An
                    // order with no lines has 0 items and 0 failures, which are equal, so it is
                    // rolled back.
                    if (sms.OrderItems.Count != importResult.FailedItems.Count)
                    {
                        scSmsTransaction.Commit();
                        scSqlTransaction.Commit();
                        
                        lstSuccesses.Add(new Success($"Purchase Order {smsOrder.OrderNo} For {smsOrder.Customer.CompanyName} Successfully imported!"));
                    }
                    else
                    {
                        scSmsTransaction.Rollback();
                        scSqlTransaction.Rollback();    
                    }

                    // Item failures are reported whether the order was committed or rolled back.
                    foreach (var failedItem in importResult.FailedItems)
                    {
                        lstErrors.Add(new Error($"Product {failedItem.OrderLine.ProductCode} was not saved {failedItem.FailureReason}"));
                    }
            }
            catch (Exception ex)
            {
                // Each rollback is wrapped on its own, so a failed rollback cannot skip the other
                // rollback or replace the error recorded next.
                try { scSmsTransaction.Rollback(); } catch (Exception) { }
                try { scSqlTransaction.Rollback(); } catch (Exception) { }
                lstErrors.Add(new Error($"Failed to import Order {smsOrder.OrderNo} For {smsOrder.Customer.CompanyName} Message: {ex.Message} \\n StackTrace: {ex.StackTrace}"));
            }
        }

        return lstErrors.Count > 0 ? Result.Fail(lstErrors).WithSuccesses(lstSuccesses) : Result.Ok().WithSuccesses(lstSuccesses);
    }

    /// <summary>
    /// Loads every product keyed by PLU, reading from both the SMS and PCS connections, and
    /// attaches the match to each line. Unmatched lines are reported and removed from the caller's
    /// list.
    /// </summary>
    private async Task<Result> AssignOrderLineProducts(
        SqlConnection scSmsConnection,
        IPluginDatabaseService pdsDatabase,
        List<DbSmsOrdersDetails> lstOrderLines)
    {
        List<Error> lstErrors = [];
        List<DbSmsOrdersDetails> lstLinesToRemove = [];

        using (SqlConnection scConnection = new(pdsDatabase.PcsConnectionString))
        {
            await scConnection.OpenAsync();

            Dictionary<string, DbSmsProduct> dcProducts = await DbSmsProduct.LoadAllWithPcsProductAsync(scSmsConnection, scConnection, null);

            foreach (DbSmsOrdersDetails orderLine in lstOrderLines)
            {
                if (!dcProducts.TryGetValue(orderLine.ProductPlu, out DbSmsProduct? dbProduct))
                {
                    lstErrors.Add(new Error($"Product not found for PLU {orderLine.ProductPlu} Order Line {orderLine.ExternalOrderLineID}"));
                    lstLinesToRemove.Add(orderLine);
                    continue;
                }
                
                orderLine.Product = dbProduct;
            }

            // Removal happens after the loop because changing a List during foreach over it
            // throws.
            foreach (DbSmsOrdersDetails orderLine in lstLinesToRemove)
            {
                lstOrderLines.Remove(orderLine);
            }
        }

        return lstErrors.Count > 0 ? Result.Fail(lstErrors) : Result.Ok();
    }

    /// <summary>
    /// Removes orders from the passed list when the same customer already has an order with the
    /// same number in SMS within the configured date window. The result is always Ok, and
    /// duplicates are reported only as reasons, so a caller running this before CreateOrders skips
    /// re-importing them.
    /// </summary>
    public async Task<Result> CheckIfOrderPreviouslyImported(List<DbSmsOrders> lstSalesOrders, SqlConnection scSmsConnection, SalesOrdersConfig taskData)
    {
        List<Warning> lstWarnings = [];
        
        List<DbSmsOrders> lstSalesOrdersToRemove = [];

        // Both window ends are cut to midnight. For example, with a start cutoff of 7 days, an end
        // cutoff of 1 day and a current date of the 10th, orders from the 3rd through midnight of
        // the 11th are compared.
        var dcCompanyOrders = await DbSmsOrders.GetOrdersByIntegrationSystemCompanyID(scSmsConnection, DateTime.Now.AddDays(-taskData.DuplicateSalesOrdersCutOffInDays).Date, DateTime.Now.AddDays(taskData.DuplicateSalesOrdersCutOffEndInDays).Date, null);

        // Groups the incoming orders by customer number, so only orders for the same customer are
        // compared with each other.
        Dictionary<string, List<DbSmsOrders>> dcCurrentOrders = new();
        
        foreach (DbSmsOrders order in lstSalesOrders)
        {
            if (!dcCurrentOrders.ContainsKey(order.SellToCustomerNo))
            {
                dcCurrentOrders.Add(order.SellToCustomerNo, [order]);
                continue;
            }
            
            dcCurrentOrders[order.SellToCustomerNo].Add(order);
        }

        foreach (var dictionaryPair in dcCompanyOrders)
        {
            if (!dcCurrentOrders.ContainsKey(dictionaryPair.Key))
            {
                continue;
            }
            
            foreach (DbSmsOrders dbOrder in dcCurrentOrders[dictionaryPair.Key])
            {
                foreach (DbSmsOrders smsOrder in dictionaryPair.Value)
                {
                    // The comparison ignores case, and an existing order with a null OrderNo never
                    // matches.
                    if (smsOrder.OrderNo?.Equals(dbOrder.OrderNo, StringComparison.OrdinalIgnoreCase) == true)
                    {
                        lstWarnings.Add(new Warning($"Sales Order {dbOrder.OrderNo} has already been imported into the SMS database! The PO will not be re-imported."));

                        // If several existing orders match, the same order is queued more than
                        // once. The extra Remove calls then simply find nothing and change
                        // nothing.
                        lstSalesOrdersToRemove.Add(dbOrder);
                    }
                }
            }
        }

        foreach (DbSmsOrders toRemove in lstSalesOrdersToRemove)
        {
            lstSalesOrders.Remove(toRemove);
        }
        
        return Result.Ok().WithSuccesses(lstWarnings);
    }

    /// <summary>
    /// Builds one create request per credit without touching any database. OrderID serves as both
    /// the order number and the reference, and each request is paired with its source row.
    /// </summary>
    public List<SyncSalesCreditResult> SyncSalesCredits(List<DbSmsCredits> lstOrders)
    {
        return lstOrders.Select(order => new SyncSalesCreditResult
        {
            SalesCreditCreateRequest = new CreateSalesCreditRequest
            {
                OrderNumber = Convert.ToString(order.OrderID),
                SellToCustomerNo = order.Customer.IntegrationSystemCompanyID,
                YourReference = Convert.ToString(order.OrderID),
                SalesCreditLines = CreateSalesCreditLines(order.SalesCreditLines)
            },
            SalesCreditRow = order
        }).ToList();
    }

    private List<SyncSalesCreditLinesResult> CreateSalesCreditLines(List<DbSmsCreditLines> lstCreditLines)
    {
        return lstCreditLines.Select((creditLines, intIndex) => new SyncSalesCreditLinesResult
        {
            SalesCreditLineCreateRequest = new CreateSalesCreditLineRequest
            {
                No = creditLines.Product.ProductPLUCode,
                Type = "Item",
                LineNo = (intIndex + 1) * 10000,
                Quantity = creditLines.AcceptedQuantity,
                UnitPrice = Convert.ToDouble(creditLines.AcceptedItemPrice)
            },
            SalesCreditLineRow = creditLines
        }).ToList();
    }
}
