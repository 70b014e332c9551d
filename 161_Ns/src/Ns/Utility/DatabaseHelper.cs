/*
 * Wraps one SqlConnection per instance for parameterized queries, commands and a single local
 * transaction. The constructor picks a connection string: an explicit one, a development override
 * loaded by LoadSettingFiles into static state, or a server-based string without credentials whose
 * login comes from an access token fetched in OpenConnectionAsync. Callers must open the
 * connection before GetDataAsync, ExecuteAsync or BeginTrans, and the current transaction is kept
 * in a field so every command created meanwhile joins it. Transient SQL errors are retried through
 * RetryExecutor when opening and on non-transactional execution.
 */
using Microsoft.Data.SqlClient;
using Ns.Common;
using Ns.Common.Function;
using Ns.Utility.Database;
using System.Data;
using System.Text.Json;

namespace Ns.Utility;

public class DatabaseHelper : IDisposable
{
    private static string _overrideDbName = string.Empty;
    private static string _overrideConnectionString = string.Empty;

    /// <summary>
    /// Database used by the constructor's customer path; set it before creating instances.
    /// </summary>
    public static string CustomerDBName = string.Empty;

    public static string OverrideDbName { get { return _overrideDbName; } }

    public static string OverrideConnectionString { get { return _overrideConnectionString; } }

    /// <summary>
    /// Token login applies whenever no override connection string was loaded, even when the
    /// constructor received an explicit connection string.
    /// </summary>
    private bool UseAccessToken => string.IsNullOrWhiteSpace(OverrideConnectionString);

    private string _connectionString = string.Empty;

    private SqlConnection? _connection = null;
    public SqlConnection? Connection => _connection;

    private SqlTransaction? _transaction;

    private bool isSystemConnection = false;

    public DatabaseHelper(string connectionString = "", bool isConnectToSystem = false)
    {
        isSystemConnection = isConnectToSystem;
        // Only an empty argument means the string is derived; any other value, even whitespace, is
        // used verbatim.
        if (connectionString == "")
        {
            if (!isConnectToSystem)
            {
                TryDevConnection();
                // Falls back when no override was loaded, building the string from CustomerDBName.
                if (string.IsNullOrEmpty(_connectionString))
                {
                    // Dev分が接続なしなら通常どうー分処理
                    _connectionString = GetCustomerConnectionStringForToken(CustomerDBName);
                }
            }
            else
            {
                _connectionString = GetSystemConnectionStringForToken();
            }
            // On an empty string no SqlConnection is created, so OpenConnectionAsync later throws
            // InvalidOperationException.
            if (_connectionString == string.Empty)
            {
                NsLog.NsLogger.Error("接続文字列の取得に失敗しました。");
                return;
            }
        }
        else
        {
            _connectionString = connectionString;
        }

        if (_connection == null)
        {
            _connection = new SqlConnection(_connectionString);
        }
    }


