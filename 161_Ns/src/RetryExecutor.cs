/*
 * Runs an async action, retrying it after a growing delay while SqlServerRetryPolicy marks the
 * SqlException as transient; DatabaseHelper uses it for opening connections and non-transactional
 * commands.
 */
using Ns.Common;

internal static class RetryExecutor
{
    public static async Task ExecuteAsync(
        Func<Task> action,
        int retryCount = 3,
        int baseDelayMs = 500)
    {
        int attempt = 0;

        while (true)
        {
            try
            {
                await action();
                break; // ← 成功したら終了
            }
            catch (Exception ex) when (
                SqlServerRetryPolicy.CanRetry(ex) &&
                attempt < retryCount)
            {
                attempt++;

                // Linear backoff: with the defaults it waits 500, 1000 and 1500 ms, so the action
                // runs at most four times.
                int delay = baseDelayMs * attempt;

                NsLog.NsLogger.Warn(
                    ex,
                    $"Retry {attempt}/{retryCount} failed. " +
                    $"Next retry after {delay}ms."
                );

                await Task.Delay(delay);
            }
            catch (Exception ex) when (!SqlServerRetryPolicy.CanRetry(ex))
            {
                NsLog.NsLogger.Error(ex, "Retry不可例外が発生しました");
                throw;
            }
        }
    }
}
