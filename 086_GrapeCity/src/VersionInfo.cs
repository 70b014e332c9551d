/// <summary>
/// Holds the four-part version string as one shared constant.
/// </summary>
internal static class VersionInfo
{
    public const string Version = "9.5.7547.0";
}
