/*
 * Gives EditionInfo this edition's fixed GUID, display name and single product code.
 */
using System;

internal class WinUiEdition2 : EditionInfo
{
	public override Guid ProductId => new Guid("2a3824b1-d97d-4084-9803-135f20af54e6");

	public override string ProductName => "VelteNor WinUI Edition";

	public override string ProductCode => "WU";
}
