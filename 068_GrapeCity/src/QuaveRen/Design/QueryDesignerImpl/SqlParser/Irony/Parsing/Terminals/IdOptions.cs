/*
 * Identifier option flags stored in a short; CanStartWithEscape is 0x03, so it also sets the
 * AllowsEscapes bit 0x01.
 */
using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals {
    [Flags]
    internal enum IdOptions : short {
        None = 0,
        AllowsEscapes = 0x01,
        CanStartWithEscape = 0x03,
        IsNotKeyword = 0x10,
        NameIncludesPrefix = 0x20,
    }
}
