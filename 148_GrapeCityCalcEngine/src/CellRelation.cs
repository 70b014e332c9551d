using System;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Relative is 3, the union of ColumnRelative (1) and RowRelative (2). Absolute is 0, so
  /// HasFlag(Absolute) is true for every value. Test for it by equality instead.
  /// </summary>
  [Flags]
  public enum CellRelation : byte
  {
    Absolute = 0,
    ColumnRelative = 1,
    RowRelative = 2,
    Relative = 3,
    // Other names of the relations above.
    AbsoluteAll = Absolute,
    Row = RowRelative,
    // Other names the spreadsheet engine (154) gives them (AbsoluteRow: the row absolute, the column relative).
    None = Absolute,
    Default = Absolute,
    AllAbsolute = Absolute,
    RelativeRow = RowRelative,
    RelativeColumn = ColumnRelative,
    Column = ColumnRelative,
    RelativeRowAndColumn = Relative,
    RelativeRowColumn = Relative,
    RelativeRowAndAbsoluteColumn = RowRelative,
    RelativeColumnAndAbsoluteRow = ColumnRelative,
    AbsoluteRow = ColumnRelative,
    AbsoluteColumn = RowRelative,
    // UIHelper.GetAddress: the '$' form, and the zero-based one (relative to cell 0,0: no '$').
    AbsolouteInformation = Absolute,
    ZeroBased = Relative,
  }
}
