/*
 * Describes the UWP edition license with a fixed Guid, a name and the fallback code AJ.
 */
using System;

internal class UwpEdition : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("9afa522c-ea0b-47fe-ae14-7d9225612767");

	public override string ProductName => "VelteNor UWP Edition";

	public override string DefaultProductCode => "AJ";
}
