/*
 * Describes the Data Services edition license; its fallback code "DS" matches the JP class, but
 * the GUID differs.
 */
using System;

internal class DataServicesLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("c5bb0312-acb6-46b4-9748-9c15cad46228");

  public override string ProductName => "VelteNor Data Services Edition";

  public override string DefaultProductCode => "DS";
}
