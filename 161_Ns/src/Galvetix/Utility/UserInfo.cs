/*
 * Holds the current user's identity in static fields. GetUserInfo fills them through SetUserInfo,
 * other code reads them through the properties, and Reset clears them again.
 */
using Ns.Common;
using Ns.Common.NsLog;
using Ns.Common.User;

namespace Galvetix.Utility
{
    /// <summary>
    /// ユーザ情報クラス
    /// </summary>
    public static class UserInfo
    {
        private static bool _initialized = false;
        private static string _userId = "";
        private static string _userName = "";
        private static string _customerId = "";
        private static string _mail = "";

        public static string UserId { get { return _userId; } }
        public static string UserName { get { return _userName; } }
        public static string CustomerId { get { return _customerId; } }
        public static string Mail { get { return _mail; } }
        public static bool Initialized { get { return _initialized; } }

        /// <summary>
        /// ユーザ情報が確立されているか
        /// </summary>
        public static bool IsValid { get { return _userId != "" && _userName != "" && _customerId != "" && _mail != ""; } }

        /// <summary>
        /// Expects at least four entries in the order user ID, user name, customer ID, mail, and
        /// turns null entries into empty strings. A shorter list throws partway, after the earlier
        /// fields are already set. Initialized becomes true even when some entries are empty, so it
        /// can be true while IsValid is false.
        /// </summary>
        public static void SetUserInfo(List<string> infos) {
            // Logs every entry, the mail address included.
            NsLogger.Info("User Info 取得成功: " + string.Join(", ", infos));
            _userId = infos[0] ?? "";
            _userName = infos[1] ?? "";
            _customerId = infos[2] ?? "";
            _mail = infos[3] ?? "";
            _initialized = true;
        }

        public static void Reset()
        {
            NsLogger.Info("Reset User Info");
            _userId = "";
            _userName = "";
            _customerId = "";
            _mail = "";
            _initialized = false;
        }

        /// <summary>
        /// デバッグ情報 
        /// </summary>
        public static string ToDebugString() => $"Initialized: {_initialized}, UserId: {_userId}, UserName: {_userName}, CustomerId: {_customerId}, Mail: {_mail}";
    }
}
