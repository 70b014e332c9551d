/*
 * Shares WpfEdition2's product code but carries its own GUID and display name over EditionInfo.
 */
using System;

internal class WpfJapaneseEdition : EditionInfo
{
	public override Guid ProductId => new Guid("4327EAF8-AA02-40A6-B9F6-3D007C039055");

	public override string ProductName => "VelteNor WPF Edition JP";

	public override string ProductCode => "S6";
}
