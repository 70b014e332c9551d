/*
 * Describes the Studio for Xamarin JP license: product GUID, display name and fallback code "XE".
 */
using System;

internal class StudioForXamarinJpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("EB58417C-27BB-4F62-ACFA-4D36582D2D0C");

  public override string ProductName => "VelteNor Studio for Xamarin JP";

  public override string DefaultProductCode => "XE";
}
