namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies the type of a <see cref="T:GrapeCity.CalcEngine.CalcExpression"/> object.
  /// </summary>
  internal enum FormulaType : byte
  {
    /// <summary>
    /// Represents an Excel array object.
    /// </summary>
    Array,
    /// <summary>
    /// Represents an Excel Table object.
    /// </summary>
    Table,
    /// <summary>
    /// Represents a function whose value is shared with all requesting formulas. For
    /// internal use only.
    /// </summary>
    Shared,
    /// <summary>
    /// Represents a regular formula. For internal use only.
    /// </summary>
    Normal,
    // Other names the spreadsheet engine (154) gives them: ArrayFormula is the last kind whose expression
    // is an ArrayFormulaExpression (Array, Table), as its callers test with <=.
    Formula = Normal,
    ArrayFormula = Table,
  }
}
