/*
 * Wraps a GcLicenseInfo as a standard License. The license key is the info's license text, and
 * Dispose has nothing to release.
 */
using System.ComponentModel;

namespace GrapeCity.Licenses
{
    internal partial class GcLicense : License
    {
        public GcLicense(GcLicenseInfo licenseInfoInfo)
        {
            Info = licenseInfoInfo;
        }
    }

    internal partial class GcLicense 
    {
        public override string LicenseKey => Info.LicenseText;

        public override void Dispose()
        {
        }

        public GcLicenseInfo Info { get; }
    }
}
