/// <summary>
/// Holds the assembly version and the shorter package version as constant strings.
/// </summary>
internal static class VersionInfo
{
    public const string Version = "17.3.0.0";
    public const string PackageVersion = "17.3.0";
}
