using NLog;

namespace Ns.Common.NsLog;

/// <summary>
/// The application log, written through NLog (its targets come from NLog.config).
/// </summary>
public static class NsLogger
{
    private static readonly Logger Logger = LogManager.GetLogger("Ns");

    public static void Info(string message) => Logger.Info(message);

    public static void Warn(string message) => Logger.Warn(message);

    public static void Warn(Exception exception, string message) => Logger.Warn(exception, message);

    public static void Error(string message) => Logger.Error(message);

    public static void Error(Exception exception, string message) => Logger.Error(exception, message);
}
