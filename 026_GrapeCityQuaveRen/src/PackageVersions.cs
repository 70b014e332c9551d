/// <summary>
/// Full four-part version string and the package version without its last part.
/// </summary>
internal static class PackageVersions
{
    public const string Version = "14.2.20743.0";
    public const string PackageVersion = "14.2.20743";
}
