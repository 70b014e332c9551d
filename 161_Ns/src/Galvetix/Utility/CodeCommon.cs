/*
 * Caches the code master table in memory for one language and answers code lookups from that
 * cache. Initialize creates the database helper and loads the active rows twice, once grouped by
 * コードキー and once by コード名称, into two dictionaries of CODE/VALUE DataTables. Lookups made before
 * Initialize finishes see empty dictionaries. GetCodeList and GetCodeListFromCodeName return the
 * cached table for a key. When the key is not cached, they read the key text itself as an inline
 * list of code:value pairs. GetCodeName, GetCodeNameFromCodeName and GetCodeType scan those tables
 * to turn a code into its name, or a name back into its code.
 */
using System.Data;
using Ns.Common;

namespace Galvetix.Utility
{
    public class CodeCommon
    {
        /// <summary>
        /// DB連携
        /// </summary>
        private DatabaseHelper? dbHelper;

        /// <summary>
        /// コードマスタ用の Dictionary 初期化
        /// </summary>
        private Dictionary<string, object> CodeMasterList { get; set; } = [];

        /// <summary>
        /// コードマスタ用の Dictionary 初期化
        /// </summary>
        private Dictionary<string, object> CodeMasterListFromCodeName { get; set; } = [];


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CodeCommon()
        {
        }

        /// <summary>
        /// コードマスタ開く
        /// </summary>
        public async Task Initialize(string languageId = "ja")
        {
            // The helper is created here rather than in the constructor, so it exists only once
            // Initialize runs, and LoadCodeMaster depends on it being set.
            dbHelper = new DatabaseHelper("", true);

            // The two loads run one after the other on the same helper, and each load opens and
            // closes its own connection.
            CodeMasterList = await GetCodeMasterList(languageId);

            CodeMasterListFromCodeName = await GetCodeMasterListFromCodeName(languageId);
        }

        /// <summary>
        /// コードマスタからデータ取得（コードキーから取得）
        /// </summary>
        private async Task<Dictionary<string, object>> GetCodeMasterList(string languageId)
        {
            return await LoadCodeMaster(languageId, "コードキー");
        }

        /// <summary>
        /// コードマスタからデータ取得（コード名称から取得）
        /// </summary>
        private async Task<Dictionary<string, object>> GetCodeMasterListFromCodeName(string languageId)
        {
            return await LoadCodeMaster(languageId, "コード名称");
        }

        /// <summary>
        /// コードマスタから取得して分類
        /// keyColumn: コードキー / コード名称
        /// </summary>
        private async Task<Dictionary<string, object>> LoadCodeMaster(string languageId, string keyColumn)
        {
            // Maps each distinct value of keyColumn to a DataTable with CODE and VALUE columns
            // that holds the rows for that value.
            var list = new Dictionary<string, object>();

            await dbHelper!.OpenConnectionAsync();

            // Only rows for the requested language whose 削除フラグ is '0' are loaded. The ORDER BY
            // keeps each コードキー's rows together in 並び順 order, and the grouping loop below relies on
            // that.
            var strSQL = @"
                SELECT *
                FROM コードマスタ
                WHERE 言語 = @言語
                AND 削除フラグ = '0'
                ORDER BY コードキー, 並び順, コード区分, 言語
            ";

            var parameters = new Dictionary<string, object>
            {
                ["@言語"] = NsConvert.ToDBString(languageId)
            };

            var dtData = await dbHelper!.GetDataAsync(strSQL, parameters);

            // The connection is closed as soon as the rows are read, and the grouping below works
            // only on the in-memory DataTable.
            dbHelper.CloseConnection();

            DataTable? csvData = new DataTable();
            // Holds the key of the group being filled; null means no group has been started yet.
            string? strPrevKey = null;

            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                string keyValue = NsConvert.toString(dtData.Rows[i][keyColumn]);

                // A change of key ends the current group. Groups are built from runs of
                // consecutive rows, so a key value that appears in two separate runs makes the
                // second Add throw for the duplicate key. This can happen when grouping by コード名称,
                // which is not the sort key.
                if (NsConvert.toString(strPrevKey) != keyValue)
                {
                    if (strPrevKey != null)
                    {
                        list.Add(strPrevKey, csvData);
                    }

                    // Each group gets a fresh table, and the finished table stays referenced by
                    // the dictionary.
                    csvData = new DataTable();
                    csvData.Columns.Add("CODE", typeof(string));
                    csvData.Columns.Add("VALUE", typeof(string));

                    strPrevKey = keyValue;
                }

                // For example, rows with keys A, A, B produce table A with two rows and table B
                // with one row; B is added after the loop.
                var row = csvData.NewRow();
                row["CODE"] = NsConvert.toString(dtData.Rows[i]["コード区分"]);
                row["VALUE"] = NsConvert.toString(dtData.Rows[i]["コード区分名称"]);
                csvData.Rows.Add(row);
            }

