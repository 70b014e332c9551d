namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies the argument type of a <see cref="T:GrapeCity.CalcEngine.CalcFunction"/> or
  /// a <see cref="T:GrapeCity.CalcEngine.IndirectValue"/> object.
  /// </summary>
  public enum ArgumentType
  {
    /// <summary>
    /// The argument value is the literal value to use in the calculation.
    /// </summary>
    Value,
    /// <summary>
    ///  The argument value is the name of a <see cref="T:GrapeCity.Excel.Workbook"/>,
    ///  <see cref="T:GrapeCity.Excel.Worksheet"/>, user defined CalcEngine function, or
    ///  a reference.
    ///  </summary>
    Variable,
    /// <summary>
    ///  The argument value is a calculated value from the specified name.
    ///  </summary>
    VariableCalculation,
    /// <summary>
    ///  The argument value is a calculated value.
    ///  </summary>
    Calculation
  }
}
