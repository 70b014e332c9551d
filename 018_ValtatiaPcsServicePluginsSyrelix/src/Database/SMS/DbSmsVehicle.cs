using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>
    /// An SMS [Vehicle] row: a truck run; IntegrationSystemVehicleID holds the warehouse's route id.
    /// </summary>
    public class DbSmsVehicle : SqlTableRecord
    {
        public int VehicleID { get; set; }
        public string CarPlate { get; set; }
        public string IntegrationSystemVehicleID { get; set; }
        public string VehicleModel { get; set; }
        public string VehicleNote { get; set; }
        public bool VehicleInactive { get; set; }
        public int? SortOrder { get; set; }

        protected override string TableName => "Vehicle";
        protected override string[] KeyColumns => new[] { "VehicleID" };
        protected override bool IdentityKey => true;
        protected override void SetIdentity(object objValue) => VehicleID = System.Convert.ToInt32(objValue);

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("VehicleID", VehicleID), ("CarPlate", CarPlate), ("IntegrationSystemVehicleID", IntegrationSystemVehicleID), ("VehicleModel", VehicleModel),
            ("VehicleNote", VehicleNote), ("VehicleInactive", VehicleInactive), ("SortOrder", SortOrder)
        };

        private const string SELECT = "SELECT [VehicleID], [CarPlate], [IntegrationSystemVehicleID], [VehicleModel], [VehicleNote], [VehicleInactive], [SortOrder] FROM [Vehicle]";

        private static DbSmsVehicle Read(System.Data.SqlClient.SqlDataReader r) => new DbSmsVehicle
        {
                VehicleID = Get<int>(r, "VehicleID"),
                CarPlate = Get<string>(r, "CarPlate"),
                IntegrationSystemVehicleID = Get<string>(r, "IntegrationSystemVehicleID"),
                VehicleModel = Get<string>(r, "VehicleModel"),
                VehicleNote = Get<string>(r, "VehicleNote"),
                VehicleInactive = Get<bool>(r, "VehicleInactive"),
                SortOrder = Get<int?>(r, "SortOrder")
        };

        /// <summary>
        /// The vehicles by the warehouse's route id (those that have a numeric one); inactive ones unless
        /// includeInactive is false.
        /// </summary>
        public static async Task<Dictionary<int, DbSmsVehicle>> GetByIntegrationSystemVehicleID(SqlConnection conn, SqlTransaction trans = null, bool includeInactive = true)
        {
            var vehicles = new Dictionary<int, DbSmsVehicle>();
            foreach (var vehicle in await LoadAsync(SELECT + (includeInactive ? "" : " WHERE [VehicleInactive] = 0"), Read, conn, trans))
            {
                if (int.TryParse(vehicle.IntegrationSystemVehicleID, out var id) && !vehicles.ContainsKey(id))
                    vehicles.Add(id, vehicle);
            }
            return vehicles;
        }
    }
}
