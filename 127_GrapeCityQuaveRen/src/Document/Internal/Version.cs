/*
 * Holds product, registry-key and version constants; because they are const, callers embed their
 * values when compiled.
 */
namespace GrapeCity.QuaveRen.Document.Internal
{
	internal static class ProductInfo
	{
		public const string MajorVersion = "16";

		internal const string ProductName = "QuaveRen";
		internal const string CompanyName = "GrapeCity";
		internal const string CopyrightYear = "2022";

		/// <summary>
		/// Built from MajorVersion, so with "16" the last path segment is "v16".
		/// </summary>
		internal const string QuaveRenKey = "GrapeCity\\QuaveRen\\v" + MajorVersion;

		internal const string SoftwareKeyPrefix = "SOFTWARE\\";
		/// <summary>
		/// Wow6432Node is the Windows registry branch for 32-bit programs on 64-bit systems.
		/// </summary>
		internal const string Software64KeyPrefix = "SOFTWARE\\Wow6432Node\\";
	}
}

namespace GrapeCity.QuaveRen.Document.Internal
{
	internal static class VersionInfo
	{
		internal const string Version = "16.3.3.0";
		internal const string PackageVersion = "16.3.3";
	}
}
