/*
 * Computes PERCENTRANK and PERCENTRANK.INC: the relative position of a target value within a data
 * set, truncated to a number of decimal digits. EvaluateNumber walks the data once, and the
 * private Classify helper counts values below, equal to and above the target while tracking the
 * nearest neighbour on each side. Those counts pick one of three formulas, one of which
 * interpolates when the target is not in the data.
 */
using System;
using System.Linq;

/*
 * https://support.office.com/ja-jp/article/percentrank-%E9%96%A2%E6%95%B0-ec89a27f-f0bd-4cd9-a2c0-08e9ff180f4f
 * https://msdn.microsoft.com/ja-jp/library/cc300903(v=office.12)#BKMK_SyntaxPERCENTRANK
  PERCENTRANK.INC 関数

必須
array は一定の数値に関する順位をパーセンテージで返す相対的な基準を定義するデータの配列,またはセルの参照
任意
significance は，返り値に含まれる有効桁数
     省略した場合 PERCENTRANK.INC は小数点以下の3桁の値を返し，その他の場合は省略された有効桁数が使用される，。桁数が 1 より小さい場合は，#NUM! エラー値を返す。
* Arguments must be numbers, or names, arrays, or references that contain numbers.
* If array is empty, PERCENTRANK returns the #NUM! error value.
* If significance is less than 1, PERCENTRANK returns the #NUM! error value.
 * * (average case): if number is not found in array

https://www.experts-exchange.com/articles/12272/PERCENTRANK-EXC.html
https://msdn.microsoft.com/ja-jp/library/cc300514(v=office.12)#BKMK_RankingFunctions
Rank Percent function (数値の順位をパーセンテージで表示)
 */

namespace GrapeCity.Documents.Excel.Functions
{
  /// <summary>PERCENTRANK</summary>
  internal class PercentRankFunction :
    NumberFunction
  {
    public PercentRankFunction()
        : base(new string[] { "PERCENTRANK", "PERCENTRANK.INC" })
    {
      // The third operand defaults to 3 when omitted, giving three decimal digits.
      this.FixedArguments = new OperandList(
        new Operand(ArgumentValueFlags.Value),
        new Operand(ArgumentValueFlags.Number),
        new Operand(ArgumentValueFlags.Number, 3d, false, false)
      );
    }

    protected override double EvaluateNumber(
      EvalContext context,
      ArgumentReader args)
    {
      if (FunctionHelpers.AnyNull(args.EvaluateAt(context, 0), args.EvaluateAt(context, 1)))
      { context.Error = CalcError.NA; return 0.0; }

      var values = args.EvaluateAt(context, 0);
      double target = args.GetNumberAt(context, 1);
      double significance = args.GetNumberAt(context, 2);
      double scalar = double.NaN;

      // A scalar first argument is converted to one number so it can be classified like a
      // one-element data set.
      bool isScalar = FunctionHelpers.IsNumericResult(values);
      if (isScalar == true)
      {
        CalcError scalarError = CalcError.None;
        if (NumericExtensions.TryGetDouble(ref scalarError, values, out scalar) == false)
        { context.Error = CalcError.Value; return 0.0; }
      }

      // An empty data set or a significance below 1 puts #NUM! on the context; the rest of the
      // method still runs.
      if (values.CountCells(CriteriaTypeFlags.All) == 0 || significance < 1)
      { context.Error = CalcError.Num; }

      double x = target;
      int below = 0, above = 0, equal = 0;
      // lower and upper start at the target itself, which Classify treats as not yet set.
      double lower = x, upper = x;
      values.Reset();
      if (values.HasSingleArea == true)
      {
        while (values.IsNumericValue())
        {
          var cell = values.GetValue();
          if (cell.RawType == ValueKind2.Number)
          {
            Classify(cell.NumberValue, x, ref equal, ref below, ref above, ref lower, ref upper);
          }
          else if (cell.RawType == ValueKind2.Error)
          {
            context.Error = cell.ErrorValue;
            return 0.0;
          }
        }
      }
      else if (isScalar == true)
      {
        Classify(scalar, x, ref equal, ref below, ref above, ref lower, ref upper);
      }

      // A target smaller than every value (nothing below or equal) or larger than every value
      // (nothing above or equal) puts #N/A on the context.
      if (((below + equal) == 0) || (above + equal == 0))
      { context.Error = CalcError.NA; }

      // When every value equals the target the rank is 1.
      if (((above == 0) && (below == 0) && equal != 0))
      { return 1.0; }

      // Worked cases: data 1,2,3,4,5 with target 3 has one equal value, so rank = 2/4 = 0.5; data
      // 1,3,3,5 with target 3 has two, so rank = 1/(1+2+1-1) = 1/3.
      double rank;
      if (equal == 1)
      { rank = (double)below / (below + above); }
      else if (equal == 0)
      {
        // Target absent: data 1,2,4,5 and target 3 give lower 2, upper 4 and ratio 0.5, so rank =
        // (2 + 0.5 - 1)/(2 + 2 - 1) = 0.5.
        var ratio = (x - lower) / (upper - lower);
        rank = (below + ratio - 1) / (above + below - 1);
      }
      else
      { rank = (double)below / (below + equal + above - 1); }

      // Digits are capped at 15, and the rank is truncated rather than rounded: 1/3 with
      // significance 3 becomes 333/1000 = 0.333.
      int digits = (int)significance > 15 ? 15 : (int)significance;
      double scale = Math.Pow(10d, digits);
      return Math.Truncate(rank * scale) / scale;
    }

    /// <summary>
    /// lower ends as the largest value below the target and upper as the smallest value above it;
    /// the equality test against the target catches the first value found on each side.
    /// </summary>
    private static void Classify(
        double value,
        double target,
        ref int equal,
        ref int below,
        ref int above,
        ref double lower,
        ref double upper)
    {
      if (value < target)
      {
        ++below;
        if (lower == target || lower < value)
        { lower = value; }
      }
      else if (value > target)
      {
        ++above;
        if (upper == target || upper > value)
        { upper = value; }
      }
      else
      { ++equal; }
    }
  }
}
