/*
 * Describes the Blazor edition license; it has the same fallback code "BZ" as the JP class and a
 * distinct GUID.
 */
using System;

internal class BlazorLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("6631ee67-fec7-45b0-a771-4ec75cd748e3");

  public override string ProductName => "VelteNor Blazor Edition";

  public override string DefaultProductCode => "BZ";
}
