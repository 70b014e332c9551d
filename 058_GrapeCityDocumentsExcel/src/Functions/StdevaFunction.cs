/*
 * Computes STDEVA, a sample standard deviation that counts logicals and text. Inside single-area
 * arguments TRUE counts as 1, FALSE as 0 and text as 0, while an error cell ends the call. Other
 * arguments must convert with TryGetDouble. The sums then feed the same formula STDEV uses.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/stdeva-%E9%96%A2%E6%95%B0-5ff38888-7ea5-48de-9a6d-11ed73b29e9d
  // https://msdn.microsoft.com/en-us/library/bb968766(v=vs.110).aspx
  // STDEVA は式の中で数値として見なされる数字，論理値，その他の値を計算に入れる．STDEVAは，式の中に含まれる数値として解釈される総和(VALUE)，
  // 論理値，その他の値を計算に含める．STDEVAは標本が母集団全体を代表するものであるとみなして標準偏差を求めるので，戻り値は標本分散の正の平方根となる．
  // 論理値または引数として入力された数値を示すテキストは計算に組み込まれる．
  // テキストが含まれている場合は，STDEVAによって偏差の値0が使用される．
  // 論理値のTRUEは値1を，FALSEは値0を有する．

  /// <summary>STDEVA</summary>
  internal class StdevaFunction :
    NumberFunction
  {
    public StdevaFunction()
        : base(new string[] { "STDEVA" })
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

      // With no arguments this throws an ArgumentException instead of returning an error value.
      if (arguments == null || arguments.Count < 1)
      {
        throw new ArgumentException("values");
      }

      double sum = 0.0;
      double sumSquares = 0.0;
      double count = 0.0;
      for (int index = 0; index < arguments.Count; ++index)
      {
        var argument = arguments.EvaluateAt(context, index);
        if (argument.HasSingleArea == true)
        {
          argument.Reset();
          while (argument.IsNumericValue())
          {
            if (argument.ValueCategory == ValueKind2.Number)
            {
              double number = argument.NumberValue;
              sum += number;
              sumSquares += number * number;
              count++;
            }
            else if (argument.ValueCategory == ValueKind2.Logical)
            {
              double number;
              number = (argument.LogicalValue == true) ? 1 : 0;
              sum += number;
              sumSquares += number * number;
              count++;
            }
            else if (argument.ValueCategory == ValueKind2.Text)
            {
              // Text adds nothing to the sums but raises the count, so it acts as a value of 0.
              count++;
            }
            else if (argument.ValueCategory == ValueKind2.Error)
            {
              context.Error = argument.ErrorValue;
              return 0.0;
            }
          }
        }
        else
        {
          if (argument.ValueCategory == ValueKind2.Error)
          {
            context.Error = argument.ErrorValue;
            return 0.0;
          }

          double number;
          // TryGetDouble works on a local copy of the context's error, which is written back on
          // both outcomes.
          CalcError error = context.Error;
          if (NumericExtensions.TryGetDouble(ref error, argument, out number) == false)
          {
            context.Error = error;
            return 0.0;
          }
          context.Error = error;

          sum += number;
          sumSquares += number * number;
          count++;
        }
      }

      // Fewer than two counted values give #DIV/0!.
      if (count <= 1)
      {
        context.Error = CalcError.Div0;
        return 0.0;
      }

      // Example: a range holding TRUE, text and 2 gives values 1, 0, 2, so sqrt((3*5 - 9)/(3*2)) =
      // 1.
      return Math.Sqrt(Math.Max(0, (count * sumSquares - sum * sum) / (count * (count - 1))));
    }
  }
}
