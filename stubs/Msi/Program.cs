// Stand-in for msiexec.exe, the Windows Installer engine that the bootstrapper (053) runs, with
// msi.c beside it standing in for msi.dll. Plain: "/i package", "/x package" and "/l*... log" with
// PROPERTY=value pairs. An install reads the package's tables with msiinfo (msitools), resolves
// its directories under <store>/root, applies its set-property custom actions (type 51), creates
// the folders of the chosen features' components, replaces products of the same UpgradeCode and
// records the product in the store ($MSI_STANDIN_STORE, else ~/.msi-standin) that msi.c reads.
// No files are copied and no other custom action runs.
// "/ca package dll action" runs one custom action of the setup (005's Custom.dll) as msiexec would
// call it: on a session that WiX DTF opens on the package (Installer.OpenPackage, over msi.c), with
// the PROPERTY=value pairs set (CustomActionData among them), "/mode Rollback,..." giving the run
// modes and "/l log" the log; it prints the action's result and the properties it changed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Deployment.WindowsInstaller;

namespace MsiExec
{
    static class Program
    {
        const int InvalidCommandLine = 1639, PackageOpenFailed = 1619;

        static string Store
        {
            get
            {
                var store = Environment.GetEnvironmentVariable("MSI_STANDIN_STORE");
                return string.IsNullOrEmpty(store) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".msi-standin") : store;
            }
        }

