/*
 * Describes the Studio Enterprise license; it has the same fallback list "SE,SU" as the JP class
 * and its own GUID.
 */
using System;

internal class StudioEnterpriseLicense : LicenseProductBase
{
  public override Guid ProductId => new Guid("331cf6cd-b73c-429f-ba79-fa2f85eebd68");

  public override string ProductName => "VelteNor Studio Enterprise";

  public override string DefaultProductCode => "SE,SU";
}
