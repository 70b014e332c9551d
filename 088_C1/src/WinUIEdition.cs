/*
 * Describes the WinUI edition license with a fixed Guid, a name and the fallback code WU.
 */
using System;

internal class WinUIEdition : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("2a3824b1-d97d-4084-9803-135f20af54e6");

	public override string ProductName => "VelteNor WinUI Edition";

	public override string DefaultProductCode => "WU";
}
