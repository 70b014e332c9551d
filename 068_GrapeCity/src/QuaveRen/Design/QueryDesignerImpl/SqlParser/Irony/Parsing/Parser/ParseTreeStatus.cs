/*
 * Status of a parse tree: still parsing, partial, fully parsed, or failed.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser {
  enum ParseTreeStatus {
    Parsing,
    Partial,
    Parsed,
    Error
  }
}
