/*
 * Gives EditionInfo a fixed GUID, display name and single product code for this edition.
 */
using System;

internal class UwpEdition3 : EditionInfo
{
	public override Guid ProductId => new Guid("9afa522c-ea0b-47fe-ae14-7d9225612767");

	public override string ProductName => "VelteNor UWP Edition";

	public override string ProductCode => "AJ";
}
