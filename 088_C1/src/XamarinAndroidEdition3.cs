/*
 * Fixed GUID, display name and product code, the last used by ProductCodes only when no attributes
 * exist.
 */
using System;

internal class XamarinAndroidEdition3 : EditionInfo
{
	public override Guid ProductId => new Guid("18dbecd7-edc0-49d0-95d9-bdb9e5e4827f");

	public override string ProductName => "VelteNor Xamarin.Android Edition";

	public override string ProductCode => "XA";
}
