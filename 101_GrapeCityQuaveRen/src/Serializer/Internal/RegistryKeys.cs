/*
 * Holds constant registry path parts: QuaveRenKey joins company name, product name and "v" plus
 * the major version with backslashes, ending in "\v14". The two prefixes are the plain software
 * root and its Wow6432Node variant.
 */
namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal static class RegistryKeys
	{
		// Major version number
		public const string MajorVersion = "14";
		public const string ProductName = "QuaveRen";
		public const string CompanyName = "GrapeCity";
		public const string QuaveRenKey = CompanyName + "\\" + ProductName + "\\v" + MajorVersion;
		public const string SoftwareKeyPrefix = @"SOFTWARE\";
		public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
	}
}
