/*
 * Defined-name kinds numbered 0 to 7; Sheet is 0, so it is the default.
 */
using System;

namespace GrapeCity.Documents.Excel
{
  internal enum DefinedNameKind
  {
    Sheet,
    PrintArea = 1,
    AutoFilter = 2,
    Range = 3,
    Chart = 4,
    PivotTable = 5,
    Query = 6,
    Label = 7,
  }
}
