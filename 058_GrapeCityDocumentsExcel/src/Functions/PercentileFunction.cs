/*
 * Computes PERCENTILE and PERCENTILE.INC by sorting the numbers and interpolating linearly between
 * the two ranks around the requested fraction. EvaluateNumber wraps the first argument in a
 * one-element array and hands it to ComputePercentile, together with the fraction and the
 * context's current error. QuartileFunction also calls ComputePercentile. An error already present
 * on entry makes it return 0 before any value is read.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/percentile-%E9%96%A2%E6%95%B0-91b43a53-543c-4708-93de-d626debdddca
  // https://msdn.microsoft.com/en-us/library/cc304962(v=office.12).aspx
  // https://msdn.microsoft.com/ja-jp/library/cc304962(v=office.12)
  // PERCENTILE.INC 関数 
  // * percentile must be in the range 0 to 1 inclusive. Otherwise, the range is undefined.
  // * If array is empty, or if x < 0 or x > 1, PERCENTILE returns a #NUM! error value.
  // 

  /// <summary>PERCENTILE(PERCENTILE.INC)</summary>
  internal class PercentileFunction :
    NumberFunction
  {
    public PercentileFunction()
        : base(new string[] { "PERCENTILE", "PERCENTILE.INC" })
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

      // A null data argument returns 0 without setting an error.
      if (FunctionHelpers.AnyNull(values))
      { return 0.0; }

      var percentile = args.GetNumberAt(context, 1);

      CalcError error = context.Error;

      double result = PercentileFunction.ComputePercentile(ref error, values, percentile);
      context.Error = error;

      return result;
    }

    public static double ComputePercentile(
      ref CalcError error,
      CalcReferenceBase[] values,
      double percentile,
      bool allValues = false)
    {
      var numbers = new List<double>();

      // With allValues false only the first array element is read; with allValues true every
      // element is read.
      int count = allValues == true ? values.Length : 1;

      for (int index = 0; index < count; ++index)
      {
        var value = values[index];

        ArgPreparer.DereferenceIfSingleCell(value);

        // An error carried in is kept; otherwise the value's own error is picked up.
        if (error == CalcError.None)
        { error = value.GetError(true); }
        if (error != CalcError.None)
        { return 0.0; }

        if (value.HasSingleArea)
        {
          value.Reset();
          double number;
          while (value.TryGetNumber(out number) == true)
          {
            if (error != CalcError.None)
            { return 0.0; }
            numbers.Add(number);
          }
        }
        else
        {
          double number;
          if (NumericExtensions.TryGetDouble(ref error, value, out number) == false)
          {
            if (error == CalcError.None)
            { error = CalcError.Value; }
            return 0.0;
          }
          else
          { numbers.Add(number); }
        }
      }

      // Sorting is required before the index lookups below.
      numbers.Sort();

      //percentile must be in the range 0 ~ 1 inclusive
      if ((numbers.Count == 0) || (percentile < 0) || (1 < percentile))
      {
        if (error == CalcError.None)
        { error = CalcError.Num; }
        return 0.0;
      }

      // Example: numbers 1,2,3,4 and fraction 0.4 give position 1.2, so the result is 2 + 0.2*(3 -
      // 2) = 2.2. Fraction 1 gives position 3 with no fractional part and returns the maximum
      // exactly, so position + 1 is not read.
      var position = percentile * (numbers.Count - 1);
      var fraction = position % 1;

      if (fraction == 0)
      { return numbers[(int)position]; }

      return numbers[(int)position] + (fraction * (numbers[(int)position + 1] - numbers[(int)position]));
    }
  }
}
