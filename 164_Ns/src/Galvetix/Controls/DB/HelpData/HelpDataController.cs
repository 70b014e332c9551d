/*
 * Reads the help rows that are currently shown from the help master table into a DataTable,
 * opening a connection for the query and closing it again afterwards.
 */
using System;
using System.Data;
using System.Threading.Tasks;

using Ns.Common;
using Ns.Common.User;
using Galvetix.Utility;
using Ns.Common.Data;
using Ns.Utility;

namespace Galvetix.Controls.DB.HelpData
{
    class HelpDataController : HelpDataBaseController
    {
        /// <summary>
        /// 設定されているヘルプデータを取得する
        /// </summary>
        /// <returns>ヘルプデータ</returns>
        public async Task<DataTable> GetHelpMasterList()
        {
            // A row qualifies when it is not flagged as deleted and either the current time falls
            // inside its publication window or both dates are NULL. A row with only one of the two
            // dates set fails both tests, because a comparison with NULL is never true.
            string sql = "SELECT * FROM ヘルプマスタ AS A"
                       + " WHERE (A.削除フラグ IS NULL OR A.削除フラグ != '1')"
                       + " AND ((A.公開日時 <= GETDATE() AND A.終了日時 >= GETDATE()) OR (A.公開日時 IS NULL AND A.終了日時 IS NULL))"
                       + " ORDER BY A.並び順,A.ヘルプID,連番"
                       ;
            DataTable dt = new DataTable();

            using (DatabaseHelper databaseHelper = new DatabaseHelper("", true))
            {
                try
                {
                    await databaseHelper.OpenConnectionAsync();
                    dt = await databaseHelper.GetDataAsync(sql, null);
                }
                finally
                {
                    // The finally block closes the connection even when the query throws, and it
                    // does so before the using block disposes the helper.
                    await databaseHelper.CloseConnectionAsync();
                }
            }

            return dt;
        }
    }
}
