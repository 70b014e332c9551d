/*
 * Grants and checks licenses for the web viewer feature, handing both jobs to feature-based
 * helpers bound to Features.WebViewer.
 */
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using System.ComponentModel;
using System;
namespace GrapeCity.Licenses.Web
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class QuaveRenWebViewerLicenseProvider : LicenseProvider
	{
		// Methods
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			// A new provider is built on every call, so no state carries over between requests.
			return new FeatureLicenseProvider(Features.WebViewer).GetLicense(context, type, instance, allowExceptions);
		}
		public static bool IsLicensed(License license)
		{
			return FeatureLicenseChecker.IsLicensed(license, Features.WebViewer);
		}
	}
}
