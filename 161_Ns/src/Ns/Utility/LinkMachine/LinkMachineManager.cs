/*
 * Checks and records which machine each user of a customer is bound to, using the
 * LinkUserToMachine table. Both public checks first ask IsAspAsync what kind of local identifier
 * to use: the Windows user name for ASP customers, otherwise the MAC address list from
 * NsFunctions. GetMachineInfo loads the current bindings as a user-to-identifier map that the
 * check compares against, and RegMachineInfo upserts one binding. Settings in the static _config,
 * set up by the static constructor and replaceable through ApplyConfig, can switch the check off.
 */
using Ns.Common;
using Ns.Common.Exceptions;
using Ns.Common.Function;
using Ns.Common.NsLog;
using Ns.Common.User;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace Ns.Utility.LinkMachine
{
    /// <summary>
    /// PC登録チェッククラス
    /// </summary>
    public static class LinkMachineManager
    {
        /// <summary>PC登録チェック環境設定</summary>
        private static ConfigProvider<ConfigLinkMachineManager>? _config;

        /// <summary>
        /// PC登録チェック環境設定クラス
        /// </summary>
        private class ConfigLinkMachineManager : IConfigInfo
        {
            /// <summary>設定名</summary>
            public string Name { get; set; } = string.Empty;

            /// <summary>端末チェックをスキップ</summary>
            public bool IsSkip { get; set; }
        }

        /// <summary>
        /// 静的コンストラクタ：クラス初期化
        /// </summary>
        static LinkMachineManager()
        {
            // Runs once before any member is used, so _config exists before a check reads IsSkip.
            InitializeEnvironment();
        }

        /// <summary>
        /// 環境設定を初期化
        /// </summary>
        static void InitializeEnvironment()
        {
            var confLinkMachineManager = new ConfigLinkMachineManager()
            {
                Name = "prod",
                IsSkip = false,
            };

            // Settings are held by name so ApplyConfig can add others and switch to them; the prod
            // entry with IsSkip false is the one given to Initialize.
            _config = new ConfigProvider<ConfigLinkMachineManager>("LinkMachineManager.json");
            _config.Initialize(confLinkMachineManager);
        }

        /// <summary>
        /// PC登録チェックのアプリケーション設定をセットする
        /// </summary>
        /// <param name="name">設定名</param>
        /// <param name="isSkip">端末チェックをスキップ</param>
        public static void ApplyConfig(string name, bool isSkip)
        {
            var confLinkMachineManager = new ConfigLinkMachineManager()
            {
                Name = name,
                IsSkip = isSkip,
            };

            // The null-conditional calls do nothing if _config is unset; the settings switched to
            // here are what EnsureMachineRegistrationAsync reads through Current.
            _config?.Add(confLinkMachineManager);
            _config?.Switch(name);
        }

        /// <summary>
        /// PC登録チェック
        /// </summary>
        public static async Task EnsureMachineRegistrationAsync(string customerId, string userId)
        {
            // With no provider the check is never skipped; skipping returns before any database
            // access.
            if (_config is not null && _config.Current.IsSkip)
            {
                NsLogger.Warn("PC登録チェックをスキップしました");
                return;
            }

            // Chooses the identifier kind: ASP sessions are told apart by Windows user name, other
            // installs by MAC address.
            bool isASP = await IsAspAsync(customerId);

            Dictionary<string, string> regInfos = new Dictionary<string, string>();
            // A null result falls back to an empty map, which ends in Unregistered below.
            var machineInfo = (await GetMachineInfo(customerId)) ?? regInfos;
            var macAddressList = isASP ? new List<string> { Environment.UserName } : NsFunctions.GetMacAddressList();

            if (isASP)
            {
                NsLogger.Info("machineInfo: " + string.Join(",", macAddressList));
            }

            if (macAddressList.Count == 0)
            {
                throw new Exception("端末情報が取得できません。");
            }

            // Decision order, with the map {u1: A, u2: B}: user u1 with local list [A, C] passes;
            // u1 with [C] gets OtherUser; u3 with [B] gets RegisteredPc because B is bound to
            // another user; u3 with [C], or any user when the map is empty, gets Unregistered.
            if (machineInfo.Count > 0)
            {
                if (machineInfo.ContainsKey(userId))
                {
                    // One matching local identifier is enough, since a machine can report several
                    // MAC addresses.
                    if (macAddressList.Any(m => m == machineInfo[userId]))
                    {
                        return;
                    }
                    else
                    {
                        throw new MachineRegistrationException(MachineRegistrationError.OtherUser);
                    }
                }
                else if (macAddressList.Any(machine => machineInfo.Any(i => i.Value == machine)))
                {
                    throw new MachineRegistrationException(MachineRegistrationError.RegisteredPc);
                }
            }
            throw new MachineRegistrationException(MachineRegistrationError.Unregistered);
        }

        /// <summary>
        /// PC登録処理
        /// </summary>
        public static async Task RegisterMachineAsync(string customerId, string userId)
        {
            // Uses the same identifier logic as EnsureMachineRegistrationAsync, so the stored
            // value can later match that check.
            bool isASP = await IsAspAsync(customerId);
            Dictionary<string, string> regInfos = new Dictionary<string, string>();
            var machineInfo = (await GetMachineInfo(customerId)) ?? regInfos;
            var macAddressList = isASP ? new List<string> { Environment.UserName } : NsFunctions.GetMacAddressList();

            if (isASP)
            {
                NsLogger.Info("machineInfo: " + string.Join(",", macAddressList));
            }

            // For ASP the stored machine name is the user name as well; otherwise trailing '$'
            // characters are stripped, e.g. PC01$ becomes PC01.
            string machineName = isASP ? macAddressList[0] : Environment.MachineName?.TrimEnd('$') ?? string.Empty;
            if (string.IsNullOrEmpty(machineName))
            {
                throw new Exception("PC情報を取得できませんでした。");
            }
            // Only the first identifier is stored, so on a PC with several adapters the check
            // later passes only while that address is still in the list.
            string macAddress = macAddressList[0];
            await RegMachineInfo(customerId, userId, macAddress, machineName);
        }

        /// <summary>
        /// ASP契約かどうかを判定
        /// </summary>
        /// <param name="customerId">顧客ID</param>
        /// <returns>ASP契約であればtrue</returns>
        async static Task<bool> IsAspAsync(string customerId)
        {
            // The cached contract avoids a database round trip; the query below is the fallback.
            if (UserSetting.UserContract is not null)
            {
                return UserSetting.UserContract.ServiceKind == "ASP";
            }
            NsLogger.Warn("UserSetting.UserContract is null");
            using DatabaseHelper db = new DatabaseHelper("", true);
            await db.OpenConnectionAsync();
            Dictionary<string, object> dicParam = new() { { "@customerId", customerId } };
            // Style 112 renders today as an eight-digit yyyymmdd string, so the start and end
            // columns are compared as text, and a null end means the row has no end.
            var sql = "SELECT ServiceKind FROM Customers WHERE CustomerId=@customerId AND 適用開始日<=CONVERT(VARCHAR(8), GETDATE(), 112) AND (適用終了日 IS NULL OR 適用終了日>=CONVERT(VARCHAR(8), GETDATE(), 112))";
            var dt = await db.GetDataAsync(sql, dicParam);
            // A customer with no row valid today is an error, not a non-ASP result.
            if (dt.Rows.Count == 0)
            {
                throw new Exception("該当するCustomerIdがありません。");
            }
            return dt.Rows[0]["ServiceKind"].ToString() == "ASP";
        }

        /// <summary>
        /// PC登録情報取得
        /// </summary>
        /// <param name="customerId">顧客ID</param>
        /// <returns>PC情報</returns>
        async static Task<Dictionary<string, string>> GetMachineInfo(string customerId)
        {
            // Maps UserId to MacAddress for one customer; rows flagged '1' are excluded, and a
            // null flag counts as not deleted.
            Dictionary<string, string> regInfo = new Dictionary<string, string>();

            // Disposed in finally so the connection is released whether or not the query succeeds.
            DatabaseHelper db = new DatabaseHelper("", true);
            try
            {
                await db.OpenConnectionAsync();
                Dictionary<string, object> dicParam = new() { { "@customerId", customerId } };
                var sql = "SELECT * FROM LinkUserToMachine WHERE CustomerId=@customerId AND COALESCE(削除フラグ, '0') <> '1' ORDER BY CustomerId, UserId";
                var dtMachine = await db.GetDataAsync(sql, dicParam);
                foreach (DataRow dr in dtMachine.Rows)
                {
                    string userId = dr["UserId"]?.ToString();
                    string macAddress = dr["MacAddress"]?.ToString();
                    // Rows with an empty user or address are skipped; a repeated UserId overwrites
                    // its earlier entry, so the last row in UserId order wins.
                    if (!String.IsNullOrEmpty(userId) && !String.IsNullOrEmpty(macAddress))
                    {
                        regInfo[userId] = macAddress;
                    }
                }
            }
            finally
            {
                db.Dispose();
            }

            return regInfo;
        }

        /// <summary>
        /// MACアドレスとPC名をDBへ登録
        /// </summary>
        /// <param name="customerId">顧客ID</param>
        /// <param name="userId">ユーザーID</param>
        async static Task<bool> RegMachineInfo(string customerId, string userId, string macAddress, string machineName)
        {
            NsLogger.Info($"PC登録処理 開始| CustomerId:{customerId}, UserId:{userId}, MACAddress:{macAddress}, PCName:{machineName}");

            DatabaseHelper db = new DatabaseHelper("", true);
            try
            {
                await db.OpenConnectionAsync();
                Dictionary<string, object> dicParam = new Dictionary<string, object>
                {
                    { "@CustomerId", customerId },
                    { "@UserId", userId },
                    { "@MacAddress", macAddress },
                    { "@MachineName", machineName },
                    { "@登録者", userId }
                };
                // MERGE keyed on CustomerId and UserId makes this an upsert with one row per user:
                // a new registration replaces the address and name and resets the deletion flag to
                // '0', so GetMachineInfo sees the row again.
                var sql = new StringBuilder();
                sql.AppendLine("MERGE INTO LinkUserToMachine AS target");
                sql.AppendLine("USING (SELECT @CustomerId AS CustomerId,");
                sql.AppendLine("@UserId AS UserId) AS src");
                sql.AppendLine("ON target.CustomerId = src.CustomerId");
                sql.AppendLine("AND target.UserId = src.UserId");
                sql.AppendLine("WHEN MATCHED THEN");
                sql.AppendLine("UPDATE SET");
                sql.AppendLine("MacAddress  = @MacAddress, MachineName = @MachineName, 削除フラグ = '0', 更新者ID = @登録者, 更新日時 = GETDATE()");
                sql.AppendLine("WHEN NOT MATCHED THEN");
                sql.AppendLine("INSERT (CustomerId, UserId, MacAddress, MachineName, 削除フラグ, 作成者ID, 作成日時)");
                sql.AppendLine("VALUES (@CustomerId, @UserId, @MacAddress, @MachineName, '0', @登録者, GETDATE());");
                var sqlStr = sql.ToString();

                db.BeginTrans();
                await db.ExecuteAsync(sqlStr, dicParam);
                db.CommitTrans();
                return true;

            }
            catch
            {
                // Rolls back, then rethrows so the caller sees the original error.
                db.RollbackTrans();
                throw;
            }
            finally
            {
                db.Dispose();
                // Logged in finally, so the end marker appears on both success and failure.
                NsLogger.Info("PC登録チェック: 登録処理終了");
            }

        }

    }
}
