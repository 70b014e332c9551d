/*
 * Downloads orders through the Syrelix client, filters them, and drops those already present in
 * the SMS database. It then validates headers, lines and product codes and passes the remaining
 * orders to the import service. Validation does not throw; it records FluentResults on the order
 * and line objects, which HandleFinalResult later merges with download errors, the import outcome
 * and skip notices. CheckIfOrderPreviouslyImported and ValidateOrders both change the shared order
 * list or its items, so their order inside DownloadAndProcessOrders matters.
 */
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Syrelix.Api;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Syrelix.Services.FunctionServices;
using Valtatia.SMSOrders.Data;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    public class OrderDownloadService : IOrderDownloadService
    {
        private readonly ISyrelixClient _syrelixClient;
        private readonly IOrderImportService _orderImportService;
        private readonly IFunctionsService _functionService;
        private readonly IOrderEventualConsistencyService _eventualConsistencyService;
        public OrderDownloadService(ISyrelixClient syrelixClient, IOrderImportService orderImportService, IFunctionsService functionService, IOrderEventualConsistencyService eventualConsistencyService)
        {
            _syrelixClient = syrelixClient;
            _orderImportService = orderImportService;
            _functionService = functionService;
            _eventualConsistencyService = eventualConsistencyService;
        }

        /// <summary>
        /// Returns a merged Result plus the import actions; the list is null whenever processing
        /// stops early, so callers must check for it.
        /// </summary>
        public async Task<(Result result, List<(int orderId, SMSOrder smsOrder)> importActions)> DownloadAndProcessOrders(DownloadOrderConfig orderConfig, IPluginDatabaseService pluginDatabaseService)
        {
            List<Result> orderResults = new();
            (List<OrdersResponse> result, List<Result> errors) = await _syrelixClient.DownloadOrders(orderConfig);
            // Download errors are kept but do not stop processing of whatever responses did
            // arrive.
            if (errors.Count > 0)
            {
                orderResults.AddRange(errors);
            }

            if (result == null || result.Count == 0)
            {
                return new(orderResults.Merge(), null);
            }
            using (SqlConnection smsConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString))
            {
                await smsConnection.OpenAsync();

                // Flattens every response's order list into one list and applies the predicate
                // supplied by the functions service before any database check.
                List<OrderResponse> orders = result.SelectMany(x => x.Data.OrderList.Orders).Where(_functionService.GetWhereClause<OrderResponse>()).ToList();
                // Runs before the empty check because it removes already-imported orders from the
                // list in place. If that empties the list, the run ends with its skip notices as
                // successes.
                Result orderImportedResult = await CheckIfOrderPreviouslyImported(orders, smsConnection, orderConfig);
                if (orders.Count == 0)
                {
                    orderResults.Add(Result.Ok().WithSuccess(new Success("After filtering there are no orders to process.")).WithSuccesses(orderImportedResult.Successes));
                    return new(orderResults.Merge(), null);
                }
                // Products are keyed by PLU and matched against each line's ItemCode, both in
                // validation and when attaching products below.
                Dictionary<string, DbSmsProduct> productsByPlu = await DbSmsProduct.GetByPluAsync(smsConnection);
                ValidateOrders(orders, productsByPlu);

                // These calls run after validation has attached its results to the orders and
                // lines, and the lists they return are used only to report those reasons in the
                // final result.
                await _eventualConsistencyService.RemoveWaitingOrders(pluginDatabaseService, orders, orderConfig);
                List<OrderResponse> invalidOrders = _eventualConsistencyService.RemoveInvalidOrders(orders);
                List<OrdersResponseOrderDetail> invalidOrderLines = _eventualConsistencyService.RemoveInvalidOrderLines(orders);

                foreach (OrderResponse order in orders)
                {
                    foreach (OrdersResponseOrderDetail orderDetail in order.OrderDetails)
                    {
                        // A line whose ItemCode has no product keeps Product unset. Such a line
                        // already carries a product-not-found failure, unless its order was
                        // skipped for a header error.
                        if (productsByPlu.TryGetValue(orderDetail.ItemCode, out var product))
                        {
                            orderDetail.Product = product;
                        }
                    }
                }
                (Result importOrderResult, List<(int orderId, SMSOrder smsOrder)> orderDetailResults) = await _orderImportService.ImportOrders(orders, pluginDatabaseService, orderConfig);

                orderResults.Add(HandleFinalResult(invalidOrders, invalidOrderLines, importOrderResult, orderImportedResult));
                return new(orderResults.Merge(), orderDetailResults);
            }
        }

        /// <summary>
        /// Combines reasons in a fixed order: order-level failures, line-level failures, the import
        /// result, then the already-imported notices. Any failure among them makes the merged
        /// result failed.
        /// </summary>
        private static Result HandleFinalResult(List<OrderResponse> invalidOrders, List<OrdersResponseOrderDetail> invalidOrderLines, Result importOrderResult, Result orderImportedResult)
        {
            List<Result> errorResults = invalidOrders.SelectMany(x => x.ErrorResults).ToList();
            List<Result> orderLineErrors = invalidOrderLines.SelectMany(x => x.ValidationResults).ToList();
            List<Result> results = new();
            results.AddRange(errorResults);
            results.AddRange(orderLineErrors);
            results.Add(importOrderResult);
            results.Add(orderImportedResult);
            return results.Merge();
        }

        /// <summary>
        /// Syrelix Pre Release API does not have a method to indicate that an order has been imported into our system
        /// So we need to filter out the orders that have already been imported.
        /// </summary>
        private async Task<Result> CheckIfOrderPreviouslyImported(List<OrderResponse> orders, SqlConnection sqlConnection, DownloadOrderConfig orderConfig)
        {
            List<Debug> debugs = new();
            List<OrderResponse> toRemove = new();
            // Both bounds are truncated to midnight. With cutoffs of 7 and 2, the first date
            // passed is midnight seven days ago and the second is midnight two days ahead.
            var endDate = DateTime.Now.AddDays(-orderConfig.DuplicateOrderStartDateCutOff).Date;
            var startDate = DateTime.Now.AddDays(orderConfig.DuplicateOrderEndDateCutOff).Date;

            var previouslyImportedOrders = await DbSmsOrders.GetOrdersByCompanyCode(sqlConnection, endDate, startDate);

            var ordersByCompanyCode = new Dictionary<string, List<OrderResponse>>();

            // Groups incoming orders by CustomerCode so each customer's previously imported set is
            // compared only with that customer's orders.
            foreach (var item in orders)
            {
                if(ordersByCompanyCode.ContainsKey(item.CustomerCode))
                {
                    ordersByCompanyCode[item.CustomerCode].Add(item);
                }
                else
                {
                    ordersByCompanyCode.Add(item.CustomerCode, new List<OrderResponse> { item });
                }
            }


            foreach (var keypair in previouslyImportedOrders)
            {
                if(ordersByCompanyCode.TryGetValue(keypair.Key, out var order))
                {
                    foreach (OrderResponse or in order)
                    {
                        foreach(var previouslyImportedOrder in keypair.Value)
                        {
                            // Only numeric ExternalOrderID values can match, so a non-numeric ID
                            // never counts as a previous import. The message falls back to the
                            // Syrelix order id when there is no purchase order number.
                            if (int.TryParse(previouslyImportedOrder.ExternalOrderID, out int result) && result == or.OrderId)
                            {
                                var po = string.IsNullOrWhiteSpace(or.PurchaseOrderNumber) ? or.OrderId.ToString() : or.PurchaseOrderNumber;
                                debugs.Add(new Debug($"PO {po} for {or.CustomerCode} has already been imported into the SMS database! The PO will not be re-imported."));
                                toRemove.Add(or);
                            }
                        }
                    }
                }
            }

            // Removal waits until the comparison loops finish, so the list is not changed while it
            // is being compared.
            foreach (var x in toRemove)
            {
                orders.Remove(x);
            }

            // The skip notices are returned as Debug successes, so this check never fails the run.
            return Result.Ok().WithSuccesses(debugs);
        }

        private void ValidateOrders(List<OrderResponse> orders, Dictionary<string, DbSmsProduct> productsByIntegrationId)
        {
            var orderDetails = new List<OrdersResponseOrderDetail>();
            var hasManualOrderHeaderError = false;
            foreach (var order in orders)
            {
                // When both dates are missing, only the delivery date is named in the message.
                if (string.IsNullOrWhiteSpace(order.DeliveryDate) || string.IsNullOrWhiteSpace(order.OrderedDate))
                {
                    var whichDate = string.IsNullOrWhiteSpace(order.DeliveryDate) ? "delivery date" : "ordered date";
                    order.ErrorResults.Add(Result.Fail($"The Order with the SyreLix order id {order.OrderId} and purchase order number {order.PurchaseOrderNumber} does not have a {whichDate}."));
                    hasManualOrderHeaderError = true;
                }
                if (order.OrderDetails == null || order.OrderDetails.Count == 0)
                {
                    order.ErrorResults.Add(Result.Fail($"The Order with the SyreLix order id {order.OrderId} and purchase order number {order.PurchaseOrderNumber} has no order lines."));
                    hasManualOrderHeaderError = true;
                }
                if(hasManualOrderHeaderError)
                {
                    // The flag is reset before skipping, so one order's header error does not
                    // cause later orders to be skipped.
                    hasManualOrderHeaderError = false;
                    // Orders with header errors skip line collection, so their lines get no
                    // OrderId and no product check.
                    continue;
                }
                foreach (var orderDetail in order.OrderDetails)
                {
                    orderDetail.OrderId = order.OrderId; //Unfortunately there is a mistake with the API so I need to add the order id in here and use it downstream
                    orderDetails.Add(orderDetail);
                }
            }

            foreach (var x in orderDetails)
            {
                // A missing PLU fails only that line; the order-level check below decides whether
                // the whole order fails.
                if (!productsByIntegrationId.ContainsKey(x.ItemCode))
                {
                    x.ValidationResults.Add(Result.Fail($"Product Not Found OR is inactive for Item {x.ItemCode} Purchase Order Number {x.OrderId}"));
                }
            }

            var orderDetailsByPuchaseOrderNumber = new List<IGrouping<string, OrdersResponseOrderDetail>>();
            foreach (var order in orders)
            {
                if (order.OrderDetails == null)
                {
                    continue;
                }
                // Within each order, lines that passed product validation are grouped by ItemCode,
                // and every group of two or more lines is kept. For lines A, A, B only the two A
                // lines are collected.
                orderDetailsByPuchaseOrderNumber.AddRange(order.OrderDetails.Where(x => x.ValidationResults.Count == 0).GroupBy(x => x.ItemCode).Where(x => x.Count() > 1).Select(x => x).ToList());
            }

            foreach (var item in orderDetailsByPuchaseOrderNumber)
            {
                foreach (var o in item)
                {
                    // Duplicates are recorded as a success note in DuplicateResults, not as a
                    // failure.
                    o.DuplicateResults.Add(Result.Ok().WithSuccess($"Duplicate Item {o.ItemCode} Found for Syrelix Order Id {o.OrderId}"));
                }
            }

            var errorsToRemove = orders.Where(x => x.ErrorResults.Count == 0);
            foreach (var o in errorsToRemove)
            {
                // Only orders without header errors reach this check. If every line failed, for
                // example two of two lines with unknown items, the whole order gets a failure,
                // while one good line out of three avoids it.
                if(o.OrderDetails.Count(x => x.ValidationResults.Count > 0) == o.OrderDetails.Count)
                {
                    o.ErrorResults.Add(Result.Fail($"All purchase order lines failed validation for Syrelix Order Id {o.OrderId} PO number {o.PurchaseOrderNumber} the Purchase Order could NOT be imported."));
                }
            }
        }
    }

    /// <summary>
    /// Contract implemented by LockOrderService for locking SMS orders within the configured date
    /// window.
    /// </summary>
    public interface ILockOrderService
    {
        Task<Result> LockOrdersAsync(DownloadOrderConfig downloadOrderConfig, LockOrderConfig lockOrderConfig, IPluginDatabaseService pluginDatabaseService);
    }
}
