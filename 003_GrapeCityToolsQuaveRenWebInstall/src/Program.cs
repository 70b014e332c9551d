/*
 * Runs as a delayed updater: it reads switches, lets only one instance hold a named mutex,
 * extracts an archive into a target folder and then starts a program there. An instance that finds
 * the mutex already taken waits, relaunches itself with a higher attempt count and exits, and the
 * chain stops once the count reaches 10. The winning instance runs GC7z.exe on the first .7z file
 * in the -f folder, writing into the -c folder. It waits for that extraction to finish, then
 * starts the -e executable in the -c folder, passing -u when the -u switch was given.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace GrapeCity.Tools.QuaveRenWebInstallerUpdater
{
    class Program
    {
        /// <summary>
        /// Only the instance that creates this mutex goes on; every other instance with the same
        /// name respawns.
        /// </summary>
        private const string MutexName = @"{43E89610-842D-42C0-AB0E-E3B1AA63CF90}";
        static string folder = "";
        static string exeFolder = "";
        static string exeName = "";
        static bool uninstall = false;
        /// <summary>
        /// Attempt number, starting at 1 and raised by one on each respawn through the -n switch.
        /// </summary>
        static int cnt = 1;

        static void Main(string[] args)
        {
            System.Threading.Thread.Sleep(5 * 1000);
            foreach (var arg in args)
            {
                // The value follows the switch letter directly, for example -fC:\pkg gives
                // "C:\pkg".
                if (arg.StartsWith("-f"))
                {
                    folder = arg.Substring(2).Trim();
                }

                if (arg.StartsWith("-c"))
                {
                    exeFolder = arg.Substring(2).Trim();
                }

                if (arg.StartsWith("-e"))
                {
                    exeName = arg.Substring(2).Trim();
                }

                if (arg.StartsWith("-u"))
                {
                    uninstall = true;
                }
                if (arg.StartsWith("-n"))
                {
                    // A value that isn't a number makes int.Parse throw here.
                    cnt = int.Parse(arg.Substring(2).Trim());
                }
            }

            // Trace: runs -n1 through -n9 may respawn, and the run started with -n10 exits at
            // once.
            if (cnt == 10)
            {
                Environment.Exit(0);
            }

            CheckMutexAndReSpawn();

            // exeName is not checked, so an empty one still reaches the final launch.
            if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(exeFolder) || !Directory.Exists(folder) || !Directory.Exists(exeFolder))
            {
                return;
            }

            var exePath = Path.Combine(folder, "GC7z.exe");
            var archivePath = Directory.GetFiles(folder, "*.7z")?.FirstOrDefault();
            if (archivePath == null)
            {
                return;
            }

            if (!File.Exists(exePath))
            {
                return;
            }

            //Wait for a while to let exe exit
            System.Threading.Thread.Sleep(5 * 1000);

            var proc = new Process();

            // The x, -o and -aoa switches follow 7-Zip's command line: extract with folder paths
            // into exeFolder and overwrite existing files.
            var info = new ProcessStartInfo()
            {
                CreateNoWindow = true,
                Verb = "runas",
                WindowStyle = ProcessWindowStyle.Hidden,
                FileName = exePath,
                Arguments = $"x \"{archivePath}\" -o\"{exeFolder}\" -aoa"
            };


            proc.StartInfo = info;
            proc.Start();
            // Waiting here lets extraction finish before the extracted program is started.
            proc.WaitForExit();

            //Wait for a while to let  _setup exe exit
            System.Threading.Thread.Sleep(5 * 1000);
            var procExe = new Process(){ StartInfo = new ProcessStartInfo()
            {
                FileName = Path.Combine(exeFolder, exeName),
                Arguments = uninstall ? "-u" : "",
                Verb = "runas"
            }};
            procExe.Start();

        }

        private static void CheckMutexAndReSpawn()
        {
            bool createdNew;
            // Passing true asks for ownership as the mutex is created, so it stays taken while
            // this instance runs.
            Mutex m = new System.Threading.Mutex(true,
                MutexName, out createdNew);
            if (createdNew == false)
            {
                System.Threading.Thread.Sleep(10 * 1000);
                cnt++;
                // ReSpawn
                var args = $"-f\"{folder}\" -c\"{exeFolder}\" -n{cnt.ToString()} -e{exeName}";
                // The uninstall switch is passed on so the respawned run behaves the same.
                if (uninstall)
                {
                    args += " -u";
                }
                try
                {
                    var exePath = Assembly.GetExecutingAssembly().Location;

                    ProcessStartInfo info = new ProcessStartInfo(exePath)
                    {
                        FileName = exePath,
                        Arguments = args,
                    };
                    var proc = new Process()
                    {
                        StartInfo = info
                    };
                    // The new instance runs Main again from the start, including its first 5
                    // second wait.
                    proc.Start();
                }
                catch
                {

                }

                // Exits whether or not the respawn started.
                Environment.Exit(0);
            }
        }
    }
}
