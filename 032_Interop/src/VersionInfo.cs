// DO NOT EDIT -- AUTOMATICALLY GENERATED

internal static class VersionInfo
{
    /// <summary>
    /// Assembly version
    /// </summary>
    public const string Version = "10.3.9175.0";
}
