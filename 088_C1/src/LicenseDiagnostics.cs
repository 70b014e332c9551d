/*
 * Writes a diagnostic snapshot of the loaded assemblies and their embedded license resources to a
 * timestamped file in the gclm/log folder under DataDirectory. DataDirectory must be set before
 * either public method is called, because both build paths from it and Path.Combine throws on
 * null. HasLogDirectory checks once whether that folder exists and caches the answer. WriteLog
 * does not check the folder itself, so File.CreateText throws if it is missing. The log lists the
 * product identity, then the entry, calling and executing assemblies, then one block per assembly
 * in the current AppDomain.
 */
using System;

internal static class LicenseDiagnostics
{
    public static string DataDirectory;
    /// <summary>
    /// Null until the first HasLogDirectory call, then the cached answer, so a log folder created
    /// or removed later is not noticed.
    /// </summary>
    private static bool? hasLogDirectory;

    public static bool HasLogDirectory()
    {
        if (!LicenseDiagnostics.hasLogDirectory.HasValue)
        {
            var flagFullPath = System.IO.Path.Combine(LicenseDiagnostics.DataDirectory, "gclm", "log");
            LicenseDiagnostics.hasLogDirectory = System.IO.Directory.Exists(flagFullPath);
        }

        return LicenseDiagnostics.hasLogDirectory.Value;
    }

    public static void WriteLog(ProductInfo2 product)
    {
        // The file name has one-second resolution, so two calls within the same second produce the
        // same name and CreateText overwrites the earlier log.
        var logPath = System.IO.Path.Combine(LicenseDiagnostics.DataDirectory, "gclm", "log", string.Format("{0:yyMMddHHmmss}.log", DateTime.Now));

        var writer = System.IO.File.CreateText(logPath);
        writer.WriteLine(string.Format("Product: {0}, {1}, {2}", product.ProductName, product.ProductVersion, product.ProductId));
        writer.WriteLine(string.Format("Entry Assembly: {0}", LicenseDiagnostics.FormatAssemblyName(System.Reflection.Assembly.GetEntryAssembly())));
        // Called from inside WriteLog, this reports the assembly that called WriteLog.
        writer.WriteLine(string.Format("Calling Assembly: {0}", LicenseDiagnostics.FormatAssemblyName(System.Reflection.Assembly.GetCallingAssembly())));
        writer.WriteLine(string.Format("Executing Assembly: {0}", LicenseDiagnostics.FormatAssemblyName(System.Reflection.Assembly.GetExecutingAssembly())));
        writer.WriteLine(new string('-', 80));
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            LicenseDiagnostics.WriteAssembly(writer, asm);
        }
        writer.Close();
    }

    /// <summary>
    /// Any exception is written into the log instead of propagating, so one unreadable assembly
    /// does not stop the listing of the rest; lines already written for it stay in the file.
    /// </summary>
    private static void WriteAssembly(System.IO.StreamWriter writer, System.Reflection.Assembly assembly)
    {
        try
        {
            writer.WriteLine("- " + assembly.GetName());

            // Dynamic assemblies are listed by name only, and their modules and manifest resources
            // are skipped.
            if (assembly.IsDynamic)
            {
                writer.WriteLine("  - [Dynamic]");
                return;
            }

            writer.WriteLine("  - Modules");
            foreach (var m in assembly.Modules)
            {
                writer.WriteLine(string.Format("    - {0}({1})", m.Name, m.ScopeName));
            }

            writer.WriteLine("  - Resources");
            foreach (var name in assembly.GetManifestResourceNames())
            {
                // Only resources ending in .gclicx or .licenses are dumped, matched
                // case-insensitively, each as Base64 of its full contents.
                if (name.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase) ||
                    name.EndsWith(".licenses", StringComparison.OrdinalIgnoreCase))
                {
                    writer.WriteLine(string.Format("    - {0}= {1}", name, LicenseDiagnostics.ReadResourceBase64(assembly, name)));
                }
            }
        }
        catch (Exception ex)
        {
            writer.WriteLine("- Exception:" + ex.GetType());
            writer.WriteLine(ex.Message);
            writer.WriteLine(ex.StackTrace);
        }
    }

    private static string FormatAssemblyName(System.Reflection.Assembly assembly)
    {
        if (assembly == null)
        {
            return "[null]";
        }

        return assembly.GetName().ToString();
    }

    /// <summary>
    /// Reads the whole resource in one call, sized by the stream's Length; disposing the reader
    /// also disposes the stream.
    /// </summary>
    private static string ReadResourceBase64(System.Reflection.Assembly assembly, string name)
    {
        var stream = assembly.GetManifestResourceStream(name);
        using (var reader = new System.IO.BinaryReader(stream))
        {
            return System.Convert.ToBase64String(reader.ReadBytes((int)stream.Length));
        }
    }
}
