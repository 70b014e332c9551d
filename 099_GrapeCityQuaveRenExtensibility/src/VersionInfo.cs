/// <summary>
/// This file is only supplying version information for the build process.
/// </summary>
internal static class VersionInfo
{
    /// <summary>
    /// This value feeds AssemblyVersion, so changing it changes the assembly identity that
    /// referencing code binds to.
    /// </summary>
    public const string Version = "7.5.8161.1";
}
