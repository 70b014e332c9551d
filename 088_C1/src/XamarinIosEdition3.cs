/*
 * Describes the Xamarin.iOS edition license with a fixed Guid, a name and the fallback code XI.
 */
using System;

internal class XamarinIosEdition3 : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("c2e333e5-6dae-4aaf-8903-fa1dc779d32a");

	public override string ProductName => "VelteNor Xamarin.iOS Edition";

	public override string DefaultProductCode => "XI";
}
