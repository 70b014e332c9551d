/*
 * Fills EditionInfo's GUID, display name and product code with this edition's fixed values.
 */
using System;

internal class StudioForXamarinEdition2 : EditionInfo
{
	public override Guid ProductId => new Guid("de2b5824-e24d-4e7f-86d1-a87c1729993c");

	public override string ProductName => "VelteNor Studio for Xamarin";

	public override string ProductCode => "XE";
}
