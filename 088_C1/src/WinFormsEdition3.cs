/*
 * Describes the WinForms edition license with a fixed Guid, a name and the fallback code S8.
 */
using System;

internal class WinFormsEdition3 : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("da3d5d14-691f-4908-aa3c-fd3239734232");

	public override string ProductName => "VelteNor WinForms Edition";

	public override string DefaultProductCode => "S8";
}
