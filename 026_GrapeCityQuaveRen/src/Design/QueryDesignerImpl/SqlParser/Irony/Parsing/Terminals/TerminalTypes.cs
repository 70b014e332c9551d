using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals {
  using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Scanner;
  using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser;
  #region NumberOptions
  /// <summary>
  /// Values are bit flags and may be combined; None and Default share the value zero, so testing
  /// for either with HasFlag is always true.
  /// </summary>
  [Flags]
  internal enum NumberOptions {
    None = 0x0000,
    Default = 0x0000,
    AllowStartEndDot = 0x01,
    /// <summary>
    /// Excludes fractions and exponents; combine with AllowSign to accept a leading sign.
    /// </summary>
    IntOnly = 0x02,   //only integer with optional sign
    NoDotAfterInt = 0x04,
    AllowSign = 0x08,
    DisableQuickParse = 0x10,
    AllowLetterAfter = 0x20,
    AllowUnderscore = 0x40,
    //These just exist in a hope it would be easier to read and understand specifiers, in (7).ToString() also
    Binary = 0x100,
    Octal = 0x200, 
    Hex = 0x400,
  }

  #endregion

  #region StringOptions
  //One of these options describe how to handle single- and double-quoted tokens. The descriptions below are for 
  // single-quoted strings, but apply to double-quoted as well
  // For single-quoted strings specific rules: 
  //    What kind of literal values can be within quotes: chars, strings, chars - 1 or templates (with embedded expressions in @{..})?
  //    If it is template, what kind of expression can be embedded - single id or any expression?
  //    What kind of chars can be used as escape symbols: only \ or a set of chars?
  //    Specific chars after escape symbol: \t \r \n or also \x** or \u****
  // Very simple case: single-quoted string with no escape chars; Python raw strings within single quotes are examples of such literals
  // More complex case: single-quoted strings with escapes inside; example: r'c:\\temp\\x.txt' in Python or '\n
  // Examples of template rules: Ruby (and partially Perl): any expression can be used within braces; PHP: only single variable is recognized
  [Flags]
  internal enum StringOptions : short {
    /// <summary>
    /// Stored as short, so every flag has to fit in sixteen bits.
    /// </summary>
    None = 0,
    IsChar = 0x01,          //Char literal in single quotes; if combined with AllowsLineBreak then it is Python raw string
    AllowsDoubledQuote = 0x02, //Convert doubled start/end symbol to a single symbol; for ex. in Pascal strings 'don''t' is converted to don't 
    AllowsLineBreak = 0x04,  //allow line break inside string; by default - not allowed
    //If a string option is set to IsTemplate, the rest of options may/should? be set to apply to token segments outside embedded expressions
    IsTemplate = 0x08,
    NoEscapes = 0x10,
    AllowsUEscapes = 0x20, //Allow \uXXXX elements in strings
    AllowsXEscapes = 0x40, //Allow \xXXXX (1-4 length version of \uXXXX)     
    AllowsOctalEscapes = 0x80, //Allow \DDD 0-3 digits - octal code  

    AllowsAllEscapes = AllowsOctalEscapes | AllowsUEscapes | AllowsXEscapes, 
  } //enum
  #endregion

}
