using System;
using System.Reflection;

/// <summary>
/// Stores information about assembly version and constant
/// </summary>
internal static class AssemblyInfo
{
	public const string ProductName = "QuaveRen";
	public const string CompanyName = "GrapeCity";
	public const string CopyrightYear = "2023";

	/// 32 bit versions of Windows registry keys
	public const string SoftwareKeyPrefix = @"SOFTWARE\";
	/// 64 bit versions of Windows registry keys
	public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";

	public static int MajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;

	public static string QuaveRenKey = string.Concat(@"GrapeCity\QuaveRen\v", MajorVersion.ToString());
}
