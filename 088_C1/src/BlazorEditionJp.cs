/*
 * JP variant of the Blazor edition, with a separate Guid and name but the same fallback code BZ.
 */
using System;

internal class BlazorEditionJp : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("24D9C311-5D6C-4BA1-81E7-7F86B9495596");

	public override string ProductName => "VelteNor Blazor Edition JP";

	public override string DefaultProductCode => "BZ";
}
