using System;

/// <summary>
/// This class stores information about the current library build version.
/// </summary>
internal static class VersionInfo
{
	/// <summary>
	/// Stores information about the current product version.
	/// </summary>
	public const string Version = "15.0.3.0";

	/// <summary>
	/// Stores information about the current product package version.
	/// </summary>
	public const string PackageVersion = "15.0.3";

}
