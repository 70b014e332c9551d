/*
 * Describes the WinForms edition license: product GUID, display name and fallback code "S8".
 */
using System;

internal class WinFormsEditionLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("da3d5d14-691f-4908-aa3c-fd3239734232");

  public override string ProductName => "VelteNor WinForms Edition";

  public override string DefaultProductCode => "S8";
}
