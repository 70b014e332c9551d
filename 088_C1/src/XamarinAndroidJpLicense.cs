/*
 * Describes the Xamarin.Android JP edition license: product GUID, display name and fallback code
 * "XA".
 */
using System;

internal class XamarinAndroidJpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("326784EA-3999-4598-9A3A-BD36CA1142FE");

  public override string ProductName => "VelteNor Xamarin.Android Edition JP";

  public override string DefaultProductCode => "XA";
}
