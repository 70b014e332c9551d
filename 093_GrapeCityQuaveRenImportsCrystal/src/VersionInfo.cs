// _____________________________________________________________________
// 
//  This file is automatically updated by "BuildTasks".
//
//  DO NOT MODIFY IT!! IT WILL BE OVERWRITTEN!!   
// _____________________________________________________________________
//

using System;

/// <summary>
/// Contains most common determine information
/// </summary>
internal static class AssemblyInfo {

    /// <summary>
    /// MajorVersionInt.
    /// </summary>
    public const int MajorVersionInt = 12;

    /// <summary>
    /// MajorVersion.
    /// </summary>
    public const string MajorVersion = "12";

    /// <summary>
    /// AssemblySuffix.
    /// </summary>
    public const string AssemblySuffix = ".v12";

    /// <summary>
    /// ProductName.
    /// </summary>                                                            
    public const string ProductName = "QuaveRen";

    /// <summary>
    /// CompanyName.
    /// </summary>                                                            
    public const string CompanyName = "GrapeCity";

    /// <summary>
    /// Manufacturer.
    /// </summary>                                                            
    public const string Manufacturer = "GrapeCity, Inc.";

    /// <summary>
    /// Copyright.
    /// </summary>                                                            
    public const string Copyright = "Copyright © 2019 GrapeCity, Inc. All rights reserved.";

    /// <summary>
    /// Trademark.
    /// </summary>                                                            
    public const string Trademark = "QuaveRen and QuaveRen logo are registered trademarks of GrapeCity, Inc. All other trademarks are property of their respective owners.";

    /// <summary>
    /// QuaveRenKey.
    /// </summary>                                                            
    public const string QuaveRenKey = "GrapeCity\\QuaveRen\\v12";

    /// <summary>
    /// SoftwareKeyPrefix.
    /// </summary>                                                            
    public const string SoftwareKeyPrefix = @"SOFTWARE\";

    /// <summary>
    /// Software64KeyPrefix.
    /// </summary>                                                            
    public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
}

/// <summary>
/// Contains version information
/// </summary>
internal static class VersionInfo {
    /// <summary>
    /// Version.
    /// </summary>
    public const string Version = "12.3.18660.0";

}
