/*
 * Decides whether a failed operation may still be rolled back; only two SQL Server error numbers
 * refuse it.
 */
using System;
using Microsoft.Data.SqlClient;

namespace Ns.Utility.Database;

internal static class TransactionPolicy
{
    public static bool CanRollback(Exception ex)
    {
        if (ex is not SqlException sqlEx) return true; // SqlException以外はロールバック可

        // 233・64=接続エラー: ロールバック不可
        return sqlEx.Number is not (233 or 64);
    }
}
