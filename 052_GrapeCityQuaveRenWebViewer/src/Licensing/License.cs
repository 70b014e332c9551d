/*
 * Checks the runtime product license for the web viewer. GetLicense reads the run-time license and
 * verifies it before callers read its State. CheckLicense turns a missing, invalid or expired
 * license, or a missing viewer feature, into a WebViewerLicenseException. Features come from the
 * license's comma-separated feature list, and IsExportProEnabled looks for an export-pro entry in
 * that list.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Web.Viewer.Endpoints;

namespace GrapeCity.QuaveRen.Web.Viewer.Licensing
{
	internal static class License
	{
		private static string EvaluationNoticePro = "This document was created using a STANDARD or an EVALUATION version of QuaveRen 15. Only a PROFESSIONAL EDITION licensed user may legally create reports for use in production.Please report infractions or address questions to sales@report-vendor.example.Copyright © 2020 Report Vendor, inc.All rights reserved.";

		private static string EvaluationNotice = "This document was created using an EVALUATION version of QuaveRen 15.Only a licensed user may legally create reports for use in production.Please report infractions or address questions to sales@report-vendor.example.Copyright © 2020 Report Vendor, inc.All rights reserved.";

		// The viewer's own licence levels, which GetLicenseLevel gives.
		private enum LicenseLevel { Standard, Trial, Pro, ProInDesignMode }

		private static LicenseLevel GetLicenseLevel()
		{
			ProductLicense<QuaveRenProduct> license = GetLicense();
			if (license == null)
			{
				return LicenseLevel.Standard;
			}

			if (license.State == LicenseStatus.NoLicense
				|| license.State == LicenseStatus.InvalidLicense
				|| license.State == LicenseStatus.TrialExpired
				|| license.State == LicenseStatus.ProductExpired)
			{
				return LicenseLevel.Standard;
			}

			// The feature check here always takes the non-Web Forms path. A trial license with the
			// feature maps to Pro and one without it maps to Trial; a full license maps to
			// ProInDesignMode or to Trial the same way.
			bool enabled = IsFeatureEnabled(license, false);
			if (license.Trial)
			{
				return enabled ? LicenseLevel.Pro : LicenseLevel.Trial;
			}

			return enabled ? LicenseLevel.ProInDesignMode : LicenseLevel.Trial;
		}

		private static ProductLicense<QuaveRenProduct> GetLicense()
		{
			ProductLicense<QuaveRenProduct> result = LicenseProvider<QuaveRenProduct>.RunTimeLicense;
			if (result == null)
			{
				return result;
			}

			LicenseStatus state;
			string message;
			result.VerifyLicense(out state, out message);
			return result;
		}

		private class QuaveRenProduct : LicensedProduct
		{
			private static readonly Version ProductVersion = new Version(typeof(QuaveRenProduct).Assembly.GetName().Version.Major, typeof(QuaveRenProduct).Assembly.GetName().Version.Minor);
			private static readonly string ProductName = string.Format("QuaveRen {0}", ProductVersion.Major);
			public override Guid Guid
			{
				get
				{
					return new Guid("e88c1aa3-2781-44bb-b639-765c9ef6d15c");
				}
			}

			public override string Name
			{
				get
				{
					return ProductName;
				}
			}

			public override Version Version
			{
				get
				{
					return ProductVersion;
				}
			}
		}

		private static bool IsFeatureEnabled(ProductLicense<QuaveRenProduct> license, bool isWebForms = false)
		{
			string[] features = license.GetLicenseFeatures();
			// With isWebForms true, or when the list contains "all", only web-forms-viewer counts;
			// otherwise web-viewer is required.
			if (features.Contains("all") | isWebForms)
			{
				return features.Contains("web-forms-viewer");
			}

			return features.Contains("web-viewer");
		}

		public static bool IsExportProEnabled()
		{
			ProductLicense<QuaveRenProduct> license = GetLicense();
			if (license == null)
			{
				return false;
			}

			return GetLicenseFeatures(license).Contains("export-pro");
		}

		public static void CheckLicense(bool isWebForms)
		{
			ProductLicense<QuaveRenProduct> license = GetLicense();
			// A null license and the NoLicense state both give the no-license error; the other bad
			// states all report TrialExpired.
			if (license == null || license.State == LicenseStatus.NoLicense)
			{
				throw WebViewerLicenseException.NoLicense();
			}

			if (license.State == LicenseStatus.InvalidLicense
				|| license.State == LicenseStatus.TrialExpired
				|| license.State == LicenseStatus.ProductExpired)
			{
				throw WebViewerLicenseException.TrialExpired();
			}

			if (!IsFeatureEnabled(license, isWebForms))
			{
				throw WebViewerLicenseException.NoFeature();
			}
		}

		private static string[] GetLicenseFeatures(this ProductLicense<QuaveRenProduct> license)
		{
			if (license == null)
			{
				return null;
			}

			// Splits on commas, drops empty entries and trims each entry, so "web-viewer,
			// export-pro," gives "web-viewer" and "export-pro".
			return license.Features.Split(new char[]
			{
				','
			}, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
		}
	}
}
