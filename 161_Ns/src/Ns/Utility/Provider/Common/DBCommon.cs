/*
 * Wraps one lazily created DatabaseHelper so that callers can open a connection, run parameterized
 * queries and statements, and control a transaction through the same object. It also offers static
 * lookups over DataTables and Spread sheets. A query needs a helper to exist already: Open,
 * BeginTransaction or ExecuteAsync creates it, and GetDataAsync throws while it is null.
 * Close(true) disposes the helper and drops it, so the next Open builds a fresh one. The static
 * checks find a column by name and then scan the rows for a target value.
 */
using FarPoint.Win.Spread;
using Ns.Common;
using System.Data;

namespace Ns.Utility.Provider.Common
{
    public class DBCommon
    {
        /// <summary>
        /// Set by the first Open and kept until Close(true). While it is null, TransCommit and
        /// TransRollback do nothing because of the null-conditional calls.
        /// </summary>
        private DatabaseHelper dbHelper;

        public string sql = "";

        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
        public DBCommon()
        {
        }

        #region [トランザクション制御]

        /// <summary>
        /// トランザクションを開始します。
        /// </summary>
        public async Task BeginTransaction(bool isConnectToSystem = false)
        {
            // Open runs first so that the helper exists before BeginTrans is called on it.
            await Open(isConnectToSystem);
            dbHelper?.BeginTrans(); // トランザクションを開始
        }

        /// <summary>
        /// トランザクションをコミットします。
        /// </summary>
        public void TransCommit()
        {
            dbHelper?.CommitTrans(); // コミット
        }

        /// <summary>
        /// トランザクションをロールバックします。
        /// </summary>
        public void TransRollback()
        {
            dbHelper?.RollbackTrans(); // ロールバック
        }

        #endregion

        public async Task Open(bool isConnectToSystem = false)
        {
            // isConnectToSystem is read only when the helper is created. A later Open on an
            // existing helper keeps the first setting and just calls OpenConnectionAsync again.
            if(dbHelper == null)
            {
                dbHelper = new("", isConnectToSystem);
            }
            


            await dbHelper.OpenConnectionAsync();
        }

        /// <summary>
        /// select文を実行します。
        /// </summary>
        /// <param name="sql">sqlステートメント</param>
        /// <param name="param">パラメータの連想配列 Dictionary[パラメータ名,パラメータ値]</param>
        /// <returns>SELECTした結果のデータ</returns>
        public async Task<DataTable> GetDataAsync(string sql, Dictionary<string, object> param)
        {
            // Nothing is opened here, so a caller must have opened the connection first; otherwise
            // this throws.
            if (dbHelper == null)
            {
                throw new ArgumentNullException(nameof(DatabaseHelper));
            }
            return await dbHelper.GetDataAsync(sql, param);
        }

        /// <summary>
        /// sql文を実行します。
        /// </summary>
        /// <param name="sql">sqlステートメント</param>
        /// <param name="param">パラメータの連想配列 Dictionary[パラメータ名,パラメータ値]</param>
        public async Task ExecuteAsync(string sql, Dictionary<string, object> param)
        {
            // Each call begins a transaction, and opens the connection if needed. Commit or
            // rollback is left to the caller.
            await BeginTransaction();
            await dbHelper.ExecuteAsync(sql, param);
        }

        /// <summary>
        /// コネクションをクローズします。
        /// </summary>
        /// <param name="thisDbOpen">このインスタンス内でコネクションを開いたか、trueの場合はコネクションを閉じます。</param>
        public void Close(bool thisDbOpen = true)
        {
            if (thisDbOpen)
            {

                dbHelper?.Dispose();
                // Clearing the field after Dispose lets a later Open create a new helper instead
                // of reusing a disposed one.
                dbHelper = null;

            }

        }

        /// <summary>
        /// スプレッドにData Bindingする用のデータテーブル内の重複チェック
        /// </summary>
        public static bool CheckDuplication(DataTable dt, string colName, string target)
        {
            bool ret = false;
            // A value of -1 means the column was not found, and in that case the method returns
            // false.
            int colIndex = -1;

            for (int j = 0; j <= dt.Columns.Count - 1; j++)
            {
                if (dt.Columns[j].ColumnName == colName)
                {
                    colIndex = j;
                }
            }

            if (colIndex == -1)
            {
                return ret;
            }

            // Returns false as soon as one row equals target and true when none do. Zero rows
            // gives true.
            ret = true;
            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                if (NsConvert.toString(dt.Rows[i][colIndex]) != target)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Allows at most one occurrence of target: it returns false on the second match and true
        /// otherwise. Example: for values A, B, A with target A, row 0 sets loopCnt to 1, and row 2
        /// returns false. A single A gives true. No rows, or a missing column, gives false because
        /// ret starts as false.
        /// </summary>
        public static bool CheckDuplicationImportData(DataTable dt, string colName, string target)
        {
            bool ret = false;
            int colIndex = -1;
            int loopCnt = 0;

            for (int j = 0; j <= dt.Columns.Count - 1; j++)
            {
                if (dt.Columns[j].ColumnName == colName)
                {
                    colIndex = j;
                }
            }

            if (colIndex == -1)
            {
                return ret;
            }

            for (int i = 0; i <= dt.Rows.Count - 1; i++)
            {
                if (NsConvert.toString(dt.Rows[i][colIndex]) != target)
                {
                    ret = true;
                }
                else
                {
                    if (loopCnt == 1)
                    {
                        ret = false;
                        break;
                    }
                    else
                    {
                        loopCnt++;
                        ret = true;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// 列名からスプレッドシートの列インデックスを取得する
        /// </summary>
        /// <param name="sheet">対象のSpreadシート</param>
        /// <param name="colName">探したい列の名称</param>
        /// <returns>列インデックス（見つからない場合は-1）</returns>
        public static int GetTargetIndexFromColumnName(SheetView sheet, string colName)
        {
            int retIndex = -1;
            for (int col = 0; col <= sheet.ColumnCount - 1; col++)
            {
                // The first column whose header text (header row 0) or Tag string equals colName
                // wins, so an earlier header match beats a later Tag match.
                if (NsConvert.toString(sheet.ColumnHeader.Cells[0, col].Text) == colName || NsConvert.toString(sheet.Columns[col].Tag) == colName)
                {
                    retIndex = col;
                    break;
                }
            }

            return retIndex;

        }
    }
}
