/*
 * JP variant of the Web Forms edition, with its own Guid and name, reusing the two fallback codes
 * S9,AW.
 */
using System;

internal class AspNetWebFormsEditionJp : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("b874b8f2-1dae-4095-9c10-a4494c370216");

	public override string ProductName => "VelteNor ASP.NET Web Forms Edition JP";

	public override string DefaultProductCode => "S9,AW";
}