            // Stores the last group, since no key change follows it. With no rows at all, nothing
            // is stored and the dictionary stays empty.
            if (strPrevKey != null)
            {
                list.Add(strPrevKey, csvData);
            }

            return list;
        }

        /// <summary>
        /// コードリスト取得
        /// </summary>
        /// <param name="strCodeKey"></param>
        /// <param name="bolFirstAdd"></param>
        /// <param name="strFirstName"></param>
        /// <returns></returns>
        public DataTable GetCodeList(string strCodeKey, bool bolFirstAdd = false, string strFirstName = "全て")
        {
            // "CODE", "VALUE" の DataTable を返す

            string[] strCode;
            string[] strValue;
            DataTable dtbOutTable = new DataTable();
            DataRow drwRow;

            object? data;

            // For a cached key, the table held in the dictionary is itself returned, with its rows
            // in the order they were loaded.
            if (CodeMasterList.TryGetValue(strCodeKey, out data))
            {
                if (data == null)
                {
                    dtbOutTable = new DataTable();
                    dtbOutTable.Columns.Add("CODE", typeof(string));
                    dtbOutTable.Columns.Add("VALUE", typeof(string));
                }
                else
                {
                    dtbOutTable = (DataTable)data;
                }

                // Puts a row with an empty CODE and strFirstName as VALUE at position 0, such as
                // 全て ahead of the real codes. This happens only for cached keys; inline lists
                // below never get this row.
                if (bolFirstAdd)
                {
                    drwRow = dtbOutTable.NewRow();
                    drwRow["CODE"] = "";
                    drwRow["VALUE"] = NsConvert.toString(strFirstName);

                    dtbOutTable.Rows.InsertAt(drwRow, 0);
                }
            }
            else if (NsConvert.toString(strCodeKey) != "")
            {
                // The key is not cached and is not empty, so its text is read as an inline list:
                // "1：はい、2：いいえ" gives the rows (1, はい) and (2, いいえ).
                dtbOutTable.Columns.Add("CODE", typeof(string));
                dtbOutTable.Columns.Add("VALUE", typeof(string));

                // Full-width 、，： are turned into ASCII separators first, so both forms parse the
                // same way.
                strCodeKey = NsConvert.toString(strCodeKey).Replace("、", ",");
                strCodeKey = NsConvert.toString(strCodeKey).Replace("，", ",");
                strCodeKey = NsConvert.toString(strCodeKey).Replace("：", ":");

                strCode = strCodeKey.Split(',');

                if (strCode != null && strCode.Length > 0)
                {
                    for (int i = 0; i < strCode.Length; i++)
                    {
                        // An item without a colon gets an empty VALUE. Split always returns at
                        // least one element, so every item yields a row, and an empty item gives
                        // an empty CODE.
                        strValue = NsConvert.toString(strCode[i]).Split(':');

                        if (strValue != null && strValue.Length > 0)
                        {
                            drwRow = dtbOutTable.NewRow();
                            drwRow["CODE"] = NsConvert.toString(strValue[0]);
                            drwRow["VALUE"] = "";

                            if (strValue.Length > 1)
                            {
                                drwRow["VALUE"] = NsConvert.toString(strValue[1]);
                            }

                            dtbOutTable.Rows.Add(drwRow);
                        }
                    }
                }
            }

            // When the key is empty and not cached, the returned table has no columns and no rows.
            return dtbOutTable;
        }


