/*
 * Describes the UWP JP edition license: product GUID, display name and fallback code "AJ".
 */
using System;

internal class UwpJpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("EAAD5427-BBD9-4D82-801F-6F37FB4AF9FE");

  public override string ProductName => "VelteNor UWP Edition JP";

  public override string DefaultProductCode => "AJ";
}
