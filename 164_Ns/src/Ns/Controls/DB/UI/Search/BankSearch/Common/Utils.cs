/*
 * Holds stateless helpers for the search screens: filling a name column in one DataTable by
 * looking up codes in another table, running an async operation behind a modal wait form, and
 * turning small kana into full-size kana. The helpers share no state and can be called in any
 * order.
 */
using Ns.Common;
using Ns.Controls;
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Ns.Controls.DB.UI.Search.BankSearch.Common
{
    /// <summary>
    /// 共通処理クラス
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// コードに基づいて別テーブルの値を新たに列に紐づける関数
        /// </summary>
        /// <param name="mainTable">元のテーブル</param>
        /// <param name="mappingTable">参照先のテーブル</param>
        /// <param name="codeColumnInMain">元のテーブルのコード列名</param>
        /// <param name="nameColumnToAdd">追加する列名</param>
        /// <param name="mappingCodeColumn">参照先のコード列名</param>
        /// <param name="mappingNameColumn">参照先の値列名</param>
        /// <param name="strDefault">未取得時の取得文字</param>
        public static void applyCodeToNameMapping(DataTable mainTable, DataTable mappingTable,
                                                string codeColumnInMain, string nameColumnToAdd,
                                                string mappingCodeColumn, string mappingNameColumn,
                                                string strDefault = "")
        {
            // 参照先のテーブルからコード -> 名称の辞書を作成
            var mappingDict = mappingTable.AsEnumerable()
                .Where(row => row[mappingCodeColumn] != DBNull.Value) // NULL対策
                .ToDictionary(
                    row => row[mappingCodeColumn],
                    row => NsConvert.toString(row[mappingNameColumn]) ?? ""
                );

            // 新しい列がなければ追加
            if (!mainTable.Columns.Contains(nameColumnToAdd))
            {
                // The code-to-name dictionary above is built before this step, so a duplicate
                // non-null code in mappingTable throws ArgumentException from ToDictionary before
                // any column is added or any row is written. A column created here is typed
                // string. An existing column with this name is reused whatever its type.
                mainTable.Columns.Add(nameColumnToAdd, typeof(string));
            }

            // 元のテーブルの各行にマッピング
            foreach (DataRow row in mainTable.Rows)
            {
                // Codes are compared as boxed objects through Equals, so both code columns must
                // hold the same .NET type. An Int32 5 matches neither an Int64 5 nor the string
                // "5".
                var code = row[codeColumnInMain];
                if (code != DBNull.Value && mappingDict.TryGetValue(code, out string? name))
                {
                    row[nameColumnToAdd] = name;
                }
                else
                {
                    // This branch handles DBNull codes and codes with no mapping row. For example,
                    // code 7 missing from mappingTable gets strDefault, which is an empty string
                    // unless the caller passes one.
                    row[nameColumnToAdd] = strDefault; // マッチしない場合、既定値
                }
            }
        }

        /// <summary>
        /// 検索時の待機中画面表示
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="action"></param>
        public static bool ShowLoadingDisplay(Form parent, Func<Task> action)
        {
            bool bException = true;

            // The form runs action as its async operation while ShowDialog blocks. The using block
            // disposes the form once the dialog has closed.
            using (WaitForm f = new WaitForm()
            {
                MessageText = "Now Loading...",
                AsyncOperation = async () =>
                {
                    await action();
                }
            })
            {
                f.ShowDialog();
                // A failure inside action is not rethrown to the caller. It is read from
                // OperationException after the dialog returns, and only in that case the message
                // keyed SYSCOMMON_E000001 is shown over parent.
                if (f.OperationException != null)
                {
                    NsMessageBox.ShowCustomDialog(parent, "SYSCOMMON_E000001", null);
                }
            }
            return bException;
        }


        /// <summary>
        /// 小文字カタカナを大文字カタカナに変換する
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string ConvertSmallKanaToLarge(string input)
        {
            // Each character is looked up in ConstCommon.smallToLargeKana and replaced when found,
            // and all other characters pass through unchanged, so the output has the same length
            // as the input. A null input throws from Select.
            return new string(input.Select(c =>
                ConstCommon.smallToLargeKana.TryGetValue(c, out char large) ? large : c
            ).ToArray());
        }
    }
}
