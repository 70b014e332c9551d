/*
 * Version strings for this partial class: a four-part version and a three-part package version.
 */
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal static partial class ProductVersionInfo
	{
		public const string Version = "18.1.1.0";
		public const string PackageVersion = "18.1.1";
	}
}
