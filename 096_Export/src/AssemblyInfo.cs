// Values from other assemblies constant definitions/string interning

internal static class VersionInfo
{
    public const string Version = "15.0.3.0";
    public const string PackageVersion = "15.0.3";
}

internal static class AssemblyInfo
{
    public const string MajorVersion = "15";
    public const string ProductName = "QuaveRen";
    public const string CompanyName = "GrapeCity";
    public const string QuaveRenKey = CompanyName + @"\" + ProductName + @"\v" + MajorVersion;
    public const string SoftwareKeyPrefix = @"SOFTWARE\";
    public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
}
