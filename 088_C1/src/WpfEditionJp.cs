/*
 * JP variant of the WPF edition, with a separate Guid and name, sharing the fallback code S6.
 */
using System;

internal class WpfEditionJp : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("4327EAF8-AA02-40A6-B9F6-3D007C039055");

	public override string ProductName => "VelteNor WPF Edition JP";

	public override string DefaultProductCode => "S6";
}
