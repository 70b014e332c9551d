/*
 * Writes a diagnostic log about a product and the assemblies loaded in the current app domain, for
 * use when a gclm\log folder exists under GCFolder. IsEnabled checks for that folder once and
 * caches the answer. Write creates a new timestamped file there and lists each assembly's modules,
 * plus the Base64 contents of embedded resources ending in .gclicx or .licenses.
 */
using System;
using System.IO;
using System.Reflection;

namespace GrapeCity.Common
{
  internal static class RuntimeLog
  {
    /// <summary>
    /// Must be set before IsEnabled or Write is first called, since both build their paths from it.
    /// </summary>
    public static string GCFolder;
    private static bool? isEnabled;

    /// <summary>
    /// 製品に関するメタ情報を読み取るタスクが動作するか
    /// </summary>
    public static bool IsEnabled()
    {
      // Checked only once, so later creation or removal of the folder, or a change to GCFolder, is
      // not seen.
      if (isEnabled == null)
      {
        var logDir = Path.Combine(GCFolder, "gclm", "log");
        isEnabled = Directory.Exists(logDir);
      }

      return isEnabled.Value;
    }

    public static void Write(Product product)
    {
      // File.CreateText overwrites an existing file, so two writes within the same second share
      // one file name and the later one replaces the earlier.
      StreamWriter sw = File.CreateText(Path.Combine(GCFolder, "gclm", "log",
        string.Format("{0:yyMMddHHmmss}.log", DateTime.Now)));
      sw.WriteLine(string.Format("Product: {0}, {1}, {2}", product.Name, product.Version, product.Guid));
      sw.WriteLine(string.Format("Entry Assembly: {0}", GetAssemblyName(Assembly.GetEntryAssembly())));
      sw.WriteLine(string.Format("Calling Assembly: {0}", GetAssemblyName(Assembly.GetCallingAssembly())));
      sw.WriteLine(string.Format("Executing Assembly: {0}", GetAssemblyName(Assembly.GetExecutingAssembly())));
      sw.WriteLine(new string('-', 80));
      foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        WriteAssembly(sw, assembly);
      }

      sw.Close();
    }

    private static void WriteAssembly(StreamWriter sw, Assembly asm)
    {
      // Errors are caught per assembly, so one unreadable assembly leaves an exception note in the
      // log and the loop carries on with the next.
      try
      {
        sw.WriteLine("- " + asm.GetName());
        if (asm.IsDynamic)
        {
          sw.WriteLine("  - [Dynamic]");
          return;
        }

        sw.WriteLine("  - Modules");
        foreach (Module module in asm.Modules)
        {
          sw.WriteLine(string.Format("    - {0}({1})", module.Name, module.ScopeName));
        }

        sw.WriteLine("  - Resources");
        foreach (var name in asm.GetManifestResourceNames())
        {
          if (name.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase) ||
              name.EndsWith(".licenses", StringComparison.OrdinalIgnoreCase))
          {
            sw.WriteLine(string.Format("    - {0}= {1}", name, GetResource(asm, name)));
          }
        }
      }
      catch (Exception e)
      {
        sw.WriteLine("- Exception:" + e.GetType());
        sw.WriteLine(e.Message);
        sw.WriteLine(e.StackTrace);
      }
    }

    private static string GetAssemblyName(Assembly asm)
    {
      return asm == null ? "[null]" : asm.GetName()?.ToString();
    }

    private static string GetResource(Assembly asm, string resName)
    {
      var resStream = asm.GetManifestResourceStream(resName);
      using (var reader = new BinaryReader(resStream))
      {
        return Convert.ToBase64String(reader.ReadBytes((int)resStream.Length));
      }
    }
  }
}
