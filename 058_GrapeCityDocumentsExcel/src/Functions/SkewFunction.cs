/*
 * Computes the sample skewness for SKEW in two passes over the same arguments. The first pass
 * accumulates the sum and the sum of squares, which give the mean and the sample standard
 * deviation. The second pass evaluates each argument again and sums the cubed standardized
 * deviations. Both passes classify arguments the same way so the same values are counted, and an
 * error found in the first pass ends the call before the second starts.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/skew-%E9%96%A2%E6%95%B0-bdf49d86-b1ef-4804-a046-28eaea69c9fa
  // https://msdn.microsoft.com/en-us/library/gg278057.aspx
  // https://msdn.microsoft.com/ja-jp/library/gg278057(v=vs.110)#BKMK_Operations
  // Arguments that are numbers, dates, or text representations of numbers are counted;
  // arguments that are error values or text that cannot be translated into numbers cause errors.
  // Array or reference arguments that contain text, logical values, or empty cells are ignored; however, cells containing zero are included. 

  /// <summary>SKEW</summary>
  internal class SkewFunction :
    NumberFunction
  {
    public SkewFunction()
        : base(new string[] { "SKEW" })
    {
      this.VariableArguments = new OperandList(
        ArgumentValueFlags.Value
      );
    }

    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {
      var arguments = args.SliceFrom(0);

      // Pre-check: fewer than three numeric values gives #DIV/0! before any accumulation.
      if (FunctionHelpers.CountValues(CriteriaTypeFlags.Number, args.EvaluateFrom(context, 0)) < 3)
      {
        context.Error = CalcError.Div0;
        return 0.0;
      }

      // An error raised while the arguments were evaluated for the pre-check ends the call.
      if (context.Error != CalcError.None)
      { return 0.0; }

      double sum = 0.0, sumSquares = 0.0, sumCubes = 0.0;
      double mean, deviation;
      int count = 0;

      for (int index = 0; index < arguments.Count; ++index)
      {
        var argument = arguments.EvaluateAt(context, index);
        context.Error = argument.GetError(true);
        if (context.Error != CalcError.None)
        { return 0.0; }

        // A range contributes only the values TryGetNumber yields. Any other argument is either an
        // error, a number read from one cell, or a constant converted with TryGetDouble, where
        // text that does not convert gives #VALUE!.
        if (argument.HasSingleArea == true)
        {
          argument.Reset();
          double number;
          while (argument.TryGetNumber(out number))
          {
            if (context.Error != CalcError.None)
            { return 0.0; }
            sum += number;
            sumSquares += number * number;
            count++;
          }
        }
        else if (argument.HasSingleArea == false)
        {
          if (argument.ValueCategory == ValueKind2.Error)
          {
            context.Error = argument.ErrorValue;
            return 0.0;
          }
          else if (argument.RefKind == ReferenceKind2.Reference && argument.ValueType == ValueKind2.Number)
          {
            var number = argument.NumberValue;
            sum += number;
            sumSquares += number * number;
            count++;
          }
          else if (argument.RefKind == ReferenceKind2.Const)
          {
            double converted;
            CalcError error = context.Error;
            if (NumericExtensions.TryGetDouble(ref error, argument, out converted) == false)
            {
              context.Error = CalcError.Value;
              return 0.0;
            }
            else
            { context.Error = error; }

            sum += converted;
            sumSquares += converted * converted;
            count++;
          }
        }
      }

      // The accumulated count can differ from the pre-check count, so it is tested again; the n-2
      // term of the formula needs at least three values.
      if (count <= 2)
      {
        context.Error = CalcError.Div0;
        return 0.0;
      }

      mean = sum / count;
      // Sample deviation from one-pass sums: for 1, 2, 6 it is sqrt((3*41 - 81)/(3*2)) = sqrt(7).
      deviation = Math.Sqrt((count * sumSquares - sum * sum) / (count * (count - 1)));

      // Equal values give zero deviation, which would make the division below by zero.
      if (deviation == 0)
      {
        context.Error = CalcError.Div0; return 0.0;
      }

      for (int index = 0; index < arguments.Count; ++index)
      {
        var argument = arguments.EvaluateAt(context, index);
        if (argument.HasSingleArea == true)
        {
          argument.Reset();
          double number;
          while (argument.TryGetNumber(out number))
          {
            if (context.Error != CalcError.None)
            { return 0.0; }

            sumCubes += Math.Pow(((number - mean) / deviation), 3);
          }
        }
        else if (argument.RefKind == ReferenceKind2.Reference && argument.ValueType == ValueKind2.Number)
        {
          var number = argument.NumberValue;
          sumCubes += Math.Pow(((number - mean) / deviation), 3);
        }
        else if (argument.RefKind == ReferenceKind2.Const)
        {
          double converted;
          CalcError error = context.Error;
          if (NumericExtensions.TryGetDouble(ref error, argument, out converted) == false)
          {
            context.Error = CalcError.Value;
            return 0.0;
          }
          else
          { context.Error = error; }

          sumCubes += Math.Pow(((converted - mean) / deviation), 3);
        }
      }

      // n/((n-1)(n-2)) times the sum of cubes: for 1, 2, 6 the cubes of (x - 3)/sqrt(7) add to
      // 18/(7*sqrt(7)) ≈ 0.972, so the result is 3*0.972/2 ≈ 1.458.
      return count * sumCubes / ((count - 1) * (count - 2));
    }
  }
}
