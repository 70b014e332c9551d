/*
 * Writes a diagnostic snapshot of the process's loaded assemblies to a timestamped file under
 * BaseDirectory's gclm/log folder. LogDirectoryExists tests for that folder once and caches the
 * answer. WriteLog does not check for the folder itself: File.CreateText throws when it is absent,
 * so callers gate on LogDirectoryExists first. BaseDirectory must be set before either call. Each
 * assembly's modules and license-suffixed resources are listed, and a failure inside one assembly
 * is written into the log instead of being thrown.
 */
using System;
using System.IO;
using System.Reflection;

internal static class DiagnosticLog
{
  public static string BaseDirectory;
  /// <summary>
  /// Null until the first check, then fixed, so a folder created or deleted later is not noticed.
  /// </summary>
  private static bool? _LogFilesPresent;

  public static bool LogDirectoryExists()
  {
    if (!DiagnosticLog._LogFilesPresent.HasValue)
      DiagnosticLog._LogFilesPresent = new bool?(Directory.Exists(Path.Combine(DiagnosticLog.BaseDirectory, "gclm", "log")));
    return DiagnosticLog._LogFilesPresent.Value;
  }

  public static void WriteLog(GrapeCity.Common.Product product)
  {
    // The name has second resolution, and CreateText truncates, so two calls within one second
    // leave only the later log.
    StreamWriter streamWriter = File.CreateText(Path.Combine(DiagnosticLog.BaseDirectory, "gclm", "log", string.Format("{0:yyMMddHHmmss}.log", (object) DateTime.Now)));
    streamWriter.WriteLine(string.Format("Product: {0}, {1}, {2}", (object) product.Name, (object) product.Version, (object) product.Guid));
    streamWriter.WriteLine(string.Format("Entry Assembly: {0}", (object) DiagnosticLog.Format(Assembly.GetEntryAssembly())));
    // Called from here, this yields the assembly whose code invoked WriteLog.
    streamWriter.WriteLine(string.Format("Calling Assembly: {0}", (object) DiagnosticLog.Format(Assembly.GetCallingAssembly())));
    streamWriter.WriteLine(string.Format("Executing Assembly: {0}", (object) DiagnosticLog.Format(Assembly.GetExecutingAssembly())));
    streamWriter.WriteLine(new string('-', 80));
    Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
    for (int index = 0; index < assemblies.Length; ++index)
    {
      Assembly assembly = assemblies[index];
      DiagnosticLog.LogAssembly(streamWriter, assembly);
    }
    streamWriter.Close();
  }

  private static void LogAssembly(StreamWriter writer, Assembly assembly)
  {
    try
    {
      // The assembly's full name heads its entry, ahead of any module or resource lines.
      writer.WriteLine("- " + (object) assembly.GetName());
      // Dynamic assemblies are marked and skipped, because their modules and resources are not
      // listed.
      if (assembly.IsDynamic)
        writer.WriteLine("  - [Dynamic]");
      else
      {
        writer.WriteLine("  - Modules");
        foreach (Module module in assembly.GetModules())
          writer.WriteLine(string.Format("    - {0}({1})", (object) module.Name, (object) module.ScopeName));
        writer.WriteLine("  - Resources");
        foreach (string name in assembly.GetManifestResourceNames())
        {
          // Only resources whose names end in these suffixes, compared case-insensitively, are
          // dumped as Base64.
          if (name.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".licenses", StringComparison.OrdinalIgnoreCase))
            writer.WriteLine(string.Format("    - {0}= {1}", (object) name, (object) DiagnosticLog.GetResourceBase64(assembly, name)));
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

  private static string Format(Assembly assembly)
  {
    // The entry assembly can be null, for example when managed code is hosted by unmanaged code.
    return assembly != (Assembly) null ? assembly.GetName().ToString() : "[null]";
  }

  private static string GetResourceBase64(Assembly assembly, string resourceName)
  {
    using (Stream manifestResourceStream = assembly.GetManifestResourceStream(resourceName))
    {
      using (BinaryReader binaryReader = new BinaryReader(manifestResourceStream))
        return Convert.ToBase64String(binaryReader.ReadBytes((int) manifestResourceStream.Length));
    }
  }
}
