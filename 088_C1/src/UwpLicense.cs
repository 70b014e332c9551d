/*
 * Describes the UWP edition license; it shares fallback code "AJ" with the JP class.
 */
using System;

internal class UwpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("9afa522c-ea0b-47fe-ae14-7d9225612767");

  public override string ProductName => "VelteNor UWP Edition";

  public override string DefaultProductCode => "AJ";
}
