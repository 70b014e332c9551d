/// <summary>
/// Holds the assembly version and the shorter package version as constants.
/// </summary>
internal static class VersionInfo
{
  public const string Version = "15.0.3.0";
  public const string PackageVersion = "15.0.3";
}
