/*
 * Runs free-form SELECTs against any master table. The column list, table name and trailing
 * condition text are spliced straight into the SQL, with no bound parameters. Each of the three
 * methods opens its own DBCommon, runs one query and closes it in finally, so none of them can
 * join a caller's connection or transaction. They differ only in the fixed filters added before
 * the caller's text: none, the deletion flag, or the deletion flag plus today's validity window.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading.Tasks;
using Ns.Utility.Provider.Common;

namespace Galvetix.Controls.DB.UI.Import.ImportLinkToItem.Controller
{
    /// <summary>
    /// マスタコントローラ
    /// </summary>
    public class MasterController
    {
        /// <summary>
        /// 指定したテーブルのマスタのデータを、指定した条件でSELECTして取得する
        /// </summary>
        /// <param name="tableName">テーブル名</param>
		/// <param name="select">項目名</param>
		/// <param name="where">指定条件がある場合は定義します</param>
		/// <returns>取得結果</returns>
		public async Task<DataTable> searchMasterList(string tableName, string select, string where)
        {
            var sbSQL = new StringBuilder();
            // where is appended as-is on its own line, so it must carry the WHERE keyword itself
            // if a filter is wanted. An empty string gives an unfiltered SELECT.
            sbSQL.AppendLine($"SELECT {select}")
                 .AppendLine($"FROM {tableName}")
                 .AppendLine($"{where}");
            var dbCon = new DBCommon();
            try
            {
                await dbCon.Open();
                // The result is handed back exactly as GetDataAsync returns it, without the
                // empty-table fallback that searchMasterListNowData applies.
                return await dbCon.GetDataAsync(sbSQL.ToString(), new Dictionary<string, object>());
            }
            finally
            {
                dbCon.Close();
            }
        }

        /// <summary>
        /// 本日時点の指定したテーブルのマスタのデータを、指定した条件でSELECTして取得する
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="select">項目名</param>
        /// <param name="where">指定条件がある場合は定義します</param>
        /// <returns>取得結果</returns>
        public async Task<DataTable> searchMasterListNowData(string tableName, string select, string where)
        {
            // today is an eight-digit yyyyMMdd value written into the SQL without quotes. A row is
            // kept only when today lies between 適用開始日 and 適用終了日, both ends inclusive.
            var today = DateTime.Now.ToString("yyyyMMdd");
            var sbSQL = new StringBuilder();
            // A WHERE clause is already built here, so the caller's where text must begin with AND
            // or ORDER BY to extend it.
            sbSQL.AppendLine($"SELECT {select}")
                 .AppendLine($"FROM {tableName}")
                 .AppendLine($"WHERE 適用開始日 <= {today}")
                 .AppendLine($"AND   適用終了日 >= {today}")
                 .AppendLine($"AND  (削除フラグ IS NULL OR 削除フラグ != 1)")
                 .AppendLine($"{where}");
            var dbCon = new DBCommon();
            try
            {
                await dbCon.Open();
                return await dbCon.GetDataAsync(sbSQL.ToString(), new Dictionary<string, object>()) ?? new DataTable();
            }
            finally
            {
                dbCon.Close();
            }
        }

        /// <summary>
        /// 指定したテーブルのマスタのデータを、指定した条件でSELECTして取得する（ 該当データマスタ用 ）
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="select">項目名</param>
        /// <param name="where">指定条件がある場合は定義します</param>
        /// <returns>取得結果</returns>
        public async Task<DataTable> searchMasterListData(string tableName, string select, string where)
        {
            var sbSQL = new StringBuilder();
            // WHERE is already present here as well, so where must begin with AND or ORDER BY.
            // Rows with a NULL 削除フラグ or any value other than 1 are kept.
            sbSQL.AppendLine($"SELECT {select}")
                 .AppendLine($"FROM {tableName}")
                 .AppendLine($"WHERE  (削除フラグ IS NULL OR 削除フラグ != 1)")
                 .AppendLine($"{where}");
            var dbCon = new DBCommon();
            try
            {
                await dbCon.Open();
                return await dbCon.GetDataAsync(sbSQL.ToString(), new Dictionary<string, object>());
            }
            finally
            {
                dbCon.Close();
            }
        }

    }
}
