/*
 * Describes the combined WinUI and MAUI edition license with a fixed Guid and the fallback code
 * WM.
 */
using System;

internal class WinUIMauiEdition : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("3d3dac88-91bd-48be-be2d-c1e72c71a8ae");

	public override string ProductName => "VelteNor WinUI & MAUI Edition";

	public override string DefaultProductCode => "WM";
}
