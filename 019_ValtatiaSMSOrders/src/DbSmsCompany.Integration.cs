using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// Company look-ups of the ERP plug-ins: the active companies, and the companies that carry an
    /// ERP number (IntegrationSystemCompanyID, the ERP location of a purchase order).
    /// </summary>
    public partial class DbSmsCompany
    {
        private const string WHERE_INTEGRATION = "[IntegrationSystemCompanyID] IS NOT NULL AND [IntegrationSystemCompanyID] <> ''";

        public static List<DbSmsCompany> LoadAllActive(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new[] { "[CompanyInactive] = 0" }, null, null, scConnection, stTransaction))
                return LoadFromCommandList(scCommand);
        }

        /// <summary>
        /// The companies with an ERP number, by company ID.
        /// </summary>
        public static async Task<Dictionary<int, DbSmsCompany>> LoadByIntegrationSystemCompanyIDAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new[] { WHERE_INTEGRATION }, null, null, scConnection, stTransaction))
                return (await LoadFromCommandListAsync(scCommand)).ToDictionary(c => c.CompanyID);
        }

        /// <summary>
        /// The companies with an ERP number, by that number (the purchase orders' location code).
        /// </summary>
        public static async Task<Dictionary<string, DbSmsCompany>> LoadByBusinessCentralLocationAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new[] { WHERE_INTEGRATION }, null, null, scConnection, stTransaction))
                return (await LoadFromCommandListAsync(scCommand)).ToDictionary(c => c.IntegrationSystemCompanyID);
        }
    }
}
