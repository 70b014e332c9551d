/*
 * Reads the active replenishment schedule for one weekday from SQL Server and returns it as a
 * DataTable named "Replenishment", with one row per matching detail line joined to its company.
 */
using System.Data;
using System.Data.SqlClient;
using Valtatia.Logging;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSReplenishment
    {
        internal static DataTable GetActiveReplenishment(SqlConnection sqlConn, string strDayOfWeek)
        {
            // Inner joins drop any replenishment with no detail row or no company row, and a row
            // comes back only when both the header and the detail line are active and the detail
            // day equals the argument; two matching detail lines give two rows for one
            // replenishment.
            const string strSQL = "SELECT [Replenishment].[ReplenishmentDescription], [Company].[CompanyCode], [Company].[CompanyName] , [ReplenishmentDetail].ReplenishmentDay, [ReplenishmentDetail].ReplenishmentProductionDay, [ReplenishmentDetail].FromLastWeekSalesDays, [ReplenishmentDetail].ProductSpecieCodes " +
                "FROM [Replenishment] " +
                "INNER JOIN [ReplenishmentDetail] ON [Replenishment].ReplenishmentID = [ReplenishmentDetail].ReplenishmentID " +
                "INNER JOIN [Company] ON [Replenishment].CompanyID = [Company].CompanyID " +
                "WHERE [Replenishment].ReplenishmentActive=1 AND [ReplenishmentDetail].ReplenishmentDetailActive=1 AND [ReplenishmentDetail].ReplenishmentDay=@ReplenishmentDay";

            DataTable dataTable;
            using (SqlCommand sqlCommand = new SqlCommand(strSQL, sqlConn))
            {
                //NOTE: do not declare data types for sql parameters
                sqlCommand.Parameters.Add(new SqlParameter("@ReplenishmentDay", strDayOfWeek));

                SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand);
                dataTable = new DataTable("Replenishment");
                // Fill opens the connection if it is closed and closes it again afterwards, but
                // leaves an already open one open; with no matches the table keeps its columns and
                // has no rows.
                sqlDataAdapter.Fill(dataTable);
            }

            return dataTable;
        }
    }
}
