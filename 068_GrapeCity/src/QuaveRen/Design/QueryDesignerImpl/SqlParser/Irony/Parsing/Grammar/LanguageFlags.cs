using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Grammar {
  /// <summary>
  /// Bits 0x10 through 0x100 and 0x800 are unused, leaving gaps between CreateAst and the Supports
  /// flags.
  /// </summary>
  [Flags]
  enum LanguageFlags {
    None=0, 
    NewLineBeforeEOF = 0x01,
    EmitLineStartToken = 0x02,
    //When using ScannerParserLink - the link which uses scanner and parser tables for optimized creation, set the following flag to disable the link.
    // Necessary when there are some conflicting captures between parser and scanner - ex: markup language - matching quotes, etc.
    DisableScannerParserLink=0x04,
    CreateAst = 0x08,
    SupportsCommandLine = 0x200,
    TailRecursive = 0x400,
    SupportsBigInt = 0x1000,
    SupportsComplex = 0x2000,
    SupportsRational = 0x4000,
    /// <summary>
    /// Default equals None, so no flag is set by default.
    /// </summary>
    Default = None
  }
}
