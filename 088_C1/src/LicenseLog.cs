/*
 * Writes a diagnostic snapshot of the loaded assemblies to a log file, but only when a log folder
 * exists under DataFolder. DataFolder must be set before either public method is called, because
 * both build paths from it. LogFolderExists checks the folder once and caches the answer. WriteLog
 * lists the product, the entry, calling and executing assemblies, and then each loaded assembly's
 * modules and license resources.
 */
using System;

static class LicenseLog
{
	//Public
	public static string DataFolder;
	
	/// <summary>
	/// This is null until the first check, and afterwards the cached result is reused even if the
	/// folder is created or removed later.
	/// </summary>
	private static bool? _useLogging;
	
	public static bool LogFolderExists()
	{
		if (_useLogging == null)
		{
			string path = System.IO.Path.Combine(LicenseLog.DataFolder, "gclm", "log");
			_useLogging = System.IO.Directory.Exists(path);
		}
		return _useLogging.Value;
	}

	public static void WriteLog(LicensedProduct3 licenseInfo)
	{
		var folder = System.IO.Path.Combine(LicenseLog.DataFolder, "gclm", "log");
		// The file name is the current local time to the second, so two writes within the same
		// second target the same file, and CreateText overwrites it.
		var path = System.IO.Path.Combine(folder, string.Format("{0:yyMMddHHmmss}.log", DateTime.Now));
		var writer = System.IO.File.CreateText(path);

		writer.WriteLine(string.Format("Product: {0}, {1}, {2}", licenseInfo.ProductName, licenseInfo.ProductVersion, licenseInfo.ProductId));
		writer.WriteLine(string.Format("Entry Assembly: {0}", LogAssemblyName(System.Reflection.Assembly.GetEntryAssembly())));
		writer.WriteLine(string.Format("Calling Assembly: {0}", LogAssemblyName(System.Reflection.Assembly.GetCallingAssembly())));
		writer.WriteLine(string.Format("Executing Assembly: {0}", LogAssemblyName(System.Reflection.Assembly.GetExecutingAssembly())));
		writer.WriteLine(new string('-', 80));

		foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
		{
			LogAssemblyInfo(writer, asm);
		}

		writer.Close();
	}

	/// <summary>
	/// Exceptions for one assembly are written into the log instead of thrown, so the loop in
	/// WriteLog carries on with the next assembly.
	/// </summary>
	static void LogAssemblyInfo(System.IO.StreamWriter writer, System.Reflection.Assembly asm)
	{
		try
		{
			writer.WriteLine("- " + asm.GetName()?.ToString());
			if (asm.IsDynamic)
			{
				writer.WriteLine("  - " + "[Dynamic]");
				return;
			}

			writer.WriteLine("  - Modules");
			foreach (var module in asm.Modules)
			{
				writer.WriteLine(string.Format("    - {0}({1})", module.Name, module.ScopeName));
			}

			writer.WriteLine("  - Resources");
			foreach (string resName in asm.GetManifestResourceNames())
			{
				// Only resources ending in .gclicx or .licenses are dumped, written as base64 of
				// their raw bytes.
				if (resName.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase) ||
					resName.EndsWith(".licenses", StringComparison.OrdinalIgnoreCase))
				{
					writer.WriteLine(string.Format("    - {0}= {1}", resName, LogResourceDataAsString(asm, resName)));
				}
			}
		}
		catch (Exception ex)
		{
			writer.WriteLine("- " + "Exception:" + ex.GetType()?.ToString());
			writer.WriteLine(ex.Message);
			writer.WriteLine(ex.StackTrace);
		}
	}

	static string LogAssemblyName(System.Reflection.Assembly asm)
	{
		if (asm == null)
		{
			return "[null]";
		}
		return asm.GetName().ToString();
	}

	static string LogResourceDataAsString(System.Reflection.Assembly asm, string resName)
	{
		var stream = asm.GetManifestResourceStream(resName);
		using (var br = new System.IO.BinaryReader(stream))
		{
			return Convert.ToBase64String(br.ReadBytes((int)stream.Length));
		}
	}
}
