/*
 * Computes the population standard deviation for STDEVP and STDEV.P. ComputeStdevp accumulates the
 * sum, the sum of squares and the count over every argument, and when it sets an error from an
 * error value it keeps the first one. A single-area argument is read through the cell set
 * FindAreas returns, or cell by cell when FindAreas returns null. Other arguments are converted
 * with TryGetDouble.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
  //https://support.office.com/ja-jp/article/stdevp-%E9%96%A2%E6%95%B0-51fecaaf-371d-4cbf-ae55-bfdc28f39a9a
  //https://msdn.microsoft.com/ja-jp/library/bb968765(v=vs.110)#BKMK_Operations
  //STDEV は非常に小さい数の配列を使った場合，エラー値 #DIV/0！を返す場合があります．
  //STDEVP はその引数が母集団全体になるので標準偏差として正の平方根を返す．
  // データ点が空のセルである場合，または引数として指定した配列または参照にテキスト，論理値，空のセルが格納されている場合は，それらは無視される．

  /// <summary>STDEVP, STDEV.P</summary>
  internal class StdevpFunction :
    NumberFunction
  {
    public StdevpFunction()
        : base(new string[] { "STDEVP", "STDEV.P" })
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
      double result = StdevpFunction.ComputeStdevp(ref error, args.EvaluateFrom(context, 0));
      if (error != CalcError.None)
      {
        context.Error = error;
      }
      return result;
    }

    public static double ComputeStdevp(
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
      double number;
      for (int index = 0; index < values.Length; ++index)
      {
        var value = values[index];
        if (value.HasSingleArea == true)
        {
          value.Reset();

          // FindAreas is asked for number and error cells only; the first error cell ends the
          // call.
          var cells = value.FindAreas(ValueKind2.Number, ValueKind2.Error);
          if (cells != null)
          {
            foreach (var cell in cells)
            {
              if (cell.RawType == ValueKind2.Number)
              {
                number = cell.NumberValue;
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
            // The value is reset again before the fallback walk, which skips cells that are
            // neither numbers nor errors.
            value.Reset();
            while (value.IsNumericValue())
            {
              CalcValue cell = value.GetValue();
              if (cell.RawType == ValueKind2.Number)
              {
                number = cell.NumberValue;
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
        }
        else
        {
          if (value.ValueCategory == ValueKind2.Error)
          {
            if (error == CalcError.None)
            { error = value.ErrorValue; }
            return 0.0;
          }

          double converted;
          // A failed conversion returns 0 with whatever error TryGetDouble left.
          if (NumericExtensions.TryGetDouble(ref error, value, out converted) == false)
          { return 0.0; }

          sum += converted;
          sumSquares += converted * converted;
          count++;
        }
      }
      // No values gives #DIV/0!; a single value yields 0 through the population formula.
      if (count < 1)
      {
        if (error == CalcError.None)
        { error = CalcError.Div0; }
        return 0.0;
      }


      // Dividing by n squared instead of n(n-1) gives the population variance. Example: values 1
      // and 3 give sqrt((2*10 - 16)/4) = 1, and a single 5 gives sqrt(0) = 0.
      return Math.Sqrt(Math.Max(0, (count * sumSquares - sum * sum) / (count * count)));
    }
  }
}
