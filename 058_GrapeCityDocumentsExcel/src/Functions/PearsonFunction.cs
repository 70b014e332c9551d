using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/pearson-%E9%96%A2%E6%95%B0-0c3e31ff-9897-40bb-bd28-d2ae2111e4e0
  // https://msdn.microsoft.com/en-us/library/bb227020(v=vs.110).aspx
  // Array arguments must have the same number of values. 
  // Text, logical values, or empty cells in an array or reference argument are ignored; however, cells with the value zero are included.
  // If the number of data points in array1 and array2 are different, Pearson returns the #N/A error value
  // If array1 or array2 is empty, Pearson returns the #DIV/0! error value.

  /// <summary>PEARSON</summary>
  internal class PearsonFunction :
    NumberFunction
  {
    public PearsonFunction()
        : base(new string[] { "PEARSON" })
    {
      this.FixedArguments = new OperandList(
        new Operand(ArgumentValueFlags.Value),
        new Operand(ArgumentValueFlags.Value)
      );
      this.IsRangeResult = true;
    }
    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {
      var first = args.EvaluateAt(context, 0);
      var second = args.EvaluateAt(context, 1);
      if (FunctionHelpers.AnyNull(first, second))
      { context.Error = CalcError.Value; return 0.0; }
      var firstCount = first.CountCells(CriteriaTypeFlags.All);
      var secondCount = second.CountCells(CriteriaTypeFlags.All);
      // Two scalar arguments cannot be correlated. They give #VALUE! when either has no numeric
      // cell and #DIV/0! otherwise.
      if (FunctionHelpers.IsNumericResult(first) && FunctionHelpers.IsNumericResult(second))
      {
        var firstNumbers = first.CountCells(CriteriaTypeFlags.Number);
        var secondNumbers = second.CountCells(CriteriaTypeFlags.Number);
        if (firstNumbers == 0 || secondNumbers == 0)
        { context.Error = CalcError.Value; }
        else
        { context.Error = CalcError.Div0; }
        return 0.0;
      }
      if (first.Ranges.Count() > 1 || second.Ranges.Count() > 1)
      { context.Error = CalcError.Value; return 0.0; }
      // Sizes are compared over all cells, blanks and text included, so the two ranges must match
      // in shape.
      if (firstCount != secondCount)
      { context.Error = CalcError.NA; return 0.0; }

      double sumX = 0, sumY = 0, sumXX = 0, sumYY = 0, sumXY = 0;
      int count = 0;
      first.Reset();
      second.Reset();
      // Both cursors advance together, and a pair counts only when both cells are numbers. This
      // keeps x and y aligned by position.
      while (first.IsNumericValue() && second.IsNumericValue())
      {
        if (first.ValueCategory == ValueKind2.Number && second.ValueCategory == ValueKind2.Number)
        {
          sumX += first.NumberValue;
          sumY += second.NumberValue;
          sumXX += first.NumberValue * first.NumberValue;
          sumYY += second.NumberValue * second.NumberValue;
          sumXY += first.NumberValue * second.NumberValue;
          count++;
        }
      }

      // A zero variance on either side would put a zero under the square root, so that case gives
      // #DIV/0!.
      if (((count * sumXX) - (sumX * sumX) == 0) || ((count * sumYY) - (sumY * sumY) == 0))
      { context.Error = CalcError.Div0; return 0.0; }

      return ((count * sumXY) - (sumX * sumY)) / (Math.Sqrt((count * sumXX - sumX * sumX) * (count * sumYY - sumY * sumY)));
    }
  }
}
