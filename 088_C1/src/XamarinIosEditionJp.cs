/*
 * JP variant of the Xamarin.iOS edition, with its own Guid and name, sharing the fallback code XI.
 */
using System;

internal class XamarinIosEditionJp : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("C617BC79-C041-4111-B472-AD2C5A5AD5F2");

	public override string ProductName => "VelteNor Xamarin.iOS Edition JP";

	public override string DefaultProductCode => "XI";
}
