/*
 * Describes the Xamarin.Android edition license; its fallback code "XA" matches the JP class, but
 * the GUID differs.
 */
using System;

internal class XamarinAndroidLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("18dbecd7-edc0-49d0-95d9-bdb9e5e4827f");

  public override string ProductName => "VelteNor Xamarin.Android Edition";

  public override string DefaultProductCode => "XA";
}
