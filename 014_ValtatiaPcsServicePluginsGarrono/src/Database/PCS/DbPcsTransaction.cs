/*
 * Declares no fields or operations; its only member is a parameterless constructor with an empty
 * body.
 */
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using System.Data.SqlClient;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Request;
using Valtatia.PcsServicePlugins.Syrelix.Extensions;

namespace Valtatia.PcsServicePlugins.Garronor.Database.PCS
{
    public class DbPcsTransaction
    {
        public DbPcsTransaction()
        {
        }
    }
}
