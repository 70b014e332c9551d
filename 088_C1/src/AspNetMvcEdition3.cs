/*
 * Gives the EditionInfo licensing base this edition's fixed product GUID, display name and single
 * product code.
 */
using System;

internal class AspNetMvcEdition3 : EditionInfo
{
	public override Guid ProductId => new Guid("839e1737-f256-46ea-b391-50da451c13a4");

	public override string ProductName => "VelteNor ASP.NET MVC Edition";

	public override string ProductCode => "AH";
}
