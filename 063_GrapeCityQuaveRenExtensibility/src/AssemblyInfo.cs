internal static class AssemblyInfo
{
	#region Versions

	public const int MajorVersionInt = 10;
	public const string MajorVersion = "10";

	#endregion

	#region Names

	public const string AssemblySuffix = ".v" + MajorVersion;

	public const string ProductName = "QuaveRen";

	public const string CompanyName = "GrapeCity";

	public const string Manufacturer = AssemblyInfo.CompanyName + ", Inc.";

	#endregion

	#region Copyright

	// Use a copyright symbol "\u00A9", which does not support in some editor (e.g. notepad)
	public const string Copyright = "Copyright © 2015 GrapeCity, Inc. All rights reserved.";

	public const string Trademark = "QuaveRen and QuaveRen logo are registered trademarks of GrapeCity, Inc. All other trademarks are property of their respective owners.";

	#endregion

	#region Guids

	public const string QuaveRenKey = "GrapeCity" + @"\" + "QuaveRen" + @"\" + "v" + MajorVersion;

	#endregion

	#region Registry

	public const string SoftwareKeyPrefix = @"SOFTWARE" + @"\";

	public const string Software64KeyPrefix = @"SOFTWARE" + @"\" + "Wow6432Node" + @"\";

	#endregion
}
