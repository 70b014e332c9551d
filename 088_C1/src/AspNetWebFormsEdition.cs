/*
 * Describes the ASP.NET WebForms edition license; its fallback code lists two codes, S9 and AW.
 */
using System;

internal class AspNetWebFormsEdition : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("66129dc3-6206-4481-af49-00d38c22db2d");

	public override string ProductName => "VelteNor ASP.NET WebForms Edition";

	public override string DefaultProductCode => "S9,AW";
}
