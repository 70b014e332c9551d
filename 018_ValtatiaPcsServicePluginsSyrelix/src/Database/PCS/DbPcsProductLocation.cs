using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.PCS
{
    /// <summary>
    /// A PCS [ProductLocation] row; IntegrationSystemProductLocationID holds the warehouse's bin id.
    /// </summary>
    public class DbPcsProductLocation : SqlTableRecord
    {
        public int fldProductLocationID { get; set; }
        public string fldProductLocationDescription { get; set; }
        public bool fldProductLocationActive { get; set; }
        public string IntegrationSystemProductLocationID { get; set; }

        protected override string TableName => "ProductLocation";
        protected override string[] KeyColumns => new[] { "fldProductLocationID" };
        protected override bool IdentityKey => true;
        protected override void SetIdentity(object objValue) => fldProductLocationID = System.Convert.ToInt32(objValue);

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("fldProductLocationID", fldProductLocationID), ("fldProductLocationDescription", fldProductLocationDescription),
            ("fldProductLocationActive", fldProductLocationActive), ("IntegrationSystemProductLocationID", IntegrationSystemProductLocationID)
        };

        /// <summary>
        /// The locations by the warehouse's bin id (those that have a numeric one) and by description.
        /// </summary>
        public class ProductLocations
        {
            public Dictionary<int, DbPcsProductLocation> LocationsByInt { get; } = new Dictionary<int, DbPcsProductLocation>();
            public LowerCaseKeyDictionary<DbPcsProductLocation> LocationsByString { get; } = new LowerCaseKeyDictionary<DbPcsProductLocation>();
        }

        public static async Task<ProductLocations> LoadProductLocationAsync(SqlConnection conn, SqlTransaction trans = null)
        {
            var locations = new ProductLocations();
            foreach (var location in await LoadAsync("SELECT [fldProductLocationID], [fldProductLocationDescription], [fldProductLocationActive], [IntegrationSystemProductLocationID] FROM [ProductLocation]", r => new DbPcsProductLocation
            {
                fldProductLocationID = Get<int>(r, "fldProductLocationID"),
                fldProductLocationDescription = Get<string>(r, "fldProductLocationDescription"),
                fldProductLocationActive = Get<bool>(r, "fldProductLocationActive"),
                IntegrationSystemProductLocationID = Get<string>(r, "IntegrationSystemProductLocationID")
            }, conn, trans))
            {
                if (int.TryParse(location.IntegrationSystemProductLocationID, out var id))
                    locations.LocationsByInt[id] = location;
                if (location.fldProductLocationDescription != null)
                    locations.LocationsByString.Add(location.fldProductLocationDescription, location);
            }
            return locations;
        }
    }
}
