using System;
using System.ComponentModel;
namespace GrapeCity.Licenses.Web {
	/// <summary>
	/// Class that needs to be decorated with a License attribute in order to verify the correct license on WebViewer
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class QuaveRenWebViewerLicenseProvider : LicenseProvider {
		/// <summary>
		/// Get WebViewer license
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance,
			bool allowExceptions)
		{
			// A new provider is built per call, fixed to WebViewer; this feature must match the
			// one IsLicensed checks, or a licence obtained here would fail that check.
			return new GrapeCity.QuaveRen.Internal.FeatureLicenseProvider(Features.WebViewer).GetLicense(context, type, instance, allowExceptions);
		}

		/// <summary>
		/// Check license
		/// </summary>
		public static bool IsLicensed(License license)
		{
			// Tests the licence against WebViewer only, the same feature GetLicense requests.
			return GrapeCity.QuaveRen.Internal.LicenseValidator.IsLicensed(license, Features.WebViewer);
		}
	}

	/// <summary>
	/// Class that needs to be decorated with a License attribute in order to verify the correct license on WebDesigner
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class QuaveRenWebDesignerLicenseProvider : LicenseProvider {
		/// <summary>
		/// Get WebDesigner license
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance,
			bool allowExceptions) {
			// Fixed to WebDesigner; keep in step with IsLicensed below.
			return new GrapeCity.QuaveRen.Internal.FeatureLicenseProvider(Features.WebDesigner).GetLicense(context, type, instance, allowExceptions);
		}

		/// <summary>
		/// Check license
		/// </summary>
		public static bool IsLicensed(License license)
		{
			return GrapeCity.QuaveRen.Internal.LicenseValidator.IsLicensed(license, Features.WebDesigner);
		}
	}
}
