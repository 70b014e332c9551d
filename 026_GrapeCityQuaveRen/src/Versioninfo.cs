// V14.2.20743.0
internal static class VersionInfo
{
    /// <summary>
    /// Full four-part version; PackageVersion below drops the last part.
    /// </summary>
    public const string Version = "14.2.20743.0";

    public const string PackageVersion = "14.2.20743";
}
