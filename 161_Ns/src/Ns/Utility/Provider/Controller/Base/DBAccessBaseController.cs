/*
 * Lets a controller either open and own its own DBCommon connection or borrow one from a caller,
 * and records which case applies in bolDbOpen. DbOpen must run before dbCon is used. DbClose
 * closes the connection only when this object opened it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ns.Common;
using Ns.Utility.Provider.Common;

namespace Ns.Utility.Provider.Controller.Base
{
    /// <summary>
    /// DBアクセスを行うController基礎
    /// </summary>
    public class DBAccessBaseController
    {
        /// <summary>
        /// 実行するSQL
        /// </summary>
        public string sql { get; set; }

        /// <summary>
        /// DBアクセスを行うため共通
        /// </summary>
        public DBCommon dbCon { get; set; }

        /// <summary>
        /// このオブジェクト内でDB接続を行っているか
        /// トランザクション中でも、このオブジェクト内でDB接続をおこなっている場合はtrue、していない場合はfalse
        /// </summary>
        public bool bolDbOpen { get; set; }

        /// <summary>
        /// プロパティ
        /// ※パラメータクエリ使用時
        /// </summary>
        public Dictionary<string, object> parameters { get; set; }

        /// <summary>
        /// DB接続をする。
        /// 呼び出し元オブジェクトがDB接続を行っていない場合は、このオブジェクト内で接続を行う。
        /// </summary>
        /// <param name="con"></param>
        /// <param name="isConnectToSystem"></param>
        /// <returns></returns>
        public async Task DbOpen(DBCommon con, bool isConnectToSystem = false)
        {
            // A null con means the caller has no connection, so a new one is opened here and
            // marked as owned. A non-null con is reused and marked as borrowed, so DbClose leaves
            // it for the caller to close.
            if (con == null)
            {
                dbCon = new DBCommon();
                await dbCon.Open(isConnectToSystem);
                bolDbOpen = true;
            }
            else
            {
                dbCon = con;
                bolDbOpen = false;
            }
        }

        /// <summary>
        /// DB接続を閉じる。
        /// このオブジェクト内でDB接続を行っていた場合のみ閉じる。
        /// </summary>
        public void DbClose()
        {
            if (bolDbOpen && dbCon != null)
            {
                // Setting dbCon to null after closing makes a second DbClose call do nothing.
                dbCon.Close();
                dbCon = null;
            }
        }
    }
}
