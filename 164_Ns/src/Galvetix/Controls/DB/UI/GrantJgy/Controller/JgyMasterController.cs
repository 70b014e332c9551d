/*
 * Lists a customer's offices from 事業所マスタ, skipping rows whose 削除フラグ is 1, ordered by CustomerId
 * then 事業所SEQ. It extends JgyMasterBaseController, which adds a single-office search.
 */
using Galvetix.Controls.DB.UI.GrantJgy.Model;
using Galvetix.Controls.DB.UI.GrantJgy.Controller.@base;
using Ns.Utility.Provider.Common;
using System.Data;
using System.Text;
using Ns.Common;

namespace Galvetix.Controls.DB.UI.GrantJgy.Controller
{
    public class JgyMasterController : JgyMasterBaseController
    {
        /// <summary>
        /// 削除されていない事業所リストを取得
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dbCon"></param>
        /// <returns></returns>
        #region public Task<DataTable?> GetJgyList(JgyMasterModel model, DBCommon dbCon = null)
        public async Task<DataTable?> GetJgyList(JgyMasterModel model, DBCommon dbCon = null)
        {
            StringBuilder sb = new StringBuilder();
            // A NULL 削除フラグ counts as not deleted, so offices with no flag set are included.
            sb.AppendLine("SELECT * FROM 事業所マスタ")
                .AppendLine("WHERE CustomerId = @CustomerId")
                .AppendLine("AND   (削除フラグ IS NULL OR 削除フラグ != 1)")
                .AppendLine("ORDER BY")
                .AppendLine("CustomerId")
                .AppendLine(",事業所SEQ");
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"@CustomerId",NsConvert.ToDBString(model.CustomerId)},
            };
            Boolean flgNull = false;

            // Uses the caller's DBCommon when given; otherwise it opens its own and closes it in
            // finally, even when the query throws.
            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                await dbCon.Open(false);
            }

            try
            {
                // A null from GetDataAsync is returned as is, not replaced by an empty table.
                DataTable? dt = await dbCon.GetDataAsync(sb.ToString(), parameters);

                return dt;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (flgNull == true)
                {
                    dbCon.Close(true);
                }
            }
        }
        #endregion
    }
}
