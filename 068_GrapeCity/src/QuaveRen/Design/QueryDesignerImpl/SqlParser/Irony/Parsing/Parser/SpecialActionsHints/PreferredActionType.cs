namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser.SpecialActionsHints
{
    // Types of parser actions
  enum PreferredActionType { 
    /// <summary>
    /// Shift is zero, so it is the default preference.
    /// </summary>
    Shift,             //Shift input symbol to the stack 
    Reduce             //Reduce using some production
  }
}
