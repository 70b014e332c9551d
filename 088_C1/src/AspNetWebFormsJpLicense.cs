/*
 * Describes the ASP.NET Web Forms JP edition license, whose fallback is the two-code list "S9,AW".
 */
using System;

internal class AspNetWebFormsJpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("b874b8f2-1dae-4095-9c10-a4494c370216");

  public override string ProductName => "VelteNor ASP.NET Web Forms Edition JP";

  public override string DefaultProductCode => "S9,AW";
}
