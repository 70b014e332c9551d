using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>
    /// An SMS [Delivery] row: the delivery run of one truck on one day.
    /// </summary>
    public class DbSmsDelivery : SqlTableRecord
    {
        public int DeliveryID { get; set; }
        public int VehicleID { get; set; }
        public int EmployeeID { get; set; }
        public DateTime DeliveryDate { get; set; }

        protected override string TableName => "Delivery";
        protected override string[] KeyColumns => new[] { "DeliveryID" };
        protected override bool IdentityKey => true;
        protected override void SetIdentity(object objValue) => DeliveryID = System.Convert.ToInt32(objValue);

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("DeliveryID", DeliveryID), ("VehicleID", VehicleID), ("EmployeeID", EmployeeID), ("DeliveryDate", DeliveryDate)
        };

        private const string SELECT = "SELECT [DeliveryID], [VehicleID], [EmployeeID], [DeliveryDate] FROM [Delivery]";

        private static DbSmsDelivery Read(System.Data.SqlClient.SqlDataReader r) => new DbSmsDelivery
        {
                DeliveryID = Get<int>(r, "DeliveryID"),
                VehicleID = Get<int>(r, "VehicleID"),
                EmployeeID = Get<int>(r, "EmployeeID"),
                DeliveryDate = Get<DateTime>(r, "DeliveryDate")
        };

        /// <summary>The truck's delivery on the day of deliveryDate; null when there is none.</summary>
        public static async Task<DbSmsDelivery> GetDeliveryHeaderAsync(SqlConnection conn, DateTime deliveryDate, int vehicleId, SqlTransaction trans = null) =>
            (await LoadAsync(SELECT + " WHERE [VehicleID] = @VehicleID AND CAST([DeliveryDate] AS DATE) = @DeliveryDate ORDER BY [DeliveryID]", Read, conn, trans,
                ("@VehicleID", vehicleId), ("@DeliveryDate", deliveryDate.Date))).FirstOrDefault();
    }
}
