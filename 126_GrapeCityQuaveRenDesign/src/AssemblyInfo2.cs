/// <summary>
/// Holds constant product and key-path strings, plus a key path ending in "v" and the executing
/// assembly's major version (for example "v17" for major version 17).
/// </summary>
internal static class AssemblyInfo2
{
    public const string ProductName = "QuaveRen";
    public const string CompanyName = "GrapeCity";
    public const string CopyrightYear = "2023";
    public const string SoftwareKeyPrefix = @"SOFTWARE\";
    public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";

    public static int MajorVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Major;
    public static string QuaveRenKey = @"GrapeCity\QuaveRen\v" + MajorVersion;

}
