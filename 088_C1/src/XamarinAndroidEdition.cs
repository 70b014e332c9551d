/*
 * Describes the Xamarin.Android edition license with a fixed Guid, a name and the fallback code
 * XA.
 */
using System;

internal class XamarinAndroidEdition : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("18dbecd7-edc0-49d0-95d9-bdb9e5e4827f");

	public override string ProductName => "VelteNor Xamarin.Android Edition";

	public override string DefaultProductCode => "XA";
}
