using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Database.SMS
{
    /// <summary>
    /// The SMS companies that trade by EDI: active [Company] rows whose [Group] has an EDI address.
    /// </summary>
    public class DbSmsCompany
    {
        /// <summary>
        /// A company's EDI identity: its own address, and the group address its responses go to.
        /// </summary>
        public class CompanyDetails
        {
            public int CompanyID { get; set; }

            public string CompanyName { get; set; }

            public string VendorNo { get; set; }

            public string EdiAddress { get; set; }

            public string GroupEdiAddress { get; set; }
        }

        /// <summary>
        /// The EDI companies keyed by EDI address, by name and by vendor number; the first row wins
        /// where a key repeats, and empty keys are left out.
        /// </summary>
        public static async Task<(Dictionary<string, CompanyDetails>, Dictionary<string, CompanyDetails>, Dictionary<string, CompanyDetails>)> GetCurrentEdiClients(SqlConnection sqlConnection)
        {
            var byEdiAddress = new Dictionary<string, CompanyDetails>();
            var byName = new Dictionary<string, CompanyDetails>();
            var byVendorNo = new Dictionary<string, CompanyDetails>();

            // A company trades by EDI through its group: the group's EDI address is the sender of the
            // group's orders and the receiver of the responses.
            using var cmd = new SqlCommand("SELECT c.[CompanyID], c.[CompanyName], c.[VendorNo], g.[GroupEDIAddress], g.[GroupEDIAddress] FROM [Company] c INNER JOIN [Group] g ON c.[GroupID] = g.[GroupID] WHERE c.[CompanyInactive] = 0 AND ISNULL(g.[GroupEDIAddress], '') <> ''", sqlConnection);
            using var reader = await cmd.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                var company = new CompanyDetails
                {
                    CompanyID = Convert.ToInt32(reader[0]),
                    CompanyName = reader[1] as string,
                    VendorNo = reader[2] as string,
                    EdiAddress = reader[3] as string,
                    GroupEdiAddress = reader[4] as string
                };
                Add(byEdiAddress, company.EdiAddress, company);
                Add(byName, company.CompanyName, company);
                Add(byVendorNo, company.VendorNo, company);
            }

            return (byEdiAddress, byName, byVendorNo);
        }

        private static void Add(Dictionary<string, CompanyDetails> map, string key, CompanyDetails company)
        {
            if (!string.IsNullOrEmpty(key) && !map.ContainsKey(key))
                map.Add(key, company);
        }
    }
}
