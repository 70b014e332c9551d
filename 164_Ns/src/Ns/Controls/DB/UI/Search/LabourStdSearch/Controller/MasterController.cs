/*
 * Fetches labour standards office master data by composing SQL text and running it on a new
 * DBCommon for each call. The flow is the same in all three methods: build the statement, open the
 * connection, query with an empty parameter dictionary, close in finally, and swap a null result
 * for an empty DataTable. searchMasterList takes the caller's clauses unchanged, and
 * searchMasterListNowData restricts rows to those in effect today and not deleted.
 * searchMasterListJoinPref inner-joins 都道府県マスタ and can filter by the prefecture code carried in
 * MasterModel. The controller holds no state, so its calls may come in any order.
 */
using Ns.Common;
using Ns.Controls.DB.UI.Search.LabourStdSearch.Model;
using Ns.Utility.Provider.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading.Tasks;

namespace Ns.Controls.DB.UI.Search.LabourStdSearch.Controller
{
    /// <summary>
    /// The class has no fields, so calls on one instance do not affect each other.
    /// </summary>
    public class MasterController
    {
        /// <summary>
        /// 労働基準監督署マスタを検索します
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="select">SELECT文</param>
        /// <param name="where">WHERE文</param>
        /// <param name="orderby">ORDER BY文</param>
        /// <returns></returns>
        public async Task<DataTable> searchMasterList(string tableName, string select, string where, string orderby)
        {
            // The where text is placed directly after FROM, so it must include its own WHERE or be
            // empty. ORDER BY is always emitted, so orderby cannot be empty.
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

                return resultDT ?? new DataTable();
            }
            finally
            {
                // The connection is closed on both the normal and the exception path.
                dbCon.Close(true);
            }
        }

        /// <summary>
        /// 労働基準監督署マスタを検索します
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

            // The eight-digit yyyyMMdd value is compared without quotes against 適用開始日 and 適用終了日. A
            // 削除フラグ that is NULL or not equal to 1 counts as live. The extra where is appended
            // after these conditions, so it must open with AND or be empty.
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

                return resultDT ?? new DataTable();
            }
            finally
            {
                dbCon.Close(true);
            }
        }

        /// <summary>
        /// 都道府県マスタとJOINして労働基準監督署検索用のマスタを検索します
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="select">SELECT文</param>
        /// <param name="where">WHERE文</param>
        /// <param name="orderby">ORDER BY文</param>
        /// <returns></returns>
        public async Task<DataTable> searchMasterListJoinPref(MasterModel model, string tableName, string select, string where, string orderby)
        {
            // The builder is created first and filled only after the optional prefecture condition
            // has been decided below.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            //本日
            string nowToday = DateTime.Now.ToString("yyyyMMdd");

            string strWhere = "";
            // The prefecture filter is added only when the converted code is non-empty. A null
            // model throws NullReferenceException here.
            if (NsConvert.toString(model.都道府県コード) != "")
            {
                // Single quotes in the code are doubled before it is wrapped in quotes. For
                // example, code 01 becomes AND A.都道府県コード = '01'.
                strWhere = "AND A.都道府県コード = '" + (NsConvert.toString(model.都道府県コード) ?? "").Replace("'", "''") + "'";
            }

            // A is the target table and B is the prefecture master. The INNER JOIN drops A rows
            // whose prefecture code has no B row. Only B's date range is checked against today,
            // while both tables must pass the deletion check. The caller's where follows strWhere
            // and needs a leading AND.
            sb.AppendLine($"SELECT {select}")
                .AppendLine($"FROM {tableName} AS A")
                .AppendLine("INNER JOIN 都道府県マスタ AS B")
                .AppendLine("ON    A.都道府県コード = B.都道府県コード")
                .AppendLine($"WHERE B.適用開始日 <= {nowToday}")
                .AppendLine($"AND   B.適用終了日 >= {nowToday}")
                .AppendLine($"AND  (A.削除フラグ IS NULL OR A.削除フラグ != 1)")
                .AppendLine($"AND  (B.削除フラグ IS NULL OR B.削除フラグ != 1)")
                .AppendLine($"{strWhere}")
                .AppendLine($"{where}")
                .AppendLine("ORDER BY")
                .AppendLine($"{orderby}");

            DBCommon dbCon = new DBCommon();
            try
            {
                await dbCon.Open(false);
                // No parameters are bound because all values are already in the SQL text.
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
