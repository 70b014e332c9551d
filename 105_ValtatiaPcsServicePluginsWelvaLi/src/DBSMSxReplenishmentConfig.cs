/*
 * Returns one row per active replenishment whose configuration has an active detail for the given
 * day, joining location, configuration, detail and company. Each row carries the company code and
 * name, the order location, the production day, the number of last-week sales days and the
 * configured product species. The resulting DataTable is named xReplenishmentConfig.
 */
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSxReplenishmentConfig
    {
        internal static DataTable GetActiveReplenishment(SqlConnection sqlConn, string strDayOfWeek)
        {
            // strDayOfWeek is compared as a string to ReplenishmentDay, so it has to match the
            // stored value under the column's collation. A replenishment whose configuration has
            // two active details for that day appears twice.
            string selectCommand =
                "SELECT [xReplenishmentConfig].[ReplenishmentConfigDescription], [Company].[CompanyCode], [Company].[CompanyName] " +
                ", [xReplenishmentLocation].OrderLocationID " +
                ", [xReplenishmentConfigDetail].ReplenishmentDay, [xReplenishmentConfigDetail].ReplenishmentProductionDay, [xReplenishmentConfigDetail].FromLastWeekSalesDays " +
                ", [xReplenishmentConfig].ProductSpecies " +
                "FROM [xReplenishment] " +
                "INNER JOIN [xReplenishmentLocation] ON [xReplenishment].ReplenishmentLocationID = [xReplenishmentLocation].ReplenishmentLocationID " +
                " INNER JOIN [xReplenishmentConfig] ON [xReplenishment].ReplenishmentConfigID = [xReplenishmentConfig].ReplenishmentConfigID " +
                " INNER JOIN [xReplenishmentConfigDetail] ON [xReplenishmentConfig].ReplenishmentConfigID = [xReplenishmentConfigDetail].ReplenishmentConfigID" +
                " INNER JOIN [Company] ON [xReplenishmentLocation].CompanyID = [Company].CompanyID " +
                "WHERE [xReplenishment].ReplenishmentActive=1 " +
                "AND [xReplenishmentConfigDetail].ReplenishmentConfigDetailActive=1 " +
                "AND [xReplenishmentConfigDetail].ReplenishmentDay=@ReplenishmentDay";
            using (SqlCommand cmdSelect = new SqlCommand(selectCommand, sqlConn))
            {
                cmdSelect.Parameters.Add(new SqlParameter("@ReplenishmentDay", strDayOfWeek));
                SqlDataAdapter sqlAdapter = new SqlDataAdapter(cmdSelect);
                var selectData = new DataTable("xReplenishmentConfig");
                sqlAdapter.Fill(selectData);
                return selectData;
            }
        }
    }
}
