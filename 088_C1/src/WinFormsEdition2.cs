/*
 * Supplies this edition's fixed GUID, display name and product code to the EditionInfo base.
 */
using System;

internal class WinFormsEdition2 : EditionInfo
{
	public override Guid ProductId => new Guid("da3d5d14-691f-4908-aa3c-fd3239734232");

	public override string ProductName => "VelteNor WinForms Edition";

	public override string ProductCode => "S8";
}
