using System;
using System.Reflection;

[assembly: AssemblyCompany( "GrapeCity, Inc." )]
[assembly: AssemblyCopyright( "(c) 2001-2021 GrapeCity, Inc. All Rights Reserved." )]
[assembly: AssemblyTrademark( "GrapeCity" )]
[assembly: AssemblyCulture( "" )]
[assembly: AssemblyVersion( "17.3.0.0" )]
[assembly: AssemblyFileVersion( "17.3.0.0" )]

internal static class VersionInfo
{
  public const string Version = "17.3.0.0";
  public const string PackageVersion = "17.3.0";
}
