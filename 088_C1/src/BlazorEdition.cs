/*
 * Describes the Blazor edition license with a fixed Guid, a name and the fallback code BZ.
 */
using System;

internal class BlazorEdition : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("6631ee67-fec7-45b0-a771-4ec75cd748e3");

	public override string ProductName => "VelteNor Blazor Edition";

	public override string DefaultProductCode => "BZ";
}
