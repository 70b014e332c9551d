/*
 * Export provider that inherits the engine behavior but requires the Export feature. A valid
 * non-trial license that is not PRO and lacks Export bits shows a dialog. The helpers check Export
 * and ExportPro, and IsTrial counts a null or foreign License as a trial.
 */
using System.ComponentModel;

namespace GrapeCity.Licenses
{
    internal partial class QuaveRenPdfExportLicenseProvider : QuaveRenEngineLicenseProvider
    {
        internal override Features FeatureRequired => Features.Export;
    }

    internal partial class QuaveRenPdfExportLicenseProvider 
    {
        public static bool IsLicensed(License license)
        {
            return license.IsLicensed(Features.Export);
        }

        public static bool IsProLicensed(License license)
        {
            return license.IsLicensed(Features.ExportPro);
        }

        public static bool IsTrial(License license)
        {
            var l = license as GcLicense;
            return l == null || l.Info.IsTrial;
        }
    }
}
