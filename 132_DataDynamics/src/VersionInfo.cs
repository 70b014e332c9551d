/*
 * Holds the assembly and package version strings as compile-time constants.
 */
#pragma warning disable RCS1102
static class VersionInfo
#pragma warning restore RCS1102
{
    public const string Version = "17.3.0.0";
    public const string PackageVersion = "17.3.0";
}
