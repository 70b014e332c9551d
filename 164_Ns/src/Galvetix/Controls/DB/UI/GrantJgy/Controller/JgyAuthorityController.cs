/*
 * Reads 事業所権限 data for two setting modes. One query lists every office of a customer whose 削除フラグ
 * is '0', with a '1'/'0' flag saying whether a given user holds authority for it. The other lists
 * the users holding authority for one office, joined to that office's name. Both methods build a
 * parameterized SQL string, convert model values with NsConvert and run it on the DBCommon they
 * are given. When none is passed they create and open their own and close it in finally. The class
 * also inherits search, insert, update and delete from JgyAuthorityBaseController.
 */
using Galvetix.Controls.DB.UI.GrantJgy.Model;
using Galvetix.Controls.DB.UI.GrantJgy.Controller.@base;
using Ns.Utility.Provider.Common;
using System.Data;
using System.Text;
using Ns.Common;

namespace Galvetix.Controls.DB.UI.GrantJgy.Controller
{
    class JgyAuthorityController : JgyAuthorityBaseController
    {
        /// <summary>
        /// 使用者設定モード
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dbCon"></param>
        /// <returns></returns>
        #region public Task<DataTable> GetListForUserSettingMode(JgyAuthorityModel model, DBCommon dbCon = null)
        public async Task<DataTable> GetListForUserSettingMode(JgyAuthorityModel model, DBCommon dbCon = null)
        {
            StringBuilder sb = new StringBuilder();

            // 権限有無 is '1' when a 事業所権限 row matches the office's CustomerId and 事業所SEQ and @UserId,
            // else '0'; e.g. offices 1, 2, 3 with authority only on 2 give 0, 1, 0.
            sb.AppendLine(" SELECT")
                .AppendLine("  CASE")
                .AppendLine("     WHEN EXISTS (SELECT 1 FROM 事業所権限 AS B ")
                .AppendLine("          WHERE A.CustomerId = B.CustomerId")
                .AppendLine(" \t\t AND A.事業所SEQ = B.事業所SEQ")
                .AppendLine(" \t\t AND B.UserId = @UserId")
                .AppendLine(" \t\t )")
                .AppendLine(" \tTHEN '1'")
                .AppendLine(" \tELSE '0'")
                .AppendLine("  END AS 権限有無")
                .AppendLine(" ,A.CustomerId")
                .AppendLine(" ,A.事業所SEQ")
                .AppendLine(" ,A.事業所名称")
                .AppendLine(" FROM 事業所マスタ AS A")
                .AppendLine(" WHERE A.CustomerId = @CustomerId")
                .AppendLine(" AND A.削除フラグ = '0'");

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"@CustomerId",NsConvert.ToDBString(model.CustomerId)},
                {"@UserId",NsConvert.ToDBString(model.UserId)},
            };

            Boolean flgNull = false;

            // A connection is opened here only when the caller passed none; flgNull records that
            // this method owns it and must close it.
            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                await dbCon.Open(false);
            }

            try
            {
                DataTable dt = await dbCon.GetDataAsync(sb.ToString(), parameters);

                // A null result is replaced with an empty table, so this method never returns
                // null.
                if (dt == null)
                {
                    dt = new DataTable();
                }

                return dt;
            }
            finally
            {
                // A caller-supplied connection is left open for the caller's further use.
                if (flgNull == true)
                {
                    dbCon.Close(true);
                }
            }
        }
        #endregion

        /// <summary>
        /// 事業者設定モード
        /// </summary>
        /// <param name="model"></param>
        /// <param name="dbCon"></param>
        /// <returns></returns>
        #region public Task<DataTable> GetListForJgySettingMode(JgyAuthorityModel model, DBCommon dbCon = null)
        public async Task<DataTable?> GetListForJgySettingMode(JgyAuthorityModel model, DBCommon dbCon = null)
        {

            StringBuilder sb = new StringBuilder();

            // The inner join keeps only authority rows whose office exists in 事業所マスタ for the same
            // customer; this query has no 削除フラグ filter.
            sb.AppendLine(" SELECT")
                .AppendLine("  A.CustomerId")
                .AppendLine(" ,A.UserId")
                .AppendLine(" ,A.事業所SEQ")
                .AppendLine(" ,B.事業所名称")
                .AppendLine("  FROM 事業所権限 AS A")
                .AppendLine(" INNER JOIN 事業所マスタ AS B")
                .AppendLine(" ON  A.CustomerId = B.CustomerId")
                .AppendLine(" AND A.事業所SEQ = B.事業所SEQ")
                .AppendLine(" WHERE A.CustomerId = @CustomerId")
                .AppendLine(" AND   A.事業所SEQ = @事業所SEQ");

            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"@CustomerId",NsConvert.ToDBString(model.CustomerId)},
                {"@事業所SEQ",NsConvert.ToDBInteger(model.事業所SEQ)},
            };

            Boolean flgNull = false;

            if (dbCon == null)
            {
                flgNull = true;
                dbCon = new DBCommon();
                await dbCon.Open(false);
            }

            try
            {
                // A null from GetDataAsync is passed straight through, so callers must check for
                // null.
                DataTable? dt = await dbCon.GetDataAsync(sb.ToString(), parameters);
                return dt;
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
