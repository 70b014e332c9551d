/*
 * Describes the ASP.NET MVC edition license with a fixed Guid, a name and the fallback product
 * code AH.
 */
using System;

internal class AspNetMvcEdition : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("839e1737-f256-46ea-b391-50da451c13a4");

	public override string ProductName => "VelteNor ASP.NET MVC Edition";

	public override string DefaultProductCode => "AH";
}