    /// <summary> 開発時接続設定用quick接続ファイルの読み込み </summary>
    /// <remarks>EnvironmentManager.Setで行うもの</remarks>
    public static void LoadSettingFiles()
    {
        var filePath = NsFunctions.FindPrioritizedExistingFile($"Connection.json");

        try
        {
            // If no file is found the current override is kept unchanged.
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                // .dev.jsonを優先的に読み込むように変更　上書きするのはご法度
                string json = File.ReadAllText(filePath);
                if (!string.IsNullOrWhiteSpace(json))
                {
                    // The file must hold a JSON string literal, a quoted connection string; an
                    // object or malformed JSON throws and the catch resets the override to empty,
                    // which switches back to token login.
                    _overrideConnectionString = JsonSerializer.Deserialize<string>(json) ?? string.Empty;
                }
            }
        }
        catch (Exception)
        {
            _overrideConnectionString = string.Empty;
        }
    }

    /// <summary>
    /// 開発機接続だった場合
    /// </summary>
    private void TryDevConnection()
    {
        _connectionString = OverrideConnectionString;
    }


    public string GetSystemConnectionStringForToken()
    {
        return GetConnectionStringForToken(EnvironmentManager.Current.SystemDbName);
    }

    public string GetCustomerConnectionStringForToken(string databaseName)
    {
        // OverrideDbName replaces the requested name, but a loaded override connection string wins
        // over both and is returned whole.
        if (!string.IsNullOrWhiteSpace(OverrideDbName))
        {
            databaseName = OverrideDbName;
        }

        if (!string.IsNullOrWhiteSpace(OverrideConnectionString))
        {
            return OverrideConnectionString;
        }

        return GetConnectionStringForToken(databaseName);
    }

    // 統一された文字列作成ロジック
    private string GetConnectionStringForToken(string databaseName)
    {
        // No user or password is included, so opening relies on the AccessToken set by
        // EnsureDbToken.
        return $"Server=tcp:{EnvironmentManager.Current.ServerAddress};Database={databaseName};Encrypt=True;TrustServerCertificate=false;";
    }

    public async Task OpenConnectionAsync()
    {
        if (_connection == null)
            throw new InvalidOperationException("Connection is not initialized.");


        //##### for Azure接続はキャッシュにまず行く

        if (isSystemConnection || UseAccessToken)
        {
            // Token fetch and open are retried together, so each attempt may fetch a fresh token;
            // a missing token raises UnauthorizedAccessException, which is not retryable and
            // propagates at once.
            await RetryExecutor.ExecuteAsync(
            async () =>
            {
                await EnsureDbToken();
                await OpenDbConnectionAsync();
            });
        }
        else
        {
            await OpenDbConnectionAsync();
        }
    }

    private async Task EnsureDbToken()
    {
        if (_connection == null)
            throw new InvalidOperationException("SqlConnection is not initialized.");

        // SqlConnection accepts AccessToken only while closed, so any other state keeps the token
        // it already has.
        if (_connection.State != ConnectionState.Closed)
            return;

        var credential = new CredentialHelper();
        var dbToken = await credential.GetToken(CledentialStoreTarget.Database);

        if (dbToken == null)
            throw new UnauthorizedAccessException("Database access token is missing.");

        _connection.AccessToken = dbToken.Value.Token;
    }

    private async Task OpenDbConnectionAsync()
    {
        if (_connection == null)
            throw new InvalidOperationException("SqlConnection is not initialized.");

        try
        {

            if (_connection.State == ConnectionState.Open)
            {
                NsLog.NsLogger.Info("DBはすでに接続済みです。");
                return;
            }
            else
            {
                await _connection.OpenAsync();
            }
        }
        catch (Exception ex)
        {
            // Logged and rethrown unchanged so RetryExecutor can still classify the SqlException.
            NsLog.NsLogger.Error(ex, "DB接続時に予期せぬエラーが発生しました");
            throw;
        }
    }

    /// <summary>
    /// DBからの切断
    /// </summary>
    /// <remarks>
    /// 基本的にDbCon.各メソッドでopenConnection()を呼び出す形で
    /// DBは使う時上げて使い終わったら落とそう
    /// </remarks>
    public void CloseConnection()
    {
        try
        {
            // Closes only from Open; a broken or already closed connection is left as is, and
            // errors are logged, not thrown.
            if (_connection?.State == ConnectionState.Open)
                _connection?.Close();
        }
        catch (Exception ex)
        {
            NsLog.NsLogger.Error(ex, "DB切断時にエラーが発生しました");
        }
    }

    public async Task CloseConnectionAsync()
    {
        try
        {
            // .NET Framework's connections have no CloseAsync; Close does the same work.
            if (_connection?.State == ConnectionState.Open)
                _connection?.Close();
        }
        catch (Exception ex)
        {
            NsLog.NsLogger.Error(ex, "DB切断時にエラーが発生しました");
        }
    }

    public void Dispose()
    {
        try
        {
            CloseConnection();
            _connection?.Dispose();
        }
        catch (Exception ex)
        {
            NsLog.NsLogger.Error(ex, "Dispose 中にエラーが発生しました。");
        }
    }

    private SqlCommand CreateCommand(
        string sql,
        Dictionary<string, object>? parameters = null)
    {
        // The SQL is logged with values inlined before the connection checks, so it is logged even
        // when the command is then rejected.
        NsLog.NsLogger.Info(Environment.NewLine + BuildSqlWithParameters(sql, parameters));

        if (_connection == null)
            throw new InvalidOperationException("SqlConnection is not initialized.");

        // The caller must have awaited OpenConnectionAsync; this method does not open the
        // connection.
        if (_connection.State != ConnectionState.Open)
            throw new InvalidOperationException("Database connection is not open.");

        try
        {
            var command = _connection.CreateCommand();
            command.CommandText = sql;   // ← ここで失敗しにくくする

            // SqlClient rejects a command on a connection with a pending local transaction unless
            // the command carries that transaction, so the current one is attached.
            if (_transaction != null)
                command.Transaction = _transaction;

            if (parameters != null)
            {
                foreach (var p in parameters)
                {
                    // Null values become DBNull.Value; AddWithValue infers the SQL type from each
                    // value's runtime type.
                    command.Parameters.AddWithValue(
                        p.Key,
                        p.Value ?? DBNull.Value);
                }
            }

            return command;
        }
        catch (Exception ex)
        {
            NsLog.NsLogger.Error(ex, "SqlCommand生成に失敗しました。\n" + sql);
            throw;
        }
    }



    public async Task<DataTable> GetDataAsync(
        string sql,
        Dictionary<string, object>? parameters = null)
    {
        using var command = CreateCommand(sql, parameters);

        // No retry here, unlike ExecuteAsync; the reader is disposed after DataTable.Load has read
        // every row.
        using var reader = await command.ExecuteReaderAsync();

        var table = new DataTable();
        table.Load(reader);   // ← 動機APIでOK
        return table;
    }

    public void BeginTrans()
    {
        if (_connection == null || _connection.State != ConnectionState.Open)
            throw new InvalidOperationException("DB接続が開いていません。");

        // Only one transaction at a time: a second call while one is active is ignored, so nested
        // BeginTrans calls share the outer transaction.
        if (_transaction != null)
            return;

        _transaction = _connection.BeginTransaction();
        NsLog.NsLogger.Info("トランザクション開始");
    }

    public void CommitTrans()
    {
        if (_transaction == null)
            throw new InvalidOperationException("Transaction is not started.");

        try
        {
            _transaction.Commit();
            NsLog.NsLogger.Info("コミット完了");
        }
        catch (Exception ex)
        {
            // After a failed commit a rollback is attempted only when
            // TransactionPolicy.CanRollback accepts the exception, and the commit exception is
            // then rethrown.
            NsLog.NsLogger.Error(ex, "コミットに失敗しました");

            // transaction が死んでいない場合のみ rollback
            if (TransactionPolicy.CanRollback(ex))
                TryRollbackInternal(ex);

            throw;
        }
        finally
        {
            // Cleared in every outcome so the next BeginTrans starts a new transaction.
            _transaction?.Dispose();
            _transaction = null;
        }
    }

    /// <summary>
    /// Rollback failures are only logged with the original message so they do not replace the
    /// commit exception being rethrown.
    /// </summary>
    private void TryRollbackInternal(Exception cause)
    {
        if (_transaction == null)
            return;

        try
        {
            _transaction.Rollback();
            NsLog.NsLogger.Info("ロールバック完了");
        }
        catch (Exception rollbackEx)
        {
            NsLog.NsLogger.Error(
                rollbackEx,
                "ロールバック中にエラーが発生しました。元例外: " + cause.Message);
        }
    }

    public void RollbackTrans()
    {
        if (_transaction == null)
            throw new InvalidOperationException("Transaction is not started.");

        try
        {
            _transaction.Rollback();
            NsLog.NsLogger.Info("ロールバック完了");
        }
        catch (Exception ex)
        {
            // Unlike TryRollbackInternal, a failed explicit rollback is rethrown to the caller;
            // finally still clears the transaction.
            NsLog.NsLogger.Error(ex, "ロールバックに失敗しました");
            throw;
        }
        finally
        {
            _transaction?.Dispose();
            _transaction = null;
        }
    }

    public async Task ExecuteAsync(
        string sql,
        Dictionary<string, object>? parameters = null)
    {
        // The same SqlCommand is reused on every retry, and a retry does not reopen the
        // connection.
        using var command = CreateCommand(sql, parameters);

        // トランザクション中はリトライしない
        if (_transaction != null)
        {
            await command.ExecuteNonQueryAsync();
            return;
        }

        // 非トランザクション時のみ保護
        await RetryExecutor.ExecuteAsync(
            () =>
            {
                return command.ExecuteNonQueryAsync();
            });
    }



    /// <summary>
    /// Builds the text for the log line only; the command itself still sends the parameters
    /// separately.
    /// </summary>
    private string BuildSqlWithParameters(string sql, Dictionary<string, object>? parameters)
    {
        if (parameters == null || parameters.Count == 0)
            return sql;

        string result = sql;

        // 長い名前から置換（部分一致防止）
        foreach (var param in parameters.OrderByDescending(p => p.Key.Length))
        {
            // Keys without @ are matched with it prepended. Example: with Id=5 and IdList="a",
            // @IdList is replaced first by 'a', then @Id; in the other order @IdList would become
            // 5List.
            string key = param.Key.StartsWith("@") ? param.Key : "@" + param.Key;

            string value;

            if (param.Value == null || param.Value == DBNull.Value)
            {
                value = "NULL";
            }
            else if (param.Value is string strVal)
            {
                // ' はエスケープ
                value = "'" + strVal.Replace("'", "''") + "'";
            }
            else if (param.Value is DateTime dt)
            {
                value = $"'{dt:yyyy-MM-dd HH:mm:ss}'";
            }
            else
            {
                // ToString follows the current culture, for example in decimal separators.
                value = param.Value.ToString() ?? "NULL";
            }

            result = result.Replace(key, value);
        }

        return result;
    }

}
