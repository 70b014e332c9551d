using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/prob-%E9%96%A2%E6%95%B0-73f184e8-9f6d-494f-8245-c39b65ac295d
  // https://msdn.microsoft.com/en-us/library/bb226873(v=vs.110).aspx
  // [ ]If x_range or prob_range is empty or contains a different number of data points, PROB returns the #N/A error value.
  // [ ]If any probability in prob_range is less than or equal to 0 or greater than 1, PROB returns the #NUM! error value.
  // [ ]If the sum of the probabilities in prob_range is not equal to 1, PROB returns the #NUM! error value.
  // [ ]If upper_limit is omitted, PROB returns the probability that the values in x_range are equal to lower_limit.

  /// <summary>PROB</summary>
  internal class ProbFunction :
    NumberFunction
  {
    public ProbFunction()
        : base(new string[] { "PROB" })
    {
      this.FixedArguments = new OperandList(
        new Operand(ArgumentValueFlags.Value),
        new Operand(ArgumentValueFlags.Value),
        new Operand(ArgumentValueFlags.Number, 0d, false, false),
        new Operand(ArgumentValueFlags.Number, double.NaN, false, false)
      );
      this.IsRangeResult = true;
    }

    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {

      var xRange = args.EvaluateAt(context, 0);
      var probRange = args.EvaluateAt(context, 1);

      if (FunctionHelpers.AnyNull(xRange, probRange))
      { context.Error = CalcError.Value; return 0.0; }
      if (xRange.ValueType == ValueKind2.Error)
      {
        context.Error = xRange.ErrorValue;
        return 0.0;
      }

      double lower = args.GetNumberAt(context, 2);
      double upper = args.GetNumberAt(context, 3);

      ArgPreparer.DereferenceIfSingleCell(xRange, probRange);

      // With no upper limit given, the result is the probability of x being exactly equal to
      // lower.
      if (double.IsNaN(upper))
      { upper = lower; }

      double result = 0.0, total = 0.0;

      // Cell counts include non-numeric cells, so the two ranges must match in size.
      if (xRange.CountCells(CriteriaTypeFlags.All) != probRange.CountCells(CriteriaTypeFlags.All))
      { context.Error = CalcError.NA; return 0.0; }

      if (FunctionHelpers.IsNumericResult(xRange) && FunctionHelpers.IsNumericResult(probRange))
      {
        if (xRange.ValueType != ValueKind2.Number || probRange.ValueType != ValueKind2.Number)
        {
          context.Error = CalcError.Value; return 0.0;
        }
      }

      List<double> xs = new List<double>();

      xRange.Reset();
      probRange.Reset();

      while (xRange.IsNumericValue() && probRange.IsNumericValue())
      {
        if (xRange.ValueCategory == ValueKind2.Error)
        {
          context.Error = xRange.ErrorValue;
          return 0.0;
        }
        if (probRange.ValueCategory == ValueKind2.Error)
        {
          context.Error = probRange.ErrorValue;
          return 0.0;
        }
        CalcError error = context.Error;
        double x, probability;
        if (NumericExtensions.TryGetDouble(ref error, xRange, out x) == false
          || NumericExtensions.TryGetDouble(ref error, probRange, out probability) == false)
        {
          context.Error = error;
          return 0.0;
        }
        xs.Add(x);
        context.Error = error;
        // Every probability must lie in (0, 1]. The first one outside that range stops the scan
        // with #NUM!.
        if (probability <= 0 || 1 < probability)
        {
          context.Error = CalcError.Num;
          return 0.0;
        }
        if (lower <= x && x <= upper)
        { result += probability; }

        total += probability;
      }

      // https://msdn.microsoft.com/en-us/library/bb226873(v=vs.110).aspx
      // If any probability in prob_range is less than or equal to 0 or greater than 1, PROB returns the #NUM! error value.
      // If the sum of the probabilities in prob_range is not equal to 1, PROB returns the #NUM! error value.
      // The sum is compared to 1 within the rounding error that accumulates over the additions.
      if (Math.Abs(total - 1.0) > xs.Count * Math.Pow(2, -52))
      {
        context.Error = CalcError.Num;
        return 0.0;
      }

      xs.Sort();

      // For a blank x range with more than one value, a window lying wholly outside the sorted x
      // values gives #DIV/0!.
      if (FunctionHelpers.IsBlankCell(xRange) && xs.Count > 1)
      {
        if (xs.First() > upper || xs.Last() < lower)
        {
          context.Error = CalcError.Div0; return 0.0;
        }
      }



      return result;
    }
  }
}
