/*
 * Looks up one office in 事業所マスタ by CustomerId and 事業所SEQ, ignoring rows whose 削除フラグ is 1, and
 * always runs on a new DBCommon that it opens and closes itself.
 */
using Galvetix.Controls.DB.UI.GrantJgy.Model;
using Ns.Utility.Provider.Common;
using System.Data;
using Ns.Common;
using System.Text;

namespace Galvetix.Controls.DB.UI.GrantJgy.Controller.@base
{
    public class JgyMasterBaseController
    {
        /// <summary>
        /// 検索
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        #region public Task<DataTable> search(JgyMasterModel model)
        public async Task<DataTable> search(JgyMasterModel model)
        {
            StringBuilder sb = new StringBuilder();
            // A NULL 削除フラグ counts as not deleted.
            sb.AppendLine("SELECT * FROM 事業所マスタ")
                .AppendLine("WHERE CustomerId = @CustomerId")
                .AppendLine("AND   事業所SEQ = @事業所SEQ")
                .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != 1)")
                .AppendLine("ORDER BY")
                .AppendLine("CustomerId")
                .AppendLine(",事業所SEQ");
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"@CustomerId",NsConvert.ToDBString(model.CustomerId)},
                {"@事業所SEQ",NsConvert.ToDBInteger(model.事業所SEQ)},
            };
            DBCommon? dbCon = new DBCommon();

            try
            {
                // Open is inside the try, so Close in finally runs even when opening fails.
                await dbCon.Open(false);
                DataTable dt = await dbCon.GetDataAsync(sb.ToString(), parameters);

                // A null result becomes an empty table; a missing office also gives zero rows, so
                // callers should check Rows.Count.
                if (dt == null)
                {
                    dt = new DataTable();
                }

                return dt;
            }
            finally
            {
                dbCon.Close(true);
            }
        }
        #endregion

    }

}
