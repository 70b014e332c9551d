/*
 * Loads the signed-in user's identity from Microsoft Graph and their contract data from the
 * database into the shared static UserInfo and UserSetting state. GetUserInfo must run first. It
 * calls Graph with a stored token, may replace the display name with a terminal identifier found
 * by GetAspId, and stores the result through UserInfo.SetUserInfo. FetchCustomerData then depends
 * on UserInfo.IsValid and UserInfo.CustomerId to read the service kind and the enabled menu IDs
 * into UserSetting.UserContract. Failures are logged and end each method early instead of
 * throwing.
 */
using Ns.Common.NsLog;
using Ns.Common.User;
using System.Data;
using System.Net.Http.Headers;
using System.Text;

namespace Galvetix.Utility
{
    /// <summary>
    /// ユーザー情報アクセサークラス
    /// </summary>
    public static class UserIdentityAccessor
    {
        /// <summary>
        /// ユーザ契約情報(SystemKind, 契約オプション)を取得する
        /// </summary>
        public static async Task FetchCustomerData()
        {
            // All four UserInfo fields must be non-empty, which in practice means GetUserInfo has
            // succeeded; otherwise the contract is left untouched.
            if (!UserInfo.IsValid)
            {
                return;
            }

            if (UserSetting.UserContract == null)
            {
                UserSetting.UserContract = new UserContract();
            }

            // Dbアクセス
            var dbHelper = new DatabaseHelper("", true);
            await dbHelper.OpenConnectionAsync();
            // CONVERT style 112 renders today as a yyyymmdd string, so the start and end date
            // columns are compared as eight-character strings; a NULL end date means no end.
            var sql = "SELECT ServiceKind FROM Customers where CustomerId=@CustomerId and 適用開始日 <= CONVERT(char(8), GETDATE(), 112) and (適用終了日 IS NULL OR CONVERT(char(8), GETDATE(), 112) <= 適用終了日) ";
            var parameters = new Dictionary<string, object>
            {
                { "@CustomerId", UserInfo.CustomerId }
            };
            // A null result or an empty table, such as a customer with no contract valid today,
            // stops here.
            var result = await dbHelper.GetDataAsync(sql, parameters);
            if (result == null || result.Rows.Count == 0)
            {
                NsLogger.Error("システムデータ取得に失敗しました。");
                return;
            }
            // Only the first matching row is used, and a DBNull value becomes an empty string
            // through ToString.
            UserSetting.UserContract.ServiceKind = result.Rows[0]["ServiceKind"].ToString() ?? string.Empty;

            // 使用メニュー取得
            var sb = new StringBuilder();
            sb.AppendLine("SELECT DISTINCT UM.MenuId");
            sb.AppendLine("FROM Customers C");
            sb.AppendLine("INNER JOIN UsageTypeMenu UM");
            sb.AppendLine("    ON C.UsageTypeId = UM.UsageTypeId");
            sb.AppendLine("WHERE C.CustomerId = @CustomerId");
            // This filter differs from the first query: it checks only the end date. A NULL end
            // date counts as open-ended.
            sb.AppendLine("  AND (C.適用終了日 IS NULL OR C.適用終了日 >= CONVERT(CHAR(8), GETDATE(), 112))");
            // UNION merges menus granted by the usage type with menus granted by purchased
            // options, and drops duplicates across both.
            sb.AppendLine("UNION");
            sb.AppendLine("SELECT DISTINCT OM.MenuId");
            sb.AppendLine("FROM CustomersUsageOption CO");
            sb.AppendLine("INNER JOIN UsageOptionMenu OM");
            sb.AppendLine("    ON CO.OptionId = OM.OptionId");
            sb.AppendLine("WHERE CO.CustomerId = @CustomerId");
            sb.AppendLine("  AND (CO.適用終了日 IS NULL OR CO.適用終了日 >= CONVERT(CHAR(8), GETDATE(), 112));");

            // Dbアクセス
            sql = sb.ToString();
            // The same parameter dictionary is reused because both halves of the union bind
            // @CustomerId.
            result = await dbHelper.GetDataAsync(sql, parameters);
            // Unlike the first query, an empty table is accepted here and yields an empty menu
            // list. If this branch returns, ServiceKind has already been updated but
            // ActivatedMenuIds keeps its previous value.
            if (result == null)
            {
                NsLogger.Error("システムデータ取得に失敗しました。");
                return;
            }
            // NULL menu IDs are skipped, and Field<int> expects the column to hold an int.
            UserSetting.UserContract.ActivatedMenuIds = [ 
                .. result.AsEnumerable()
                    .Where(r => r["MenuId"] != DBNull.Value)
                    .Select(r => r.Field<int>("MenuId")) 
            ];
        }

