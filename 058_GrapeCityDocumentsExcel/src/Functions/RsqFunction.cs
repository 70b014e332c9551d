using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/rsq-%E9%96%A2%E6%95%B0-d7161715-250d-4a01-b80d-a8364f2be08f
  // https://msdn.microsoft.com/en-us/library/gg278056.aspx
  // 比較する引数 known_y と known_x を引数配列で指定された 2 つのデータセットで，それぞれのデータ点の数が等しくなっていない場合（それらが空のセルである場合）
  //  は，RSQ は #N/A エラーを返す．
  // 10 データ点を含む引数配列では，算出に 10 個のデータ点が使用される．ブランク セル，あるいは数値をもたないセルが含まれているかどうかは関係ない．
  // Arguments of array or reference type that contain text, logical values, or empty cells are ignored; however, cells with the value zero are included.
  // If x's variance equal zero, RSQ returns the #DIV/0! error value.

  // If either array has no data, RSQ returns the #DIV/0! error value
  //https://msdn.microsoft.com/ja-jp/library/gg278056(v=vs.110)#BKMK_SyntaxRSQ

  /// <summary>RSQ</summary>
  internal class RsqFunction :
    NumberFunction
  {
    public RsqFunction()
        : base(new string[] { "RSQ" })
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
      var knownY = args.EvaluateAt(context, 0);
      var knownX = args.EvaluateAt(context, 1);
      if (FunctionHelpers.AnyNull(knownX, knownY))
      { context.Error = CalcError.Value; return 0.0; }

      if (knownX.AreaCount != 1 || knownY.AreaCount != 1)
      { context.Error = CalcError.Value; return 0.0; }

      if (FunctionHelpers.IsNumericResult(knownX) && FunctionHelpers.IsNumericResult(knownY))
      {
        if (knownX.ValueType != ValueKind2.Number || knownY.ValueType != ValueKind2.Number)
        {
          context.Error = CalcError.Value; return 0.0;
        }
      }
      double sumX = 0.0;
      double sumY = 0.0;
      double sumXX = 0.0;
      double sumYY = 0.0;
      double sumXY = 0.0;
      int count = 0;

      if (knownY.CountCells(CriteriaTypeFlags.All) != knownX.CountCells(CriteriaTypeFlags.All))
      { context.Error = CalcError.NA; return 0.0; }

      double x, y;

      knownY.Reset();
      knownX.Reset();
      CalcError error = context.Error;
      // Cursors advance together. Non-number cells in a range skip the whole pair, which keeps x
      // and y positionally aligned.
      while (knownY.IsNumericValue() && knownX.IsNumericValue())
      {
        if (knownX.RefKind == ReferenceKind2.Reference && knownX.ValueCategory != ValueKind2.Number)
        { continue; }
        if (knownY.RefKind == ReferenceKind2.Reference && knownY.ValueCategory != ValueKind2.Number)
        { continue; }

        if (knownX.RefKind == ReferenceKind2.Reference)
        { x = knownX.NumberValue; }
        else if (NumericExtensions.TryGetDouble(ref error, knownX, out x) == false)
        { continue; }

        if (knownY.RefKind == ReferenceKind2.Reference)
        { y = knownY.NumberValue; }
        else if (NumericExtensions.TryGetDouble(ref error, knownY, out y) == false)
        { continue; }

        sumX += x;
        sumY += y;
        sumXX += x * x;
        sumYY += y * y;
        sumXY += x * y;
        count++;
      }
      context.Error = error;

      // https://msdn.microsoft.com/en-us/library/gg278056(v=vs.110).aspx
      // If x's variance equal zero
      double denominator = Math.Sqrt((count * sumXX - sumX * sumX) * (count * sumYY - sumY * sumY));
      // Zero variance in either series, or no pairs at all, makes the denominator zero, which
      // gives #DIV/0!.
      if (denominator == 0)
      {
        context.Error = CalcError.Div0; return 0.0;
      }

      double correlation = (count * sumXY - sumX * sumY) / denominator;

      // R squared is the square of the Pearson correlation over the same pairs.
      return correlation * correlation;
    }
  }
}
