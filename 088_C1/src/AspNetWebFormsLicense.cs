/*
 * Describes the ASP.NET WebForms edition license: its own GUID and name, with fallback code list
 * "S9,AW".
 */
using System;

internal class AspNetWebFormsLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("66129dc3-6206-4481-af49-00d38c22db2d");

  public override string ProductName => "VelteNor ASP.NET WebForms Edition";

  public override string DefaultProductCode => "S9,AW";
}
