/*
 * Describes the Studio for Xamarin edition license with a fixed Guid, a name and the fallback code
 * XE.
 */
using System;

internal class XamarinStudioEdition : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("de2b5824-e24d-4e7f-86d1-a87c1729993c");

	public override string ProductName => "VelteNor Studio for Xamarin";

	public override string DefaultProductCode => "XE";
}
