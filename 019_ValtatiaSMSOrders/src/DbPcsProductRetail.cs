using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// A row of the PCS ProductRetail table: the retail price level of a company.
    /// </summary>
    internal class DbPcsProductRetail
    {
        private const string SelectSql = "SELECT [fldProductRetailCompanyID], [fldProductRetailLevel] FROM [ProductRetail]";

        public int fldProductRetailCompanyID { get; set; }
        public int fldProductRetailLevel { get; set; }

        private DbPcsProductRetail(SqlDataReader drReader)
        {
            fldProductRetailCompanyID = Convert.ToInt32(drReader["fldProductRetailCompanyID"]);
            fldProductRetailLevel = drReader.IsDBNull(drReader.GetOrdinal("fldProductRetailLevel")) ? 0 : Convert.ToInt32(drReader["fldProductRetailLevel"]);
        }

        public static List<DbPcsProductRetail> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var list = new List<DbPcsProductRetail>();
            using (var scCommand = new SqlCommand(SelectSql, scConnection, stTransaction))
            using (var drReader = scCommand.ExecuteReader())
            {
                while (drReader.Read())
                    list.Add(new DbPcsProductRetail(drReader));
            }
            return list;
        }

        public static async Task<List<DbPcsProductRetail>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var list = new List<DbPcsProductRetail>();
            using (var scCommand = new SqlCommand(SelectSql, scConnection, stTransaction))
            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                while (await drReader.ReadAsync())
                    list.Add(new DbPcsProductRetail(drReader));
            }
            return list;
        }
    }
}
