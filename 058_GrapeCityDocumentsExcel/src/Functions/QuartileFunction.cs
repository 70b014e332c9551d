using System;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/quartile-%E9%96%A2%E6%95%B0-93cf8f62-60cd-4fdb-8a92-8451041e1a2a
  // https://msdn.microsoft.com/en-us/library/bb391122(v=vs.110).aspx
  // https://msdn.microsoft.com/en-us/library/bb391122(v=office.12).aspx
  // If the array is empty, or if quart < 0 or if quart > 4, QUARTILE returns the #NUM! error value.
  // QUARTILE(array, quart)
  // QUART function is equivalent to using PERCENTILE with the following values for the k argument.
  //  * 0 Minimum value, same as PERCENTILE(Array, 0) 
  //  * 1 25th percentile, same as PERCENTILE(Array, 0.25) 
  //  * 2 Median or the 50th percentile, same as PERCENTILE(Array, 0.5) 
  //  * 3 75th percentile, same as PERCENTILE(Array, 0.75) 
  //  * 4 max value, same as PERCENTILE(Array, 1) 

  /// <summary>QUARTILE</summary>
  internal class QuartileFunction :
    NumberFunction
  {
    public QuartileFunction()
        : base(new string[] { "QUARTILE", "QUARTILE.INC" })
    {
      this.FixedArguments = new OperandList(
        new Operand(ArgumentValueFlags.Value),
        new Operand(ArgumentValueFlags.Number)
      );
    }

    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {
      var values = new CalcReferenceBase[] { args.EvaluateAt(context, 0) };
      double quart = args.GetNumberAt(context, 1);
      CalcError error = context.Error;
      double result = QuartileFunction.ComputeQuartile(ref error, values, quart);
      if (error != CalcError.None)
      {
        context.Error = error;
      }
      return result;
    }

    public static double ComputeQuartile(
      ref CalcError error,
      CalcReferenceBase[] values,
      double quart,
      bool allValues = false)
    {
      if (FunctionHelpers.AnyNull(values))
      { return 0.0; }

      double percentile = 0.0;

      // quart is truncated, so 1.7 selects the 25th percentile. Anything outside 0..4 after
      // truncation gives #NUM!.
      switch ((int)quart)
      {
        case 0:
          percentile = 0.0;
          break;
        case 1:
          percentile = 0.25;
          break;
        case 2:
          percentile = 0.5;
          break;
        case 3:
          percentile = 0.75;
          break;
        case 4:
          percentile = 1.0;
          break;
        default:
          error = CalcError.Num;
          return 0.0;
      }

      foreach (var value in values)
      { ArgPreparer.DereferenceIfSingleCell(value); }

      CalcError percentileError = error;
      // A local copy of the error is passed in and copied back, so any error already present flows
      // into ComputePercentile and makes it return 0.
      double result = PercentileFunction.ComputePercentile(ref percentileError, values, percentile, allValues);
      error = percentileError;

      return result;
    }
  }
}
