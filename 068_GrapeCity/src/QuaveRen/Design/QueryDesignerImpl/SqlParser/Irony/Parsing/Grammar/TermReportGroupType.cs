/*
 * Reporting groups for terms: normal, not reported, or operator.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Grammar {
  internal enum TermReportGroupType {
    Normal,
    DoNotReport,
    Operator
  }
}
