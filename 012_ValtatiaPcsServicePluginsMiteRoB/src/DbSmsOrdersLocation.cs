using System;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    /// <summary>
    /// An SMS [OrdersLocation] row (the location an imported order is kept under).
    /// </summary>
    public class DbSmsOrdersLocation
    {
        public int OrdersLocationID { get; private set; }

        /// <summary>
        /// The location with the lowest ID, or null when there is none.
        /// </summary>
        public static async Task<DbSmsOrdersLocation> LoadTopRowAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = new SqlCommand("SELECT TOP 1 [OrdersLocationID] FROM [OrdersLocation] ORDER BY [OrdersLocationID]", scConnection, stTransaction) { CommandTimeout = SmsTable.SQLTIMEOUT })
            {
                object objID = await scCommand.ExecuteScalarAsync();
                return objID == null || objID is DBNull ? null : new DbSmsOrdersLocation { OrdersLocationID = Convert.ToInt32(objID) };
            }
        }
    }
}
