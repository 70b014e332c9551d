/*
 * Holds no state; its only member is an empty parameterless constructor.
 */
using System.Data.SqlClient;
using Valtatia.PcsServicePlugins.Syrelix.Extensions;

namespace Valtatia.PcsServicePlugins.Garronor.Database.PCS
{
    public class DbPcsTransactionAdditional
    {
        public DbPcsTransactionAdditional()
        {
        }
    }
}
