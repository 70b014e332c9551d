using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>
    /// An SMS [Company] row: a customer, found by its CompanyCode (the warehouse's customer code).
    /// </summary>
    public class DbSmsCompany : SqlTableRecord
    {
        public int CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string CompanyCode { get; set; }
        public string CompanyEmailAddress { get; set; }
        public string CompanyTel { get; set; }
        public string CompanyContact { get; set; }
        public string CompanyWebsite { get; set; }
        public bool? CompanyExcludeReport { get; set; }
        public short CompanyTypeID { get; set; }
        public string CompanyDeliveryNote { get; set; }
        public string CompanyNote { get; set; }
        public int? CompanyTruckRunNo { get; set; }
        public int? SuburbID { get; set; }
        public int? StateID { get; set; }
        public short CompanyStatus { get; set; }
        public string CompanyAddress { get; set; }
        public string CompanyPostalAddress { get; set; }
        public string CompanyCustomText1 { get; set; }
        public string CompanyCustomText2 { get; set; }
        public string CompanyCustomText3 { get; set; }
        public string CompanyCustomText5 { get; set; }
        public bool CompanyInactive { get; set; }

        protected override string TableName => "Company";
        protected override string[] KeyColumns => new[] { "CompanyID" };
        protected override bool IdentityKey => true;
        protected override void SetIdentity(object objValue) => CompanyID = System.Convert.ToInt32(objValue);

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("CompanyID", CompanyID), ("CompanyName", CompanyName), ("CompanyCode", CompanyCode), ("CompanyEmailAddress", CompanyEmailAddress),
            ("CompanyTel", CompanyTel), ("CompanyContact", CompanyContact), ("CompanyWebsite", CompanyWebsite), ("CompanyExcludeReport", CompanyExcludeReport),
            ("CompanyTypeID", CompanyTypeID), ("CompanyDeliveryNote", CompanyDeliveryNote), ("CompanyNote", CompanyNote), ("CompanyTruckRunNo", CompanyTruckRunNo),
            ("SuburbID", SuburbID), ("StateID", StateID), ("CompanyStatus", CompanyStatus), ("CompanyAddress", CompanyAddress),
            ("CompanyPostalAddress", CompanyPostalAddress), ("CompanyCustomText1", CompanyCustomText1), ("CompanyCustomText2", CompanyCustomText2), ("CompanyCustomText3", CompanyCustomText3),
            ("CompanyCustomText5", CompanyCustomText5), ("CompanyInactive", CompanyInactive)
        };

        private const string SELECT = "SELECT [CompanyID], [CompanyName], [CompanyCode], [CompanyEmailAddress], [CompanyTel], [CompanyContact], [CompanyWebsite], [CompanyExcludeReport], [CompanyTypeID], [CompanyDeliveryNote], [CompanyNote], [CompanyTruckRunNo], [SuburbID], [StateID], [CompanyStatus], [CompanyAddress], [CompanyPostalAddress], [CompanyCustomText1], [CompanyCustomText2], [CompanyCustomText3], [CompanyCustomText5], [CompanyInactive] FROM [Company]";

        private static DbSmsCompany Read(System.Data.SqlClient.SqlDataReader r) => new DbSmsCompany
        {
                CompanyID = Get<int>(r, "CompanyID"),
                CompanyName = Get<string>(r, "CompanyName"),
                CompanyCode = Get<string>(r, "CompanyCode"),
                CompanyEmailAddress = Get<string>(r, "CompanyEmailAddress"),
                CompanyTel = Get<string>(r, "CompanyTel"),
                CompanyContact = Get<string>(r, "CompanyContact"),
                CompanyWebsite = Get<string>(r, "CompanyWebsite"),
                CompanyExcludeReport = Get<bool?>(r, "CompanyExcludeReport"),
                CompanyTypeID = Get<short>(r, "CompanyTypeID"),
                CompanyDeliveryNote = Get<string>(r, "CompanyDeliveryNote"),
                CompanyNote = Get<string>(r, "CompanyNote"),
                CompanyTruckRunNo = Get<int?>(r, "CompanyTruckRunNo"),
                SuburbID = Get<int?>(r, "SuburbID"),
                StateID = Get<int?>(r, "StateID"),
                CompanyStatus = Get<short>(r, "CompanyStatus"),
                CompanyAddress = Get<string>(r, "CompanyAddress"),
                CompanyPostalAddress = Get<string>(r, "CompanyPostalAddress"),
                CompanyCustomText1 = Get<string>(r, "CompanyCustomText1"),
                CompanyCustomText2 = Get<string>(r, "CompanyCustomText2"),
                CompanyCustomText3 = Get<string>(r, "CompanyCustomText3"),
                CompanyCustomText5 = Get<string>(r, "CompanyCustomText5"),
                CompanyInactive = Get<bool>(r, "CompanyInactive")
        };

        /// <summary>
        /// The companies that have a code, by code (the first row wins); inactive ones only when asked.
        /// </summary>
        public static async Task<Dictionary<string, DbSmsCompany>> GetByCompanyCode(SqlConnection conn, SqlTransaction trans, bool includeInactive)
        {
            var companies = new Dictionary<string, DbSmsCompany>();
            foreach (var company in await LoadAsync(SELECT + " WHERE ISNULL([CompanyCode], '') <> ''" + (includeInactive ? "" : " AND [CompanyInactive] = 0"), Read, conn, trans))
            {
                if (!companies.ContainsKey(company.CompanyCode))
                    companies.Add(company.CompanyCode, company);
            }
            return companies;
        }

        public static async Task<DbSmsCompany> LoadByIDAsync(int companyId, SqlConnection conn, SqlTransaction trans = null) =>
            (await LoadAsync(SELECT + " WHERE [CompanyID] = @CompanyID", Read, conn, trans, ("@CompanyID", companyId))).FirstOrDefault();
    }
}
