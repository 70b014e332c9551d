/*
 * Operator associativity for grammar rules: left, right or neutral.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.Grammar {
  enum Associativity {
    Left,
    Right,
    Neutral
  }
}
