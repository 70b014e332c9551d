using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.IO.OpenXml.Writers
{
  /// <summary>
  /// Steps of the workbook part's writing that other writers share.
  /// </summary>
  internal class WorkbookWriter
  {
    /// <summary>
    /// The order the defined names are written in: by name without case (names are case-insensitive), then by
    /// scope as DefinedName orders them (the workbook's names before the sheets' ones, sheets by id).
    /// </summary>
    internal sealed class DefinedNameExportComparer : IComparer<DefinedName>
    {
      public int Compare(DefinedName x, DefinedName y)
      {
        if (ReferenceEquals(x, y))
          return 0;
        if (x == null)
          return -1;
        if (y == null)
          return 1;
        int result = string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
        return result != 0 ? result : ((IComparable)x).CompareTo(y);
      }
    }
  }
}
