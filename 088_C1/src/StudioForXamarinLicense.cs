/*
 * Describes the Studio for Xamarin license; its fallback code "XE" matches the JP class, but the
 * GUID differs.
 */
using System;

internal class StudioForXamarinLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("de2b5824-e24d-4e7f-86d1-a87c1729993c");

  public override string ProductName => "VelteNor Studio for Xamarin";

  public override string DefaultProductCode => "XE";
}
