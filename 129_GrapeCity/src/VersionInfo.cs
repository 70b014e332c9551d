using System.Reflection;
#if NET6_0_OR_GREATER
using System.Runtime.Versioning;
#endif

[assembly: AssemblyTitle("GrapeCity.QuaveRen")]
[assembly: AssemblyDescription("QuaveRen .NET Edition v17.3.0.0")]
[assembly: AssemblyCopyright("Copyright(c) {CompanyName} 2003-{CurrentYear} All rights reserved.")]
[assembly: AssemblyCompany("GrapeCity Inc.")]
[assembly: AssemblyTrademark("QuaveRen{TrademarkSuffix}")]
[assembly: AssemblyCulture("")]

[assembly: AssemblyVersion("17.3.0.0")]
[assembly: AssemblyFileVersion("17.3.0.0")]
[assembly: AssemblyInformationalVersion("17.3.0.0")]
#if NET6_0_OR_GREATER
[assembly: TargetFramework(".NETCoreApp, Version=v6.0", FrameworkDisplayName = ".NET {TargetFramework}")]
#endif
internal static class VersionInfo
{
	public const string Version = "17.3.0.0";
	public const string PackageVersion = "17.3.0";
}