        /// <summary>
        /// ユーザ情報(サインインユーザとMicrosoftサインインユーザが同一)を取得する。
        /// Graph側で取得する情報は以下のとおり。
        /// id:UserId
        /// mail:Mail
        /// displayName:UserName (ASP端末IDがあればそれで置き換え)
        /// extension_...:CustomerId
        /// </summary>
        public static async Task<List<string>?> GetUserInfo()
        {
            // トークン取得
            CredentialHelper credentialHelper = new();
            // Without a token, an empty string is sent as the bearer value.
            string accessToken = (await credentialHelper.GetToken(CledentialStoreTarget.Graph))?.Token ?? "";

            // ユーザ情報取得
            List<string>? userInfoList = [];
            string extensionKey = EnvironmentManager.Current.CustomPropertyKey;
            try
            {
                // セキュア トークンを使用して Microsoft Graph API を呼び出し、ユーザー情報を取得
                // idは, 各テナント管理のユーザ情報
                // mailは,Azureでの登録値
                var httpClient = new HttpClient {
                    DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("Bearer", accessToken) }
                };
                // The custom extension property is added to $select so that Graph returns it
                // beside the standard fields.
                string uri = "https://graph.microsoft.com/v1.0/me?$select=mail,displayName,id," + extensionKey;
                var response = await httpClient.GetAsync(uri);

                if (response.IsSuccessStatusCode)
                {
                    var userData = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(await response.Content.ReadAsStringAsync());
                    string userId = userData?.id ?? string.Empty;
                    string mail = userData?.mail ?? string.Empty;
                    string displayName = userData?.displayName ?? string.Empty;
                    // The extension property is read by its name through the dynamic indexer; if
                    // it is absent, the value becomes an empty string.
                    string extensionValue = userData?[extensionKey] ?? string.Empty;
                    // The order id, display name, extension value, mail matches the indices that
                    // UserInfo.SetUserInfo reads as UserId, UserName, CustomerId and Mail.
                    userInfoList.Add(userId);
                    userInfoList.Add(displayName);
                    userInfoList.Add(extensionValue);
                    userInfoList.Add(mail);
                }
                else
                {
                    // A null list signals failure to the caller and skips the terminal lookup and
                    // the UserInfo update below.
                    userInfoList = null;
                }
            }
            catch (Exception ex)
            {
                NsLogger.Error(ex.Message);
                userInfoList = null;
            }

            try
            {
                // ASP接続情報取得
                if (userInfoList != null)
                {
                    // Index 2 holds the customer ID taken from the extension property, and index 0
                    // holds the Graph user id.
                    var aspId = await GetAspId(userInfoList[2], userInfoList[0]);
                    if (!string.IsNullOrEmpty(aspId))
                        userInfoList[1] = aspId;
                    UserInfo.SetUserInfo(userInfoList);
                }
            } catch (Exception ex)
            {
                NsLogger.Error(ex.Message);
                // A failure here returns null even though the Graph data was fetched.
                userInfoList = null;
            }

            return userInfoList;
        }

        /// <summary>
        /// ASP端末ID取得
        /// </summary>
        private static async Task<string> GetAspId(string customerId, string userId)
        {
            var dbHelper = new DatabaseHelper("", true); // ユーザ契約データは通常DB
            await dbHelper.OpenConnectionAsync();
            // Only customers whose ServiceKind is 'ASP' match. TOP 1 picks one linked machine when
            // several exist, and no ORDER BY decides which.
            var sql = "SELECT TOP 1 L.MacAddress FROM Customers C JOIN LinkUserToMachine L ON C.CustomerId = L.CustomerId WHERE C.CustomerId=@CustomerId AND L.UserId=@UserId AND C.ServiceKind='ASP'";
            var parameters = new Dictionary<string, object>
            {
                { "@CustomerId", customerId },
                { "@UserId", userId }
            };
            var result = await dbHelper.GetDataAsync(sql, parameters);
            if (result == null)
            {
                return string.Empty;
            }
            dbHelper.Dispose();

            string macAddress = string.Empty;
            // When no machine is linked, the result is an empty string, so the caller keeps the
            // Graph display name.
            if (result.Rows.Count != 0)
            {
                macAddress = result.Rows[0][0].ToString() ?? "";
            }

            return macAddress;
        }
    }
}
