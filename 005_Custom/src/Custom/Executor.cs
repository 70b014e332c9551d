/*
 * Starts a console program, writes its standard output to the log, and then waits briefly for it
 * to exit, killing it if it is still running.
 */
using System.IO;
using System;
using System.Diagnostics;
using System.Text;

namespace Custom
{
    internal static class Executor
    {
        public delegate void Log(string message, params object[] args);
        
        /// <summary>
        /// The value is in milliseconds, so WaitForExit allows one second after the program's
        /// output has closed.
        /// </summary>
        private const int MaxWaitPeriod = 1000;

        public static void Run(FileSystemInfo appPath, string args, Log log, string cwd = null, System.Text.Encoding encoding = null)
        {
            if (!appPath.Exists)
            {
                // Throws before anything is logged or started.
                throw new InvalidOperationException(string.Format("Application path to application is wrong : {0}.", appPath));
            }

            if (log != null)
                log(string.Format("cmd: {0} {1}", appPath.FullName, args));

            // Without an encoding argument, output is decoded with Encoding.Default.
            var info = new ProcessStartInfo(appPath.FullName)
            {
                Arguments = args,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
                StandardOutputEncoding = encoding ?? System.Text.Encoding.Default
            };

            if (cwd != null)
                info.WorkingDirectory = cwd;

            using (var proc = Process.Start(info))
            {
                if (proc == null)
                {
                    // Process.Start returns null when no new process was started, and in that case
                    // the method returns quietly.
                    return;
                }

                // This blocks until the program closes stdout, so the one-second wait only starts
                // once the output has ended.
                var output = proc.StandardOutput.ReadToEnd();

                if (log != null)
                {
                    // Format index 2 is the newline, so the output appears between a 'BEGIN name
                    // output:' line and an 'END name output.' line.
                    log("BEGIN {0} output:{2}{1}{2}END {0} output.{2}", Path.GetFileNameWithoutExtension(appPath.Name), output, Environment.NewLine);
                }

                if (proc.WaitForExit(MaxWaitPeriod))
                {
                    proc.Close();
                }
                else
                {
                    proc.Kill();
                }
            }
        }
    }
}
