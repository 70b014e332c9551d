/*
 * Only a GcLicense that exists, is valid, is not expired and has every bit of the feature counts
 * as licensed. Any other License, or null, gives false.
 */
using System.ComponentModel;

namespace GrapeCity.Licenses
{
    internal static class LicenseExtensions
    {
        public static bool IsLicensed(this License license, Features feature)
        {
            var l = license as GcLicense;
            return l != null && !l.Info.Expired && l.Info.Exist && l.Info.Valid && l.Info.Features.HasFlag(feature);
        }
    }
}
