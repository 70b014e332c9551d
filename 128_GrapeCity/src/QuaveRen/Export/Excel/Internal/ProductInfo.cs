using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	/// <summary/>	
	internal static class ProductInfo
	{
		private static string GetCopyright()
		{
			string filePath = Assembly.GetExecutingAssembly().Location;

			// FileVersionInfo.GetVersionInfo throws on an empty path, so the empty location has to
			// be caught before it.
			if (string.IsNullOrEmpty(filePath)) return null;

			FileVersionInfo info = FileVersionInfo.GetVersionInfo(filePath);

			return info?.LegalCopyright;
		}

		/// <summary/>	
		public const string ProductName = "QuaveRen";
		/// <summary/>	
		public static int MajorVersion = Assembly.GetExecutingAssembly().GetName().Version.Major;
		/// <summary/>	
		public static string CompanyName = Assembly.GetExecutingAssembly().FullName.Split(new[] { '.' }).First();
		/// <summary/>	
		public static string Copyright = GetCopyright();
		/// <summary/>	
		public const string SalesEmail = "sales@vendor.example";
		/// <summary/>	
		public const string SupportEmail = "support@vendor.example";

		/// <summary/>	
		public const string SoftwareKeyPrefix = "SOFTWARE\\";
		/// <summary/>	
		public const string Software64KeyPrefix = "SOFTWARE\\Wow6432Node\\";
		/// <summary/>	
		public static string QuaveRenKey = CompanyName + "\\QuaveRen\\v" + MajorVersion;
	}
}
