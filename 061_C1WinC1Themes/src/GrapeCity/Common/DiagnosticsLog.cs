/*
 * Writes a diagnostic report to a file named by the current local time under LogRoot's gclm\log
 * folder. The report holds the product's name, version and id, then the entry, calling and
 * executing assemblies, then a section for each assembly in the current AppDomain. Each section
 * lists the assembly's modules and the Base64 contents of its embedded resources ending in .gclicx
 * or .licenses. File.CreateText does not create missing folders, so the folder must already exist;
 * LogDirectoryExists tests for it. LogRoot must be set before either call, because both build
 * their paths from it.
 */
using System;
using System.IO;
using System.Reflection;

namespace GrapeCity.Common
{
    /// <summary>
    /// 診断ログの出力を行います。
    /// </summary>
    internal static class DiagnosticsLog
    {
        #region fields

        /// <summary>
        /// Root folder that gclm\log is combined onto. Path.Combine throws on null, so this must be
        /// assigned before LogDirectoryExists or WriteReport runs.
        /// </summary>
        public static string LogRoot;

        /// <summary>
        /// Cached result of the folder check; null means the check has not run yet.
        /// </summary>
        private static bool? _logDirectoryExists;

        #endregion fields

        #region methods

        public static bool LogDirectoryExists()
        {
            // The check runs once per process. Later calls return the cached answer even if the
            // folder is created or deleted afterwards.
            if (!_logDirectoryExists.HasValue)
            {
                var path = Path.Combine(LogRoot, "gclm", "log");
                _logDirectoryExists = Directory.Exists(path);
            }
            return _logDirectoryExists.Value;
        }

        public static void WriteReport(ProductBase product)
        {
            // The name is a two-digit year followed by month, day, hour, minute and second. Two
            // reports in the same second get the same name, and CreateText overwrites the earlier
            // file.
            var writer = File.CreateText(Path.Combine(LogRoot, "gclm", "log",
                string.Format("{0:yyMMddHHmmss}.log", DateTime.Now)));
            writer.WriteLine(string.Format("Product: {0}, {1}, {2}", product.GetProductName(), product.GetProductVersion(), product.GetProductId()));
            writer.WriteLine(string.Format("Entry Assembly: {0}", DescribeAssembly(Assembly.GetEntryAssembly())));
            // Reports the assembly whose code called WriteReport.
            writer.WriteLine(string.Format("Calling Assembly: {0}", DescribeAssembly(Assembly.GetCallingAssembly())));
            writer.WriteLine(string.Format("Executing Assembly: {0}", DescribeAssembly(Assembly.GetExecutingAssembly())));
            writer.WriteLine(new string('-', 80));
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                WriteAssembly(writer, assembly);
            }
            writer.Close();
        }

        private static void WriteAssembly(StreamWriter writer, Assembly assembly)
        {
            try
            {
                writer.WriteLine("- " + assembly.GetName()?.ToString());
                // Dynamic assemblies do not support module and manifest-resource queries, so only
                // a marker line is written for them.
                if (assembly.IsDynamic)
                {
                    writer.WriteLine("  - [Dynamic]");
                    return;
                }
                writer.WriteLine("  - Modules");
                foreach (var module in assembly.Modules)
                {
                    writer.WriteLine(string.Format("    - {0}({1})", module.Name, module.ScopeName));
                }
                writer.WriteLine("  - Resources");
                foreach (var name in assembly.GetManifestResourceNames())
                {
                    if (name.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase)
                        || name.EndsWith(".licenses", StringComparison.OrdinalIgnoreCase))
                    {
                        writer.WriteLine(string.Format("    - {0}= {1}", name, ReadResource(assembly, name)));
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch sits inside the per-assembly write. A failure on one assembly is
                // written into the report, and the loop in WriteReport goes on with the next
                // assembly.
                writer.WriteLine("- Exception:" + ex.GetType()?.ToString());
                writer.WriteLine(ex.Message);
                writer.WriteLine(ex.StackTrace);
            }
        }

        /// <summary>
        /// GetEntryAssembly can return null, for example when the process was started from
        /// unmanaged code, so null is written as [null].
        /// </summary>
        private static string DescribeAssembly(Assembly assembly)
        {
            if (assembly == null)
            {
                return "[null]";
            }
            return assembly.GetName().ToString();
        }

        private static string ReadResource(Assembly assembly, string name)
        {
            var stream = assembly.GetManifestResourceStream(name);
            using (var reader = new BinaryReader(stream))
            {
                // Reads the whole resource into memory and returns it as padded Base64 text.
                return Convert.ToBase64String(reader.ReadBytes((int)stream.Length));
            }
        }

        #endregion methods
    }
}
