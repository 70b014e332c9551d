/*
 * Computes the sample standard deviation for STDEV and STDEV.S from one-pass sums. EvaluateNumber
 * evaluates all arguments and passes them to ComputeStdev. ComputeStdev accumulates the sum, the
 * sum of squares and the count, and when it sets an error from an error value it keeps the first
 * one.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/stdev-%E9%96%A2%E6%95%B0-4b25d0b0-8acc-4c3f-9de9-e6fed328add7
  // https://msdn.microsoft.com/en-us/library/bb968765(v=vs.110).aspx
  // 引数 number1 が数値として見なされる場合，STDEV は，式の中の数値以上の値をすべて含みます．
  // 引数として指定した配列または参照にテキスト，論理値，または空のセルが格納されている場合は，それらは無視される．
  // 必要に応じて式の特定の値をスキップしたい場合は，これらの関数ではなく STDEVPA と STDEVA を使用してください．
  // STDEV は非常に小さい数の配列を使った場合，エラー値 #DIV/0！を返す場合があります．
  // 10 個のデータ点を含む引数配列を使用している場合，これは 10 個の数として見なされ，空のセルには関わりません．

  /// <summary>STDEV, STDEV.S</summary>
  internal class StdevFunction :
    NumberFunction
  {
    public StdevFunction()
        : base(new string[] { "STDEV", "STDEV.S" })
    {
      this.VariableArguments = new OperandList(
        ArgumentValueFlags.Value
      );
    }

    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {
      CalcError error = CalcError.None;
      double result = StdevFunction.ComputeStdev(ref error, args.EvaluateFrom(context, 0));

      if (error != CalcError.None)
      {
        context.Error = error;
      }

      return result;
    }

    public static double ComputeStdev(
      ref CalcError error,
      CalcReferenceBase[] values)
    {
      // A null or empty argument array gives #DIV/0!.
      if (values == null || values.Length < 1)
      {
        error = CalcError.Div0;
        return 0.0;
      }

      double sum = 0.0, sumSquares = 0.0, count = 0.0;
      for (int index = 0; index < values.Length; ++index)
      {
        var value = values[index];
        if (value.HasSingleArea == true)
        {
          value.Reset();
          // Within a single-area argument only number cells count; the first error cell ends the
          // call.
          while (value.IsNumericValue())
          {
            CalcValue cell = value.GetValue();
            if (cell.RawType == ValueKind2.Number)
            {
              double number = cell.NumberValue;
              sum += number;
              sumSquares += number * number;
              count++;
            }
            else if (cell.RawType == ValueKind2.Error)
            {
              if (error == CalcError.None)
              { error = cell.ErrorValue; }
              return 0.0;
            }
          }
        }
        else
        {
          if (value.ValueCategory == ValueKind2.Error)
          {
            if (error == CalcError.None)
            { error = value.ErrorValue; }
            return 0.0;
          }

          double number;
          // Other arguments go through TryGetDouble, which may set the error; a failed conversion
          // returns 0.
          if (NumericExtensions.TryGetDouble(ref error, value, out number) == false)
          { return 0.0; }

          sum += number;
          sumSquares += number * number;
          count++;
        }
      }
      // One value or none has no sample variance, so the result is #DIV/0! unless an error is
      // already set.
      if (count <= 1)
      {
        if (error == CalcError.None)
        { error = CalcError.Div0; }
        return 0.0;
      }


      // Math.Max clamps a slightly negative variance caused by rounding. Example: 2,4,4,4,5,5,7,9
      // give n = 8, sum 40 and squares 232, so sqrt((1856 - 1600)/56) ≈ 2.138.
      return Math.Sqrt(Math.Max(0, (count * sumSquares - sum * sum) / (count * (count - 1))));
    }
  }
}
