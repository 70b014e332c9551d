/// <summary>
/// Compile-time constants for the product name, company, legal text and registry key paths, plus
/// the full version string.
/// </summary>
internal static class ProductInfo
{
	public const int MajorVersionInt = 13;
	public const string MajorVersion = "13";
	public const string ProductName = "QuaveRen";
	public const string CompanyName = "GrapeCity";
	public const string Manufacturer = "GrapeCity, Inc.";
	public const string Copyright = "Copyright © 2020 GrapeCity, Inc. All rights reserved.";
	public const string Trademark = "QuaveRen and QuaveRen logo are registered trademarks of GrapeCity, Inc. All other trademarks are property of their respective owners.";
	/// <summary>
	/// Yields "GrapeCity\QuaveRen\v13"; MajorVersion must stay equal to MajorVersionInt.
	/// </summary>
	public const string QuaveRenKey = CompanyName + "\\" + ProductName + "\\v" + MajorVersion;
	/// <summary>
	/// The first prefix is the HKLM software path. The second is the path where 32-bit registry
	/// views appear on 64-bit Windows.
	/// </summary>
	public const string SoftwareKeyPrefix = @"SOFTWARE\";
	public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
}

internal static class VersionInfo
{
	/// <summary>
	/// A four-part version string whose first part, 13, matches MajorVersion and MajorVersionInt.
	/// </summary>
	public const string Version = "13.3.18800.0";
}
