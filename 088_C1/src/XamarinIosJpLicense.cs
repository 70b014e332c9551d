/*
 * Describes the Xamarin.iOS JP edition license: product GUID, display name and fallback code "XI".
 */
using System;

internal class XamarinIosJpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("C617BC79-C041-4111-B472-AD2C5A5AD5F2");

  public override string ProductName => "VelteNor Xamarin.iOS Edition JP";

  public override string DefaultProductCode => "XI";
}
