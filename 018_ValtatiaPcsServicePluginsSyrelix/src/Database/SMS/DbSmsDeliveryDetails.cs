using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>
    /// An SMS [DeliveryDetails] row: one order on a delivery run.
    /// </summary>
    public class DbSmsDeliveryDetails : SqlTableRecord
    {
        public int DeliveryDetailsID { get; set; }
        public int DeliveryID { get; set; }
        public int OrderID { get; set; }
        public string DeliveryInstructions { get; set; }
        public bool DeliveryComplete { get; set; }

        protected override string TableName => "DeliveryDetails";
        protected override string[] KeyColumns => new[] { "DeliveryDetailsID" };
        protected override bool IdentityKey => true;
        protected override void SetIdentity(object objValue) => DeliveryDetailsID = System.Convert.ToInt32(objValue);

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("DeliveryDetailsID", DeliveryDetailsID), ("DeliveryID", DeliveryID), ("OrderID", OrderID), ("DeliveryInstructions", DeliveryInstructions),
            ("DeliveryComplete", DeliveryComplete)
        };

        private const string SELECT = "SELECT [DeliveryDetailsID], [DeliveryID], [OrderID], [DeliveryInstructions], [DeliveryComplete] FROM [DeliveryDetails]";

        private static DbSmsDeliveryDetails Read(System.Data.SqlClient.SqlDataReader r) => new DbSmsDeliveryDetails
        {
                DeliveryDetailsID = Get<int>(r, "DeliveryDetailsID"),
                DeliveryID = Get<int>(r, "DeliveryID"),
                OrderID = Get<int>(r, "OrderID"),
                DeliveryInstructions = Get<string>(r, "DeliveryInstructions"),
                DeliveryComplete = Get<bool>(r, "DeliveryComplete")
        };

    }
}
