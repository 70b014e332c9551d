/*
 * Returns every 事務組合 code and name for one CustomerId as CODE and VALUE columns, leaving out rows
 * whose 削除フラグ is 1. The customer is the only filter, and a DBCommon is opened here only when none
 * is passed.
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
    public class JimuUnionMstController : JimuUnionMstBaseController
    {
        /// <summary>
        /// リスト取得用のSELECT文を使用して検索を行う
        /// </summary>
        public async Task<DataTable> searchList(JimuUnionMstModel model, DBCommon dbCon = null)
        {
            StringBuilder sb = new StringBuilder();
            // ORDER BY needs only the numeric CAST of 事務組合コード because CustomerId is fixed by
            // WHERE. Codes '5' and '20' come out 5 then 20.
            sb.AppendLine("SELECT")
                .AppendLine("事務組合コード AS CODE,")
                .AppendLine("事務組合名称 AS VALUE")
                .AppendLine("FROM 事務組合マスタ")
                .AppendLine("WHERE CustomerId = @CustomerId")
                .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != 1)")
                .AppendLine("ORDER BY")
                .AppendLine("CAST(事務組合コード AS INT)");
            var parameters = new Dictionary<string, object>
            {
                {"@CustomerId",NsConvert.ToDBString(model.CustomerId)}
            };

            // flgNull records whether the connection was created in this call, and finally uses it
            // to decide whether to close the connection.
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
