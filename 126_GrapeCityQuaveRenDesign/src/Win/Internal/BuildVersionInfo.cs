/*
 * Holds the build version as a four-part string and the package version as a three-part string.
 */
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal static class BuildVersionInfo
	{
		public const string Version = "18.1.1.0";
		public const string PackageVersion = "18.1.1";
	}
}
