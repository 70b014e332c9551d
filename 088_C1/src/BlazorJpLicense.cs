/*
 * Describes the Blazor JP edition license: product GUID, display name and fallback code "BZ".
 */
using System;

internal class BlazorJpLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("24D9C311-5D6C-4BA1-81E7-7F86B9495596");

  public override string ProductName => "VelteNor Blazor Edition JP";

  public override string DefaultProductCode => "BZ";
}
