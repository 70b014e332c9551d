/*
 * Overrides EditionInfo with this edition's fixed GUID, display name and one product code.
 */
using System;

internal class WinFormsDataServicesEdition2 : EditionInfo
{
	public override Guid ProductId => new Guid("44f06ce6-f604-4c52-9e69-a00cf1af27fb");

	public override string ProductName => "VelteNor WinForms Data Services Edition";

	public override string ProductCode => "WD";
}
