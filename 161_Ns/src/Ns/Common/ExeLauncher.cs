using System.Diagnostics;

namespace Ns.Common;

public static class ExeLauncher
{
    /// <summary>Starts a program with arguments (hidden or not) and waits for it to end; its exit code.</summary>
    public static int LaunchWaitForExit(string path, bool hidden, string arguments)
    {
        using var process = Process.Start(new ProcessStartInfo(path, arguments) { UseShellExecute = false, CreateNoWindow = hidden, WindowStyle = hidden ? ProcessWindowStyle.Hidden : ProcessWindowStyle.Normal })!;
        process.WaitForExit();
        return process.ExitCode;
    }
}
