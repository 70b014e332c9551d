using System;
using System.Reflection;

static class AssemblyInfo
{
    public const string ProductName = "QuaveRen";
    public const string CompanyName = "GrapeCity";
    public const string CopyrightYear = "2023";

    public const string SoftwareKeyPrefix = @"SOFTWARE\";
    public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";

    /// <summary>
    /// Read once from the executing assembly, so it follows that assembly's own version and not the
    /// version literals above.
    /// </summary>
    public static int MajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
    /// <summary>
    /// Relative registry path, for example "GrapeCity\QuaveRen\v17". One of the SOFTWARE
    /// prefixes above is prepended to it.
    /// </summary>
    public static string QuaveRenKey = @"GrapeCity\QuaveRen\" + "v" + MajorVersion.ToString();
}
