/*
 * JP variant of the Xamarin.Android edition, with its own Guid and name, sharing the fallback code
 * XA.
 */
using System;

internal class XamarinAndroidEditionJp : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("326784EA-3999-4598-9A3A-BD36CA1142FE");

	public override string ProductName => "VelteNor Xamarin.Android Edition JP";

	public override string DefaultProductCode => "XA";
}
