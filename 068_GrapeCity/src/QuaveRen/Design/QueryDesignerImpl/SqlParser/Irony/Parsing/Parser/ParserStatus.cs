/*
 * Parser states, from Init through parsing, previewing and recovery to accepted, partially
 * accepted or error.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Parser {
  enum ParserStatus {
    Init,
    Parsing,
    Previewing,
    Recovering,
    Accepted,
    AcceptedPartial,
    Error
 }
}
