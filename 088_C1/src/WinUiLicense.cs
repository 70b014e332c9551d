/*
 * Describes the WinUI edition license; it shares fallback code "WU" with the JP class.
 */
using System;

internal class WinUiLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("2a3824b1-d97d-4084-9803-135f20af54e6");

  public override string ProductName => "VelteNor WinUI Edition";

  public override string DefaultProductCode => "WU";
}
