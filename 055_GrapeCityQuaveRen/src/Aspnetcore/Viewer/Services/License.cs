/*
 * Gates features on the license level, read once from a new PageReport. CheckLicense throws unless
 * that level is Professional or Ultimate.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Services
{
    internal static class License
    {
        /// <summary>
        /// The PageReport is created only on the first check, and its level is reused after that.
        /// </summary>
        private static readonly Lazy<LicenseLevel> _licenseLevel = new Lazy<LicenseLevel>(() => (new PageReport()).LicenseLevel);
        private static LicenseLevel LicenseLevel => _licenseLevel.Value;

        public static void CheckLicense()
        {
            if (LicenseLevel != LicenseLevel.Professional && LicenseLevel != LicenseLevel.Ultimate)
            {
                throw new Exception("Professional license required.");
            }
        }
    }
}
