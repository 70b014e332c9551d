/*
 * Holds back merchant orders whose lines carry validation or duplicate results, and splits flagged
 * orders or lines out of a list of order responses. RemoveWaitingOrders keeps a per-order retry
 * count in the SMS failed-download table and takes an order out of the caller's list until that
 * count reaches the configured limit, after which the order stays in. RemoveInvalidOrders moves
 * out whole orders that have error results, and RemoveInvalidOrderLines strips flagged lines from
 * their orders through GetInvalidOrderLines. Each method changes the list or the orders it is
 * given in place.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.Logging;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    /// <summary>
    /// Handles eventual consistency merchant orders
    /// </summary>
    public class OrderEventualConsistencyService : IOrderEventualConsistencyService
    {
        /// <summary>
        /// Removes waiting orders that is marked as invalid or duplicated to reduce the schedule delay
        /// </summary>
        /// <param name="orderResponses"></param>
        public async Task RemoveWaitingOrders(IPluginDatabaseService pluginDatabaseService, List<OrderResponse> orderResponses, DownloadOrderConfig downloadOrderConfig)
        {
            // Collects every flagged line whose OrderId also matches a response; only the distinct
            // order ids of these lines are used later.
            List<OrdersResponseOrderDetail> invalidOrderLines = new(); //Orders with invalid or duplicated order lines     
            using var sqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
            // One open connection serves both the read of earlier failed downloads, fetched with a
            // start date of now minus FailedOrderDownloadStartDateCutoff days, and every record
            // save below.
            await sqlConnection.OpenAsync();
            //Get orders that were tried download previously and failed
            var failedDownloads = await DbSmsFailedOrderDownloads.GetByStartDate(DateTime.Now.AddDays(-downloadOrderConfig.FailedOrderDownloadStartDateCutoff), sqlConnection, null);
            // A line is flagged when it has at least one validation or duplicate result, and
            // flagged lines are grouped by their own OrderId.
            var invalidOrderLinesByOrderNumber = orderResponses.SelectMany(x => x.OrderDetails).Where(x => x.ValidationResults.Count > 0 || x.DuplicateResults.Count > 0)
                 .GroupBy(x => x.OrderId).ToDictionary(x => x.Key, x => x.ToList());
            // Two responses sharing an OrderId make ToDictionary throw, so OrderIds must be unique
            // within the list.
            var orderResponseByOrderNumber = orderResponses.ToDictionary(x => x.OrderId);

            foreach (var invalidOrderLinesGrp in invalidOrderLinesByOrderNumber)
            {
                // Flagged lines whose OrderId has no matching response are dropped here.
                if (orderResponseByOrderNumber.TryGetValue(invalidOrderLinesGrp.Key, out OrderResponse orderResponse))
                {
                    foreach (var invalidOrderLine in invalidOrderLinesByOrderNumber[invalidOrderLinesGrp.Key])
                    {
                        invalidOrderLines.Add(invalidOrderLine);
                    }
                };
            }

            List<int> invalidOrderIds = invalidOrderLines.Select(x => x.OrderId).Distinct().ToList();

            //Orders to remove on order response
            List<int> ordersToRemove = new();

            foreach (var orderId in invalidOrderIds)
            {
                // failedDownloads is keyed by order id, so a hit means this order already has a
                // failed-download record from an earlier run.
                if (failedDownloads.TryGetValue(orderId, out DbSmsFailedOrderDownloads failedDownload))
                {
                    // Example with OrderDownloadTryCount 3: the record is created at 1, then
                    // raised to 2 and 3 on the next two runs. On the run after that, 3 < 3 is
                    // false, so the order is not removed and goes on with its flagged lines.
                    if (failedDownload.DownloadTryCount < downloadOrderConfig.OrderDownloadTryCount)
                    {
                        ordersToRemove.Add(orderId);
                        failedDownload.DownloadTryCount += 1;
                        // The first download date is reset to now on every retry rather than kept
                        // from the first attempt.
                        failedDownload.FirstDownloadDate = DateTime.Now;
                        await failedDownload.SaveAsync(sqlConnection, null);
                        Log.LogInfo($"Updated failed order download record for {orderId}. Retries {failedDownload.DownloadTryCount}.");
                    }
                }
                else
                {
                    // An order with no record is always removed, and its count starts at 1.
                    ordersToRemove.Add(orderId);

                    failedDownload = new DbSmsFailedOrderDownloads()
                    {
                        AuthoringSystemForeignKey = orderId.ToString(),
                        FirstDownloadDate = DateTime.Now,
                        DownloadTryCount = 1,
                    };

                    await failedDownload.SaveAsync(sqlConnection, null);
                    Log.LogInfo($"Created failed order download record for {orderId}.");
                }
            }

            // Orders at or over the retry limit are absent from ordersToRemove and so remain in
            // the caller's list.
            orderResponses.RemoveAll(x => ordersToRemove.Contains(x.OrderId));
        }

        /// <summary>
        /// Removes invalid orders from the order responses where there are error results
        /// </summary>
        /// <param name="orderResponses"></param>
        /// <returns></returns>
        public List<OrderResponse> RemoveInvalidOrders(List<OrderResponse> orderResponses)
        {
            // Orders with at least one error result are moved from orderResponses into the
            // returned list. The selection is copied with ToList first, because removing from a
            // list while enumerating it would throw.
            List<OrderResponse> invalidOrders = new();            
            var invalidOrderLines = orderResponses.Where(x => x.ErrorResults.Count > 0).ToList();
            foreach (var invalidOrder in invalidOrderLines)
            {
                orderResponses.Remove(invalidOrder);
                invalidOrders.Add(invalidOrder);
            }
            return invalidOrders;
        }

        /// <summary>
        /// Removes invalid/duplicated order lines for any order
        /// </summary>
        /// <param name="orderResponses"></param>
        /// <returns></returns>
        public List<OrdersResponseOrderDetail> RemoveInvalidOrderLines(List<OrderResponse> orderResponses)
        {
            // Passing true makes GetInvalidOrderLines remove each flagged line from its order's
            // OrderDetails as well as return it.
            return GetInvalidOrderLines(orderResponses, true);
        }

        /// <summary>
        /// Get Invalid order lines in all orders responses
        /// </summary>
        /// <param name="orderResponses"></param>
        /// <param name="removeOrderLine"></param>
        /// <returns></returns>             
        private List<OrdersResponseOrderDetail> GetInvalidOrderLines(List<OrderResponse> orderResponses, bool removeOrderLine = false)
        {
            //Set default values
            List<OrdersResponseOrderDetail> invalidOrderLines = new();
            // Uses the same flagging rule as RemoveWaitingOrders, where any validation or
            // duplicate result marks a line.
            var invalidOrderLinesByOrderNumber = orderResponses.SelectMany(x => x.OrderDetails).Where(x => x.ValidationResults.Count > 0 || x.DuplicateResults.Count > 0)
                .GroupBy(x => x.OrderId).ToDictionary(x => x.Key, x => x.ToList());
            var orderResponseByOrderNumber = orderResponses.ToDictionary(x => x.OrderId);

            foreach (var invalidOrderLine in invalidOrderLinesByOrderNumber)
            {
                if (orderResponseByOrderNumber.TryGetValue(invalidOrderLine.Key, out OrderResponse orderResponse))
                {
                    foreach (var invalidOrderLine1 in invalidOrderLinesByOrderNumber[invalidOrderLine.Key])
                    {
                        // With removeOrderLine false, the orders are left untouched and the lines
                        // are only reported.
                        if (removeOrderLine)
                        {
                            orderResponse.OrderDetails.Remove(invalidOrderLine1);
                        }
                        invalidOrderLines.Add(invalidOrderLine1);
                    }
                };
            }

            return invalidOrderLines;
        }
    }
}
