/// <summary>
/// Supplies the four-part version string as a compile-time constant within this assembly.
/// </summary>
internal static class VersionInfo
{
	public const string Version = "10.3.9174.0";
}
