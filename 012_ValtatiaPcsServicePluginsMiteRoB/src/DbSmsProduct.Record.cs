using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    /// <summary>
    /// The SMS [Product] columns the purchase order sync reads: codes, description, weight and the
    /// ERP item number.
    /// </summary>
    public partial class DbSmsProduct
    {
        private static readonly string[] COLUMNS = { "ProductID", "ProductPLUCode", "ProductDescription", "ProductInactive", "ProductWeightBased", "ProductAveWeight", "IntegrationSystemProductID" };

        private int m_intProductID;
        private string m_strProductPLUCode;
        private string m_strProductDescription;
        private bool m_blnProductInactive;
        private bool m_blnProductWeightBased;
        private decimal? m_decProductAveWeight;
        private string m_strIntegrationSystemProductID;

        public event PropertyChangedEventHandler PropertyChanged;

        public int ProductID => m_intProductID;

        public string ProductPLUCode => m_strProductPLUCode;

        public string ProductDescription => m_strProductDescription;

        public bool ProductInactive => m_blnProductInactive;

        public bool ProductWeightBased => m_blnProductWeightBased;

        public decimal? ProductAveWeight => m_decProductAveWeight;

        public string IntegrationSystemProductID => m_strIntegrationSystemProductID;

        protected DbSmsProduct(SqlDataReader drReader)
        {
            m_intProductID = SmsTable.Read<int>(drReader, "ProductID");
            m_strProductPLUCode = SmsTable.Read<string>(drReader, "ProductPLUCode");
            m_strProductDescription = SmsTable.Read<string>(drReader, "ProductDescription");
            m_blnProductInactive = SmsTable.Read<bool>(drReader, "ProductInactive");
            m_blnProductWeightBased = SmsTable.Read<bool>(drReader, "ProductWeightBased");
            m_decProductAveWeight = SmsTable.Read<decimal?>(drReader, "ProductAveWeight");
            m_strIntegrationSystemProductID = SmsTable.Read<string>(drReader, "IntegrationSystemProductID");
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction) =>
            SmsTable.Select("Product", COLUMNS, astrWhere, aspParams, astrSort, scConnection, stTransaction);

        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue) => SmsTable.Param(strName, sdtType, objValue);

        /// <summary>
        /// The product with the ID, or null.
        /// </summary>
        public static async Task<DbSmsProduct> LoadByIDAsync(int intProductID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelect(new[] { "[ProductID] = @ProductID" }, new[] { CreateParam("@ProductID", SqlDbType.Int, intProductID) }, null, scConnection, stTransaction))
                return await LoadFromCommandAsync(scCommand);
        }
    }
}
