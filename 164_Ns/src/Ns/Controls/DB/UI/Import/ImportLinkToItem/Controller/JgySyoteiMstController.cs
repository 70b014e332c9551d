/*
 * Returns the 所定労働コード and 所定労働名称 pairs for one 事業所SEQ under one CustomerId as CODE and VALUE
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
    public class JgySyoteiMstController : JgySyoteiMstBaseController
    {
        public async Task<DataTable> searchList(JgySyoteiMstModel model, DBCommon dbCon = null)
        {
            StringBuilder sb = new StringBuilder();
            // With CustomerId and 事業所SEQ pinned by WHERE, only the numeric CAST of 所定労働コード changes
            // the order. Codes '4' and '11' therefore come out 4 then 11, not '11' first as text.
            sb.AppendLine("SELECT 所定労働コード AS CODE, 所定労働名称 AS VALUE")
                .AppendLine("FROM 事業所所定労働マスタ")
                .AppendLine("WHERE CustomerId = @CustomerId")
                .AppendLine("AND 事業所SEQ = @事業所SEQ")
                .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != '1')")
                .AppendLine("ORDER BY")
                .AppendLine("CustomerId")
                .AppendLine(",事業所SEQ")
                .AppendLine(",CAST(所定労働コード AS INT)");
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
                // Only a connection that was opened here is closed in finally, even when the query
                // throws; a caller's connection stays open.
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
