/*
 * Downloads truck runs and mirrors each one as a vehicle row in the SMS database. Download
 * failures are returned with their errors, and an empty download counts as success with a warning.
 * Each run is matched by ID against vehicles loaded once before the loop. A matched row has its
 * fields overwritten, and an unmatched run creates a new row. Each row is saved on the one open
 * connection as it is processed.
 */
using Valtatia.PcsServicePlugins.Syrelix.Api;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsService.Common;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    public class TruckRunService : ITruckRunService
    {
        /// <summary>
        /// Set once in the constructor and used only for the download.
        /// </summary>
        private ISyrelixClient syrelixClient;

        public TruckRunService(ISyrelixClient syrelixClient)
        {
            this.syrelixClient = syrelixClient;
        }

        public async Task<Result> SyncTruckRuns(TruckRunConfig truckRunConfig, IPluginDatabaseService pluginDatabaseService)
        {
            var truckRunsResult = await syrelixClient.DownloadTruckRuns(truckRunConfig);
            if (truckRunsResult.IsFailed)
            {
                // Only the download's errors are copied across, and no database connection is
                // opened on this path.
                return new Result().WithErrors(truckRunsResult.Errors);
            }
            else if (truckRunsResult.Value.TruckRuns == null || truckRunsResult.Value.TruckRuns.Count == 0)
            {
                // A null or empty run list counts as success, so the caller can tell it apart from
                // a failure only by the warning.
                return Result.Ok().WithSuccess(new Warning("No truck runs could be downloaded."));
            }

            // The connection is disposed when the block ends, including when a save throws.
            using (var smsSqlConnection = new SqlConnection(pluginDatabaseService.SmsConnectionString))
            {
                await smsSqlConnection.OpenAsync();

                // Loaded once before the loop, so rows created during this pass are not in the
                // lookup.
                var vehicles = await DbSmsVehicle.GetByIntegrationSystemVehicleID(smsSqlConnection);

                foreach (var truckRun in truckRunsResult.Value.TruckRuns)
                {
                    // The lookup is keyed by run ID, and the key is stored on the row as text.
                    if(!vehicles.TryGetValue(truckRun.Id, out var vehicle))
                    {
                        // Inactive is true unless the status, ignoring case, equals active. A
                        // null, blank or any other status gives an inactive vehicle.
                        var newVehicle = new DbSmsVehicle()
                        {
                            CarPlate = truckRun.Name,
                            IntegrationSystemVehicleID = truckRun.Id.ToString(),
                            VehicleModel = string.Empty,
                            VehicleNote = string.Empty,
                            VehicleInactive = string.IsNullOrWhiteSpace(truckRun.Status)
                            || !truckRun.Status.Equals("active", StringComparison.OrdinalIgnoreCase),
                            SortOrder = truckRun.SortOrder
                        };
                        // Each save goes out on its own, so a failure partway leaves the earlier
                        // runs saved.
                        await newVehicle.SaveAsync(smsSqlConnection);
                    }
                    else
                    {
                        // Model and note keep their stored values, and only the fields supplied by
                        // the run are overwritten.
                        vehicle.CarPlate = truckRun.Name;
                        vehicle.IntegrationSystemVehicleID = truckRun.Id.ToString();
                        vehicle.VehicleInactive = string.IsNullOrWhiteSpace(truckRun.Status)
                            || !truckRun.Status.Equals("active", StringComparison.OrdinalIgnoreCase);
                        vehicle.SortOrder = truckRun.SortOrder;
                        await vehicle.SaveAsync(smsSqlConnection);
                    }
                }

                // Success is reported only after every run has been saved.
                return Result.Ok();
            }
        }
    }
}
