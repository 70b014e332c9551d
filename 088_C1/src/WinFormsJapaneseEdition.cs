/*
 * Shares WinFormsEdition2's product code but carries its own GUID and display name over
 * EditionInfo.
 */
using System;

internal class WinFormsJapaneseEdition : EditionInfo
{
	public override Guid ProductId => new Guid("1E2DD705-CD7C-42CE-8098-C4717DF794B1");

	public override string ProductName => "VelteNor WinForms Edition JP";

	public override string ProductCode => "S8";
}
