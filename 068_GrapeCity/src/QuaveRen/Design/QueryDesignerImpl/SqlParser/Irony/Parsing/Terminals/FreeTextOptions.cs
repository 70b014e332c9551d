using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals {
  [Flags]
  internal enum FreeTextOptions {
    None = 0,
    /// <summary>
    /// ConsumeTerminator and IncludeTerminator are separate bits and may be combined.
    /// </summary>
    ConsumeTerminator = 0x01,
    IncludeTerminator = 0x02,
    //If AllowEof option is not set EOF acts as normal terminator
    AllowEof = 0x04,
    AllowEmpty = 0x08
  }
}
