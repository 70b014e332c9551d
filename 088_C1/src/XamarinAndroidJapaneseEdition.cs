/*
 * Shares XamarinAndroidEdition3's product code but carries its own GUID and display name over
 * EditionInfo.
 */
using System;

internal class XamarinAndroidJapaneseEdition : EditionInfo
{
	public override Guid ProductId => new Guid("326784EA-3999-4598-9A3A-BD36CA1142FE");

	public override string ProductName => "VelteNor Xamarin.Android Edition JP";

	public override string ProductCode => "XA";
}
