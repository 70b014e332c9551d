/*
 * Reads 健保組合マスタ for one CustomerId in two ways, skipping rows whose 削除フラグ is 1. SearchForCode
 * returns all columns of the rows matching one 健保組合コード. searchKumiaiList returns every row as
 * CODE/VALUE pairs. SearchForCode hands its SQL and parameters to RunSelectAndCleanUp, while
 * searchKumiaiList runs the same open-use-close steps inline. Either way a caller's DBCommon is
 * used and left open, and one opened here is closed afterwards.
 */
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.@base;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model;
using Ns.Utility.Provider.Common;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading.Tasks;

namespace Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller
{
    public class KenpoUnionMstController : KenpoUnionMstBaseController
    {
        public async Task<DataTable> SearchForCode(KenpoUnionMstModel model, DBCommon dbCon = null)
        {
            var sb = new StringBuilder();
            // This query has no ORDER BY, so if more than one row shares the code, their order is
            // left to the database.
            sb.AppendLine("SELECT * FROM 健保組合マスタ")
                .AppendLine("WHERE CustomerId = @CustomerId")
                .AppendLine("AND   健保組合コード = @健保組合コード")
                .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != 1)");
            var p = new Dictionary<string, object>()
                {
                    {"@CustomerId", NsConvert.ToDBString(model.CustomerId)},
                    {"@健保組合コード", NsConvert.ToDBString(model.健保組合コード)},
                };
            return await RunSelectAndCleanUp(dbCon, sb, p);
        }

        public async Task<DataTable> searchKumiaiList(KenpoUnionMstModel model, DBCommon dbCon = null)
        {
            StringBuilder sb = new StringBuilder();
            // 健保組合SEQ breaks ties after the numeric sort. Codes '01' and '1' both cast to 1, and
            // the SEQ then decides which comes first.
            sb.AppendLine("SELECT 健保組合コード AS CODE, 健保組合名称 AS VALUE")
              .AppendLine("FROM 健保組合マスタ")
              .AppendLine("WHERE CustomerId = @CustomerId")
              .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != 1)")
              .AppendLine("ORDER BY")
              .AppendLine("CustomerId")
              .AppendLine(",CAST(健保組合コード AS INT)")
              .AppendLine(",健保組合SEQ");
            var parameters = new Dictionary<string, object>
            {
                {"@CustomerId",NsConvert.ToDBString(model.CustomerId)},
            };

            bool flgNull = false;
            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                await dbCon.Open();
            }
            try
            {
                return await dbCon.GetDataAsync(sb.ToString(), parameters) ?? new DataTable();
            }
            finally
            {
                if (flgNull)
                {
                    dbCon.Close(true);
                }
            }
        }

        /// <summary>
        /// Runs any SELECT with the given parameters and returns an empty DataTable instead of
        /// null. It closes the connection only when it created that connection itself.
        /// </summary>
        private static async Task<DataTable> RunSelectAndCleanUp(DBCommon dbCon, StringBuilder sb, Dictionary<string, object> parameters)
        {
            bool flgNull = false;
            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                await dbCon.Open();
            }
            try
            {
                return await dbCon.GetDataAsync(sb.ToString(), parameters) ?? new DataTable();
            }
            finally
            {
                if (flgNull)
                {
                    dbCon.Close(true);
                }
            }
        }

    }
}
