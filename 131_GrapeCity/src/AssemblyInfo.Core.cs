/// <summary>
/// Holds product identity constants and builds a registry subkey path ending in "\v" plus the
/// executing assembly's major version (e.g. 5 gives "...\v5"), with native and Wow6432Node root
/// prefixes.
/// </summary>
internal static class CoreAssemblyInfo
{
	public const string ProductName = "QuaveRen";
	public const string CompanyName = "GrapeCity";
	public const string CopyrightYear = "2023";

	public const string SoftwareKeyPrefix = @"SOFTWARE\";
	public const string Software64KeyPrefix = "SOFTWARE\\Wow6432Node\\";
	
	public static int MajorVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major;
	public static string QuaveRenKey = "GrapeCity\\QuaveRen\\v" + MajorVersion.ToString();
}
