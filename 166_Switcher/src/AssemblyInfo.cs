#region Using directives
using System;
using System.Windows.Forms;

#endregion

[assembly: CLSCompliant(true)]

/// <summary>
/// Version inforrmation
/// </summary>
internal static class AssemblyInfo 
{
	/// <summary>
	/// Marketing version number. Offered to end-users and used on docs, about boxes, this AssemblyInfo.cs
	/// for .NET, and SetupInfo.h for native code.
	/// </summary>
	public const int    MajorVersionInt      = 13;
	/// <summary>Marketing version number as string.</summary>
	public const string MajorVersion         = "13";
	/// <summary>Product Name</summary>
    public const string ProductName = "QuaveRen";
	/// <summary>Common company name</summary>
    public const string CompanyName = "GrapeCity";
	/// <summary>Manufacturer name</summary>
    public const string Manufacturer = "GrapeCity, Inc.";

	/// <summary>Used in the copyright messages</summary>
    public const string Copyright = "Copyright © 2020 GrapeCity, Inc. All rights reserved.";

	/// <summary>Trademark message</summary>
    public const string Trademark = "QuaveRen and QuaveRen logo are registered trademarks of GrapeCity, Inc. All other trademarks are property of their respective owners.";

	/// <summary>Registry key where all QuaveRen settings are.</summary>
    public const string QuaveRenKey = @"GrapeCity\QuaveRen\v13";
	/// <summary>Registry key containing subsections for all QuaveRen products.</summary>
	public  const string SoftwareKeyPrefix      = @"SOFTWARE\";
	/// <summary>Registry key containing subsections for 32-bit QuaveRen products on 64-bit system.</summary>
	public  const string Software64KeyPrefix    = SoftwareKeyPrefix + @"Wow6432Node\";
}
