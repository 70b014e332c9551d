/*
 * Describes the Data Services edition license with a fixed Guid, a name and the fallback code DS.
 */
using System;

internal class DataServicesEdition : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("c5bb0312-acb6-46b4-9748-9c15cad46228");

	public override string ProductName => "VelteNor Data Services Edition";

	public override string DefaultProductCode => "DS";
}
