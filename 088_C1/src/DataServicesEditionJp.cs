/*
 * JP variant of the Data Services edition, with its own Guid and name, sharing the fallback code
 * DS.
 */
using System;

internal class DataServicesEditionJp : ProductLicenseInfo2
{
	public override Guid ProductId => new Guid("a6ccfcc4-6dc5-4584-b5ee-51e5b7a76bb3");

	public override string ProductName => "VelteNor Data Services Edition JP";

	public override string DefaultProductCode => "DS";
}