        /// <summary>
        /// コードリスト取得（コード名称から取得）
        /// </summary>
        public DataTable GetCodeListFromCodeName(string strCodeName, bool bolFirstAdd = false, string strFirstName = "全て")
        {
            // "CODE", "VALUE" の DataTable を返す

            string[] strCode;
            string[] strValue;
            DataTable dtbOutTable = new DataTable();
            DataRow drwRow;

            object? data;

            // Works like GetCodeList but looks in the dictionary keyed by コード名称; the fallback
            // below parses strCodeName as an inline list in the same way.
            if (CodeMasterListFromCodeName.TryGetValue(strCodeName, out data))
            {
                if (data == null)
                {
                    dtbOutTable = new DataTable();
                    dtbOutTable.Columns.Add("CODE", typeof(string));
                    dtbOutTable.Columns.Add("VALUE", typeof(string));
                }
                else
                {
                    dtbOutTable = (DataTable)data;
                }

                if (bolFirstAdd)
                {
                    drwRow = dtbOutTable.NewRow();
                    drwRow["CODE"] = "";
                    drwRow["VALUE"] = NsConvert.toString(strFirstName);

                    dtbOutTable.Rows.InsertAt(drwRow, 0);
                }
            }
            else if (NsConvert.toString(strCodeName) != "")
            {
                dtbOutTable.Columns.Add("CODE", typeof(string));
                dtbOutTable.Columns.Add("VALUE", typeof(string));

                strCodeName = NsConvert.toString(strCodeName).Replace("、", ",");
                strCodeName = NsConvert.toString(strCodeName).Replace("，", ",");
                strCodeName = NsConvert.toString(strCodeName).Replace("：", ":");

                strCode = strCodeName.Split(',');

                if (strCode != null && strCode.Length > 0)
                {
                    for (int i = 0; i < strCode.Length; i++)
                    {
                        strValue = NsConvert.toString(strCode[i]).Split(':');

                        if (strValue != null && strValue.Length > 0)
                        {
                            drwRow = dtbOutTable.NewRow();
                            drwRow["CODE"] = NsConvert.toString(strValue[0]);
                            drwRow["VALUE"] = "";

                            if (strValue.Length > 1)
                            {
                                drwRow["VALUE"] = NsConvert.toString(strValue[1]);
                            }

                            dtbOutTable.Rows.Add(drwRow);
                        }
                    }
                }
            }

            return dtbOutTable;
        }


        /// <summary>
        /// コード名称取得
        /// </summary>
        /// <param name="strCodeKey">コードキー</param>
        /// <param name="strCodeId">コードID</param>
        /// <returns>コード名称</returns>
        public string GetCodeName(string strCodeKey, string strCodeId)
        {
            // 指定されたコードキー、コードIDに対するValueを返す
            string strOut = "";

            // Goes through GetCodeList, so a key that is not cached is parsed as an inline list
            // and can still be looked up.
            DataTable CodeList = GetCodeList(strCodeKey);

            if (CodeList == null)
            {
                return strOut;
            }

            for (int i = 0; i < CodeList.Rows.Count; i++)
            {
                // A linear scan in which the first row whose CODE equals strCodeId wins; if
                // nothing matches, the empty string is returned.
                if (NsConvert.toString(strCodeId) == NsConvert.toString(CodeList.Rows[i]["CODE"]))
                {
                    strOut = NsConvert.toString(CodeList.Rows[i]["VALUE"]);
                    break;
                }
            }

            return strOut;
        }


        /// <summary>
        /// コード名称取得（コード名称から取得）
        /// </summary>
        public string GetCodeNameFromCodeName(string strCodeName, string strCodeId)
        {
            // 指定されたコード名称、コードIDに対するValueを返す
            string strOut = "";

            // Same scan as GetCodeName, but over the table found by コード名称.
            DataTable CodeList = GetCodeListFromCodeName(strCodeName);

            if (CodeList == null)
            {
                return strOut;
            }

            for (int i = 0; i < CodeList.Rows.Count; i++)
            {
                if (NsConvert.toString(strCodeId) == NsConvert.toString(CodeList.Rows[i]["CODE"]))
                {
                    strOut = NsConvert.toString(CodeList.Rows[i]["VALUE"]);
                    break;
                }
            }

            return strOut;
        }


        /// <summary>
        /// コード区分（CODE）取得
        /// </summary>
        public string GetCodeType(string strCodeKey, string strCodeName)
        {
            string strOut = "";

            DataTable CodeList = GetCodeList(strCodeKey);

            if (CodeList == null)
            {
                return strOut;
            }

            for (int i = 0; i < CodeList.Rows.Count; i++)
            {
                // Reverse lookup: it matches on VALUE and returns the CODE of the first matching
                // row, so when two codes share a name, the one earlier in the table is returned.
                if (NsConvert.toString(strCodeName) == NsConvert.toString(CodeList.Rows[i]["VALUE"]))
                {
                    strOut = NsConvert.toString(CodeList.Rows[i]["CODE"]);
                    break;
                }
            }

            return strOut;
        }
    }
}
