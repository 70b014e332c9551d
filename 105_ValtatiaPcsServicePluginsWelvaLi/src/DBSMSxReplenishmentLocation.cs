/*
 * Lists every replenishment location with its company code, order and pallet location IDs and last
 * GAP sales sync date, sorted by OrderLocationID. It also updates chosen columns of one location
 * by key. Update builds its SET clause from the names of the SqlParameters it receives, so a
 * caller changes LastGAPSalesSyncDate by passing a parameter named @LastGAPSalesSyncDate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSxReplenishmentLocation
    {
        public DBSMSxReplenishmentLocation()
        {
        }

        internal static DataTable GetReplenishmentLocation(SqlConnection sqlConn)
        {
            // The inner join drops locations whose CompanyID has no Company row. Fill opens a
            // closed connection by itself, unlike Update, which needs the connection open.
            string selectCommand =
                "SELECT [xReplenishmentLocation].ReplenishmentLocationID, [xReplenishmentLocation].CompanyID, [Company].CompanyCode " +
                ", [xReplenishmentLocation].OrderLocationID, [xReplenishmentLocation].PalletLocationID, [xReplenishmentLocation].LastGAPSalesSyncDate  " +
                " FROM [xReplenishmentLocation] " +
                " INNER JOIN [Company] ON [xReplenishmentLocation].CompanyID = [Company].CompanyID ORDER BY [OrderLocationID]";
            using (SqlCommand cmdSelect = new SqlCommand(selectCommand, sqlConn))
            {
                SqlDataAdapter sqlAdapter = new SqlDataAdapter(cmdSelect);
                var selectData = new DataTable("xReplenishmentLocation");
                sqlAdapter.Fill(selectData);
                return selectData;
            }
        }
        internal static void Update(SqlConnection scConnection, int intReplenishmentLocationID, params SqlParameter[] aspParams)
        {
            string strCommand = "";
            var strColumns = new List<string>();
            try
            {
                // For example, one parameter @LastGAPSalesSyncDate yields UPDATE
                // [xReplenishmentLocation] SET [LastGAPSalesSyncDate] = @LastGAPSalesSyncDate
                // WHERE [ReplenishmentLocationID] = @ReplenishmentLocationID. With no parameters
                // the SET list is empty and the statement fails on the server.
                foreach (var curParam in aspParams)
                {
                    if (!curParam.ParameterName.StartsWith("@"))
                    {
                        throw new ApplicationException("Parameter name missing leading '@'. Parameter: " + curParam.ParameterName);
                    }
                    strColumns.Add("[" + curParam.ParameterName.TrimStart('@') + "] = " + curParam.ParameterName);
                }
                strCommand = "UPDATE [xReplenishmentLocation] SET " + string.Join(", ", strColumns.ToArray())
                    + " WHERE [ReplenishmentLocationID] = @ReplenishmentLocationID"; //ReplenishmentLocationID is the PRIMARY KEY

                using (var cmd = new SqlCommand(strCommand, scConnection))
                {
                    cmd.Parameters.Add("@ReplenishmentLocationID", SqlDbType.Int).Value = intReplenishmentLocationID;
                    cmd.Parameters.AddRange(aspParams);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Both the missing-@ check and SQL errors end up here and leave as
                // ApplicationException with the cause as the inner exception.
                throw new ApplicationException("DBSMSxReplenishmentLocation.Update: Error updating record in table \"xReplenishmentLocation\": " + ex.Message, ex);
            }
        }
    }
}
