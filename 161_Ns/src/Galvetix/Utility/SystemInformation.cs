/*
 * Decides which customer database the application uses. ReadDatabaseName looks up the logged-in
 * user's CustomerId in the Customers table of the system database. It stores the resulting name in
 * DatabaseHelper.CustomerDBName, unless an override connection string makes the lookup
 * unnecessary. It returns false when no name is found, and GetCustomerDatabaseName reports every
 * error as that empty result.
 */
using System.Text;
using Ns.Common;

namespace Galvetix.Utility
{
    class SystemInformation
    {
        /// <summary>
        /// DBの接続先をシステムDBから読み込み、Utilityに設定する
        /// </summary>
        public async Task<bool> ReadDatabaseName()
        {
            // With an override connection string, no lookup is done and CustomerDBName is left
            // unchanged.
            if (!string.IsNullOrEmpty(DatabaseHelper.OverrideConnectionString))
            {
                return true;
            }
            var sysConnection = GetSystemConnectionStringForToken();
            string dbName = await GetCustomerDatabaseName(sysConnection);

            if (dbName == string.Empty)
            {
                return false;
            }

            // OverrideDbName replaces the looked-up name only after a lookup has succeeded, so a
            // failed lookup still returns false.
            if (!string.IsNullOrWhiteSpace(DatabaseHelper.OverrideDbName))
            {
                dbName = DatabaseHelper.OverrideDbName!;
            }

            DatabaseHelper.CustomerDBName = dbName;
            return true;
        }

        /// <summary>
        /// Utility側でトークンを取得する際に使用するシステムDB接続文字列を取得する
        /// </summary>
        private string GetSystemConnectionStringForToken()
        {
            // The string carries no user or password. Encrypt=True with
            // TrustServerCertificate=False requires the server certificate to validate.
            return $@"Server=tcp:{EnvironmentManager.Current.ServerAddress};Database={EnvironmentManager.Current.SystemDbName};Encrypt=True;TrustServerCertificate=False;";
        }

        /// <summary>
        /// ログインユーザーのDB名を取得する
        /// CustomerIdからDB名を取得する（DB名が変わる場合に対応可能にする）
        /// </summary>
        /// <returns>DB名。取得失敗時は空文字を返す。</returns>
        private async Task<string> GetCustomerDatabaseName(string connectionString)
        {
            var dbHealper = new DatabaseHelper(connectionString);

            try
            {
                var userInfo = await UserIdentityAccessor.GetUserInfo();

                if (userInfo == null || userInfo.Count == 0)
                {
                    NsLog.NsLogger.Error("ユーザー情報の取得に失敗しました。");
                    throw new Exception("ユーザー情報の取得に失敗しました。");
                }

                // The CustomerId is taken from the third element of the user info list.
                string customerId = userInfo[2].ToString()!;

                await dbHealper.OpenConnectionAsync();

                var parameters = new Dictionary<string, object> { { "@param1", customerId } };

                StringBuilder strSql = new StringBuilder();
                strSql.AppendLine("SELECT TOP 1 C.接続先DB名");
                strSql.AppendLine("FROM Customers C");
                strSql.AppendLine("WHERE C.CustomerId = @param1");
                // Dates are compared as yyyymmdd text (CONVERT style 112). A row qualifies when
                // its 適用開始日 is on or before today and its 適用終了日 is empty or on or after today. If
                // several qualify, ORDER BY DESC with TOP 1 picks the latest start.
                strSql.AppendLine("  AND C.適用開始日 <= CONVERT(char(8), GETDATE(), 112)");
                strSql.AppendLine("  AND (C.適用終了日 IS NULL OR CONVERT(char(8), GETDATE(), 112) <= C.適用終了日)");
                strSql.AppendLine("ORDER BY C.適用開始日 DESC;");

                var sql = strSql.ToString();
                // When no row is in effect, Rows[0] throws, and the exception is converted to
                // an empty string below.
                var databaseName = (await dbHealper.GetDataAsync(sql, parameters)).Rows[0]["接続先DB名"].ToString();

                if (string.IsNullOrEmpty(databaseName))
                {
                    return string.Empty;
                }
                return databaseName;
            }
            catch (Exception ex)
            {
                NsLog.NsLogger.Error(ex.Message);
                return string.Empty;
            }
            finally
            {
                // The helper is disposed on every path, including the early return and the error
                // path.
                dbHealper.Dispose();
            }
        }
    }
}
