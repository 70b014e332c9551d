internal static class AssemblyInfo
{
  public const string MajorVersion = "15";
  public const string ProductName = "QuaveRen";
  public const string CompanyName = "GrapeCity";
  public const string QuaveRenKey = @"GrapeCity\QuaveRen\v15";
  public const string SoftwareKeyPrefix = @"SOFTWARE\";
  public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
}
