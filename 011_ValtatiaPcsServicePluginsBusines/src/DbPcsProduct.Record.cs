using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// A PCS [Product] row as the ERP product sync looks it up by product code: its code and the
    /// accounting code that stands in for a missing posting group.
    /// </summary>
    public partial class DbPcsProduct
    {
        public string fldProductCode => m_strfldProductCode;

        public string fldProductAccountingCode => m_strfldProductAccountingCode;

        protected DbPcsProduct(SqlDataReader drReader)
        {
            m_strfldProductCode = drReader["fldProductCode"] as string;
            m_strfldProductAccountingCode = drReader["fldProductAccountingCode"] as string;
        }

        private static SqlCommand CreateSelectByID(string strfldProductCode, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            SqlCommand scCommand = new SqlCommand("SELECT " + string.Join(", ", EscapedSelectFields) + " FROM [Product] WHERE [Product].[fldProductCode] = @fldProductCode", scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
            scCommand.Parameters.Add("@fldProductCode", SqlDbType.NVarChar).Value = (object)strfldProductCode ?? DBNull.Value;
            return scCommand;
        }

        /// <summary>
        /// The product with the code, or null.
        /// </summary>
        public static DbPcsProduct LoadByID(string strfldProductCode, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelectByID(strfldProductCode, scConnection, stTransaction))
            using (SqlDataReader drReader = scCommand.ExecuteReader())
                return drReader.Read() ? new DbPcsProduct(drReader) : null;
        }

        public static async Task<DbPcsProduct> LoadByIDAsync(string strfldProductCode, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scCommand = CreateSelectByID(strfldProductCode, scConnection, stTransaction))
            using (SqlDataReader drReader = await scCommand.ExecuteReaderAsync())
                return await drReader.ReadAsync() ? new DbPcsProduct(drReader) : null;
        }
    }
}
