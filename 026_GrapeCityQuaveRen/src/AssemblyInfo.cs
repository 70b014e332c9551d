internal static class AssemblyInfo
{
    public const string MajorVersion = "14";
    public const string ProductName = "QuaveRen";
    public const string CompanyName = "GrapeCity";
    public const string QuaveRenKey = CompanyName + "\\" + ProductName + "\\v" + MajorVersion;
    public const string SoftwareKeyPrefix = "SOFTWARE\\";
    public const string Software64KeyPrefix = "SOFTWARE\\Wow6432Node\\";
}
