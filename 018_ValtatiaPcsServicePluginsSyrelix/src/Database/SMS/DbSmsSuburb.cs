using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Syrelix.DataStructures;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>
    /// An SMS [Suburb] row.
    /// </summary>
    public class DbSmsSuburb : SqlTableRecord
    {
        public int SuburbID { get; set; }
        public string SuburbName { get; set; }
        public string SuburbPostcode { get; set; }

        protected override string TableName => "Suburb";
        protected override string[] KeyColumns => new[] { "SuburbID" };
        protected override bool IdentityKey => true;
        protected override void SetIdentity(object objValue) => SuburbID = System.Convert.ToInt32(objValue);

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("SuburbID", SuburbID), ("SuburbName", SuburbName), ("SuburbPostcode", SuburbPostcode)
        };

        private const string SELECT = "SELECT [SuburbID], [SuburbName], [SuburbPostcode] FROM [Suburb]";

        private static DbSmsSuburb Read(System.Data.SqlClient.SqlDataReader r) => new DbSmsSuburb
        {
                SuburbID = Get<int>(r, "SuburbID"),
                SuburbName = Get<string>(r, "SuburbName"),
                SuburbPostcode = Get<string>(r, "SuburbPostcode")
        };

        /// <summary>The suburbs by name and postcode (the first row wins).</summary>
        public static async Task<SuburbDictionary<DbSmsSuburb>> LoadSuburbByPostcodeAsync(SqlConnection conn, SqlTransaction trans = null)
        {
            var suburbs = new SuburbDictionary<DbSmsSuburb>();
            foreach (var suburb in await LoadAsync(SELECT + " WHERE [SuburbName] IS NOT NULL", Read, conn, trans))
            {
                var key = new SuburbKey(suburb.SuburbName, suburb.SuburbPostcode);
                if (!suburbs.ContainsKey(key))
                    suburbs.Add(key, suburb);
            }
            return suburbs;
        }
    }
}
