/*
 * Holds a static lookup by replenishment Guid that returns null and sends no query to the
 * database.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    public class DBSMSxReplenishmentConfigDetail
    {

        internal static DataTable GetReplenishmentDetails(SqlConnection sqlConn, Guid guidReplenishmentID)
        {
            return null;
        }
    }
}
