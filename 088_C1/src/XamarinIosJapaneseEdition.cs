/*
 * Shares XamarinIosEdition2's product code but carries its own GUID and display name over
 * EditionInfo.
 */
using System;

internal class XamarinIosJapaneseEdition : EditionInfo
{
	public override Guid ProductId => new Guid("C617BC79-C041-4111-B472-AD2C5A5AD5F2");

	public override string ProductName => "VelteNor Xamarin.iOS Edition JP";

	public override string ProductCode => "XI";
}
