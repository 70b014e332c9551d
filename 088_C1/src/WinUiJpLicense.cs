/*
 * Describes the WinUI JP edition license: product GUID, display name and fallback code "WU".
 */
using System;

internal class WinUiJpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("7f8926f2-7304-4284-8fe2-b0c0874bdd6b");

  public override string ProductName => "VelteNor WinUI Edition JP";

  public override string DefaultProductCode => "WU";
}
