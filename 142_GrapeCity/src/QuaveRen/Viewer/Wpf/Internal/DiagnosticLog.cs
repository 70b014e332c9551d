/*
 * Writes a diagnostic snapshot of the running process to a timestamped log file under GCFolder,
 * but only when the gclm/log folder exists there. IsEnabled checks for that folder once and caches
 * the answer. Write does not check IsEnabled itself, so callers are expected to check it first;
 * without the folder, creating the file fails. For each loaded assembly the log lists its modules
 * and dumps, as Base64, any manifest resources ending in .gclicx or .licenses.
 */
using System;
using System.IO;
using System.Reflection;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    /// <summary>
    /// It only works when GCFolder/gclm/log exists.
    /// </summary>
    internal static class DiagnosticLog
    {
        /// <summary>
        /// Must be set before IsEnabled or Write is called, because Path.Combine throws on a null
        /// segment.
        /// </summary>
        public static string GCFolder;
        /// <summary>
        /// Null means the folder has not been checked yet. After the first check the result is
        /// fixed, so later creating or deleting the folder has no effect.
        /// </summary>
        private static bool? isEnabled;

        public static bool IsEnabled()
        {
            if (!isEnabled.HasValue)
                isEnabled = Directory.Exists(Path.Combine(GCFolder, "gclm", "log"));
            return isEnabled.Value;
        }

        public static void Write(GrapeCity.Common.Product product)
        {
            // The file name is local time down to the second. Two writes in the same second get
            // the same name, and CreateText overwrites the earlier file.
            using (StreamWriter sw = File.CreateText(Path.Combine(GCFolder, "gclm", "log", $"{DateTime.Now:yyMMddHHmmss}.log")))
            {
                sw.WriteLine($"Product: {product.Name}, {product.Version}, {product.Guid}");
                sw.WriteLine($"Entry Assembly: {GetAssemblyName(Assembly.GetEntryAssembly())}");
                // Names the assembly that called Write, not this one.
                sw.WriteLine($"Calling Assembly: {GetAssemblyName(Assembly.GetCallingAssembly())}");
                sw.WriteLine($"Executing Assembly: {GetAssemblyName(Assembly.GetExecutingAssembly())}");
                sw.WriteLine(new string('-', 80));
                var asms = AppDomain.CurrentDomain.GetAssemblies();
                for (var i = 0; i < asms.Length; i++)
                {
                    var asm = asms[i];
                    WriteAssembly(sw, asm);
                }
            }
        }

        /// <summary>
        /// Any exception is caught per assembly, so one unreadable assembly writes its error in
        /// place and the loop in Write moves on to the rest.
        /// </summary>
        private static void WriteAssembly(StreamWriter sw, Assembly asm)
        {
            try
            {
                sw.WriteLine("- " + asm.GetName());
                // Modules and manifest resources of a dynamic assembly are not read, so only a
                // marker is written.
                if (asm.IsDynamic)
                {
                    sw.WriteLine("  - [Dynamic]");
                }
                else
                {
                    sw.WriteLine("  - Modules");
                    foreach (var m in asm.Modules)
                    {
                        sw.WriteLine($"    - {m.Name}({m.ScopeName})");
                    }

                    sw.WriteLine("  - Resources");
                    var resNames = asm.GetManifestResourceNames();
                    for (var j = 0; j < resNames.Length; j++)
                    {
                        var resName = resNames[j];
                        // The comparison ignores case, so ".LICENSES" matches too; all other
                        // resources are skipped.
                        if (resName.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase) ||
                            resName.EndsWith(".licenses", StringComparison.OrdinalIgnoreCase))
                        {
                            sw.WriteLine($"    - {resName}= {GetResource(asm, resName)}");
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                sw.WriteLine("- Exception:" + ex.GetType());
                sw.WriteLine(ex.Message);
                sw.WriteLine(ex.StackTrace);
            }
        }

        private static string GetAssemblyName(Assembly asm)
        {
            // GetEntryAssembly can return null, for example when the process was started from
            // unmanaged code, so null is written as a marker instead of throwing.
            return asm == null ? "[null]" : asm.GetName().ToString();
        }

        private static string GetResource(Assembly asm, string resName)
        {
            var strea = asm.GetManifestResourceStream(resName);
            using (var reader = new BinaryReader(strea))
            {
                return Convert.ToBase64String(reader.ReadBytes((int)strea.Length));
            }
        }
    }
}
