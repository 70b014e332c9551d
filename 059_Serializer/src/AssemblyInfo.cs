using System;
using System.Resources;
using System.Security;

internal static class AssemblyInfo
{
	/// <summary>
	/// Major version number, always equals to the first number in QuaveRen Version.
	/// </summary>
	public const int MajorVersionInt = 12;

	/// <summary>
	/// Major version number, always equals to the first number in QuaveRen Version.
	/// </summary>
	public const string MajorVersion = "12";

	/// <summary>
	/// Is appended a to the file name in AR NuGet packages (.NET 4.0).
	/// </summary>
	public const string AssemblySuffix = ".v12";

	/// <summary>
	/// The product name for all ARv12 components.
	/// </summary>
	public const string ProductName = "QuaveRen";

	/// <summary>
	/// The copmpany name for all ARv12 components.
	/// </summary>
	public const string CompanyName = "GrapeCity";

	/// <summary>
	/// The manufacturer for all ARv12 components.
	/// </summary>
	public const string Manufacturer = "GrapeCity, Inc.";

	/// <summary>
	/// The copyright string for all ARv12 components.
	/// </summary>
	public const string Copyright = "Copyright © 2019 GrapeCity, Inc. All rights reserved.";

	/// <summary>
	/// The trademark string for all ARv12 components.
	/// </summary>
	public const string Trademark = "QuaveRen and QuaveRen logo are registered trademarks of GrapeCity, Inc. All other trademarks are property of their respective owners.";

	/// <summary>
	/// Version-based string "GrapeCity\QuaveRen\v12".
	/// </summary>
	public const string QuaveRenKey = "GrapeCity\\QuaveRen\\v" + MajorVersion;

	/// <summary>
	/// Common "SOFTWARE\" prefix.
	/// </summary>
	public const string SoftwareKeyPrefix = "SOFTWARE\\";

	/// <summary>
	/// Common "SOFTWARE\Wow6432Node\" prefix.
	/// </summary>
	public const string Software64KeyPrefix = "SOFTWARE\\Wow6432Node\\";
}