        static int Main(string[] args)
        {
            string action = null, package = null, log = null, dll = null, entry = null, modes = "";
            var commandLine = new Dictionary<string, string>();
            for (var i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                if ((arg == "/i" || arg == "/x") && i + 1 < args.Length) { action = arg; package = args[++i]; }
                else if (arg == "/ca" && i + 3 < args.Length) { action = arg; package = args[++i]; dll = args[++i]; entry = args[++i]; }
                else if (arg == "/mode" && i + 1 < args.Length) modes = args[++i];
                else if (arg.StartsWith("/l", StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length) log = args[++i];
                else if (arg.Contains("=")) commandLine[arg.Substring(0, arg.IndexOf('='))] = arg.Substring(arg.IndexOf('=') + 1);
                else return InvalidCommandLine;
            }
            if (action == null)
                return InvalidCommandLine;
            if (action == "/ca")
                return RunCustomAction(package, dll, entry, commandLine, modes, log);

            var lines = new List<string> { "=== Logging started: msiexec " + string.Join(" ", args) + " ===" };
            int result;
            try
            {
                result = action == "/i" ? Install(package, commandLine, lines) : Uninstall(package, lines);
            }
            catch (IOException e)
            {
                lines.Add(e.Message);
                result = PackageOpenFailed;
            }
            lines.Add("=== Logging stopped: exit code " + result + " ===");
            if (log != null)
                File.WriteAllLines(log, lines);
            return result;
        }

        static int Install(string package, Dictionary<string, string> commandLine, List<string> log)
        {
            var properties = Table(package, "Property").ToDictionary(r => r[0], r => r[1]);
            foreach (var p in commandLine)
                properties[p.Key.ToUpperInvariant()] = p.Value;

            var directories = Table(package, "Directory").ToDictionary(r => r[0]);
            Func<string, string> resolve = null;
            resolve = id =>
            {
                string path;
                if (properties.TryGetValue(id, out path))
                    return path;
                var row = directories[id];
                var name = row[2].Split(':')[0].Split('|').Last();
                path = id == "TARGETDIR" ? Path.Combine(Store, "root")
                    : name == "." && id.EndsWith("Folder") ? Path.Combine(Store, "root", id)
                    : name == "." ? resolve(row[1]) : Path.Combine(resolve(row[1]), name);
                return properties[id] = path;
            };
            foreach (var id in directories.Keys)
                resolve(id);

            // Set-property custom actions (type 51) give properties such as ARPINSTALLLOCATION.
            foreach (var action in Table(package, "CustomAction").Where(r => (int.Parse(r[1]) & 0x3F) == 51))
                properties[action[2]] = Regex.Replace(action[3], @"\[(\w+)\]", m => properties.TryGetValue(m.Groups[1].Value, out var v) ? v : "");

            string addLocal, level;
            var chosen = properties.TryGetValue("ADDLOCAL", out addLocal) ? addLocal.Split(',') : null;
            var installLevel = properties.TryGetValue("INSTALLLEVEL", out level) ? int.Parse(level) : 1;
            var features = Table(package, "Feature").ToDictionary(r => r[0], r =>
                chosen == null ? int.Parse(r[5]) > 0 && int.Parse(r[5]) <= installLevel : chosen.Contains("ALL") || chosen.Contains(r[0]));

            var componentDirectories = Table(package, "Component").ToDictionary(r => r[0], r => r[2]);
            foreach (var component in Table(package, "FeatureComponents").Where(r => features[r[0]]))
                Directory.CreateDirectory(properties[componentDirectories[component[1]]]);

            var productCode = properties["ProductCode"];
            var upgradeCode = properties["UpgradeCode"];
            Directory.CreateDirectory(Store);
            foreach (var file in Directory.GetFiles(Store))
                if (File.ReadAllLines(file).Contains("UpgradeCode=" + upgradeCode))
                {
                    log.Add("Removing related product " + Path.GetFileName(file));
                    File.Delete(file);
                }

            string location;
            properties.TryGetValue("ARPINSTALLLOCATION", out location);
            var record = new StringBuilder("[Product]\n");
            record.Append("UpgradeCode=" + upgradeCode + "\nProductName=" + properties["ProductName"] + "\n");
            record.Append("VersionString=" + properties["ProductVersion"] + "\nInstallLocation=" + (location ?? "").Replace("\\", "\\\\") + "\n");
            record.Append("[Features]\n");
            foreach (var feature in features)
                record.Append(feature.Key + "=" + (feature.Value ? 3 : 2) + "\n");
            File.WriteAllText(Path.Combine(Store, productCode), record.ToString());

            log.AddRange(properties.OrderBy(p => p.Key).Select(p => "Property(S): " + p.Key + " = " + p.Value));
            log.AddRange(features.Select(f => "Feature: " + f.Key + "; Action: " + (f.Value ? "Local" : "Absent")));
            log.Add("Product: " + properties["ProductName"] + " -- Installation completed successfully.");
            return 0;
        }

        static int Uninstall(string package, List<string> log)
        {
            var productCode = package.StartsWith("{") ? package : Table(package, "Property").First(r => r[0] == "ProductCode")[1];
            var file = Path.Combine(Store, productCode);
            if (!File.Exists(file))
                return 1605;
            File.Delete(file);
            log.Add("Product: " + productCode + " -- Removal completed successfully.");
            return 0;
        }

        [DllImport("libmsi-standin.so", CharSet = CharSet.Unicode)]
        static extern uint StandInEnumProperties(int session, uint index, StringBuilder name, ref uint length);

        static Dictionary<string, string> Properties(Session session)
        {
            var names = new List<string>();
            var name = new StringBuilder(256);
            for (uint i = 0, length = 256; StandInEnumProperties((int)session.Handle, i, name, ref length) == 0; i++, length = 256)
                names.Add(name.ToString());
            return names.ToDictionary(n => n, n => session[n]);
        }

        static int RunCustomAction(string package, string dll, string entry, Dictionary<string, string> commandLine, string modes, string log)
        {
            if (log != null)
                Installer.EnableLog(InstallLogModes.Info, log);
            Session session;
            try
            {
                session = Installer.OpenPackage(package, true);
            }
            catch (InstallerException e)
            {
                Console.WriteLine("Cannot open package " + package + ": " + e.Message);
                return PackageOpenFailed;
            }
            using (session)
            {
                foreach (var p in commandLine)
                    session[p.Key] = p.Value;
                foreach (var mode in modes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    session.SetMode((InstallRunMode)Enum.Parse(typeof(InstallRunMode), mode), true);
                var method = Assembly.LoadFrom(dll).GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    .FirstOrDefault(m => m.Name == entry && m.IsDefined(typeof(CustomActionAttribute), false));
                if (method == null)
                {
                    Console.WriteLine("No custom action " + entry + " in " + dll);
                    return InvalidCommandLine;
                }
                var before = Properties(session);
                ActionResult result;
                try
                {
                    result = (ActionResult)method.Invoke(null, new object[] { session });
                }
                catch (TargetInvocationException e)
                {
                    // msiexec ends the action with error 1603 when it throws.
                    Console.WriteLine("Action " + entry + " threw: " + e.InnerException);
                    return 1603;
                }
                Console.WriteLine("Action " + entry + " returned " + result + ".");
                var after = Properties(session);
                foreach (var p in after.Where(p => !before.ContainsKey(p.Key) || before[p.Key] != p.Value).OrderBy(p => p.Key))
                    Console.WriteLine("Property(S): " + p.Key + " = " + p.Value);
                foreach (var p in before.Keys.Where(k => !after.ContainsKey(k)).OrderBy(k => k))
                    Console.WriteLine("Property(S): " + p + " (removed)");
                return result == ActionResult.Success ? 0 : 1603;
            }
        }

        // The rows of one table of the package, as msiinfo exports it (three header lines).
        static IEnumerable<string[]> Table(string package, string table)
        {
            var info = new ProcessStartInfo("msiinfo", "export \"" + package + "\" " + table) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = Process.Start(info))
            {
                var rows = p.StandardOutput.ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Skip(3).Select(l => l.Split('\t')).ToList();
                p.WaitForExit();
                // A package without this table exports nothing but fails; an unreadable package fails for every table.
                if (p.ExitCode != 0 && table == "Property")
                    throw new IOException("Cannot open package " + package + ": " + p.StandardError.ReadToEnd());
                return rows;
            }
        }
    }
}
