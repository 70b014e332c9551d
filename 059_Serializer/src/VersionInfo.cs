/// <summary>
/// Holds the full build version as a compile-time string constant.
/// </summary>
internal static class VersionInfo
{
	public const string Version = "12.5.18851.1";
}
