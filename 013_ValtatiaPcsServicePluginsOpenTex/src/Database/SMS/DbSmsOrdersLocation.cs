using System;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Database.SMS
{
    /// <summary>
    /// The SMS [OrdersLocation] table: the locations an order is picked from.
    /// </summary>
    public static class DbSmsOrdersLocation
    {
        /// <summary>
        /// The lowest location ID, which EDI orders are placed in; null when there are no locations.
        /// </summary>
        public static async Task<int?> GetMinLocation(SqlConnection sqlConnection, SqlTransaction transaction = null)
        {
            using var cmd = new SqlCommand("SELECT MIN([OrdersLocationID]) FROM [OrdersLocation]", sqlConnection, transaction) { CommandTimeout = DbSmsOrders.SQLTIMEOUT };
            var value = await cmd.ExecuteScalarAsync();
            return value == null || value is DBNull ? null : Convert.ToInt32(value);
        }
    }
}
