namespace Ns.Utility
{
    /// <summary>
    /// 認証結果
    /// </summary>
    public enum LoginStatus
    {
        /// <summary>成功</summary>
        Success = 0,
        /// <summary>ログイン失敗（ID・パスワード不一致）</summary>
        LoginError = 2,
        /// <summary>キャンセル</summary>
        Canceled = 3,
        /// <summary>利用資格が無い</summary>
        Unlicensed = 4,
    }

    /// <summary>
    /// 資格情報格納メディア
    /// </summary>
    public enum CledentialStoreTarget
    {
        /// <summary>
        /// Explicit values keep stored or configured numbers stable if members are reordered.
        /// </summary>
        Database = 1,
        Graph = 2,
        Blob = 3,
        KeyVault = 4,
    }
}
