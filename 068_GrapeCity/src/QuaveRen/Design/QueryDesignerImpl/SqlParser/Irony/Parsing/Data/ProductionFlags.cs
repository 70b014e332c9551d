using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Data {
  [Flags]
  enum ProductionFlags {
    /// <summary>
    /// No member uses 0x01; the flags begin at 0x02.
    /// </summary>
    None = 0,
    /// <summary>Production contains terminals. Helps speed up lexer recognition.</summary>
    HasTerminals = 0x02,
    IsError=0x04, 
    IsEmpty=0x08
}
}
