/*
 * Builds the user list for a user selector by asking Microsoft Graph for every user whose custom
 * extension property equals the current customer ID, and separately checks a user against a
 * database admin table. GetDataForUserSelector calls GetCustomerAccountData, which gets a Graph
 * token, sends one GET request and passes the JSON body to ConvertDataTableFromJson; the returned
 * rows then get their flag columns filled. The column-name constants are shared by these steps, so
 * the schema built in the converter must hold every column the selector step writes.
 * IsAdminThisUserId works on its own against the AdminList table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;
using Ns.Utility;
using NLog;
using Galvetix.Utility;
using Ns.Common;

namespace Ns.Controls.DB.UI.GrantJgy
{
    public class AzureCommon
    {
        /// <summary>
        /// Shared by all calls; only Graph error bodies are logged through it.
        /// </summary>
        private static Logger _logger = LogManager.GetCurrentClassLogger();

        #region 定数
        /// <summary>
        /// 配賦管理対象ユーザユーザ一覧　ユーザID
        /// </summary>
        public static readonly string DT_COLUMN_USERID = "id";

        /// <summary>
        /// 配賦管理対象ユーザユーザ一覧　メール
        /// </summary>
        public static readonly string DT_COLUMN_MAIL = "mail";

        /// <summary>
        /// 配賦管理対象ユーザユーザ一覧　氏名
        /// </summary>
        public static readonly string DT_COLUMN_DISPLAYNAME = "displayName";

        /// <summary>
        /// 配賦管理対象ユーザユーザ一覧　顧客ID
        /// </summary>
        public static readonly string DT_COLUMN_CUSTOMERID = "customerId";

        /// <summary>
        /// 配賦管理対象ユーザユーザ一覧　ユーザプリンシパルネーム
        /// </summary>
        public static readonly string DT_COLUMN_USERPRINCIPALNAME = "userPrincipalName";

        /// <summary>
        /// 配賦管理対象ユーザユーザ一覧　アカウント使用可能
        /// </summary>
        public static readonly string DT_COLUMN_ACCOUNTENABLED = "accountEnabled";

        /// <summary>
        /// 配賦管理対象ユーザユーザ一覧　承認者
        /// </summary>
        public static readonly string DT_COLUMN_ISAUTH = "isAuth";

        /// <summary>
        /// 配賦管理対象ユーザユーザ一覧　ADMIN表示文字
        /// </summary>
        public static readonly string DT_COLUMN_ADMIN = "admin";

        /// <summary>
        /// 配賦管理対象ユーザユーザ一覧　コンソールアプリ名
        /// </summary>
        public static readonly string DT_COLUMN_MACHINENAME = "machineName";

        /// <summary>
        /// 配賦管理対象ユーザユーザ一覧　表示文字　★を表示する列
        /// </summary>
        public static readonly string DT_COLUMN_OWN = "own";

        #endregion

        /// <summary>
        /// ユーザセレクター用データ取得
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public static async Task<DataTable> GetDataForUserSelector()
        {
            // The catch rethrows with a bare throw, so Graph, HTTP or JSON failures reach the
            // caller unchanged.
            try
            {
                DataTable dt = new DataTable();

                // Azureから加工前のデータを取得
                dt = await GetCustomerAccountData(UserInfo.CustomerId);

                // The converter declares the own, admin and isAuth columns but leaves them DBNull,
                // so this loop fills them for each row.
                foreach (DataRow dr in dt.Rows)
                {
                    //メールアドレスがログインユーザのものであれば★を付与
                    string mail = Util.ObjectToString(dr[AzureCommon.DT_COLUMN_MAIL]);
                    // Exact, case-sensitive match; a user with no mail is stored as DBNull,
                    // ObjectToString turns that into "", and the row gets "0" unless UserInfo.Mail
                    // is also "".
                    if (UserInfo.Mail == mail)
                    {
                        // The own column is typed string, so the flag is the text "1" or "0", not
                        // a bool.
                        dr[AzureCommon.DT_COLUMN_OWN] = "1";
                    }
                    else
                    {
                        dr[AzureCommon.DT_COLUMN_OWN] = "0";
                    }
                    // Every row is set to admin = true and isAuth = false whatever the AdminList
                    // table holds; IsAdminThisUserId is not consulted here.
                    dr[AzureCommon.DT_COLUMN_ADMIN] = true;
                    dr[AzureCommon.DT_COLUMN_ISAUTH] = false;
                }

                return dt;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// アカウント一覧の取得
        /// </summary>
        /// <param name="customerId"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        private static async Task<DataTable> GetCustomerAccountData(string customerId)
        {
            //認証情報
            var azureCredential = await new CredentialHelper().GetToken(CledentialStoreTarget.Graph);
            // A null credential or a null token both give null through the ?. operator.
            string? accessToken = azureCredential?.Token;

            // With an empty token the request is still sent, and a non-success reply becomes an
            // exception below.
            if (accessToken == null)
            {
                accessToken = "";
            }

            //Azureのカスタム属性キー
            string extensionName = EnvironmentManager.Current.CustomPropertyKey;

            // customerId goes in as-is between single quotes; for customer C01 the filter reads
            // "$filter=<extension> eq 'C01'".
            string filter = $"$filter={extensionName} eq '{customerId}'";
            // Every property the converter reads with GetProperty must be in this list, or
            // GetProperty throws KeyNotFoundException while parsing.
            string select = $"$select=id,mail,userPrincipalName,displayName,{extensionName},accountEnabled";
            // Only this one request is made and @odata.nextLink is not followed, so only the first
            // page Graph returns gets converted.
            string url = $"https://graph.microsoft.com/v1.0/users?{select}&{filter}";

            DataTable dt = new DataTable();

            using (HttpClient client = new HttpClient())
            {
                //リクエストヘッダーに認証情報を設定
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);

                //Graph APIのクエリ設定
                HttpResponseMessage response = await client.GetAsync(url);

                string responseContent;

                //Graph APIで取得した結果を判断　NGならExceptionを投げる
                if (!response.IsSuccessStatusCode)
                {
                    // The error body is logged and also put into the exception message, so the
                    // caller sees Graph's reason.
                    string errMessage = await response.Content.ReadAsStringAsync();
                    _logger.Error(errMessage);
                    throw new Exception("Graph API request failed: " + errMessage);
                }

                //Graph APIのエラーがなければ、レスポンス内容をconvertして
                //DataTable型に変換
                responseContent = await response.Content.ReadAsStringAsync();
                // Reached only for a success status; extensionName is passed so the converter
                // reads the same custom property that was filtered on.
                dt = ConvertDataTableFromJson(extensionName, responseContent);

            };

            //加工せず取れたDataTable情報

            return dt;
        }

        /// <summary>
        /// Graph APIで取得した
        /// Json文字列をConvert
        /// </summary>
        /// <param name="extensionName"></param>
        /// <param name="json"></param>
        /// <returns></returns>
        private static DataTable ConvertDataTableFromJson(
           string extensionName,
           string json)
        {
            //テーブルフォーマット作成
            DataTable resultTable = new DataTable();
            // Columns own, isAuth, admin and machineName are not filled by this method; the first
            // three are set by GetDataForUserSelector and machineName is never set in this file.
            resultTable.Columns.Add(AzureCommon.DT_COLUMN_USERID, typeof(string));
            resultTable.Columns.Add(AzureCommon.DT_COLUMN_MAIL, typeof(string));
            resultTable.Columns.Add(AzureCommon.DT_COLUMN_OWN, typeof(string));
            resultTable.Columns.Add(AzureCommon.DT_COLUMN_DISPLAYNAME, typeof(string));
            resultTable.Columns.Add(AzureCommon.DT_COLUMN_CUSTOMERID, typeof(string));
            resultTable.Columns.Add(AzureCommon.DT_COLUMN_USERPRINCIPALNAME, typeof(string));
            resultTable.Columns.Add(AzureCommon.DT_COLUMN_ACCOUNTENABLED, typeof(bool));
            resultTable.Columns.Add(AzureCommon.DT_COLUMN_ISAUTH, typeof(bool));
            resultTable.Columns.Add(AzureCommon.DT_COLUMN_ADMIN, typeof(bool));
            resultTable.Columns.Add(AzureCommon.DT_COLUMN_MACHINENAME, typeof(string));

            // Every value is copied out as a string or bool before the JsonDocument is disposed at
            // the end of this block.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement root = doc.RootElement;
                // A body without a "value" array yields the empty table with the full schema.
                if (root.TryGetProperty("value", out JsonElement valueArray))
                {
                    foreach (JsonElement item in valueArray.EnumerateArray())
                    {
                        // GetString returns null for a JSON null (mail is often null), which the
                        // row stores as DBNull; an absent property makes GetProperty throw
                        // KeyNotFoundException.
                        string id = item.GetProperty("id").GetString();
                        string mail = item.GetProperty("mail").GetString();
                        string userPrincipalName = item.GetProperty("userPrincipalName").GetString();
                        string displayName = item.GetProperty("displayName").GetString();

                        //入っていない場合もあるので
                        string customParam = "";
                        // GetBoolean throws InvalidOperationException if accountEnabled is null or
                        // not a boolean.
                        bool accountEnabled = item.GetProperty("accountEnabled").GetBoolean();
                        // Users without the extension keep customParam as "".
                        if (item.TryGetProperty(extensionName, out JsonElement jsonElement))
                        {
                            customParam = jsonElement.GetString();
                        }

                        DataRow dr = resultTable.NewRow();
                        // Adding the row before setting its values works because the columns were
                        // created without constraints and allow DBNull.
                        resultTable.Rows.Add(dr);

                        dr[AzureCommon.DT_COLUMN_USERID] = id;
                        dr[AzureCommon.DT_COLUMN_MAIL] = mail;
                        dr[AzureCommon.DT_COLUMN_DISPLAYNAME] = displayName;
                        dr[AzureCommon.DT_COLUMN_CUSTOMERID] = customParam;
                        dr[AzureCommon.DT_COLUMN_USERPRINCIPALNAME] = userPrincipalName;
                        dr[AzureCommon.DT_COLUMN_ACCOUNTENABLED] = accountEnabled;
                    }
                }

                return resultTable;
            };
        }

        /// <summary>
        /// 管理者一覧を取得して、入力者が対象かを判定する
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static async Task<bool> IsAdminThisUserId(string userId)
        {
            // Null or empty IDs return false without touching the database.
            if (userId == null || userId.Length == 0)
            {
                //返却
                return false;
            }

            DatabaseHelper dbHelper = new DatabaseHelper("", true);

            await dbHelper.OpenConnectionAsync();

            // Values are bound as parameters; COALESCE counts a NULL deletion flag as '0', so only
            // rows flagged '1' are excluded.
            string query = "SELECT UserId FROM AdminList WHERE CustomerId=@CustomerId AND UserId = @UserId AND COALESCE(削除フラグ, '0') <> '1'";
            Dictionary<string, object> param = new Dictionary<string, object>
                    {
                        {"@CustomerId", UserInfo.CustomerId },
                        {"@UserId", userId }
                    };

            DataTable dt = await dbHelper.GetDataAsync(query, param);

            // A null result is treated as not an admin.
            if (dt == null)
            {
                //返却
                return false;
            }

            // Any matching row, even more than one, means admin.
            if (dt.Rows.Count > 0)
            {
                //返却
                return true;
            }

            return false;
        }
    }
}
