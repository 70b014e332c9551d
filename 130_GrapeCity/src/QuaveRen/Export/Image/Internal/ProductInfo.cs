using System;
using System.Reflection;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Export.Image.Internal
{
	/// <summary>
	/// Provides product information: name, contacts, version, copyright and registry key paths.
	/// </summary>
	internal static class ProductInfo
	{
		#region Constants

		public const string ProductName = "QuaveRen";

		public const string SalesEmail = "sales@reportvendor.example";
		public const string SupportEmail = "support@reportvendor.example";

		// Base path for registry entries.
		public const string SoftwareKeyPrefix = @"SOFTWARE\";
		public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";

		#endregion

		#region Static constructor

		static ProductInfo()
		{
			MajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
			// Takes the text before the first '.' of the assembly's full name, so a name like
			// "GrapeCity.QuaveRen..." yields "GrapeCity".
			CompanyName = Assembly.GetExecutingAssembly().FullName.Split('.')[0];
			Copyright = GetCopyright();
			// Built after MajorVersion and CompanyName, which it reads; with major version 18 this
			// gives "GrapeCity\QuaveRen\v18".
			QuaveRenKey = CompanyName + @"\QuaveRen\v" + MajorVersion.ToString();
		}
		#endregion

		#region Public properties

		public static int MajorVersion;

		public static string CompanyName;

		// Legal copyright of the executing assembly's file.
		public static string Copyright;

		// Registry key path for QuaveRen.
		public static string QuaveRenKey;

		#endregion

		#region Static methods

		private static string GetCopyright()
		{
			var location = Assembly.GetExecutingAssembly().Location;
			// Location is empty when the assembly was loaded from bytes rather than a file, so
			// there is no file to read version info from.
			if (string.IsNullOrEmpty(location))
			{
				return null;
			}
			var assemblyVersionInfo = FileVersionInfo.GetVersionInfo(location);
			return assemblyVersionInfo?.LegalCopyright;
		}
		#endregion
	}
}
