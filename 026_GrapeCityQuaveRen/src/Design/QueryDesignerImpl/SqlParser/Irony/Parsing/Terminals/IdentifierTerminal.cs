using System;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Ast;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Grammar;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals
{
    /// <summary>Casing options for identifiers. Used when parser converts identifiers to a canonical form. </summary>
    internal enum CaseRestriction
    {
        None,
        FirstUpper,
        FirstLower,
        AllUpper,
        AllLower
    }

    /// <summary>Options for identifier recognition.</summary>
    [System.Flags]
    internal enum IdOptions : short
    {
        None = 0,
        //Options for identifier terminals
        AllowsEscapes = 0x01,
        /// <summary>
        /// CanStartWithEscape is 0x03 and contains AllowsEscapes, so setting it also turns on
        /// escapes. A test for it needs (options &amp; CanStartWithEscape) == CanStartWithEscape.
        /// </summary>
        CanStartWithEscape = IdOptions.AllowsEscapes | 0x02,
        IsNotKeyword = 0x10,
        NameIncludesPrefix = 0x20,
    }
}
