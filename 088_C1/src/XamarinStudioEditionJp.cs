/*
 * JP variant of the Studio for Xamarin edition, with a separate Guid and name but the same
 * fallback code XE.
 */
using System;

internal class XamarinStudioEditionJp : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("EB58417C-27BB-4F62-ACFA-4D36582D2D0C");

	public override string ProductName => "VelteNor Studio for Xamarin JP";

	public override string DefaultProductCode => "XE";
}
