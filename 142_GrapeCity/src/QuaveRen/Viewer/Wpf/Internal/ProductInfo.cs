namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	using System.Reflection;

	internal static class ProductInfo
	{
		public const string ProductName = "QuaveRen";
		public const string CompanyName = "GrapeCity";
		public const string CopyrightYear = "2023";
		public const string SoftwareKeyPrefix = "SOFTWARE\\";
		public const string Software64KeyPrefix = "SOFTWARE\\Wow6432Node\\";
		/// <summary>
		/// This is read from the executing assembly, so the key follows the build. For example,
		/// major version N gives GrapeCity\QuaveRen\vN.
		/// </summary>
		public static int MajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
		public static string QuaveRenKey = $@"{CompanyName}\{ProductName}\v{MajorVersion}";
	}
}
