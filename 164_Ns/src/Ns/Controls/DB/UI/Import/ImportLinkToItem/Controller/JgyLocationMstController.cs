/*
 * Returns the 事業場コード and 事業場名称 pairs for one 事業所SEQ under one CustomerId as CODE and VALUE
 * columns. Rows whose 削除フラグ is '1' are skipped, and a DBCommon is opened here only when the caller
 * passes none.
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
    public class JgyLocationMstController : JgyLocationMstBaseController
    {
        public async Task<DataTable> searchList(JgyLocationMstModel model, DBCommon dbCon = null)
        {
            StringBuilder sb = new StringBuilder();
            // CustomerId and 事業所SEQ are fixed by the WHERE clause, so the first two ORDER BY keys
            // never differ. The order therefore comes from the numeric CAST of 事業場コード, for example
            // 3 before 12.
            sb.AppendLine("SELECT 事業場コード AS CODE, 事業場名称 AS VALUE")
                .AppendLine("FROM 事業場マスタ")
                .AppendLine("WHERE CustomerId = @CustomerId")
                .AppendLine("AND 事業所SEQ = @事業所SEQ")
                .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != '1')")
                .AppendLine("ORDER BY")
                .AppendLine("CustomerId")
                .AppendLine(",事業所SEQ")
                .AppendLine(",CAST(事業場コード AS INT)");
            var parameters = new Dictionary<string, object>
            {
                {"@CustomerId",NsConvert.ToDBString(model.CustomerId)},
                {"@事業所SEQ",NsConvert.ToDBInteger(model.事業所SEQ)}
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
                // Only a connection that was opened here is closed in finally, and that happens
                // even when the query throws.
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
