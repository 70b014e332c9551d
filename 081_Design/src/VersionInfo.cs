using System.Reflection;

[assembly: AssemblyVersion(VersionInfo.Version)]
[assembly: AssemblyInformationalVersion(VersionInfo.Version)]
[assembly: AssemblyFileVersion(VersionInfo.Version)]

/// <summary>
/// Contains version information for all assemblies in QuaveRen.
/// </summary>
static class VersionInfo
{
	/// <summary>
	/// Assembly version.
	/// </summary>
	public const string Version = "11.3.13822.0";
}
