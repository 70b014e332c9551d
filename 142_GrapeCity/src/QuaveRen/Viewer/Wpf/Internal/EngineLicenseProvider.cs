/*
 * Adjusts the base provider's licensing hooks for an alternate mode: when
 * LicensingTools.IsAppToolsLicensingMode is set, end-of-application and error handling are skipped
 * and a runtime license request is answered with the design-time license, otherwise each hook
 * defers to the base. Static helpers test a License for the Engine or EnginePro feature, or for
 * trial status.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
    internal class EngineLicenseProvider : LicenseProviderBase
    {
        internal override void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, LicenseInfo licenseInfo)
        {
            if (LicensingTools.IsAppToolsLicensingMode)
                return;

            base.EndApplication(actualUsageMode, componentType, licenseInfo);
        }

        internal override void OnError(LicenseUsageMode actualUsageMode, Type type)
        {
            if (LicensingTools.IsAppToolsLicensingMode)
                return;

            base.OnError(actualUsageMode, type);
        }

        internal override LicenseInfo GetRunTimeLicense(Type componentType)
        {
            // In this mode the design-time license is returned instead of one resolved for
            // runtime.
            if (LicensingTools.IsAppToolsLicensingMode)
                return GetDesignTimeLicense(componentType);

            return base.GetRunTimeLicense(componentType);
        }

        public static bool IsLicensed(License license)
        {
            return license.IsLicensed(GrapeCity.Licenses.Features.Engine);
        }

        public static bool IsProLicensed(License license)
        {
            return license.IsLicensed(GrapeCity.Licenses.Features.EnginePro);
        }

        public static bool IsTrial(License license)
        {
            // Anything that is not a ProductLicense, null included, is treated as a trial.
            if (!(license is ProductLicense licObj))
                return true;
            return licObj.Info.IsTrial;
        }
    }
}
