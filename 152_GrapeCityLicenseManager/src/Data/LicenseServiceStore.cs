/*
 * A string-keyed bag that provider constructors fill with product fields and delegates; ToString
 * reports the single-service schema string.
 */
using System.Collections.Generic;
using GrapeCity.LicenseManager.Core;

namespace GrapeCity.LicenseManager.Data
{
  internal sealed class LicenseServiceStore : Dictionary<string, object>
  {
    public override string ToString()
    {
      return "http://schemas.grapecity.com/LicenseService/Provider/v1.0";
    }
  }
}
