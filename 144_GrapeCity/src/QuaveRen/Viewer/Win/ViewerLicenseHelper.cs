using System.ComponentModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    internal static class ViewerLicenseHelper
    {
        /// <summary>
        /// Any licence the engine's provider doesn't license, including null, maps to None.
        /// </summary>
        public static LicenseLevel GetLicenseLevel(License license)
        {
            // The viewer's licence comes from the engine's viewer provider (QuaveRenViewerLicenseProvider),
            // read as the Windows viewer reads its LicenseLevel.
            if (!QuaveRenEngineLicenseProvider.IsLicensed(license))
                return LicenseLevel.None;

            bool fullFeatured = QuaveRenEngineLicenseProvider.IsProLicensed(license);
            // A trial licence keeps its edition: Professional over Standard at either level.
            if (QuaveRenEngineLicenseProvider.IsTrial(license))
                return fullFeatured ? LicenseLevel.ProfessionalTrial : LicenseLevel.StandardTrial;
            return fullFeatured ? LicenseLevel.Professional : LicenseLevel.Standard;
        }
    }
}
