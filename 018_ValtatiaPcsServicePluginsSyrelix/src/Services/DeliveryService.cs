/*
 * Attaches SMS orders to delivery runs in the SMS database. For each order it picks a truck run
 * and loads the customer company for its delivery note. It then either adds a detail line to an
 * existing delivery header for the despatch date and truck run, or creates a new header and its
 * first detail inside a transaction. A failure on one order is recorded and the loop continues
 * with the next.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Syrelix.Api;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.SMSOrders;
using Valtatia.SMSOrders.Data;
using FluentResults;

using PlantControlSystem.Service.DataContracts;

using Error = FluentResults.Error;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    public class DeliveryService : IDeliveryService
    {
        public async Task<Result> CreateDeliveries(DeliveryConfig deliveryConfig, IPluginDatabaseService pluginDatabaseService, List<(int orderId, SMSOrder order)> smsOrders)
        {
            using var sqlConnection =  new SqlConnection(pluginDatabaseService.SmsConnectionString);

            await sqlConnection.OpenAsync();

            List<ExceptionalError> results = new List<ExceptionalError>();

            var truckRuns = await DbSmsVehicle.GetByIntegrationSystemVehicleID(sqlConnection, null, false);

            foreach (var orders in smsOrders)
            {
                // Declared per order, so the catch block rolls back only a transaction this order
                // started; the existing-header path never opens one.
                SqlTransaction? transaction = null;

                try
                {
                    var truckRunId = deliveryConfig.DefaultTruckRun;

                    // The vehicle dictionary is keyed by integration system vehicle id and is
                    // looked up here with the tuple's orderId; without a match, the configured
                    // default truck run is used.
                    if (truckRuns.TryGetValue(orders.orderId, out var truckRun))
                    {
                        truckRunId = truckRun.VehicleID;
                    }
                    
                    // A null company would throw when its delivery note is read below; like any
                    // other failure, that is caught per order.
                    var company = await DbSmsCompany.LoadByIDAsync(orders.order.CustomerID, sqlConnection);
                    
                    // Orders for the same despatch date and truck run share one header, so only
                    // the first such order creates it.
                    var existingDelivery = await DbSmsDelivery.GetDeliveryHeaderAsync(sqlConnection, orders.order.DespatchDate, truckRunId);

                    if (existingDelivery != null)
                    {
                        var details = CreateDeliveryDetails(existingDelivery.DeliveryID, orders.order.OrderID, company.CompanyDeliveryNote);

                        // This path saves a single detail row with no transaction.
                        await details.SaveAsync(sqlConnection);
                        
                        continue;
                    }

                    transaction = sqlConnection.BeginTransaction();

                    // DeliveryDate keeps only the date part of DespatchDate, dropping the time.
                    var delivery = new DbSmsDelivery
                    {
                        VehicleID = truckRunId,
                        EmployeeID = deliveryConfig.SmsDeliveryEmployee.EmployeeID,
                        DeliveryDate = orders.order.DespatchDate.Date,
                    };

                    // The header is saved first because its DeliveryID is read afterwards to link
                    // the detail; both saves are committed or rolled back together.
                    await delivery.SaveAsync(sqlConnection, transaction);

                    var deliveryDetails = CreateDeliveryDetails(delivery.DeliveryID, orders.order.OrderID, company.CompanyDeliveryNote);

                    await deliveryDetails.SaveAsync(sqlConnection, transaction);

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction?.Rollback();

                    results.Add(new ExceptionalError($"Exception caught in DeliveryService.CreateDeliveries could not save delivery for order Id {orders.order.OrderID}", ex));
                }
            }

            if (results.Count == 0)
            {
                return Result.Ok();
            }

            // Errors are attached to an Ok result; in FluentResults any error reason makes
            // IsFailed true, so the caller still sees a failure listing every order that could not
            // be saved.
            return Result.Ok().WithErrors(results);
        }

        /// <summary>
        /// Builds an incomplete detail line linking an order to a delivery header; a null delivery
        /// note is stored as an empty string.
        /// </summary>
        private DbSmsDeliveryDetails CreateDeliveryDetails(int deliveryId, int orderId, string deliveryNote)
        {
            var deliveryDetails = new DbSmsDeliveryDetails
            {
                DeliveryID = deliveryId,
                OrderID = orderId,
                DeliveryInstructions = deliveryNote ?? string.Empty,
                DeliveryComplete = false,
            };

            return deliveryDetails;
        }
    }
}
