/*
 * Describes the Data Services JP edition license: product GUID, display name and fallback code
 * "DS".
 */
using System;

internal class DataServicesJpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("a6ccfcc4-6dc5-4584-b5ee-51e5b7a76bb3");

  public override string ProductName => "VelteNor Data Services Edition JP";

  public override string DefaultProductCode => "DS";
}
