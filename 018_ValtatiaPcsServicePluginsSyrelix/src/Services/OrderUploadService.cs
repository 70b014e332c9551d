/*
 * Builds sales order requests from SMS orders in a date window and sends them through the injected
 * client. UploadOrders computes the window, runs the upload timestamp step and the order query on
 * one connection, and converts the rows with CreateSalesOrderRequest. It then merges the
 * conversion's errors and successes into the client's result. Conversion is per order: an order
 * whose ids or quantities cannot be read is reported and left out, while the others are still
 * sent.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.Logging;
using Valtatia.PcsServicePlugins.Syrelix.Api;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Request;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using FluentResults;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    /// <summary>
    /// Handles order uploads into SyreLix
    /// </summary>
    public class OrderUploadService : IOrderUploadService
    {
        private readonly ISyrelixClient syrelixClient;

        /// <summary>
        /// The client is held for the service's lifetime and used only by UploadOrders.
        /// </summary>
        public OrderUploadService(ISyrelixClient syrelixClient)
        {
            this.syrelixClient = syrelixClient;
        }

        public async Task<Result> UploadOrders(UploadOrderConfig orderConfig, IPluginDatabaseService pluginDatabaseService)
        {
            // The window runs from OrderUploadStartDateCutoff days back to
            // OrderUploadEndDateCutoff days ahead, so with 7 and 2 it spans nine days around now.
            DateTime startDate = DateTime.Now.AddDays(-orderConfig.OrderUploadStartDateCutoff);
            DateTime endDate = DateTime.Now.AddDays(orderConfig.OrderUploadEndDateCutoff);

            using var sqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
            await sqlConnection.OpenAsync();

            //Set order
            await DbSmsOrders.SetUploadTimeStampAsync(sqlConnection, startDate, endDate, orderConfig.OrderUploadDelay, null);

            // The timestamp step runs before this query, using the same window and connection,
            // with OrderUploadDelay passed to it.
            var orders = await DbSmsOrders.GetOrdersForUploadAsync(sqlConnection, startDate, endDate, null, true);

            var salesOrderRequests = CreateSalesOrderRequest(orders);

            // salesOrderRequests carries the valid requests even when some orders failed to
            // build, so ValueOrDefault is read to get them.
            var result = await syrelixClient.UpdateOrders(salesOrderRequests.ValueOrDefault, orderConfig, sqlConnection);

            // Conversion errors and successes are added to the client's result, so the caller sees
            // both build and upload outcomes in one Result.
            result.WithErrors(salesOrderRequests.Errors);
            result.WithSuccesses(salesOrderRequests.Successes);
            return result;

        }


        private Result<List<CreateSalesOrderRequest>> CreateSalesOrderRequest(List<DbSmsOrders> orders)
        {
            List<IError> lstErrors = new();
            List<ISuccess> lstSuccesses = new();
            List<CreateSalesOrderRequest> lstOrderRequests = new();
            foreach (var order in orders)
            {
                try
                {
                    // ToList runs the line mapping inside the try. A bad line id or quantity
                    // therefore throws here and drops the whole order rather than failing later.
                    var orderDetails = order.OrderLines.Select(detail => new CreateSalesOrderDetail
                    {
                        OrderItemId = ParseExternalOrderId(detail.ExternalOrderLineID),
                        ItemCode = detail.Product.ProductPLUCode,
                        Quantity = GetQuantity(detail),
                        Status = 0
                    }).ToList();

                    // A null carton count becomes 0, and the comment is always fixed text.
                    var salesOrder = new CreateSalesOrderRequest
                    {
                        OrderId = ParseExternalOrderId(order.ExternalOrderID),
                        CustomerCode = order.Customer.CompanyCode,
                        Comment = "N/A",
                        CartonCount = order.OrderCartonCount.GetValueOrDefault(),
                        OrderRow = order, //This Values is unmapped and is only used within the plugin
                        OrderDetails = orderDetails
                    };

                    lstOrderRequests.Add(salesOrder);
                    lstSuccesses.Add(new Success($"Order SyreLix ID: {order.ExternalOrderID}, SMS ID: {order.OrderID} successfully created."));
                }
                catch (Exception ex)
                {
                    // The error records the message and stack trace, and the loop carries on with
                    // the next order.
                    lstErrors.Add(new Error($"Failed to create Order SyreLix ID: {order.ExternalOrderID}, SMS ID: {order.OrderID} Message: {ex.Message} \\n StackTrace: {ex.StackTrace}"));
                }
            }
            // Attaching errors marks the Result as failed while it still carries every request
            // that was built.
            if (lstErrors.Count > 0)
            {
                return Result.Ok(lstOrderRequests).WithSuccesses(lstSuccesses).WithErrors(lstErrors);
            }
            return Result.Ok(lstOrderRequests).WithSuccesses(lstSuccesses);
        }

        // Helper method to parse ExternalOrderID safely
        private int ParseExternalOrderId(string externalOrderID)
        {
            //SyreLix requires an integer value for the external orderId field
            if (int.TryParse(externalOrderID, out int result))
            {
                return result;
            }
            // Text such as "123" becomes 123. Null, empty or non-numeric text throws, and the
            // caller's loop turns that into a skipped order.
            throw new Exception($"Invalid ExternalOrderID: {externalOrderID} cannot be parsed to an integer.");
        }

        // Helper method to determine quantity
        private decimal GetQuantity(DbSmsOrdersDetails ordersDetail)
        {
            // Weight-based lines use the weight rounded up to two decimals: 1.234 becomes 123.4,
            // the ceiling gives 124, then 1.24. Math.Pow yields 100 as a double, which is cast to
            // decimal.
            if (ordersDetail.OrderItemWeightBased && ordersDetail.OrderItemWeight.HasValue)
            {
                // Round up to 2 decimal places
                return Math.Ceiling(ordersDetail.OrderItemWeight.Value * (decimal)Math.Pow(10, 2)) / (decimal)Math.Pow(10, 2);
            }
            // A weight-based line with no weight does not fall back to the quantity; it reaches
            // the throw below.
            if (!ordersDetail.OrderItemWeightBased && ordersDetail.OrderItemQuantity.HasValue)
            {
                return ordersDetail.OrderItemQuantity.Value;
            }
            throw new Exception($"Invalid order detail: neither weight nor quantity is available for OrderDetailsID: {ordersDetail.OrderDetailsID}.");
        }
    }
}
