using System.ComponentModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    internal static class ViewerLicenseHelper
    {
        /// <summary>
        /// Any licence that is not a PowerToolsLicense, including null, maps to None.
        /// </summary>
        public static LicenseLevel GetLicenseLevel(License license)
        {
            var lic = license as PowerToolsLicense;
            if (lic != null)
            {
                // All four checks must pass. An empty, missing, invalid or expired licence gets
                // None.
                bool isValid = !lic.IsEmpty && lic.Exist && lic.Valid && !lic.Expired;
                if (!isValid)
                    return LicenseLevel.None;

                bool fullFeatured = lic.IsPRO;
                // A licence without full function is a trial. IsPRO picks PRO over Plus at either
                // level.
                if (!lic.FullFunction)
                    return fullFeatured ? LicenseLevel.TrialPRO : LicenseLevel.TrialPlus;
                return fullFeatured ? LicenseLevel.FullPRO : LicenseLevel.FullPlus;
            }
            return LicenseLevel.None;
        }
    }
}
