/*
 * Token flags; one value, IsIncomplete, is defined, and it uses bit 0x01.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner {
  internal enum TokenFlags {
    IsIncomplete = 0x01,
    
  }
}
