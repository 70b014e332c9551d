namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser.SpecialActionsHints
{
    // "Execute" action handler
  delegate void ExecuteActionMethod(ParsingContext context, CustomParserAction action);
}
