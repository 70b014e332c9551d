using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Excel.Core;
using GrapeCity.Documents.Excel.Expressions;
using GrapeCity.Documents.Excel.Functions;

namespace GrapeCity.Documents.Excel.Template
{
  /// <summary>
  /// Determines how an indexer or member access operator is interpreted.
  /// </summary>
  internal enum TokenConversionMode
  {
    /// <summary>
    /// Create an expression token object for this operator.
    /// </summary>
    ToToken,
    /// <summary>
    /// Interpret as R1C1 notation.
    /// </summary>
    ToR1C1,
  }
}
