/*
 * Holds the product's fixed web links, contact addresses and embedded resource names, and opens
 * such a resource from the executing assembly. The resource names are short, so GetResourceStream
 * finds the full manifest name by substring rather than by exact match.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Timers;
using com = GrapeCity.QuaveRen.Design.Win.Internal;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{	
	internal static class ProductLinks
	{
		#region URLs

		#region About

		public const string About_WebURL = @"https://developer.vendor.example/product";

		#endregion

		#region Activation

		public const string QuaveRenActivationUrl = @"https://developer.vendor.example/product";

		#endregion

		#region FAQ

		public const string QuaveRenFAQUrl = @"https://developer.vendor.example/product";

		#endregion

		#region Order

		public const string QuaveRenOrderUrl = @"https://developer.vendor.example/product/pricing";

		#endregion

		#region Shop online

		public const string QuaveRenShopUrl = @"https://developer.vendor.example/pricing#product";

		#endregion

		#endregion

		#region Emails

		public const string QuaveRenSalesEmail = "sales@vendor.example";

		public const string QuaveRenSupportEmail = "support@vendor.example";

		#endregion

		/// <summary>
		/// These are short names that GetResourceStream can match inside the full manifest resource
		/// names.
		/// </summary>
		public const string QuaveRenAboutBackGroundImagePath = "QuaveRenAboutBackGround.png";

		public const string QuaveRenIconPath = "QuaveRen.ico";

		public const string LicenseIconPath = "SOLDENIX.ico";

		/// <summary>
		/// Finds the first manifest resource whose name contains the given text, so a short name
		/// like "QuaveRen.ico" matches its full namespaced name.
		/// </summary>
		public static Stream GetResourceStream(string resourceName)
		{
			List<string> ext_array = new List<string>(Assembly.GetExecutingAssembly().GetManifestResourceNames());
			// Find returns the first name, in manifest order, that contains the text, compared
			// case-sensitively. An empty text matches the first resource. No match passes null,
			// and GetManifestResourceStream then throws ArgumentNullException.
			return Assembly.GetExecutingAssembly().GetManifestResourceStream(ext_array.Find((target => target.Contains(resourceName))));
		}
	}
}
