/*
 * Engine provider. In the app-tools licensing mode detected by Utils, run-time lookups use the
 * design-time license, and EndApplication and OnError return instead of throwing, so GetLicense
 * hands back the license or null. The static helpers test a License for the Engine or EnginePro
 * feature.
 */
using GrapeCity.Common;
using System;
using System.ComponentModel;

namespace GrapeCity.Licenses
{
    internal partial class QuaveRenEngineLicenseProvider : QuaveRenLicenseProvider
    {
        internal override void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, GcLicenseInfo licenseInfo)
        {
            if (Utils.IsAppToolsLicensingMode)
            {
                // Returning skips the throw in the base class, so GetLicense goes on to return the
                // license.
                return;
            }
            base.EndApplication(actualUsageMode, componentType, licenseInfo);
        }

        internal override void OnError(LicenseUsageMode actualUsageMode, Type type)
        {
            if (Utils.IsAppToolsLicensingMode)
            {
                return;
            }
            base.OnError(actualUsageMode, type);
        }

        internal override GcLicenseInfo GetRunTimeLicense(Type componentType)
        {
            if (Utils.IsAppToolsLicensingMode)
            {
                // In AppTools licensing mode, always return the design-time license
                return GetDesignTimeLicense(componentType);
            }
            return base.GetRunTimeLicense(componentType);
        }
    }

    internal partial class QuaveRenEngineLicenseProvider 
    {
        public static bool IsLicensed(License license)
        {
            return license.IsLicensed(Features.Engine);
        }

        public static bool IsProLicensed(License license)
        {
            return license.IsLicensed(Features.EnginePro);
        }
        public static bool IsTrial(License license)
        {
            var l = license as GcLicense;
            // A null or non-GcLicense argument also counts as a trial.
            return l == null || l.Info.IsTrial;
        }
    }
}
