/*
 * Gives EditionInfo this edition's fixed GUID and display name, with a comma-separated pair as its
 * product code.
 */
using System;

internal class AspNetWebFormsEdition3 : EditionInfo
{
	public override Guid ProductId => new Guid("66129dc3-6206-4481-af49-00d38c22db2d");

	public override string ProductName => "VelteNor ASP.NET WebForms Edition";

	public override string ProductCode => "S9,AW";
}
