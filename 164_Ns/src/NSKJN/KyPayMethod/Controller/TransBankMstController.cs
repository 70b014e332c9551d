/*
 * Queries a customer's bank accounts for the selected office and returns CODE/VALUE rows, where
 * each name is the bank name followed by the branch name. The method either runs on a connection
 * supplied by the caller or opens its own and closes it again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using Ns.Utility.Provider.Common;

namespace NSKJN.KyPayMethod.Controller
{
    public class TransBankMstController : Ns.Controls.DB.UI.Import.ImportLinkToItem.Controller.@base.TransBankMstBaseController
    {
        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="model">モデル</param>
        /// <param name="dbCon">トランザクション用</param>
        /// <returns>データテーブル</returns>
        public async System.Threading.Tasks.Task<DataTable> searchList(Ns.Controls.DB.UI.Import.ImportLinkToItem.Model.TransBankMstModel model , DBCommon dbCon  = null)
        {
            // SQL作成
            StringBuilder sb = new StringBuilder();
            // The two inner joins drop any account whose bank row or branch row is missing. All
            // three tables must be undeleted, and a NULL flag counts as undeleted. Sorting casts
            // the code to INT, so "9" comes before "10"; this requires every code to be numeric
            // text.
            sb.AppendLine("SELECT")
              .AppendLine("A.取引銀行コード AS CODE,")
              .AppendLine("B.金融機関名称 + C.金融機関支店名称 AS VALUE")
              .AppendLine("FROM 取引銀行マスタ AS A")
              .AppendLine("INNER JOIN 金融機関マスタ AS B")
              .AppendLine("ON    A.全銀コード = B.全銀コード")
              .AppendLine("INNER JOIN 金融機関支店マスタ AS C")
              .AppendLine("ON    A.全銀コード = C.全銀コード")
              .AppendLine("AND   A.全銀支店コード = C.全銀支店コード")
              .AppendLine("WHERE A.CustomerId = @CustomerId")
              .AppendLine("AND   A.事業所SEQ = @事業所SEQ")
              .AppendLine("AND  (A.削除フラグ IS NULL OR A.削除フラグ != 1)")
              .AppendLine("AND  (B.削除フラグ IS NULL OR B.削除フラグ != 1)")
              .AppendLine("AND  (C.削除フラグ IS NULL OR C.削除フラグ != 1)")
              .AppendLine("ORDER BY")
              .AppendLine("A.CustomerId")
              .AppendLine(",A.事業所SEQ")
              .AppendLine(",CAST(A.取引銀行コード AS INT)")
              ;

            // パラメータセット
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                {"@CustomerId", Ns.Common.NsConvert.ToDBString(model.CustomerId) },
                {"@事業所SEQ", Ns.Common.NsConvert.ToDBInteger(model.事業所SEQ) }
            };

            // isCreateNew records ownership. Only a connection opened here is closed in finally; a
            // caller's dbCon stays open for the caller's further work.
            bool isCreateNew = false;
            if (dbCon == null)
            {
                // 接続が渡されていない場合はこの場で接続を作成する
                isCreateNew = true;
                dbCon = new Ns.Utility.Provider.Common.DBCommon();
                // トランザクションモードで接続
                await dbCon.Open(false);
            }

            try
            {
                // 実行
                DataTable dt = await dbCon.GetDataAsync(sb.ToString(), parameters);

                // The return passes through finally first, so a connection opened here is closed
                // before the caller receives the table.
                return dt;
            }
            finally
            {
                if (isCreateNew)
                {
                    // すべての処理が成功
                    dbCon.Close(true);
                }
            }
        }
    }
}
