/*
 * Decides from the runtime license whether the web designer may run. CheckLicense maps the
 * license's activation state to a LicenseState. For any state other than no license or expired,
 * the features list must name all or web-designer.
 */
using GrapeCity.Common;
using System;
using System.Linq;
using System.Resources;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Services
{
	internal static class License
	{
		public enum LicenseState
		{
			Ok,
			Expired,
			InAppropriate,
			NoLicense
		}

		public static LicenseState CheckLicense()
		{
			var license = GcLicenseManager<QuaveRenProduct>.RunTimeLicense;
			if (license == null)
				return LicenseState.NoLicense;
			license.VerifyLicense(out ActivationState state, out string message);
			switch (state)
			{
				case ActivationState.NoLicense:
					return LicenseState.NoLicense;
				case ActivationState.ProductExpired:
				case ActivationState.TrialExpired:
					return LicenseState.Expired;
				default:
					// For example, features "pdf, web-designer" are split and trimmed to [pdf,
					// web-designer] and yield Ok; the comparison is case-sensitive.
					var features = license.Features.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
					if (!(features.Contains("all") || features.Contains("web-designer")))
						return LicenseState.InAppropriate;

					return LicenseState.Ok;
			}
		}

		class QuaveRenProduct : Product
		{
			static readonly string ProductName;
			static System.Guid ProductId;
			static readonly System.Version ProductVersion;

			static QuaveRenProduct()
			{
				ProductVersion = new System.Version(typeof(QuaveRenProduct).Assembly.GetName().Version.Major, typeof(QuaveRenProduct).Assembly.GetName().Version.Minor);
				{
					string licenseResourceName = typeof(LicenseResources).FullName + ".ja";
					// If an embedded resource set carries the .ja suffix, the name and GUID come
					// from it and the constructor returns early. Otherwise LicenseResources
					// supplies them, with the major version formatted into the name.
					if (typeof(LicenseResources).Assembly.GetManifestResourceNames().Any(x => x.StartsWith(licenseResourceName)))
					{
						var rm = new ResourceManager(licenseResourceName, typeof(QuaveRenProduct).Assembly);
						ProductName = rm.GetString("License_ProductName");
						ProductId = new System.Guid(rm.GetString("License_GUID") ?? string.Empty);
						return;
					}
				}

				ProductName = string.Format(LicenseResources.ProductName, typeof(QuaveRenProduct).Assembly.GetName().Version.Major);
				ProductId = new System.Guid(LicenseResources.LicenseGuid);
			}

			public override System.Guid Guid => ProductId;
			public override string Name => ProductName;
			public override System.Version Version => ProductVersion;
		}
	}
}
