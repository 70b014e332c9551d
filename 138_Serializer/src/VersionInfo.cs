/// <summary>
/// Holds the assembly version and the package version as compile-time constants.
/// </summary>
internal static class VersionInfo
{
	public const string Version = "17.3.0.0";
	public const string PackageVersion = "17.3.0";
}
