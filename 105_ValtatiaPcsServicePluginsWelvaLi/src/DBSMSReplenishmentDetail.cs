/*
 * Loads every ReplenishmentDetail row for one replenishment ID, with all of its columns, into a
 * DataTable named "ReplenishmentDetail".
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Valtatia.Logging;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSReplenishmentDetail
    {
        internal static DataTable GetReplenishmentDetails(SqlConnection sqlConn, Guid guidReplenishmentID)
        {
            // Unlike the weekday query, this one has no active-flag filter, so inactive detail
            // lines are returned as well.
            const string strSQL = "SELECT [ReplenishmentDetail].* FROM [ReplenishmentDetail] WHERE [ReplenishmentDetail].ReplenishmentID=@ReplenishmentID";

            DataTable dataTable;
            using (SqlCommand sqlCommand = new SqlCommand(strSQL, sqlConn))
            {
                //NOTE: do not declare data types for sql parameters
                sqlCommand.Parameters.Add(new SqlParameter("@ReplenishmentID", guidReplenishmentID));

                SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand);
                dataTable = new DataTable("ReplenishmentDetail");
                // With an unknown ID the table is returned empty, not null.
                sqlDataAdapter.Fill(dataTable);
            }

            return dataTable;
        }
    }
}
