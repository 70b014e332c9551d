/*
 * Downloads orders from a remote order API, keeps those whose business name ends in "meat" or
 * "seafood", and drops any already recorded in the plugin's SQL database. It then validates the
 * remaining orders, strips failing orders and lines, and passes the rest to the import service.
 * DownloadAndProcessOrders drives the steps in a fixed order. ValidateOrders writes error,
 * validation and duplicate results onto the order objects, and RemoveInvalidOrders reads them
 * back, so validation must run before removal. Every API, validation, duplicate and import outcome
 * is merged into a single FluentResults Result.
 */
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Garronor.Api;
using Valtatia.PcsServicePlugins.Garronor.Config;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Response;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;

namespace Valtatia.PcsServicePlugins.Garronor.Services
{


    /// <summary>
    /// Downloads SyreLix orders, filters them to meat and seafood accounts, drops orders already
    /// in SMS, validates them, imports the rest and merges every outcome into one Result.
    /// </summary>
    public class OrderDownloadService : IOrderDownloadService

    {

        /// <summary>
        /// Client for the order API and the service that writes validated orders; both are set once
        /// by the constructor.
        /// </summary>
        private SyrelixClient _syreLixClient;
        private IOrderImportService _orderImportService;

        public OrderDownloadService(SyrelixClient syrelixClient, IOrderImportService orderImportService )
        {
            _syreLixClient = syrelixClient;
            _orderImportService = orderImportService;
        }


        /// <summary>
        /// API outcomes are collected first, so the merged result still reports download problems
        /// when no orders come back.
        /// </summary>
        public async Task<Result> DownloadAndProcessOrders(DownloadOrderConfig orderConfig, IPluginDatabaseService pluginDatabaseService)
        {
            var orderResults = new List<Result>();
            var (orderResponses, apiResults) = await _syreLixClient.DownloadOrders(orderConfig);
            if(apiResults.Count > 0)
                orderResults.AddRange(apiResults);

            if (orderResponses is null || orderResponses.Count == 0)
            {
                return orderResults.Merge();
            }

            // The using declaration keeps this connection open until the method returns; it serves
            // only the already-imported check and the product lookup, while the import service
            // receives pluginDatabaseService instead.
            using var dbConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
            await dbConnection.OpenAsync();
            // Flattens every page's order list into one mutable list, which the later helpers
            // shrink in place.
            var orders = orderResponses
            .SelectMany(x => x.Data.OrderList.Orders)
            .Where(IsMeatAccount)
            .ToList();

            // Runs before the empty check below, so an order list emptied entirely by previously
            // imported orders still ends in the "No orders found" failure, carrying those
            // warnings.
            var orderImportedResult = await CheckIfOrderPreviouslyImported(orders, dbConnection, orderConfig);

            if (orders.Count == 0)
            {
                orderResults.Add(Result.Fail("No orders found to process.").WithSuccesses(orderImportedResult.Successes));
                return orderResults.Merge();
            }

            // Products are keyed by the string that ValidateOrders compares with each line's
            // ItemCode.
            var productsByIntegrationId = await DbSmsProduct.GetByPluAsync(dbConnection);

            ValidateOrders(orders, productsByIntegrationId);

            // By this point orders holds only error-free orders, and each keeps only its lines
            // with no validation or duplicate results.
            var (invalidOrders, invalidOrderLines) = RemoveInvalidOrders(orders);

            var importOrderResult = await _orderImportService.ImportOrders(orders, pluginDatabaseService,orderConfig);


            orderResults.Add(HandleFinalResult(invalidOrders, invalidOrderLines, importOrderResult, orderImportedResult));
            return orderResults.Merge();
        }

        /// <summary>
        /// Trims and lower-cases before comparing, so " Harbour Seafood " matches; a null
        /// BusinessName gives false.
        /// </summary>
        private bool IsMeatAccount(OrderResponse orderResponse )
        {
            return (orderResponse.BusinessName?.Trim().ToLower().EndsWith("meat") ?? false) ||
                (orderResponse.BusinessName?.Trim().ToLower().EndsWith("seafood") ?? false);
        }

        /// <summary>
        /// Collects per-order errors, line validation failures, duplicate-line notices, the import
        /// outcome and the previously-imported warnings, then merges them so any failure fails the
        /// whole result.
        /// </summary>
        private static Result HandleFinalResult(
            List<OrderResponse> invalidOrders
            , List<OrdersResponseOrderDetail> invalidOrderLines
            , Result importOrderResult
            , Result orderImportedResult)
        {
            var invalidResults = invalidOrders.SelectMany(x => x.ErrorResults).ToList();
            var invalidOrderDetailResults = invalidOrderLines.SelectMany(x => x.ValidationResults).ToList();
            var duplicateResults = invalidOrderLines.SelectMany(x => x.DuplicateResults).ToList();

            var importResult = new List<Result>();
            importResult.AddRange(invalidResults);
            importResult.AddRange(invalidOrderDetailResults);
            importResult.AddRange(duplicateResults);
            importResult.Add(importOrderResult);
            importResult.Add(orderImportedResult);

            return importResult.Merge();

        }

