using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal static class ProductInfo
	{
		public static int MajorVersion;

		#region « dp_PRIVATE »

		private static string GetCopyright()
		{
			string ext_array = Assembly.GetExecutingAssembly().Location;
			if (string.IsNullOrEmpty(ext_array))
				return null;
			FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(ext_array);
			if (fvi == null)
				return null;
			return fvi.LegalCopyright;
		}

		#endregion

		#region ProductName

		public const string ProductName = "QuaveRen";

		#endregion

		#region CompanyName

		public static string CompanyName;

		#endregion

		#region Copyright

		public static string Copyright;

		#endregion

		#region QuaveRenKey

		public static string QuaveRenKey;

		#endregion

		#region SoftwareKeyPrefix

		public const string SoftwareKeyPrefix = @"SOFTWARE\";

		#endregion

		#region Software64KeyPrefix

		/// <summary>
		/// This is the branch where 64-bit Windows keeps the SOFTWARE keys seen by 32-bit
		/// processes.
		/// </summary>
		public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";

		#endregion

		static ProductInfo()
		{
			int ext_expr = Assembly.GetExecutingAssembly().GetName().Version.Major;
			{
				MajorVersion = ext_expr;
				// Takes the text before the first dot of the assembly full name, so
				// "GrapeCity.QuaveRen.Design, Version=..." gives "GrapeCity".
				CompanyName = (Assembly.GetExecutingAssembly().FullName.Split('.'))[0];
				Copyright = GetCopyright();
			}

			// With company "GrapeCity" and major version 15 this gives
			// "GrapeCity\QuaveRen\v15", used under a SOFTWARE prefix.
			QuaveRenKey = CompanyName + "\\" + "QuaveRen" + @"\" + "v" + MajorVersion.ToString();
		}

		#region SalesEmail

		public const string SalesEmail = "sales@vendor.example";

		#endregion

		#region SupportEmail

		public const string SupportEmail = "support@vendor.example";

		#endregion

	}
}
