/*
 * Overrides EditionInfo's empty defaults with this edition's fixed GUID, display name and product
 * code.
 */
using System;

internal class DataServicesEdition3 : EditionInfo
{
	public override Guid ProductId => new Guid("c5bb0312-acb6-46b4-9748-9c15cad46228");

	public override string ProductName => "VelteNor Data Services Edition";

	public override string ProductCode => "DS";
}
