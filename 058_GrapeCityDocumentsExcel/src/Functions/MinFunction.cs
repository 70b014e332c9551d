namespace GrapeCity.Documents.Excel.Functions
{
  //https://support.office.com/en-us/article/MIN-function-61635d12-920f-4ce2-a70f-96f202dcc152
  //https://msdn.microsoft.com/library/a4ycf3ad.aspx
  // [o] Text that is unable to be converted to numbers causes errors.
  // [o] Arguments that are errors values cause errors.
  // [o] Empty cells are ignored.
  // [o] Logical values and text are ignored or error.
  // [o] Arguments that are arrays or references to cells that contain text, logical values, or empty cells are ignored. 

  /// <summary>MIN</summary>
  internal class MinFunction :
    NumberFunction
  {
    public MinFunction()
        : base(new string[] { "MIN" })
    {
      VariableArguments = new OperandList(
        ArgumentValueFlags.Value
      );
    }
    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {
      CalcError error = CalcError.None;

      double result = MinFunction.ComputeMin(ref error, args.EvaluateFrom(context, 0));

      if (error != CalcError.None)
      {
        context.Error = error;
      }
      return result;
    }

    /// <summary>
    /// Returns 0 when no argument yields a number. An error reported while reading a number is
    /// checked only after that number is compared, so the lowest value so far may already be
    /// updated when the method returns.
    /// </summary>
    public static double ComputeMin(
      ref CalcError error,
      CalcReferenceBase[] values)
    {
      // NaN marks "no number seen yet", so the first number always wins the comparison.
      double min = double.NaN;
      foreach (var value in values)
      {
        if (value != null)
        {
          double number = value.GetNumberOrDefault(ref error, false);
          if (double.IsNaN(number) == false)
          {
            if (double.IsNaN(min) || min > number)
            { min = number; }
            if (error != CalcError.None)
            { return 0.0; }
          }
        }
      }
      if (double.IsNaN(min) == false)
      { return min; }

      return 0.0;
    }
  }
}
