using System;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser.Irony.Parsing.TokenFilters {
  /// <summary>
  /// Each option is a distinct bit, so brace checking and indent production can be enabled
  /// together.
  /// </summary>
  [Flags]
  internal enum OutlineOptions {
    None = 0,
    /// <summary>
    /// Produce indent/outdent pseudo-tokens for Python grammar.
    /// </summary>
    ProduceIndents = 0x01,
    /// <summary>
    /// Check balance of () [] and {} tokens.
    /// </summary>
    CheckBraces = 0x02,
    /// <summary>
    /// Check if operator needs a continuation, convert all to NonGrammar terminal so Parser will never see them.
    /// </summary>
    CheckOperator = 0x04
  }
}
