/*
 * Reads the product's runtime license, verifies its activation and maps the outcome to one of four
 * states. A license that is present and not expired is still rejected unless its feature list
 * grants the web designer.
 */
using System;
using System.Linq;
using GrapeCity.Common;

namespace GrapeCity.QuaveRen.Web.Designer.Licensing
{
	internal static class License
	{
		public static LicenseState CheckLicense()
		{
			var license = GcLicenseManager<QuaveRenProduct>.RunTimeLicense;
			if (license == null)
				return LicenseState.NoLicense;

			// Only the activation state is used. Activation states not listed in the switch fall
			// through to the feature check.
			license.VerifyLicense(out var activationState, out _);
			switch (activationState)
			{
				case ActivationState.NoLicense:
					return LicenseState.NoLicense;
				case ActivationState.ProductExpired:
				case ActivationState.TrialExpired:
					return LicenseState.Expired;
			}

			// For example, features "reports, web-designer" give ["reports", "web-designer"] and
			// so Ok, while "reports" alone gives InAppropriate.
			var features = license.Features.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
			return !features.Contains("all") && !features.Contains("web-designer") ? LicenseState.InAppropriate : LicenseState.Ok;
		}
		public enum LicenseState
		{
			Ok,
			Expired,
			InAppropriate,
			NoLicense
		}

		private class QuaveRenProduct : Product
		{
			private static readonly string ProductName = $"QuaveRen {typeof(QuaveRenProduct).Assembly.GetName().Version.Major}";
			private static readonly Version ProductVersion = new Version(typeof(QuaveRenProduct).Assembly.GetName().Version.Major, typeof(QuaveRenProduct).Assembly.GetName().Version.Minor);
			public override Guid Guid => new Guid("de456e2c-d2e3-4246-94e8-9648bbd6fbf0");

			public override string Name => ProductName;

			public override Version Version => ProductVersion;
		}
	}
}
