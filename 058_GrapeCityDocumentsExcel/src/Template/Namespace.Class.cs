/*
 * Declares combinable sheet-change flags; Hidden plus DeleteColumns is 5.
 */
using System;
using GrapeCity.Documents.Excel.Core;

namespace GrapeCity.Documents.Excel.Template
{
  [Flags]
  internal enum SheetChangeFlags
  {
    None = 0,
    Hidden = 1,
    DeleteRows = 2,
    DeleteColumns = 4,
  }
}
