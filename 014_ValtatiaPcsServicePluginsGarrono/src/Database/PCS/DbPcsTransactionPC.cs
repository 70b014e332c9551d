/*
 * Declares no fields or behaviour beyond a parameterless constructor whose body is empty, so
 * instances carry no data.
 */
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Syrelix.Extensions;
using System.Data.SqlClient;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Request;

namespace Valtatia.PcsServicePlugins.Garronor.Database.PCS
{
    public class DbPcsTransactionPC
    {
        public DbPcsTransactionPC()
        {
        }
    }
}
