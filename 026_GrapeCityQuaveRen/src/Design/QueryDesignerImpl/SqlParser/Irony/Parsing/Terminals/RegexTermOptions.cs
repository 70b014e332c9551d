/*
 * Bit flags that tune a regex-based terminal; members combine with bitwise OR and are tested one
 * at a time.
 */
using System;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Utilities;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Ast;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals {
  [Flags]
  internal enum RegexTermOptions {
    None = 0x0000,
    AllowLetterAfter = 0x01,   //for number literal terminal (NumberLiteral)
    CreateRegExObject = 0x02,
    UniqueSwitches = 0x04,
    /// <summary>
    /// Default is 0x02 | 0x04 = 0x06, so AllowLetterAfter (0x01) stays off unless it is added
    /// explicitly.
    /// </summary>
    Default = CreateRegExObject | UniqueSwitches
  }
}
