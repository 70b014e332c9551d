using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal static partial class ProductVersionInfo
	{
		/// <summary>
		/// This is the major part of the assembly version, for example 15 for 15.2.0.0.
		/// </summary>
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

		public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";

		#endregion

		static ProductVersionInfo()
		{
			int ext_expr = Assembly.GetExecutingAssembly().GetName().Version.Major;
			{
				MajorVersion = ext_expr;
				// Keeps only the text before the first dot of the assembly full name, for example
				// "GrapeCity" from "GrapeCity.QuaveRen.Design, Version=...".
				CompanyName = (Assembly.GetExecutingAssembly().FullName.Split('.'))[0];
				Copyright = GetCopyright();
			}

			// Runs after CompanyName and MajorVersion are set; major version 15 gives
			// "GrapeCity\QuaveRen\v15".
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
