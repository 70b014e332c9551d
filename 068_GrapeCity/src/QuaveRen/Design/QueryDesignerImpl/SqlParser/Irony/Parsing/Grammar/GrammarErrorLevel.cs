namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Grammar {
  /// <summary>
  /// Members rise in severity, so reordering them changes any ordinal comparison between levels.
  /// </summary>
  internal enum GrammarErrorLevel {
    NoError,   //Everything is OK, no errors in grammar
    Info,      //Comments, etc.
    Warning,      //warnings
    Conflict,  //Shift-reduce or reduce-reduce conflict, non-terminal allowing empty content, 
    Error,     //Violation of language constraints, like using operators in markup, incorrect nesting of language in embedded language
    InternalError //Error in the parser logic
  }
}
