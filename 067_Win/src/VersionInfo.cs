/// <summary>
/// Version number for the QuaveRen 14 assemblies
/// </summary>
internal static class VersionInfo
{
  /// <summary>
  /// Version number.
  /// </summary>
  public const string Version = "14.2.20743.0";

  /// <summary>
  /// Package version number.
  /// </summary>
  public const string PackageVersion = "14.2.20743";
}
