/*
 * Delegate called with a custom parser action so that the action can be previewed.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser.SpecialActionsHints {
  delegate void PreviewActionMethod(CustomParserAction action);

}
