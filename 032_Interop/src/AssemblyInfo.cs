// DO NOT EDIT -- AUTOMATICALLY GENERATED
// ReSharper disable CheckNamespace

internal static class AssemblyInfo
{
    /// <summary>
    /// This constant is used by some resources to declare minimal reference to QuaveRen assemblies
    /// and features of current version
    /// </summary>
    public const int MajorVersionInt = 10;

    /// <summary>
    /// This constant is used by some resources to declare minimal reference to QuaveRen features
    /// of current release
    /// </summary>
    public const string MajorVersion = "10";

    /// <summary>
    /// Assembly suffix for public assmebly, e.g. for GrapeCity.QuaveRen.Web.Design.v4.dll it is ".v4"
    /// </summary>
    public const string AssemblySuffix = ".v" + MajorVersion;

    /// <summary>
    /// Product name to be declared in assembly metadata
    /// </summary>
    public const string ProductName = "QuaveRen";

    /// <summary>
    /// Company name to be declared in assembly metadata
    /// </summary>
    public const string CompanyName = "GrapeCity";

    /// <summary>
    /// Manufacturer name for VC++ Runtime package upgrade scenario
    /// </summary>
    public const string Manufacturer = "GrapeCity, Inc.";

    /// <summary>
    /// Copyright to be declared in assembly metadata
    /// </summary>
    public const string Copyright = "Copyright © 2015 GrapeCity, Inc. All rights reserved.";

    /// <summary>
    /// Trademark to be declared in assembly metadata
    /// </summary>
    public const string Trademark = "QuaveRen and QuaveRen logo are registered trademarks of GrapeCity, Inc. All other trademarks are property of their respective owners.";

    /// <summary>
    ///  Registry key for product 
    /// </summary>
    public const string QuaveRenKey = CompanyName + "\\" + ProductName + "\\v" + MajorVersion;

    public const string SoftwareKeyPrefix = @"SOFTWARE\";
    public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
}
