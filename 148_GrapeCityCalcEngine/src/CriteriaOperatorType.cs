namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies the comparison operator that is used in a SUMIF, COUNTIF, or MATCH function.
  /// </summary>
  internal enum CriteriaOperatorType : int
  {
    /// <summary>
    /// =
    /// </summary>
    Equals = 2, // 0x00000002
    /// <summary>
    /// &gt;
    /// </summary>
    GreaterThan = 4, // 0x00000004
    /// <summary>
    /// &gt;=
    /// </summary>
    GreaterThanOrEqual = 6, // 0x00000006
    /// <summary>
    /// &lt;
    /// </summary>
    LessThan = 1, // 0x00000001
    /// <summary>
    /// &lt;=
    /// </summary>
    LessThanOrEqual = 3, // 0x00000003
    /// <summary>
    /// &lt;&gt;
    /// </summary>
    DoesNotEquals = 5, // 0x00000005
    // Other names the spreadsheet engine (154) gives the operators above, and None for a criteria
    // that has no operator (the second one of a filter that has only one).
    None = 0,
    Equal = Equals,
    EqualTo = Equals,
    NotEqual = DoesNotEquals,
    NotEqualTo = DoesNotEquals,
  }
}
