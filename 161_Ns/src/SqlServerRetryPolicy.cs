using Microsoft.Data.SqlClient;

/// <summary>
/// Decides which SqlException numbers count as transient; any other exception type is never
/// retried.
/// </summary>
internal static class SqlServerRetryPolicy
{
    private static readonly int[] RetryableSqlErrors = new[]
{
    233,    // SQL Server 2000以降の接続エラー
    64,     // サーバにアクセスできない（ネットワークエラー）
    10053,  // Windows ソケットエラー（ホストソフトウェアによる接続の中断）
    10054,  // Windows ソケットエラー（ホストが接続を閉じた）
    10060,  // ソケットがタイムアウト
    -2,     // ネットワークタイムアウト
    4060     // Cannot open database requested by the login. The login failed.
};

    public static bool CanRetry(Exception ex)

    {
        return ex is SqlException sql &&
               RetryableSqlErrors.Contains(sql.Number);
    }
}
