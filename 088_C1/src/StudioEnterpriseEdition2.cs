/*
 * Sets a fixed GUID, display name and a two-code, comma-separated ProductCode over EditionInfo's
 * empty defaults.
 */
using System;

internal class StudioEnterpriseEdition2 : EditionInfo
{
	public override Guid ProductId => new Guid("331cf6cd-b73c-429f-ba79-fa2f85eebd68");

	public override string ProductName => "VelteNor Studio Enterprise";

	public override string ProductCode => "SE,SU";
}
