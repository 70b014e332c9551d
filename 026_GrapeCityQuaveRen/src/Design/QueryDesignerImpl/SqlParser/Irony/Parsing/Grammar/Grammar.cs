using System;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Data;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Grammar
{

    /// <summary>Language flags altering core behavior of parser in regard to a language.</summary>
    [Flags]
    internal enum LanguageFlags
    {
        None = 0,
        NewLineBeforeEOF = 0x01,  //When true (default), the scanner automatically inserts NewLine symbol before EOF if it is not there already. 
        EmitLineStartToken = 0x02,
        DisableScannerParserLink = 0x04,
        CreateAst = 0x08,
        /// <summary>
        /// Bits 0x10 through 0x100 are unused between CreateAst and SupportsCommandLine.
        /// </summary>
        SupportsCommandLine= 0x200,
        TailRecursive = 0x400,
        /// <summary>
        /// Bit 0x800 is unused between TailRecursive and SupportsBigInt.
        /// </summary>
        SupportsBigInt = 0x1000,
        SupportsComplex = 0x2000,
        SupportsRational= 0x4000,

        /// <summary>
        /// Default equals None, so a grammar that uses Default gets none of these flags.
        /// </summary>
        Default = None,
    }


    /// <summary>
    /// What to do when we have a repetitive pattern like A B (C B)* 
    /// Can eliminate tree nodes for (C B) and for the whole thing if it's empty
    /// (both C and B are transient). Pattern looks like it's a result of transform
    /// of ebnf expression (...+) or (...*) into BNF; we want to eliminate the intermediate nodes
    /// There might be expectations for simplification, but they seem excessive; simple to do it here.
    /// </summary>
    [Flags]
    internal enum TermListOptions
    {
        None = 0,
        AllowEmpty = 0x01,
        AllowTrailingDelimiter = 0x02,
        AddPreferShiftHint = 0x04,
        
       // common combinations
        PlusList = AddPreferShiftHint,
        /// <summary>
        /// StarList is 0x05, AllowEmpty plus AddPreferShiftHint; PlusList, 0x04, differs only in
        /// not allowing an empty list.
        /// </summary>
        StarList = AllowEmpty | AddPreferShiftHint,
    }
}
