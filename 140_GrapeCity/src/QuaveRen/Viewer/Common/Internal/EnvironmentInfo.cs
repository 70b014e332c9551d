using System;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Win32;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal static class EnvironmentInfo
	{
		public static int MajorVersion;

		public const string ProductName = "QuaveRen";

		public static string CompanyName;

		public static string Copyright;

		public const string SalesEmail = "sales@vendor.example";

		public const string SupportEmail = "support@vendor.example";

		public static string QuaveRenKey;

		public const string SoftwareKeyPrefix = "SOFTWARE\\";

		public const string Software64KeyPrefix = "SOFTWARE\\Wow6432Node\\";

		private static string GetCopyright()
		{
			string text = Assembly.GetExecutingAssembly().Location;
			string text2 = text;
			// Location is empty for assemblies loaded from bytes, so null is returned instead of
			// calling GetVersionInfo.
			if (string.IsNullOrEmpty(text2))
			{
				return null;
			}
			FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(text2);
			if (versionInfo != null)
			{
				return versionInfo.LegalCopyright;
			}
			return null;
		}

		static EnvironmentInfo()
		{
			int proxy;
			int major = Assembly.GetExecutingAssembly().GetName().Version.Major;
			proxy = major;
			MajorVersion = proxy;
			// Keeps only the text before the first dot of the assembly full name.
			CompanyName = Assembly.GetExecutingAssembly().FullName.Split(new char[]{'.'})[0];
			Copyright = GetCopyright();
			// Worked example: an assembly named "Acme.Viewer.Common" with major version 14 gives
			// CompanyName "Acme" and key "Acme\QuaveRen\v14". MajorVersion is assigned first
			// because this line reads it.
			QuaveRenKey = CompanyName + "\\QuaveRen\\v" + MajorVersion;
		}
	}
}
