/*
 * Describes the WPF edition license with a fixed Guid, a name and the fallback code S6.
 */
using System;

internal class WpfEdition3 : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("c02c28b7-1c24-4109-8eb3-f99c3905f3f1");

	public override string ProductName => "VelteNor WPF Edition";

	public override string DefaultProductCode => "S6";
}
