/*
 * Bit flags for an outline token filter; ProduceIndents | CheckBraces gives 0x03, and None (0)
 * turns every option off.
 */
using System;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.TokenFilters {
  using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser;

  [Flags]
  internal enum OutlineOptions {
    None = 0,
    ProduceIndents = 0x01,
    CheckBraces = 0x02,
    CheckOperator = 0x04,
  }


}
