using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>
    /// An SMS [ProductLocation] row; ProductLocationIntegrationID holds the warehouse's bin id.
    /// </summary>
    public class DbSmsProductLocation : SqlTableRecord
    {
        public int ProductLocationID { get; set; }
        public string ProductLocationDescription { get; set; }
        public bool ProductLocationActive { get; set; }
        public string ProductLocationIntegrationID { get; set; }
        public int? SortOrder { get; set; }

        protected override string TableName => "ProductLocation";
        protected override string[] KeyColumns => new[] { "ProductLocationID" };
        protected override bool IdentityKey => true;
        protected override void SetIdentity(object objValue) => ProductLocationID = System.Convert.ToInt32(objValue);

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("ProductLocationID", ProductLocationID), ("ProductLocationDescription", ProductLocationDescription), ("ProductLocationActive", ProductLocationActive), ("ProductLocationIntegrationID", ProductLocationIntegrationID),
            ("SortOrder", SortOrder)
        };

        private const string SELECT = "SELECT [ProductLocationID], [ProductLocationDescription], [ProductLocationActive], [ProductLocationIntegrationID], [SortOrder] FROM [ProductLocation]";

        private static DbSmsProductLocation Read(System.Data.SqlClient.SqlDataReader r) => new DbSmsProductLocation
        {
                ProductLocationID = Get<int>(r, "ProductLocationID"),
                ProductLocationDescription = Get<string>(r, "ProductLocationDescription"),
                ProductLocationActive = Get<bool>(r, "ProductLocationActive"),
                ProductLocationIntegrationID = Get<string>(r, "ProductLocationIntegrationID"),
                SortOrder = Get<int?>(r, "SortOrder")
        };

        /// <summary>
        /// All locations, by the warehouse's bin id (those that have a numeric one) and by description.
        /// </summary>
        public static async Task<SmsProductLocations> LoadProductLocationsAsync(SqlConnection conn, SqlTransaction trans = null)
        {
            var locations = new SmsProductLocations();
            foreach (var location in await LoadAsync(SELECT, Read, conn, trans))
            {
                if (int.TryParse(location.ProductLocationIntegrationID, out var id))
                    locations.LocationsByInt[id] = location;
                if (location.ProductLocationDescription != null)
                    locations.LocationsByString.Add(location.ProductLocationDescription, location);
            }
            return locations;
        }
    }

    public class SmsProductLocations
    {
        public Dictionary<int, DbSmsProductLocation> LocationsByInt { get; } = new Dictionary<int, DbSmsProductLocation>();
        public LowerCaseKeyDictionary<DbSmsProductLocation> LocationsByString { get; } = new LowerCaseKeyDictionary<DbSmsProductLocation>();
    }
}
