/*
 * Holds the two provider schema strings that are recognized when a provider assembly is loaded.
 */
namespace GrapeCity.LicenseManager.Core
{
  internal class Constants
  {
    public const string SupportedLicenseServiceVersion = "http://schemas.grapecity.com/LicenseService/Provider/v1.0";
    public const string SupportedMultipleLicenseServiceVersion = "http://schemas.grapecity.com/MultipleLicenseService/Provider/v1.0";
  }
}
