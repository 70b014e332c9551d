/*
 * Describes the WPF JP edition license; it shares fallback code "S6" with the non-JP class.
 */
using System;

internal class WpfJpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("4327EAF8-AA02-40A6-B9F6-3D007C039055");

  public override string ProductName => "VelteNor WPF Edition JP";

  public override string DefaultProductCode => "S6";
}
