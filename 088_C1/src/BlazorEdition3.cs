/*
 * Supplies a fixed GUID, display name and one product code for an edition built on EditionInfo.
 */
using System;

internal class BlazorEdition3 : EditionInfo
{
	public override Guid ProductId => new Guid("6631ee67-fec7-45b0-a771-4ec75cd748e3");

	public override string ProductName => "VelteNor Blazor Edition";

	public override string ProductCode => "BZ";
}
