/*
 * Computes STDEVPA, a population standard deviation that counts logicals and text. Inside
 * single-area arguments TRUE counts as 1, FALSE and text as 0, and an error cell ends the call.
 * Other arguments must convert with TryGetDouble. The result uses the same population formula as
 * STDEVP.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/stdevpa-%E9%96%A2%E6%95%B0-d4436807-d583-4406-84bf-a22cc3304c96 
  // https://msdn.microsoft.com/en-us/library/cc321903(v=vs.110).aspx
  // STDEVPAは式の中で数値として見なされる数字，論理値，およびその他の値を計算に入れる．
  // STDEVPAは母集団全体の値を使用し標準偏差を求めるため，戻り値は母集団分散の正の平方根となる．

  /// <summary>STDEVPA</summary>
  internal class StdevpaFunction :
    NumberFunction
  {
    public StdevpaFunction()
        : base(new string[] { "STDEVPA" })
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
      // Holds the value used for a logical or text cell and is reassigned before each use.
      double logical = 0.0;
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
              logical = (argument.LogicalValue == true) ? 1 : 0;
              sum += logical;
              sumSquares += logical * logical;
              count++;
            }
            else if (argument.ValueCategory == ValueKind2.Text)
            {
              // Text adds 0 to the sums and 1 to the count.
              logical = 0.0;
              sum += logical;
              sumSquares += logical * logical;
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
          // The conversion uses a copy of the context's error and writes it back on both outcomes.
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

      // The population formula needs only one point; with no points the result is
      // #DIV/0!.
      if (count < 1)
      {
        context.Error = CalcError.Div0;
        return 0.0;
      }

      // Example: TRUE, text and 4 give values 1, 0, 4, so sqrt((3*17 - 25)/9) = sqrt(26/9) ≈
      // 1.700.
      return Math.Sqrt(Math.Max(0, (count * sumSquares - sum * sum) / (count * count)));
    }
  }
}
