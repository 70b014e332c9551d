/*
 * Loads the code and name list of 体系グループ for one customer and one 事業所SEQ, with the columns renamed
 * to CODE and VALUE. Rows whose 削除フラグ is 1 are left out, and codes are sorted numerically through
 * the INT cast. A supplied DBCommon is used and left open. Otherwise a connection is opened and
 * closed here, and a null result becomes an empty table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading.Tasks;
using Ns.Common;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.@base;
using Ns.Controls.DB.UI.Import.ImportLinkToItem.Model;
using Ns.Utility.Provider.Common;

namespace Galvetix.Controls.DB.UI.Import.ImportLinkToItem.Controller
{
    /// <summary>
    /// 　体系グループ コントローラ
    /// </summary>
    public class TaikeiGroupController : TaikeiGroupBaseController
    {
        /// <summary>
		/// 　一覧をコードのキーの昇順で検索する
		/// </summary>
		/// <param name="model">モデル</param>
		/// <param name="dbCon">データベース接続</param>
		/// <returns>検索した結果</returns>
		public async Task<DataTable> searchList(TaikeiGroupModel model, DBCommon dbCon = null)
		{
		    var sbSQL = new StringBuilder();
		    sbSQL.AppendLine("SELECT 体系グループコード AS CODE, 体系グループ名称 AS VALUE")
                 .AppendLine("FROM 体系グループ")
		         .AppendLine("WHERE CustomerId = @CustomerId")
			     .AppendLine("AND 事業所SEQ = @事業所SEQ")
			     .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != 1)")
			     .AppendLine("ORDER BY")
			     .AppendLine("CustomerId")
			     .AppendLine(",事業所SEQ")
			     .AppendLine(",CAST(体系グループコード AS INT)");

			var parameters = new Dictionary<string, object>
			{
				{ "@CustomerId", NsConvert.ToDBString(model.CustomerId) },
				{ "@事業所SEQ", NsConvert.ToDBInteger(model.事業所SEQ) }
			};

			// Only a connection created for this call is closed afterwards; a supplied one stays
			// open for the caller.
			var flgNull = false;
			if (dbCon == null)
			{
				flgNull = true;
				dbCon = new DBCommon();
                await dbCon.Open();
			}
			try
			{
			    return await dbCon.GetDataAsync(sbSQL.ToString(), parameters) ?? new DataTable();
			}
			finally
			{
			    if (flgNull)
			    {
                    dbCon.Close();
			    }
			}
		}
    }
}
