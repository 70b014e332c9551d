/*
 * Same product codes as StudioEnterpriseEdition2, under its own GUID and display name, layered on
 * EditionInfo.
 */
using System;

internal class StudioEnterpriseJapaneseEdition : EditionInfo
{
	public override Guid ProductId => new Guid("154B86E3-6B5B-4B2E-ACDC-91D24D249879");

	public override string ProductName => "VelteNor Studio Enterprise JP";

	public override string ProductCode => "SE,SU";
}
