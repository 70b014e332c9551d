/*
 * Runs an external program synchronously with no window and captures its standard output. It
 * passes both the command line and the output to an optional logging callback. The output is read
 * to its end before a short wait for exit, and a process still running after that wait is killed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Custom
{
    internal static class Executor
    {
        public delegate void Log(string message, params object[] args);

        /// <summary>
        /// Milliseconds to wait for exit after the output stream has ended.
        /// </summary>
        private const int MaxWaitPeriod = 1000;

        public static void Run(FileSystemInfo appPath, string args, Log log, string cwd = null, Encoding encoding = null)
        {
            // A missing executable throws instead of returning quietly, so callers see the bad
            // path.
            if (!appPath.Exists) 
                throw new InvalidOperationException(string.Format("Application path to application is wrong : {0}.", appPath));

            if (log != null)
            {
                log(string.Format("cmd: {0} {1}", appPath.FullName, args));
            }

            // Redirecting output requires UseShellExecute to be false. Without an encoding
            // argument, Encoding.Default decodes the output.
            var info = new ProcessStartInfo(appPath.FullName)
                           {
                               Arguments = args,
                               CreateNoWindow = true,
                               RedirectStandardOutput = true,
                               UseShellExecute = false,
                               StandardOutputEncoding = encoding ?? Encoding.Default
                           };

            if (cwd != null)
            {
                info.WorkingDirectory = cwd;
            }

            using (var process = Process.Start(info))
            {
                // Process.Start can return null when no new process was started, and that case is
                // treated as done.
                if (process == null) return;

                var output = process.StandardOutput.ReadToEnd();

                if (log != null)
                {
                    // The arguments are {0} the file name without its extension, {1} the output
                    // and {2} a newline, which frames the output between "BEGIN tool output:" and
                    // "END tool output." lines.
                    log("BEGIN {0} output:{2}{1}{2}END {0} output.{2}", 
                                Path.GetFileNameWithoutExtension(appPath.Name), output, Environment.NewLine);
                }

                if (process.WaitForExit(MaxWaitPeriod))
                {
                    process.Close();
                }
                else
                {
                    process.Kill();
                }
            }
        }
    }
}
