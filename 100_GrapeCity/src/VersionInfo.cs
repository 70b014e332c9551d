/// <summary>
/// Single version string used for both the assembly version and the file version.
/// </summary>
static class VersionInfo
{
	public const string Version = "13.3.18800.0";
}
