/*
 * Sends SMS orders from a date window around the current time to the Syrelix client as sales order
 * requests. The orders are read on one open connection and converted one at a time, with
 * conversion failures recorded rather than thrown. The converted list is then uploaded on that
 * same connection. Messages from building and from uploading are merged into the single returned
 * result.
 */
using Valtatia.PcsServicePlugins.Garronor.Api;
using Valtatia.PcsServicePlugins.Garronor.Config;
using Valtatia.PcsServicePlugins.Garronor.Contracts;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Request;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.Garronor.Services
{
    public class OrderUploadService : IOrderUploadService
    {
        private SyrelixClient syrelixClient;
        public OrderUploadService(SyrelixClient syrelixClient)
        {
            this.syrelixClient = syrelixClient;
        }

        public async Task<Result> UploadOrders(UploadOrderConfig orderConfig, IPluginDatabaseService pluginDatabaseService)
        {
            // The window runs from StartDateCutoff days before now to EndDateCutoff days after it:
            // cutoffs of 7 and 2 cover nine days.
            DateTime startDate = DateTime.Now.AddDays(-orderConfig.OrderUploadStartDateCutoff);
            DateTime endDate = DateTime.Now.AddDays(orderConfig.OrderUploadEndDateCutoff);

            using (SqlConnection sqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString))
            {
                await sqlConnection.OpenAsync();

                var sqlOrders = await DbSmsOrders.GetOrdersForUploadAsync(sqlConnection, startDate, endDate, null, true);

                Result<List<CreateSalesOrderRequest>> salesOrderRequests = CreateSalesOrderRequest(sqlOrders);
                // ValueOrDefault is used because Value throws on a failed result, and this result
                // becomes failed as soon as any order's errors are added.
                var result = await syrelixClient.UpdateOrders(salesOrderRequests.ValueOrDefault, orderConfig, sqlConnection);
                result.WithErrors(salesOrderRequests.Errors);
                result.WithSuccesses(salesOrderRequests.Successes);
                return result;
            }
        }

        /// <summary>
        /// An order whose id, line id or quantity cannot be converted throws inside the Select and
        /// is skipped whole. The other orders still go out, and the result carries one error for
        /// each skipped order.
        /// </summary>
        private Result<List<CreateSalesOrderRequest>> CreateSalesOrderRequest(List<DbSmsOrders> orders)
        {
            List<IError> errors = new List<IError>();
            List<ISuccess> successes = new List<ISuccess>();
            List<CreateSalesOrderRequest> salesOrderRequests = new List<CreateSalesOrderRequest>();
            foreach (var order in orders)
            {
                try
                {
                    salesOrderRequests.Add(new CreateSalesOrderRequest()
                    {
                        OrderId = ParseExternalOrderId(order.ExternalOrderID),
                        CustomerCode = order.Customer.CompanyCode,
                        Comment = order.OrderInstructions,
                        OrderRow = order,
                        OrderDetails = order.OrderLines.Select(detail => new CreateSalesOrderDetail()
                        {
                            OrderItemId = ParseExternalOrderId(detail.ExternalOrderLineID),
                            ItemCode = detail.Product.ProductPLUCode,
                            Quantity = GetQuantity(detail),
                            PackerComment = detail.OrderItemNote,
                            Status = (int)OrderStatus.Approved
                        }).ToList()
                    });

                    successes.Add(new Success($"Order SyreLix ID: {order.ExternalOrderID}, SMS ID: {order.OrderID} successfully created."));
                }
                catch (Exception ex)
                {
                    errors.Add(new Error($"Failed to create Order SyreLix ID: {order.ExternalOrderID}, SMS ID: {order.OrderID} Message: {ex.Message} \\n StackTrace: {ex.StackTrace}"));
                }
            }

            return errors.Count > 0 
                ? Result.Ok(salesOrderRequests).WithSuccesses(successes).WithErrors(errors) 
                : Result.Ok(salesOrderRequests).WithSuccesses(successes);
        }

        /// <summary>
        /// Throws instead of returning a default so the caller's catch drops the order: "512" gives
        /// 512, while "A12" or null throws.
        /// </summary>
        private int ParseExternalOrderId(string externalOrderID)
        {
            if (int.TryParse(externalOrderID, out int result))
            {
                return result;
            }
            throw new Exception($"Invalid ExternalOrderID: {externalOrderID} cannot be parsed to an integer.");
        }

        private decimal GetQuantity(DbSmsOrdersDetails ordersDetail)
        {
            if (ordersDetail.OrderItemWeightBased && ordersDetail.OrderItemWeight.HasValue)
            {
                // A weight is rounded up to two decimals: 1.2341 times 100 is 123.41, the ceiling
                // is 124, and dividing by 100 gives 1.24.
                return Math.Ceiling(ordersDetail.OrderItemWeight.Value * (decimal)Math.Pow(10, 2)) / (decimal)Math.Pow(10, 2);
            }
            else if (!ordersDetail.OrderItemWeightBased && ordersDetail.OrderItemQuantity.HasValue)
            {
                return ordersDetail.OrderItemQuantity.Value;
            }

            // A weight-based line with no weight, or a counted line with no quantity, ends here
            // and drops its whole order.
            throw new Exception($"Invalid order detail: neither weight nor quantity is available for OrderDetailsID: {ordersDetail.OrderDetailsID}.");
        }
    }
}
