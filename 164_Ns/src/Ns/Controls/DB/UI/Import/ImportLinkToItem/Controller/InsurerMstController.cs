/*
 * Loads two code-and-name lists from 保険者マスタ for one CustomerId, each returned as a DataTable with
 * columns aliased CODE and VALUE. searchKyokaiKenpoList keeps rows whose 保険者区分 equals the caller's
 * value and uses 保険者SEQ as the code. searchKumiaiList keeps every 保険者区分 except '1' and uses
 * 保険者コード. Both skip rows with 削除フラグ = 1, and both either borrow the caller's DBCommon or open and
 * close their own.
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
    public class InsurerMstController : InsurerMstBaseController
    {
        public async Task<DataTable> searchKyokaiKenpoList(InsurerMstModel model, DBCommon dbCon = null)
        {
            StringBuilder sb = new StringBuilder();
            // The IS NULL test is needed because in SQL "NULL != 1" is unknown rather than true,
            // so without it rows with no flag would drop out.
            sb.AppendLine("SELECT 保険者SEQ AS CODE, 保険者名称 AS VALUE")
              .AppendLine("FROM 保険者マスタ")
              .AppendLine("WHERE CustomerId = @CustomerId")
              .AppendLine("AND   保険者区分 = @保険者区分")
              .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != 1)")
              .AppendLine("ORDER BY")
              .AppendLine("CustomerId")
              .AppendLine(",保険者SEQ");
            var parameters = new Dictionary<string, object>
            {
                {"@CustomerId",NsConvert.ToDBString(model.CustomerId)},
                {"@保険者区分",NsConvert.ToDBString(model.保険者区分)}
            };

            bool flgNull = false;
            // A passed-in connection stays the caller's: it is used but not closed here, so
            // several searches can share it.
            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                await dbCon.Open();
            }
            try
            {
                // A null result from GetDataAsync becomes an empty table, so callers never receive
                // null.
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

        public async Task<DataTable> searchKumiaiList(InsurerMstModel model, DBCommon dbCon = null)
        {
            StringBuilder sb = new StringBuilder();
            // CAST(保険者コード AS INT) sorts the codes as numbers: '2' and '10' come out 2 then 10,
            // where text order would put '10' first.
            sb.AppendLine("SELECT 保険者コード AS CODE, 保険者名称 AS VALUE")
              .AppendLine("FROM 保険者マスタ")
              .AppendLine("WHERE CustomerId = @CustomerId")
              .AppendLine("AND   保険者区分 <> '1'")
              .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != 1)")
              .AppendLine("ORDER BY")
              .AppendLine("CustomerId")
              .AppendLine(",CAST(保険者コード AS INT)");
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
    }
}
