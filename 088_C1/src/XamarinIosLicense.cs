/*
 * Describes the Xamarin.iOS edition license; its fallback code "XI" matches the JP class, but the
 * GUID differs.
 */
using System;

internal class XamarinIosLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("c2e333e5-6dae-4aaf-8903-fa1dc779d32a");

  public override string ProductName => "VelteNor Xamarin.iOS Edition";

  public override string DefaultProductCode => "XI";
}
