/*
 * Averages the cells of the first argument that satisfy every pair of criteria range and criteria.
 * Each pair yields a set of matching positions in relative coordinates. These sets are
 * intersected, starting from the full shape of the value range. GetNumber then sums and counts the
 * numbers at the positions that remain.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Functions
{
  internal class AverageIfsFunction : NumberFunction
  {
    public AverageIfsFunction()
      : base(new[] { "AVERAGEIFS" })
    {
      this.FixedArguments = new OperandList(new[] { ArgumentValueFlags.Value });
      this.VariableArguments = new OperandList(new[] { ArgumentValueFlags.Value, ArgumentValueFlags.Element });
    }

    protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
    {
      if (context.Error != CalcError.None) return 0;
      var values = args.EvaluateAt(context, 0);
      var criteriaArguments = new List<CalcReferenceBase>();
      for (var index = 1; index < args.Count; ++index)
      {
        var argument = args.EvaluateAt(context, index);
        if (context.Error != CalcError.None)
        {
          // Arguments at even indexes are criteria. An error there is wrapped as an error value
          // and cleared, so matching can still go on. An error in a criteria range, at an odd
          // index, ends evaluation with that error.
          if (index % 2 == 0)
          {
            var errorValue = new CalcRange(args.Host, true);
            errorValue.OnError(context.Error);
            context.ResetError();
            argument = errorValue;
          }
          else
          {
            return 0;
          }
        }
        criteriaArguments.Add(argument);
      }

      var array = criteriaArguments.ToArray();
      // The value range must be a cell reference, and the remaining arguments must form complete
      // pairs.
      if (values == null || values.RefKind != ReferenceKind2.Reference || (array == null || array.Length % 2 != 0))
      {
        context.Error = CalcError.Value;
        return 0;
      }
      double num = 0;
      var resultRange = new IntervalList();
      resultRange.AddRegion(new CellRange4(0, 0, values.RowCount, values.ColumnCount));
      for (var index = 0; index < array.Length; index += 2)
      {
        // Each criteria range must be a reference with the same row and column counts as the value
        // range; otherwise the result is #VALUE!.
        if (array[index] == null || array[index].RefKind != ReferenceKind2.Reference || (array[index].RowCount != values.RowCount || array[index].ColumnCount != values.ColumnCount))
        {
          context.Error = CalcError.Value;
          return 0;
        }
        if (array[index + 1] == null)
        {
          context.Error = CalcError.Div0;
          return 0;
        }
        var criteria = array[index + 1].Evaluate(context);
        ValueConversion.ParseCriteria(array[index].Context, criteria, out CompareOp compareOp, out object criteriaValue, array[index].Calc, true);
        // A criteria that parses to no value ends evaluation with 0 and sets no new error.
        if (criteriaValue == null)
          return 0;
        var region = new IntervalList();
        region.AddRegion(new CellRange4(0, 0, array[index].RowCount, array[index].ColumnCount));
        var matchedRange = array[index].FindMatch(region, compareOp, criteriaValue);
        // For example, if the first pair matches rows 0 and 2 and the second matches only row 2,
        // then only row 2 of the values is averaged.
        resultRange.IntersectWith(matchedRange);
      }
      CalcError calcError = CalcError.None;
      int count;
      num = values.GetNumber(ref calcError, resultRange, out count);
      context.Error = calcError;
      if (count == 0)
      {
        context.Error = CalcError.Div0;
        return 0;
      }
      return num / count;
    }
  }
}
