/*
 * Decides whether the runtime license permits the web designer by mapping GcLicenseManager's
 * verification result and the license's feature list onto LicenseState. The nested QuaveRenProduct
 * type supplies the product name, GUID and major.minor version as the manager's type argument. Its
 * static constructor takes these from Japanese embedded resources when they are present, and
 * otherwise from LicenseResources.
 */
using System.Linq;
using GrapeCity.Common;
using LicensedProduct = GrapeCity.Common.Product;
using LicenseFailure = GrapeCity.Common.ActivationState;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
    /// <summary>
    /// Class is used to determine if user has appropriate license.
    /// </summary>
    internal static class LicenseChecker {
        /// <summary>
        /// Check if license is there.
        /// </summary>
        public static LicenseState CheckLicense() {
            var license = GcLicenseManager<QuaveRenProduct>.RunTimeLicense;
            if (license == null) {
                return LicenseState.NoLicense;
            }

            license.VerifyLicense(out var result, out string _);
            if (result == LicenseFailure.NoLicense) {
                return LicenseState.NoLicense;
            } else if (result == LicenseFailure.ProductExpired || result == LicenseFailure.TrialExpired) {
                // Product expiry and trial expiry both map to Expired; every other verification
                // state, success included, goes on to the feature check.
                return LicenseState.Expired;
            } else {
                // Features is a comma-separated list; empty items are dropped and each item is
                // trimmed, so "pdf, web-designer," yields ["pdf", "web-designer"] and returns Ok.
                // Matching is exact and case-sensitive, so "All" or "Web-Designer" lead to
                // InAppropriate.
                var allowdFeatures = license.Features.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
                if (allowdFeatures.Contains("all")) {
                    return LicenseState.Ok;
                } else if (allowdFeatures.Contains("web-designer")) {
                    return LicenseState.Ok;
                } else {
                    return LicenseState.InAppropriate;
                }
            }
        }

        /// <summary>
        /// InAppropriate means the license verified but its features include neither "all" nor
        /// "web-designer".
        /// </summary>
        public enum LicenseState {
            Ok = 0,
            Expired = 1,
            InAppropriate = 2,
            NoLicense = 3
        }

        private class QuaveRenProduct : LicensedProduct {

            private static readonly string productName;
            private static System.Guid productGuid;
            private static readonly System.Version quaveRenVersion;

            static QuaveRenProduct() {

                var asmb = typeof(QuaveRenProduct).Assembly.GetName();
                quaveRenVersion = new System.Version(asmb.Version.Major, asmb.Version.Minor);
                // The check below matches any manifest resource name in the LicenseResources
                // assembly that begins with this prefix.
                string licenseResourceName = typeof(LicenseResources).FullName + ".ja";

                // If satellite license strings for Japan locale are found, use them.
                // Otherwise, fallback to hard coded value so that this hack works after translation of LicenseResources.resx.
                if (typeof(LicenseResources).Assembly.GetManifestResourceNames().Any(x => x.StartsWith(licenseResourceName))) {
                    var resourceManager = new System.Resources.ResourceManager(licenseResourceName, typeof(QuaveRenProduct).Assembly);
                    productName = resourceManager.GetString("License_ProductName");
                    var productGuidString = resourceManager.GetString("License_GUID");
                    if (productGuidString == null) {
                        productGuidString = string.Empty;
                    }

                    productGuid = new System.Guid(productGuidString);
                } else {
                    // LicenseResources.ProductName is used as a format string that receives the
                    // assembly's major version as argument 0.
                    productName = string.Format(LicenseResources.ProductName, typeof(QuaveRenProduct).Assembly.GetName().Version.Major);
                    productGuid = new System.Guid(LicenseResources.LicenseGuid);
                }
            }

            public QuaveRenProduct() {
            }

            public override System.Guid Guid => productGuid;

            public override string Name => productName;

            public override System.Version Version => quaveRenVersion;
        }
    }
}
