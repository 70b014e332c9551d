using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    /// <summary>
    /// An SMS [Company] row as the purchase order sync reads it: the company and its ERP number
    /// (IntegrationSystemCompanyID, the ERP location of its purchase orders).
    /// </summary>
    public class DbSmsCompany
    {
        private static readonly string[] COLUMNS = { "CompanyID", "CompanyName", "IntegrationSystemCompanyID" };
        private const string WHERE_INTEGRATION = "[IntegrationSystemCompanyID] IS NOT NULL AND [IntegrationSystemCompanyID] <> ''";

        public int CompanyID { get; private set; }

        public string CompanyName { get; private set; }

        public string IntegrationSystemCompanyID { get; private set; }

        private static async Task<List<DbSmsCompany>> LoadAsync(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            List<DbSmsCompany> lstCompanies = new List<DbSmsCompany>();
            using (SqlCommand scCommand = SmsTable.Select("Company", COLUMNS, astrWhere, aspParams, null, scConnection, stTransaction))
            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
                while (await drReader.ReadAsync())
                    lstCompanies.Add(new DbSmsCompany
                    {
                        CompanyID = SmsTable.Read<int>(drReader, "CompanyID"),
                        CompanyName = SmsTable.Read<string>(drReader, "CompanyName"),
                        IntegrationSystemCompanyID = SmsTable.Read<string>(drReader, "IntegrationSystemCompanyID")
                    });
            return lstCompanies;
        }

        public static List<DbSmsCompany> LoadAllActive(SqlConnection scConnection, SqlTransaction stTransaction = null) =>
            LoadAsync(new[] { "[CompanyInactive] = 0" }, null, scConnection, stTransaction).GetAwaiter().GetResult();

        /// <summary>
        /// The company with the ID, or null.
        /// </summary>
        public static async Task<DbSmsCompany> LoadByIDAsync(int intCompanyID, SqlConnection scConnection, SqlTransaction stTransaction = null) =>
            (await LoadAsync(new[] { "[CompanyID] = @CompanyID" }, new[] { SmsTable.Param("@CompanyID", SqlDbType.Int, intCompanyID) }, scConnection, stTransaction)).FirstOrDefault();

        /// <summary>
        /// The companies with an ERP number, by company ID.
        /// </summary>
        public static async Task<Dictionary<int, DbSmsCompany>> LoadByIntegrationSystemCompanyIDAsync(SqlConnection scConnection, SqlTransaction stTransaction = null) =>
            (await LoadAsync(new[] { WHERE_INTEGRATION }, null, scConnection, stTransaction)).ToDictionary(c => c.CompanyID);

        /// <summary>
        /// The companies with an ERP number, by that number (the purchase orders' location code).
        /// </summary>
        public static async Task<Dictionary<string, DbSmsCompany>> LoadByBusinessCentralLocationAsync(SqlConnection scConnection, SqlTransaction stTransaction = null) =>
            (await LoadAsync(new[] { WHERE_INTEGRATION }, null, scConnection, stTransaction)).ToDictionary(c => c.IntegrationSystemCompanyID);
    }

    /// <summary>
    /// An SMS [Employee] row, found by its operator code.
    /// </summary>
    public class DbSmsEmployee
    {
        public int EmployeeID { get; private set; }

        /// <summary>
        /// Null when no employee has the code.
        /// </summary>
        public static async Task<DbSmsEmployee> LoadByCodeAsync(int intEmployeeCode, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = new SqlCommand("SELECT TOP (1) [EmployeeID] FROM [Employee] WHERE [EmployeeCode] = @EmployeeCode", scConnection, stTransaction) { CommandTimeout = SmsTable.SQLTIMEOUT })
            {
                scCommand.Parameters.Add("@EmployeeCode", SqlDbType.Int).Value = intEmployeeCode;
                object objID = await scCommand.ExecuteScalarAsync();
                return objID == null || objID is System.DBNull ? null : new DbSmsEmployee { EmployeeID = System.Convert.ToInt32(objID) };
            }
        }
    }
}
