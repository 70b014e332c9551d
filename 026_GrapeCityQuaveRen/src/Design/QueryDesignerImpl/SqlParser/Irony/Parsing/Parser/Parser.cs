using System;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Data;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Grammar;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser
{
    internal enum ParseMode
    {
        File = 0,
        VsLineScan = 1, // Visual studio line scan
        CommandLine = 2,
    }

    /// <summary>
    /// Values are explicit; keep them fixed when adding states.
    /// </summary>
    internal enum ParserStatus
    {
        Init = 0,
        Parsing = 1,
        Previewing = 2,
        Recovering = 3,
        Accepted = 4,
        AcceptedPartial = 5,
        Error = 6
    }


    /// <summary>
    /// Bits 0x02 through 0x08 are unused between Reserved and AnalyzeCode.
    /// </summary>
    [Flags]
    internal enum ParseOptions
    {
        Reserved = 0x01, 
        AnalyzeCode = 0x10,  
    }

    internal enum ParseTreeStatus
    {
        Parsing = 0, //incomplete, partial tree
        Partial = 1, //partially parsed tree; may contain errors
        Parsed  = 2, //successfully parsed tree
        Error = 3,   //complete tree with errors
    }

    /// <summary>A map for VS-line scan state, to be stored in line state field. </summary>
    /// <remarks>We use this struct to convert int values to 4 separate bytes forming
    ///     each integer of the int array provided to the parser by VS environment as the line state.
    ///     Instead of using this map we might as well use binary functions and bit shifting, but this is slower and requires more
    ///     code then using the struct below with overlapping fields. 
    /// By default, Irony uses the first cell in the array (scanner state), but in a custom parser or scanner
    /// you may use the remaining ints in the array as well.
    /// </remarks>
    [StructLayout(LayoutKind.Explicit)]
    internal struct VsScannerStateMap
    {
        /// <summary>
        /// All fields lie within the 4 bytes of Value, so setting any of them rewrites part of
        /// Value. On little-endian hardware, TerminalIndex 3 with TokenSubType 1 and TerminalFlags
        /// 0 gives Value 0x0103, which is 259.
        /// </summary>
        [FieldOffset(0)]
        public int Value;
        [FieldOffset(0)]
        public byte TerminalIndex;
        [FieldOffset(1)]
        public byte TokenSubType;
        /// <summary>
        /// A short at offset 2, covering the upper two bytes of Value.
        /// </summary>
        [FieldOffset(2)]
        public short TerminalFlags;
    }
}
