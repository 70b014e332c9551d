/// <summary>
/// Holds the full four-part version string as a compile-time constant.
/// </summary>
internal static class VersionInfo
{
    public const string Version = "12.5.18851.1";
}
