/*
 * Case rules for terminals: none, first letter upper or lower, or all letters upper or lower.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Terminals {
  internal enum CaseRestriction {
    None,
    FirstUpper,
    FirstLower,
    AllUpper,
    AllLower
  }
}
