using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals {
  [Flags]
    internal enum RegexTermOptions {
      None = 0,
      /// <summary>
      /// AllowLetterAfter is not part of Default, so it must be requested explicitly.
      /// </summary>
      AllowLetterAfter = 0x1,
      
      /// <summary>
      /// Create Regular expression object when building parser tables in VS
      /// </summary>
      CreateRegExObject = 0x2,
      
      UniqueSwitches=0x4,
      /// <summary>
      /// CreateRegExObject | UniqueSwitches
      /// </summary>
      Default = 0x06
  }
}
