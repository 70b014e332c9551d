internal static class AssemblyInfo
{
	public  const int MajorVersionInt = 10;
	public  const string MajorVersion = "10";

    public const string AssemblySuffix = ".v10";

	public const string ProductName	  = "QuaveRen";
	public const string CompanyName	  = "GrapeCity";

	public const string Manufacturer	= "GrapeCity, Inc.";

	public const string Copyright		= "Copyright © 2015 GrapeCity, Inc. All rights reserved.";
	public const string Trademark		= "QuaveRen and QuaveRen logo are registered trademarks of GrapeCity, Inc. All other trademarks are property of their respective owners.";
	public const string QuaveRenKey= "GrapeCity\\QuaveRen\\v10";
	public const string SoftwareKeyPrefix = "SOFTWARE\\";
    public const string Software64KeyPrefix = "SOFTWARE\\Wow6432Node\\";
}
