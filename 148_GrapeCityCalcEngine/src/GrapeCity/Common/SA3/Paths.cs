/*
 * Resolves the two storage roots for licensing data and does the file reads, writes and deletes
 * under them, each addressed by a module subfolder and a file name. The static constructor takes
 * the shared root from an environment variable when it names an existing directory. Otherwise it
 * uses a machine-wide folder on Windows or the per-user application data folder elsewhere, and it
 * always places the local root under the per-user folder. Reads prefer the shared copy, and writes
 * go only to the shared root after any local copy is removed. Reads, writes and deletes wait on a
 * named mutex built from the file name alone, and on Windows new folders and files get an extra
 * access rule.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace GrapeCity.Common.SA3
{
    internal static class Paths
    {
        /// <summary>
        /// Name of the environment variable that can redirect SharedRoot to another directory.
        /// </summary>
        public static readonly string LicensePathVariable;
        public static readonly string RootFolderName;
        public static readonly string ClientUiFileName;
        public static readonly string LocalRoot;
        public static readonly string SharedRoot;
        public static readonly string ProductsFolder;
        public static readonly string LogsFolder;
        public static readonly string DisableFlagFileName;

        public static readonly string ConfigFolder;

        public static readonly string DesktopFolder;

        public static readonly string UserKeyFileName;

        public static readonly string InfoFileName;
        public static readonly string SerialKeyFileName;

        //Extensions
        public static readonly string TokenExtension;

        public static readonly string LicenseExtension;

        static Paths()
        {
            LicensePathVariable = "SA3_LIC_PATH";
            RootFolderName = "SA3";
            ClientUiFileName = "sa3client-ui.exe";

            // Both roots start empty so the check below can tell whether the environment variable
            // supplied a usable shared root; LocalRoot is overwritten at the end.
            LocalRoot = "";
            SharedRoot = "";

            ProductsFolder = "products";
            LogsFolder = "logs";
            DisableFlagFileName = ".disable";

            ConfigFolder = ".config";
            DesktopFolder = "Desktop";

            UserKeyFileName = ".data";

            InfoFileName = ".info";
            SerialKeyFileName = ".data";

            //Extensions
            TokenExtension = ".token";

            LicenseExtension = ".license";

            // The variable is used only when it names a directory that already exists; a missing
            // or nonexistent path falls back to the default below without any error.
            var p = Environment.GetEnvironmentVariable(LicensePathVariable);
            if (!string.IsNullOrEmpty(p))
            {
                if (Directory.Exists(p))
                {
                    SharedRoot = p;
                }
            }
            if (string.IsNullOrEmpty(SharedRoot))
            {
                // On Windows NT the shared root is machine-wide (CommonApplicationData); elsewhere
                // it is the per-user folder, which makes SharedRoot equal LocalRoot unless the
                // variable is set, and that is what the LocalRoot != SharedRoot checks below test
                // for.
                var folder = Environment.OSVersion.Platform == PlatformID.Win32NT
                    ? Environment.SpecialFolder.CommonApplicationData
                    : Environment.SpecialFolder.LocalApplicationData;
                SharedRoot = Path.Combine(Environment.GetFolderPath(folder), RootFolderName);
            }

            LocalRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), RootFolderName);
        }

        /// <summary>
        /// Returns the text of module/fileName, taking the shared-root copy when both roots have
        /// one, or an empty string when neither exists, so callers cannot tell a missing file from
        /// an empty one.
        /// </summary>
        public static string ReadAllText(string module, string fileName)
        {
            var fullFileName = string.Empty;

            var p1 = Path.Combine(SharedRoot, module, fileName);
            var p2 = Path.Combine(LocalRoot, module, fileName);
            if (File.Exists(p1))
            {
                fullFileName = p1;
            }
            else if (File.Exists(p2))
            {
                fullFileName = p2;
            }
            if (!string.IsNullOrEmpty(fullFileName))
            {
                // The mutex name is only the file name, so reads of equally named files in
                // different modules wait on each other; the wait is capped at 5 seconds and its
                // result is discarded before reading.
                using var mu = new Mutex(false, fileName);
                _ = mu.WaitOne(5000);
                string content;
                try
                {
                    content = File.ReadAllText(fullFileName);
                }
                finally
                {
                    mu.ReleaseMutex();
                }
                return content;
            }

            return string.Empty;
        }

        /// <summary>
        /// True when either root holds the file.
        /// </summary>
        public static bool Exists(string module, string fileName)
        {
            return File.Exists(Path.Combine(LocalRoot, module, fileName)) || File.Exists(Path.Combine(SharedRoot, module, fileName));
        }

        /// <summary>
        /// Writes trimmed content to module/fileName under the shared root, creating the root and
        /// module folders (with SetDir) as needed; null content leaves everything untouched.
        /// </summary>
        public static void WriteAllText(string module, string fileName, string? content)
        {
            if (content == null)
            {
                return;
            }

            var mu = new Mutex(false, fileName);

            // When the roots differ, any local copy is deleted first so only the shared copy of
            // the file remains.
            if (LocalRoot != SharedRoot)
            {
                var file = Path.Combine(LocalRoot, module, fileName);
                if (File.Exists(file))
                {
                    _ = mu.WaitOne(5000);
                    try
                    {
                        File.Delete(file);
                    }
                    finally
                    {
                        mu.ReleaseMutex();
                    }
                }
            }

            // Leading and trailing whitespace is dropped, so a later ReadAllText returns the
            // trimmed text.
            content = content.Trim();

            if (!Directory.Exists(SharedRoot))
            {
                _ = Directory.CreateDirectory(SharedRoot);
                SetDir(SharedRoot);
            }

            // From here on, module holds the full module folder path under the shared root.
            module = Path.Combine(SharedRoot, module);
            if (!Directory.Exists(module))
            {
                _ = Directory.CreateDirectory(module);
                SetDir(module);
            }

            _ = mu.WaitOne(5000);
            try
            {
                var file = Path.Combine(module, fileName);
                File.WriteAllText(file, content);
                SetFile(file);
            }
            finally
            {
                mu.ReleaseMutex();
            }
        }

        /// <summary>
        /// Removes module/fileName from both roots; the shared path is skipped when it equals the
        /// local one, so the same file is not deleted twice.
        /// </summary>
        public static void DeleteFile(string module, string fileName)
        {
            var p1 = Path.Combine(LocalRoot, module, fileName);
            var p2 = Path.Combine(SharedRoot, module, fileName);

            var mu = new Mutex(false, fileName);

            if (File.Exists(p1))
            {
                _ = mu.WaitOne(5000);
                try
                {
                    File.Delete(p1);
                }
                finally
                {
                    mu.ReleaseMutex();
                }
            }

            if (p2 != p1 && File.Exists(p2))
            {
                _ = mu.WaitOne(5000);
                try
                {
                    File.Delete(p2);
                }
                finally
                {
                    mu.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// On Windows only, adds an allow rule giving the well-known world SID full control over
        /// the file; on other platforms it does nothing.
        /// </summary>
        public static void SetFile(string path)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                var fileInfo = new FileInfo(path);
                var accessControl = fileInfo.GetAccessControl();
                accessControl.AddAccessRule(new FileSystemAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    FileSystemRights.FullControl, AccessControlType.Allow));
                fileInfo.SetAccessControl(accessControl);
            }
        }

        /// <summary>
        /// Folder version of SetFile: the container and object inherit flags pass the rule to new
        /// files and subfolders, while NoPropagateInherit limits it to direct children.
        /// </summary>
        public static void SetDir(string path)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                var dirInfo = new DirectoryInfo(path);
                var accessControl = dirInfo.GetAccessControl();
                accessControl.AddAccessRule(new FileSystemAccessRule(
                    new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                dirInfo.SetAccessControl(accessControl);
            }
        }

        /// <summary>
        /// Returns the logs folder under the shared root, or an empty string when that folder is
        /// missing or holds the .disable flag file, so logging stays off until CreateLogDir has
        /// run.
        /// </summary>
        public static string GetLogDir()
        {
            var logDir = Path.Combine(SharedRoot, LogsFolder);
            var flagFile = Path.Combine(logDir, DisableFlagFileName);
            if (!Directory.Exists(logDir) || File.Exists(flagFile))
            {
                return string.Empty;
            }
            return logDir;
        }

        /// <summary>
        /// Turns logging on by creating the logs folder (with the Windows access rule) when needed
        /// and removing the disable flag.
        /// </summary>
        public static void CreateLogDir()
        {
            var logDir = Path.Combine(SharedRoot, LogsFolder);
            var flagFile = Path.Combine(logDir, DisableFlagFileName);
            if (!Directory.Exists(logDir))
            {
                _ = Directory.CreateDirectory(logDir);
                SetDir(logDir);
            }
            if (File.Exists(flagFile))
            {
                File.Delete(flagFile);
            }
        }

        /// <summary>
        /// Turns logging off by writing an empty flag file, but only when the logs folder exists;
        /// without that folder GetLogDir already returns empty.
        /// </summary>
        public static void SetDisableLogDir()
        {
            var logDir = Path.Combine(SharedRoot, LogsFolder);
            var flagFile = Path.Combine(logDir, DisableFlagFileName);
            if (!Directory.Exists(logDir))
            {
                return;
            }
            if (!File.Exists(flagFile))
            {
                File.WriteAllText(flagFile, string.Empty);
                SetFile(flagFile);
            }
        }
    }
}
