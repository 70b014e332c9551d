/*
 * Describes the WinForms JP edition license; its fallback code "S8" matches the non-JP class, but
 * the GUID differs.
 */
using System;

internal class WinFormsJpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("1E2DD705-CD7C-42CE-8098-C4717DF794B1");

  public override string ProductName => "VelteNor WinForms Edition JP";

  public override string DefaultProductCode => "S8";
}
