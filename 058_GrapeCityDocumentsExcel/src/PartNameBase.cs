/*
 * Removes one leading '/' from part names, e.g. "/xl/a.xml" becomes "xl/a.xml".
 */
using System;

namespace GrapeCity.Documents.Excel
{
  internal class PartNameBase
  {
    protected static string NormalizePartName(string partName)
    {
      if (partName.StartsWith("/", StringComparison.Ordinal))
        partName = partName.Substring(1);
      return partName;
    }
  }
}
