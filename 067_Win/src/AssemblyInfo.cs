using System.Reflection;

[assembly: AssemblyVersion("14.2.20743.0")]
/// <summary>
/// Version number for the QuaveRen 14 assemblies
/// </summary>
internal static class AssemblyInfo
{
  /// <summary>
  /// Major version
  /// </summary>
  public const string MajorVersion = "14";
  /// <summary>
  /// Product name
  /// </summary>
  public const string ProductName = "QuaveRen";
  /// <summary>
  /// Company name
  /// </summary>
  public const string CompanyName = "GrapeCity";

  /// <summary>
  /// RegistryKey for QuaveRen
  /// </summary>
  public const string QuaveRenKey = CompanyName + @"\" + ProductName +@"\v" + MajorVersion;

  /// <summary>
  /// RegistryKey for QuaveRen software keys
  /// </summary>
  public const string SoftwareKeyPrefix = @"SOFTWARE\";

  /// <summary>
  /// RegistryKey for QuaveRen software keys
  /// </summary>
  public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
}
