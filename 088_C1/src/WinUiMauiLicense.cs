/*
 * Describes the combined WinUI and MAUI edition license: product GUID, display name and fallback
 * code "WM".
 */
using System;

internal class WinUiMauiLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("3d3dac88-91bd-48be-be2d-c1e72c71a8ae");

  public override string ProductName => "VelteNor WinUI & MAUI Edition";

  public override string DefaultProductCode => "WM";
}
