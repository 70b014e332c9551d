/*
 * JP variant of the ASP.NET MVC edition, with its own Guid and name but the same fallback code AH.
 */
using System;

internal class AspNetMvcEditionJp : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("B78FAC6C-CC85-4A78-A08F-FF3556EDFA97");

	public override string ProductName => "VelteNor ASP.NET MVC Edition JP";

	public override string DefaultProductCode => "AH";
}
