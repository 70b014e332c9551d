/*
 * Holds product constants and key path prefixes; the versioned key appends the executing
 * assembly's major version, e.g. ending in \v3, and relies on MajorVersion being set first, since
 * static field initializers run in declaration order.
 */
using System.Reflection;

static class AssemblyInfo1
{
    public const string ProductName = "QuaveRen";
    public const string CompanyName = "GrapeCity";
    public const string CopyrightYear = "2023";


    public const string SoftwareKeyPrefix = @"SOFTWARE\";
    public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
    public static int MajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
    public static string QuaveRenKey = @"GrapeCity\QuaveRen\v" + MajorVersion;
}
