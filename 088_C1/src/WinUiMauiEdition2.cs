/*
 * Fixed GUID, display name and product code for one edition, overriding EditionInfo's empty
 * defaults.
 */
using System;

internal class WinUiMauiEdition2 : EditionInfo
{
	public override Guid ProductId => new Guid("3d3dac88-91bd-48be-be2d-c1e72c71a8ae");

	public override string ProductName => "VelteNor WinUI & MAUI Edition";

	public override string ProductCode => "WM";
}
