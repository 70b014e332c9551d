/*
 * Writes a one-off diagnostic dump of the product and every loaded assembly to a timestamped text
 * file, but only when a "gclm/log" folder exists under InstallRoot. Callers set InstallRoot first,
 * then call HasLogDirectory, then WriteLog. The check result is cached for the life of the
 * process. Embedded license resources are written as Base64 so their raw bytes survive in a plain
 * text file.
 */
using System;
using System.IO;
using System.Reflection;
using Path = System.IO.Path;

#nullable enable

internal static class DiagnosticLog
{
	/// <summary>
	/// Root folder that both the log check and the log file path are built under; it must be set
	/// before either method is called, or Path.Combine throws ArgumentNullException.
	/// </summary>
	public static string? InstallRoot;
	private static bool? hasLogDirectory;

	public static bool HasLogDirectory()
	{
		// The directory check runs once and the answer is kept, so setting InstallRoot to another
		// value later does not change the result.
		if (!hasLogDirectory.HasValue )
		{
			var gclm = Path.Combine( InstallRoot, "gclm", "log" );
			hasLogDirectory = Directory.Exists( gclm );
		}

		return hasLogDirectory!.Value;
	}

	public static void WriteLog( LicensedProduct2 licenseParams )
	{
		// The file name is the local time to the second, so two dumps within the same second write
		// to the same file and the later one replaces the earlier.
		var stream = File.CreateText( Path.Combine(InstallRoot, "gclm", "log", $"{DateTime.Now:yyMMddHHmmss}.log"));
		stream.WriteLine( $"Product: {licenseParams.ProductName}, {licenseParams.ProductVersion}, {licenseParams.ProductId}" );
		// Entry assembly can be null in some hosts, which FomatAssemblyName prints as "[null]"
		// instead of throwing.
		stream.WriteLine( $"Entry Assembly: {FomatAssemblyName( Assembly.GetEntryAssembly() )}" );
		stream.WriteLine( $"Calling Assembly: {FomatAssemblyName( Assembly.GetCallingAssembly() )}" );
		stream.WriteLine( $"Executing Assembly: {FomatAssemblyName( Assembly.GetExecutingAssembly() )}" );
		stream.WriteLine( new string( '-', 80 ) );

		// One section per assembly in the current AppDomain; a failure in one section is caught
		// inside WriteAssemblyInfo, so later assemblies are still written.
		foreach (var item in AppDomain.CurrentDomain.GetAssemblies())
		{
			WriteAssemblyInfo( stream, item );
		}
		stream.Close();
	}

	private static void WriteAssemblyInfo( StreamWriter stream, Assembly assembly )
	{
		// Any exception while reading this assembly is written into the log in place of the rest
		// of its section, and the dump carries on.
		try
		{
			//	基本情報
			stream.WriteLine( "- " + assembly.GetName()?.ToString() );

			//	動的アセンブリは終了する。
			if (assembly.IsDynamic)
			{
				// Dynamic assemblies have no file-backed modules or manifest resources to list, so
				// the section stops after this marker.
				stream.WriteLine( "  - [Dynamic]" );
				return;
			}

			//	ファイル情報
			stream.WriteLine( "  - Modules" );
			foreach (var item in assembly.Modules)
			{
				stream.WriteLine( $"    - {item.Name}({item.ScopeName})" );
			}

			//	リソース情報
			stream.WriteLine( "  - Resources" );
			foreach (var item in assembly.GetManifestResourceNames())
			{
				// Only resources ending in ".gclicx" or ".licenses" (any case) are dumped; other
				// resource names are skipped and not printed.
				if (item.EndsWith( ".gclicx", StringComparison.OrdinalIgnoreCase ) ||
					item.EndsWith( ".licenses", StringComparison.OrdinalIgnoreCase ))
				{
					stream.WriteLine( $"    - {item}= {GetEmbeddedResourceString( assembly, item )}" );
				}
			}
		}
		catch (Exception ex)
		{
			stream.WriteLine( "- Exception:" + ex.GetType()?.ToString() );
			stream.WriteLine( ex.Message );
			stream.WriteLine( ex.StackTrace );
		}
	}

	private static string FomatAssemblyName( Assembly? assembly )
	{
		if (assembly == null)
			return "[null]";
		else
			return assembly.GetName().ToString();
	}

	private static string GetEmbeddedResourceString( Assembly assembly, string resourceName )
	{
		Stream? stream = assembly.GetManifestResourceStream( resourceName );
		using (var sr = new BinaryReader( stream! ))
		{
			// Reads the whole stream in one call using its Length, so the resource must be
			// seekable and under 2 GB for the int cast to hold.
			return Convert.ToBase64String( sr.ReadBytes( (int)stream!.Length ) );
		}
	}
}
