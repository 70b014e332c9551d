/*
 * Describes the ASP.NET MVC JP edition license: product GUID, display name and fallback code "AH".
 */
using System;

internal class AspNetMvcJpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("B78FAC6C-CC85-4A78-A08F-FF3556EDFA97");

  public override string ProductName => "VelteNor ASP.NET MVC Edition JP";

  public override string DefaultProductCode => "AH";
}