        /// <summary>
        /// Matches downloaded orders against stored orders from midnight
        /// DuplicateOrderStartDateCutOff days ago to midnight five days ahead; with a cutoff of 7,
        /// that is seven days back through five days ahead.
        /// </summary>
        private async Task<Result> CheckIfOrderPreviouslyImported(List<OrderResponse> orders,SqlConnection sqlConnection, DownloadOrderConfig orderConfig)
        {
            var warnings = new List<Warning>();
            var toRemove = new List<OrderResponse>();

            var ordersFromSms = await DbSmsOrders.GetOrdersByCompanyCode(sqlConnection
                , DateTime.Now.AddDays(-orderConfig.DuplicateOrderStartDateCutOff).Date
                , DateTime.Now.AddDays(5).Date);

            // Groups the downloaded orders by CustomerCode so each stored group, keyed the same
            // way, is compared only with that customer's orders.
            var ordersToProcess = new Dictionary<string, List<OrderResponse>>();

            foreach (var order in orders)
            {
                if (ordersToProcess.ContainsKey(order.CustomerCode))
                {
                    ordersToProcess[order.CustomerCode].Add(order);
                }
                else
                {
                    ordersToProcess.Add(order.CustomerCode, new List<OrderResponse>(1) { order });
                }
            }


            foreach (var orderGroup in ordersFromSms)
            {
                if (ordersToProcess.TryGetValue(orderGroup.Key, out List<OrderResponse>? value))
                {
                    var syrelixOrders = value;
                    foreach (var syrelixOrder in syrelixOrders)
                    {
                        foreach (var dbOrder in orderGroup.Value)
                        {
                            // A stored ExternalOrderID that does not parse as an int never
                            // matches; "1042" matches an order whose OrderId is 1042.
                            if (int.TryParse(dbOrder.ExternalOrderID, out int p)
                                &&
                                p == syrelixOrder.OrderId)
                            {
                                // The message uses the PO number, or the SyreLix order id when
                                // the PO number is blank.
                                warnings.Add(new Warning($"PO {(string.IsNullOrWhiteSpace(syrelixOrder.PurchaseOrderNumber) ? syrelixOrder.OrderId.ToString() : syrelixOrder.PurchaseOrderNumber)} for {syrelixOrder.CustomerCode} has already been imported into the SMS database! The PO will not be re-imported."));
                                toRemove.Add(syrelixOrder);
                            }
                        }
                    }
                }
            }

            // Removal waits until matching is done; if two stored rows match one order, the second
            // List.Remove finds nothing and returns false.
            foreach (var item in toRemove)
            {
                orders.Remove(item);
            }

            // The notices are attached as successes, so this result does not fail the merge.
            var result = Result.Ok().WithSuccesses(warnings);

            return result;
        }

        /// <summary>
        /// Removes invalid OrderResponses and Order Details them from the supplied OrderResponse list 
        /// and returns them to the caller.
        /// </summary>
        private (List<OrderResponse> invalidOrders,List<OrdersResponseOrderDetail> invalidOrderLines) RemoveInvalidOrders(List<OrderResponse> orderResponses)
        {
            var invalidOrders = new List<OrderResponse>();
            var invalidOrderLines = new List<OrdersResponseOrderDetail>();

            // ToList takes a snapshot, so removing from orderResponses inside the loop does not
            // disturb the enumeration.
            var invalidOrderResponses = orderResponses.Where(x => x.ErrorResults.Count > 0).ToList();

            foreach (var invalidOrder in invalidOrderResponses)
            {
                orderResponses.Remove(invalidOrder);
                invalidOrders.Add(invalidOrder);
            }

            // Groups flagged lines by the OrderId that ValidateOrders stamped on them. Lines
            // carrying only duplicate notices are removed too.
            var invalidOrderDetails = orderResponses.SelectMany(x => x.OrderDetails)
                .Where(x => (x.ValidationResults.Count > 0 || x.DuplicateResults.Count > 0)).GroupBy(x => x.OrderId)
                .ToDictionary(x => x.Key, x => x.ToList());

            // Remaining orders must have distinct OrderIds, or ToDictionary throws.
            var orderDictionary = orderResponses.ToDictionary(x => x.OrderId);


            foreach (var invalidOrderDetail in invalidOrderDetails)
            {
                // Flagged lines whose OrderId matches no remaining order are left where they are.
                if (orderDictionary.TryGetValue(invalidOrderDetail.Key, out OrderResponse? value))
                {
                    foreach (var orderLine in invalidOrderDetails[invalidOrderDetail.Key])
                    {
                        value.OrderDetails.Remove(orderLine);
                        invalidOrderLines.Add(orderLine);
                    }
                }
            }

            return (invalidOrders,invalidOrderLines);
        }

