/*
 * Reads bank-related master data for the search screen by building SQL text and running it through
 * DBCommon. Each method composes its statement with a StringBuilder, opens a new DBCommon, runs
 * the query with an empty parameter dictionary and closes the connection in a finally block, so
 * callers need no setup or call order. searchMasterList passes the caller's clauses through
 * unchanged. searchMasterListNowData adds a filter for rows that are in effect today and not
 * deleted. searchFinance joins the bank and branch masters and filters them by name keywords.
 */
using Ns.Common;
using Ns.Common.Interface;
using Ns.Controls;
using Ns.Utility.Provider.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Ns.Controls.DB.UI.Search.BankSearch.Controller
{
    /// <summary>
    /// マスタモデルのデータアクセスクラスです
    /// </summary>
    public class MasterController
    {
        /// <summary>
        /// マスタを検索します
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="select">SELECT文</param>
        /// <param name="where">WHERE文</param>
        /// <param name="orderby">ORDER BY文</param>
        /// <returns></returns>
        public async Task<DataTable> searchMasterList(string tableName, string select, string where, string orderby)
        {
            // No WHERE keyword is added, so the where argument must supply its own WHERE or be
            // empty. The ORDER BY line is always written, so orderby must not be empty.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine($"SELECT {select}")
                .AppendLine($"FROM {tableName}")
                .AppendLine($"{where}")
                .AppendLine("ORDER BY")
                .AppendLine($"{orderby}");

            DBCommon dbCon = new DBCommon();
            try
            {
                await dbCon.Open(false);
                DataTable resultDT = await dbCon.GetDataAsync(sb.ToString(), new Dictionary<string, object>());

                return resultDT;
            }
            finally
            {
                // Close runs on success and on failure, so each call leaves no connection open.
                dbCon.Close(true);
            }
        }

        /// <summary>
        /// マスタを検索します
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="select">SELECT文</param>
        /// <param name="where">WHERE文</param>
        /// <param name="orderby">ORDER BY文</param>
        /// <returns></returns>
        public async Task<DataTable> searchMasterListNowData(string tableName, string select, string where, string orderby)
        {
            //本日
            string nowToday = DateTime.Now.ToString("yyyyMMdd");

            // Today is written unquoted as an eight-digit yyyyMMdd value. A row is kept when 適用開始日
            // <= today <= 適用終了日 and its 削除フラグ is NULL or anything other than 1. The caller's where
            // text follows these AND clauses, so it must begin with AND or be empty.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine($"SELECT {select}")
                .AppendLine($"FROM {tableName}")
                .AppendLine($"WHERE 適用開始日 <= {nowToday}")
                .AppendLine($"AND   適用終了日 >= {nowToday}")
                .AppendLine($"AND  (削除フラグ IS NULL OR 削除フラグ != 1)")
                .AppendLine($"{where}")
                .AppendLine("ORDER BY")
                .AppendLine($"{orderby}");

            DBCommon dbCon = new DBCommon();
            try
            {
                await dbCon.Open(false);
                DataTable resultDT = await dbCon.GetDataAsync(sb.ToString(), new Dictionary<string, object>());

                // A null result becomes an empty DataTable, so callers can read Rows without
                // checking for null.
                return resultDT ?? new DataTable();
            }
            finally
            {
                dbCon.Close(true);
            }
        }

        /// <summary>
        /// 金融機関マスタ、金融機関支店マスタを検索し返却します
        /// </summary>
        /// <param name="strBankName">金融機関名</param>
        /// <param name="strBranchName">支店名</param>
        /// <returns></returns>
        public async Task<DataTable> searchFinance(string strBankName, string strBranchName)
        {
            //本日
            string nowToday = DateTime.Now.ToString("yyyyMMdd");

            // Null names become empty strings and each single quote is doubled, so A'B goes into
            // the SQL literal as A''B. An empty name gives LIKE '%%', which matches any non-null
            // name.
            string bankName = (strBankName ?? "").Replace("'", "''");
            string branchName = (strBranchName ?? "").Replace("'", "''");

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Each keyword is matched against both the kanji name and the kana name, for the bank
            // and for the branch. The INNER JOIN on 全銀コード drops banks with no matching branch row.
            // Date and deletion filters apply to bank and branch separately, so a pair appears
            // only when both are in effect today and not deleted. Sorting casts 全銀コード to INT, so
            // code 10 comes after 9 rather than before it as text would sort.
            sb.AppendLine("SELECT")
                .AppendLine(" A.全銀コード")
                .AppendLine(",A.金融機関名称")
                .AppendLine(",A.金融機関カナ名")
                .AppendLine(",B.全銀支店コード")
                .AppendLine(",B.金融機関支店名称")
                .AppendLine(",B.金融機関支店カナ名")
                .AppendLine("FROM  金融機関マスタ AS A")
                .AppendLine("INNER JOIN 金融機関支店マスタ AS B")
                .AppendLine("ON      A.全銀コード = B.全銀コード")
                .AppendLine($"WHERE ((A.金融機関名称 LIKE '%{bankName}%' OR")
                .AppendLine($"        A.金融機関カナ名 LIKE '%{bankName}%')")
                .AppendLine($"        AND")
                .AppendLine($"       (B.金融機関支店名称 LIKE '%{branchName}%' OR")
                .AppendLine($"        B.金融機関支店カナ名 LIKE '%{branchName}%'))")
                .AppendLine($"AND     A.適用開始日 <= '{nowToday}'")
                .AppendLine($"AND     A.適用終了日 >= '{nowToday}'")
                .AppendLine($"AND     B.適用開始日 <= '{nowToday}'")
                .AppendLine($"AND     B.適用終了日 >= '{nowToday}'")
                .AppendLine($"AND    (A.削除フラグ IS NULL OR A.削除フラグ != 1)")
                .AppendLine($"AND    (B.削除フラグ IS NULL OR B.削除フラグ != 1)") 
                .AppendLine("ORDER BY")
                .AppendLine("CAST(A.全銀コード AS INT)");

            // Values are written into the SQL text itself, which is why the parameter dictionary
            // is empty.
            DBCommon dbCon = new DBCommon();
            try
            {
                await dbCon.Open(false);
                DataTable resultDT = await dbCon.GetDataAsync(sb.ToString(), new Dictionary<string, object>());

                return resultDT ?? new DataTable();
            }
            finally
            {
                dbCon.Close(true);
            }
        }
    }
}
