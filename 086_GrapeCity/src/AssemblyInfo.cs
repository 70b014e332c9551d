/// <summary>
/// Product-wide naming and registry constants. MajorVersion and AssemblySuffix must stay in step
/// with MajorVersionInt.
/// </summary>
internal static class AssemblyInfo
{
    public const int MajorVersionInt = 9;
    public const string MajorVersion = "9";
    public const string AssemblySuffix = ".v9";

    public const string ProductName = "QuaveRen";
    public const string CompanyName = "GrapeCity";
    public const string Manufacturer = "GrapeCity, Inc.";
    public const string Copyright = "Copyright © 2015 GrapeCity, Inc. All rights reserved.";
    public const string Trademark = "QuaveRen and QuaveRen logo are registered trademarks of GrapeCity, Inc. All other trademarks are property of their respective owners.";

    /// <summary>
    /// Registry subkey, meant to be joined after one of the prefixes below.
    /// </summary>
    public const string QuaveRenKey = "GrapeCity\\QuaveRen\\v9";
    public const string SoftwareKeyPrefix = "SOFTWARE\\";
    /// <summary>
    /// The key path used by 32-bit programs on 64-bit Windows.
    /// </summary>
    public const string Software64KeyPrefix = "SOFTWARE\\Wow6432Node\\";
}
