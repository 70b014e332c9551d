/*
 * JP variant of the WinForms edition, with its own Guid and name, sharing the fallback code S8.
 */
using System;

internal class WinFormsEditionJp : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("1E2DD705-CD7C-42CE-8098-C4717DF794B1");

	public override string ProductName => "VelteNor WinForms Edition JP";

	public override string DefaultProductCode => "S8";
}
