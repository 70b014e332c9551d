/*
 * Adds a feature test to License that succeeds only for a ProductLicense whose info is present,
 * valid, unexpired and carries the requested feature flag.
 */
using System.ComponentModel;
using GrapeCity.Licenses;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    internal static class LicenseExtensions
    {
        public static bool IsLicensed(this License license, GrapeCity.Licenses.Features feature)
        {
            if (license is ProductLicense licObj)
            {
                var info = licObj.Info;
                // Any one of these failing denies every feature, whatever flags Features holds.
                if (info.Expired || !info.Exist || !info.Valid)
                {
                    return false;
                }
                // HasFlag needs every bit of feature set, so a combined flag passes only if all
                // its parts are present.
                return info.Features.HasFlag(feature);
            }
            return false;
        }
    }
}
