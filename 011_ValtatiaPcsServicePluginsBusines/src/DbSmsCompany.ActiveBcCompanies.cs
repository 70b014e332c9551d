/*
 * Loads companies that are active and linked to the integration system, using the caller's
 * connection and transaction, and returns them keyed either by CompanyID or by
 * IntegrationSystemCompanyID.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsCompany : INotifyPropertyChanged
    {
        public async Task<Dictionary<int, DbSmsCompany>> GetActiveBcCompaniesAsync(global::System.Data.SqlClient.SqlConnection conn, global::System.Data.SqlClient.SqlTransaction trans)
        {
            // Only rows with CompanyInactive = 0 and a non-null integration company ID are
            // selected.
            string[] strSelectFilter = new string[] { "[CompanyInactive] = 0 AND [IntegrationSystemCompanyID] IS NOT NULL" };
            using (SqlCommand cmd = CreateSelect(strSelectFilter, null, null, conn, trans))
            {
                var result = await DbSmsCompany.LoadFromCommandListAsync(cmd);
                // ToDictionary throws if two loaded rows share a CompanyID.
                return result.ToDictionary(x => x.CompanyID);
            }
        }
        public async Task<Dictionary<string, DbSmsCompany>> GetActiveBcCompaniesDictAsync(global::System.Data.SqlClient.SqlConnection conn, global::System.Data.SqlClient.SqlTransaction trans)
        {
            // The IS NOT NULL condition keeps null keys out of the dictionary built below, which
            // ToDictionary would reject.
            string[] strSelectFilter = new string[] { "[CompanyInactive] = 0 AND [IntegrationSystemCompanyID] IS NOT NULL" };
            using (SqlCommand cmd = CreateSelect(strSelectFilter, null, null, conn, trans))
            {
                var result = await DbSmsCompany.LoadFromCommandListAsync(cmd);
                // Duplicate integration IDs among active companies make this call throw.
                return result.ToDictionary(x => x.IntegrationSystemCompanyID);
            }
        }
    }
}
