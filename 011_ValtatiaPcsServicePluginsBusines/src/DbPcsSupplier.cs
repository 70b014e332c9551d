using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// A row of the PCS [Supplier] table, keyed by its supplier code. MobilePhoneNo and Blocked are
    /// not stored: they carry the ERP vendor's mobile number (into the phone number the sync
    /// writes) and its blocked state.
    /// </summary>
    public class DbPcsSupplier : SqlTableRecord
    {
        private const string SELECT = "SELECT * FROM [Supplier]";

        public string fldSupplierCode { get; set; }
        public string fldSupplierName { get; set; }
        public string fldSupplierAddress { get; set; }
        public string fldSupplierCity { get; set; }
        public string fldSupplierState { get; set; }
        public string fldSupplierPostCode { get; set; }
        public string fldSupplierTel { get; set; }
        public string fldSupplierFax { get; set; }
        public string fldSupplierEmail { get; set; }
        public string fldSupplierABN { get; set; }
        public string fldSupplierWeb { get; set; }
        public string fldSupplierTerms { get; set; }
        public string fldSupplierContact1 { get; set; }
        public string fldSupplierContact2 { get; set; }
        public bool? fldSupplierActive { get; set; }
        public bool? fldSupplierCredited { get; set; }
        public string fldIntegrationSystemSupplierID { get; set; }
        public string MobilePhoneNo { get; set; }
        public string Blocked { get; set; }

        protected override string TableName => "Supplier";

        protected override string[] KeyColumns => new[] { "fldSupplierCode" };

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("fldSupplierCode", fldSupplierCode), ("fldSupplierName", fldSupplierName), ("fldSupplierAddress", fldSupplierAddress),
            ("fldSupplierCity", fldSupplierCity), ("fldSupplierState", fldSupplierState), ("fldSupplierPostCode", fldSupplierPostCode),
            ("fldSupplierTel", fldSupplierTel), ("fldSupplierFax", fldSupplierFax), ("fldSupplierEmail", fldSupplierEmail),
            ("fldSupplierABN", fldSupplierABN), ("fldSupplierWeb", fldSupplierWeb), ("fldSupplierTerms", fldSupplierTerms),
            ("fldSupplierContact1", fldSupplierContact1), ("fldSupplierContact2", fldSupplierContact2), ("fldSupplierActive", fldSupplierActive),
            ("fldSupplierCredited", fldSupplierCredited), ("fldIntegrationSystemSupplierID", fldIntegrationSystemSupplierID)
        };

        private static DbPcsSupplier Read(SqlDataReader reader) => new DbPcsSupplier
        {
            fldSupplierCode = Get<string>(reader, "fldSupplierCode"), fldSupplierName = Get<string>(reader, "fldSupplierName"),
            fldSupplierAddress = Get<string>(reader, "fldSupplierAddress"), fldSupplierCity = Get<string>(reader, "fldSupplierCity"),
            fldSupplierState = Get<string>(reader, "fldSupplierState"), fldSupplierPostCode = Get<string>(reader, "fldSupplierPostCode"),
            fldSupplierTel = Get<string>(reader, "fldSupplierTel"), fldSupplierFax = Get<string>(reader, "fldSupplierFax"),
            fldSupplierEmail = Get<string>(reader, "fldSupplierEmail"), fldSupplierABN = Get<string>(reader, "fldSupplierABN"),
            fldSupplierWeb = Get<string>(reader, "fldSupplierWeb"), fldSupplierTerms = Get<string>(reader, "fldSupplierTerms"),
            fldSupplierContact1 = Get<string>(reader, "fldSupplierContact1"), fldSupplierContact2 = Get<string>(reader, "fldSupplierContact2"),
            fldSupplierActive = Get<bool?>(reader, "fldSupplierActive"), fldSupplierCredited = Get<bool?>(reader, "fldSupplierCredited"),
            fldIntegrationSystemSupplierID = Get<string>(reader, "fldIntegrationSystemSupplierID")
        };

        /// <summary>
        /// The supplier with the code, or null.
        /// </summary>
        public static async Task<DbPcsSupplier> LoadByIDAsync(string strSupplierCode, SqlConnection conn, SqlTransaction trans = null) =>
            (await LoadAsync(SELECT + " WHERE [fldSupplierCode] = @fldSupplierCode", Read, conn, trans, ("@fldSupplierCode", strSupplierCode))).FirstOrDefault();

        /// <summary>
        /// The suppliers that carry an ERP vendor number, by that number.
        /// </summary>
        public static async Task<Dictionary<string, DbPcsSupplier>> LoadSupplierByClientIDAsync(SqlConnection conn, SqlTransaction trans = null) =>
            (await LoadAsync(SELECT + " WHERE [fldIntegrationSystemSupplierID] IS NOT NULL", Read, conn, trans)).ToDictionary(s => s.fldIntegrationSystemSupplierID);
    }
}
