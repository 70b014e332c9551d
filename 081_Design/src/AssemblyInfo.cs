using System.Reflection;

/// <summary>
/// This class is intended for informational purposes only.
/// Do not use it, instead:
/// - to get the assembly version use <see cref="VersionInfo"/>
/// - to get the assembly product name use <see cref="System.Reflection.AssemblyProductAttribute">System.Reflection.AssemblyProductAttribute</see>
/// </summary>
static class AssemblyInfo
{
	/// <summary>
	/// Assembly's major version.
	/// </summary>
	public const int MajorVersionInt = 11;

	/// <summary>
	/// Assembly's major version.
	/// </summary>
	public const string MajorVersion = "11";

	/// <summary>
	/// Assembly's version suffix.
	/// </summary>
	public const string AssemblySuffix = ".v11";

	/// <summary>
	/// Assembly's product name.
	/// </summary>
	public const string ProductName = "QuaveRen";

	/// <summary>
	/// Assembly's company name.
	/// </summary>
	public const string CompanyName = "GrapeCity";

	/// <summary>
	/// Assembly's manufacturer.
	/// </summary>
	public const string Manufacturer = "GrapeCity, Inc.";

	/// <summary>
	/// Assembly's copyright message.
	/// </summary>
	public const string Copyright = "Copyright © 2018 GrapeCity, Inc. All rights reserved.";

	/// <summary>
	/// Assembly's trade mark information.
	/// </summary>
	public const string Trademark = "QuaveRen and QuaveRen logo are registered trademarks of GrapeCity, Inc. All other trademarks are property of their respective owners.";

	/// <summary>
	/// AR's registry key name e.g. SOFTWARE\GrapeCity\QuaveRen\v11
	/// </summary>
	public const string QuaveRenKey = @"GrapeCity\QuaveRen\v11";

	/// <summary>
	/// AR's registry key prefix SOFTWARE\
	/// </summary>
	public const string SoftwareKeyPrefix = @"SOFTWARE\";

	/// <summary>
	/// AR's registry key prefix on 64-bit machines SOFTWARE\Wow6432Node\
	/// </summary>
	public const string Software64KeyPrefix = SoftwareKeyPrefix + @"Wow6432Node" + @"\";
}
