using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals {
  [Flags]
    internal enum StringOptions: short {
      None = 0,

      /// <summary>
      /// The literal is single-quote (char literal) and not double-quote (string literal)
      /// </summary>
      IsChar = 0x01,
      
      // allow to specify a string opening quote as closing quote doubled twice, as in these examples:
      //  VB: """this is string in VB, a double-quote is """"
      //  Lua: [[can have ]] inside..  ]]
      //  Python: """ can have " inside..""" 
      AllowsDoubledQuote = 0x02, 
      
      AllowsLineBreak = 0x04,

      IsTemplate = 0x08,
      
      NoEscapes = 0x10,
      AllowsUEscapes = 0x20,
      AllowsXEscapes = 0x40,
      AllowsOctalEscapes = 0x80,

    
      /// <summary>
      /// This is 0x20 | 0x40 | 0x80 = 0xE0; NoEscapes at 0x10 is a separate bit.
      /// </summary>
      AllowsAllEscapes = AllowsUEscapes | AllowsXEscapes | AllowsOctalEscapes,
    }
}
