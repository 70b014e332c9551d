/*
 * JP variant of the UWP edition, with a separate Guid and name, sharing the fallback code AJ.
 */
using System;

internal class UwpEditionJp : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("EAAD5427-BBD9-4D82-801F-6F37FB4AF9FE");

	public override string ProductName => "VelteNor UWP Edition JP";

	public override string DefaultProductCode => "AJ";
}
