/*
 * Decides whether the web designer may run under its runtime license. It verifies the license
 * registered for the nested product type, maps activation states to a local result, and then
 * requires the license's feature list to include "all" or "web-designer".
 */
using System;
using System.Linq;
using Common = GrapeCity.Common;

namespace GrapeCity.QuaveRen.Web.Designer.Licensing
{
    internal static class License
    {
        public static LicenseState CheckLicense()
        {
            var runTimeLicense = Common.GcLicenseManager<QuaveRenProduct>.RunTimeLicense;
            // A missing runtime license maps to NoLicense.
            if (runTimeLicense == null)
                return LicenseState.NoLicense;
            Common.ActivationState activationState;
            string failDetails;
            runTimeLicense.VerifyLicense(out activationState, out failDetails);
            // Only no-license and expired states stop the check here; any other state falls
            // through to the feature test.
            switch (activationState)
            {
                case Common.ActivationState.NoLicense:
                    return LicenseState.NoLicense;
                case Common.ActivationState.TrialExpired:
                case Common.ActivationState.ProductExpired:
                    return LicenseState.Expired;
            }
            // Splitting on commas and trimming turns "all, web-designer" into two entries, each
            // matched exactly and case-sensitively.
            var features = runTimeLicense.Features.Split(new[]{','}, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim()).ToArray();
            if (!features.Contains("all") && !features.Contains("web-designer"))
                return LicenseState.InAppropriate;
            return LicenseState.Ok;
        }

        private class QuaveRenProduct : Common.Product
        {
            private static readonly string ProductName = string.Format("QuaveRen {0}", typeof(QuaveRenProduct).Assembly.GetName().Version.Major);
            private static readonly Version ProductVersion = new Version(typeof(QuaveRenProduct).Assembly.GetName().Version.Major, typeof(QuaveRenProduct).Assembly.GetName().Version.Minor);

            public override Guid Guid { get { return new Guid("de456e2c-d2e3-4246-94e8-9648bbd6fbf0"); } }
            public override string Name { get { return ProductName; } }
            public override Version Version { get { return ProductVersion; } }
        }

        public enum LicenseState
        {
            Ok = 0,
            Expired = 1,
            InAppropriate = 2,
            NoLicense = 3
        }
    }
}
