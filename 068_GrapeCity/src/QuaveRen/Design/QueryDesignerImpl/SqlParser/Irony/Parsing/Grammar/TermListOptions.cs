using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Grammar {
  /// <summary>
  /// PlusList is 0x04 and StarList is 0x05, so they differ only in AllowEmpty.
  /// </summary>
  [Flags]
  enum TermListOptions {
    None = 0,
    AllowEmpty = 0x01,
    AllowTrailingDelimiter = 0x02,
    AddPreferShiftHint = 0x04,
    /// <summary>To use as a base list, with at least one expression.</summary>
    PlusList = AddPreferShiftHint,
    /// <summary>To use as a base list, allowing empty list.</summary>
    StarList = None | AllowEmpty | AddPreferShiftHint,
  }
}
