/*
 * Reuses EngineLicenseProvider's mode handling but declares Export as the feature the provider
 * requires; its static helpers test for Export or ExportPro and for trial status the same way the
 * engine helpers do.
 */
using System.ComponentModel;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    internal class ExportLicenseProvider : EngineLicenseProvider
    {
        internal override Features FeatureRequired
        {
            get { return GrapeCity.Licenses.Features.Export; }
        }

        public static bool IsLicensed(License license)
        {
            return license.IsLicensed(GrapeCity.Licenses.Features.Export);
        }

        public static bool IsProLicensed(License license)
        {
            return license.IsLicensed(GrapeCity.Licenses.Features.ExportPro);
        }

        public static bool IsTrial(License license)
        {
            // A null or non-ProductLicense license counts as a trial.
            if (!(license is ProductLicense licObj))
                return true;
            return licObj.Info.IsTrial;
        }
    }
}
