using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.PosExoSaleExport
{
    public partial class DbPcsSalesProduct
    {
        /// <summary>The lines of the given sales, sale by sale.</summary>
        public static async Task<List<DbPcsSalesProduct>> LoadAllBySaleIDListAsync(IEnumerable<long> saleIds, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            List<DbPcsSalesProduct> lstLines = new List<DbPcsSalesProduct>();
            foreach (long lngSaleID in saleIds)
                lstLines.AddRange(await LoadListBySaleIDAsync(lngSaleID, scConnection, stTransaction));
            return lstLines;
        }
    }

    public partial class DbPcsPosPaymentsTransaction
    {
        /// <summary>The payment transactions of the given sales, sale by sale.</summary>
        public static async Task<List<DbPcsPosPaymentsTransaction>> LoadAllBySaleIDListAsync(IEnumerable<long> saleIds, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            List<DbPcsPosPaymentsTransaction> lstPayments = new List<DbPcsPosPaymentsTransaction>();
            foreach (long lngSaleID in saleIds)
            {
                using (SqlCommand scCommand = CreateSelect(new[] { "[TransactionSaleID] = @TransactionSaleID" }, new[] { CreateParam("@TransactionSaleID", SqlDbType.BigInt, lngSaleID) }, null, scConnection, stTransaction))
                    lstPayments.AddRange(await LoadFromCommandListAsync(scCommand));
            }
            return lstPayments;
        }
    }
}