        /// <summary>
        /// Records problems on the orders and lines themselves rather than returning them;
        /// RemoveInvalidOrders and HandleFinalResult read them later.
        /// </summary>
        private void ValidateOrders(List<OrderResponse> orders, Dictionary<string, DbSmsProduct> productsByIntegrationId)
        {

            var allLines = new List<OrdersResponseOrderDetail>();
            var hasError = false;
            foreach (var orderResponse in orders)
            {
                if (string.IsNullOrWhiteSpace(orderResponse.DeliveryDate)
                    || string.IsNullOrWhiteSpace(orderResponse.OrderedDate))
                {
                    var whatIsMissing = string.IsNullOrWhiteSpace(orderResponse.DeliveryDate) ?
                        "delivery date" : "ordered date";

                    orderResponse.ErrorResults.Add
                        (Result.Fail($"The Order with the SyreLix order id {orderResponse.OrderId } and purchase order number {orderResponse.PurchaseOrderNumber} does not have a {whatIsMissing}."));

                    hasError = true;
                }
                if (orderResponse.OrderDetails is null || orderResponse.OrderDetails.Count == 0)
                {
                    orderResponse.ErrorResults.Add
                         (Result.Fail($"The Order with the SyreLix order id {orderResponse.OrderId} and purchase order number {orderResponse.PurchaseOrderNumber} has no order lines."));
                    hasError = true;
                }

                if (orderResponse.OrderDetails is null || orderResponse.OrderDetails.Count == 0)
                {
                    orderResponse.ErrorResults.Add
                        (Result.Fail($"The Order with the SyreLix order id {orderResponse.OrderId} and purchase order number {orderResponse.PurchaseOrderNumber} has no order lines."));
                    hasError = true;
                }

                // Resetting the flag keeps one failing order from skipping the orders after it; an
                // order with errors contributes no lines to product checks.
                if (hasError) { hasError = false; continue; }

                foreach (var orderDetail in orderResponse.OrderDetails)
                {
                    // Stamps the parent id on each line so lines can later be grouped back to
                    // their order.
                    orderDetail.OrderId = orderResponse.OrderId;
                    allLines.Add(orderDetail);
                }
            }

            foreach (var orderLine in allLines)
            {
                // A missing product records one failure and skips the unit-of-measure check for
                // that line.
                if (!productsByIntegrationId.ContainsKey(orderLine.ItemCode))
                {
                    orderLine.ValidationResults.Add(Result.Fail($"Product Not Found OR is inactive for Item {orderLine.ItemCode} Purchase Order Number {orderLine.OrderId}"));
                    continue;
                }
                // The comparison ignores case, so "KG" and "kg" both need a weight-based product;
                // a null unit of measure skips this check.
                if (orderLine.UnitOfMeasure?.ToLower() == "kg"
                    && productsByIntegrationId.TryGetValue(orderLine.ItemCode, out var product)
                    && !product.ProductWeightBased)
                {
                    orderLine.ValidationResults.Add(Result.Fail($"Product is NOT set as weight based in telteRio but the order line has {orderLine.UnitOfMeasure} set for UOM for Item {orderLine.ItemCode} Purchase Order Number {orderLine.OrderId}"));
                }
            }

            // Within each order, lines without validation failures are grouped by ItemCode. Every
            // line in a group of two or more is flagged, not just the later ones: lines A, B, A
            // flag both A lines.
            List<IGrouping<string, OrdersResponseOrderDetail>> lastOccurrenceOrders = [];
            foreach (var order in orders)
            {
                if (order.OrderDetails is null) continue;
                lastOccurrenceOrders.AddRange(order.OrderDetails
                    .Where(x => x.ValidationResults.Count == 0)
                    .GroupBy(x => x.ItemCode)
                    .Where(x => x.Count() > 1)
                    .Select(x => x)
                    .ToList());
            }

            foreach (var lastOccurrenceOrder in lastOccurrenceOrders)
            {
                foreach (var order in lastOccurrenceOrder)
                {
                    // These flags are Ok results carrying a success message, so they never fail
                    // the merge, but RemoveInvalidOrders still strips the lines.
                    order.DuplicateResults.Add(Result.Ok().WithSuccess($"Duplicate Item {order.ItemCode} Found for Syrelix Order Id {order.OrderId}"));
                }
            }

            // Applies only to orders without errors so far, whose lines therefore exist; if three
            // of three lines failed validation, the whole order gets an error and
            // RemoveInvalidOrders removes it.
            foreach (var order in orders
                .Where(x => x.ErrorResults.Count == 0 && x.OrderDetails.Count(line => line.ValidationResults.Count > 0) == x.OrderDetails.Count))
            {
                order.ErrorResults.Add(Result.Fail($"All purchase order lines failed validation for Syrelix Order Id {order.OrderId} PO number {order.PurchaseOrderNumber} the Purchase Order could NOT be imported."));
            }

        }
    }
}
