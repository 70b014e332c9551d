/*
 * Describes the ASP.NET MVC edition license; it shares fallback code "AH" with the JP class but
 * has its own GUID.
 */
using System;

internal class AspNetMvcLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("839e1737-f256-46ea-b391-50da451c13a4");

  public override string ProductName => "VelteNor ASP.NET MVC Edition";

  public override string DefaultProductCode => "AH";
}
