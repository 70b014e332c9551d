/*
 * JP variant of the Studio Enterprise edition, with a separate Guid and name but the same fallback
 * codes SE,SU.
 */
using System;

internal class StudioEnterpriseEditionJp : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("154B86E3-6B5B-4B2E-ACDC-91D24D249879");

	public override string ProductName => "VelteNor Studio Enterprise JP";

	public override string DefaultProductCode => "SE,SU";
}
