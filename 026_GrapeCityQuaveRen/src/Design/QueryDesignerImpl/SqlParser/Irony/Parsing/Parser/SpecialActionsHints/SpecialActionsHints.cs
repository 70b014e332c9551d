using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser.Actions;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser.SpecialActionsHints
{

    /// <summary>
    /// Chooses Shift or Reduce when a hint settles a shift-reduce conflict.
    /// </summary>
    internal enum PreferredActionType
    {
        Shift,
        Reduce
    }

    //methods encapsulating controlled reduce action result and executing special 
    // actions - called when position is switched to a custom parser action index 
    internal delegate void ExecuteActionMethod(ParsingContext context, CustomParserAction action);

    //called when LALR table is built for all states, to preview action position on a particular terminal 
    // and add preferred shifts and custom reduce path for the terminal
    // Called during the state construction (upon parser construction).
    internal delegate void PreviewActionMethod(CustomParserAction action);
}
