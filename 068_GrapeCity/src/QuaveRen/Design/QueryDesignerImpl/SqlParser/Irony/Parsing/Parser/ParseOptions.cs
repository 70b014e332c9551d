/*
 * Parsing option flags; each value is a distinct bit, so the values can be combined.
 */
using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser
{
  [Flags]
  enum ParseOptions {
    AnalyzeCode = 0x10,
    Reserved=0x1
}
}
