using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// A row of the PCS ProductRetailSpecial table: a special price and cost of a product for a
    /// company, optionally limited to a date range.
    /// </summary>
    internal class DbPcsProductRetailSpecial
    {
        private const string SelectActiveSql = "SELECT [fldProductCode], [fldProductRetailSpecialCompanyID], [fldProductRetailSpecialStartDate], [fldProductRetailSpecialEndDate], [fldProductRetailSpecialDateDependent], [fldProductRetailSpecialCost], [ProductRetailSpecialPrice] FROM [ProductRetailSpecial] WHERE [fldProductRetailSpecialActive] = 1";

        public string fldProductCode { get; set; }
        public int fldProductRetailSpecialCompanyID { get; set; }
        public DateTime fldProductRetailSpecialStartDate { get; set; }
        public DateTime fldProductRetailSpecialEndDate { get; set; }
        public bool fldProductRetailSpecialDateDependent { get; set; }
        public decimal? fldProductRetailSpecialCost { get; set; }
        public decimal? ProductRetailSpecialPrice { get; set; }

        private DbPcsProductRetailSpecial(SqlDataReader drReader)
        {
            fldProductCode = drReader["fldProductCode"] as string;
            fldProductRetailSpecialCompanyID = Convert.ToInt32(drReader["fldProductRetailSpecialCompanyID"]);
            fldProductRetailSpecialStartDate = drReader["fldProductRetailSpecialStartDate"] as DateTime? ?? DateTime.MinValue;
            fldProductRetailSpecialEndDate = drReader["fldProductRetailSpecialEndDate"] as DateTime? ?? DateTime.MaxValue;
            fldProductRetailSpecialDateDependent = drReader["fldProductRetailSpecialDateDependent"] as bool? ?? false;
            fldProductRetailSpecialCost = drReader["fldProductRetailSpecialCost"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(drReader["fldProductRetailSpecialCost"]);
            ProductRetailSpecialPrice = drReader["ProductRetailSpecialPrice"] == DBNull.Value ? (decimal?)null : Convert.ToDecimal(drReader["ProductRetailSpecialPrice"]);
        }

        public static List<DbPcsProductRetailSpecial> LoadAllActive(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var list = new List<DbPcsProductRetailSpecial>();
            using (var scCommand = new SqlCommand(SelectActiveSql, scConnection, stTransaction))
            using (var drReader = scCommand.ExecuteReader())
            {
                while (drReader.Read())
                    list.Add(new DbPcsProductRetailSpecial(drReader));
            }
            return list;
        }

        public static async Task<List<DbPcsProductRetailSpecial>> LoadAllActiveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var list = new List<DbPcsProductRetailSpecial>();
            using (var scCommand = new SqlCommand(SelectActiveSql, scConnection, stTransaction))
            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                while (await drReader.ReadAsync())
                    list.Add(new DbPcsProductRetailSpecial(drReader));
            }
            return list;
        }
    }
}
