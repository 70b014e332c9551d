/*
 * Describes the Studio Enterprise JP license: product GUID, display name and fallback list
 * "SE,SU".
 */
using System;

internal class StudioEnterpriseJpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("154B86E3-6B5B-4B2E-ACDC-91D24D249879");

  public override string ProductName => "VelteNor Studio Enterprise JP";

  public override string DefaultProductCode => "SE,SU";
}
