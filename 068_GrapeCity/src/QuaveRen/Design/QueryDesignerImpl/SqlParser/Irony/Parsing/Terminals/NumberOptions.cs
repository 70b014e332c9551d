using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals {
  /// <summary>
  /// Almost self-explanatory
  /// </summary>
  [Flags]
  internal enum NumberOptions {
    /// <summary>
    /// None and Default share zero, so formatting a zero value may show either name.
    /// </summary>
    None = 0,

    /// <summary>
    /// Default is equal to None.
    /// </summary>
    Default = 0,
    
    //Allows forms like .1 and 1.
    AllowStartEndDot = 0x01,

    /// <summary>
    /// Allows integer numbers only.
    /// </summary>
    IntOnly = 0x02,

    //No decimal point is allowed after integer part
    NoDotAfterInt = 0x04,
    
    /// <summary>
    /// A sign can be both a part of literal and a separate unary operator.
    /// </summary>
    AllowSign = 0x08,
    DisableQuickParse = 0x10,

    /// <summary>
    /// Normally the number cannot be immediately followed by a letter
    /// </summary>
    AllowLetterAfter = 0x20,

    /// <summary>
    /// Allow extensive underscore
    /// </summary>
    AllowUnderscore = 0x40, // allows _ as a thousand separator, like 1_234_444


    /// <summary>
    /// Binary, Octal and Hex use 0x100 to 0x400, above all format bits, which end at 0x40.
    /// </summary>
    Binary = 0x100,
    Octal = 0x200,
    Hex = 0x400
  }
}
