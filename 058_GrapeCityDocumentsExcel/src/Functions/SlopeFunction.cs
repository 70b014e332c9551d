/*
 * Computes SLOPE, the least-squares slope of the known y values against the known x values.
 * InterceptFunction.CheckPairOperands validates both operands, and their cell counts must match.
 * The two sequences are then read in step, so the i-th x pairs with the i-th y, and only positions
 * where both hold numbers form a pair.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
  // https://support.office.com/ja-jp/article/slope-%E9%96%A2%E6%95%B0-11fb8930-4c6c-44c8-84fc-4b88f05a08bb
  // https://msdn.microsoft.com/en-us/library/gg278058.aspx
  // SLOPE は要素数が異なるか，どちらかの配列が空である2つのデータ セット（たとえば，メモリ内にのみ存在するデータなど）に対して，ワークシート関数 SLOPE を使用している場合，エラー値 #N/A を返す．
  // 引数配列に 10 個のデータ点がある場合，算出に 10 個のデータ点が使用される．ブランク セル，あるいは数値をもたないセルが含まれていてもかまわない．
  // 引数として指定した配列または参照にテキストや論理値が格納されている場合は，それらは無視される．また，ゼロを含むセルは含まれます．
  /// <summary>SLOPE</summary>
  internal class SlopeFunction :
    NumberFunction
  {
    public SlopeFunction()
        : base(new string[] { "SLOPE" })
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
      CalcError error = CalcError.None;
      InterceptFunction.CheckPairOperands(knownY, knownX, ref error);

      if (error != CalcError.None)
      { context.Error = error; return 0.0; }

      double sumY = 0.0;
      double sumX = 0.0;
      double sumXX = 0.0;
      double sumXY = 0.0;
      int count = 0;

      // The counts include non-numeric cells, so inputs of different sizes give #N/A even when
      // their numbers alone would pair up.
      if (knownY.CountCells(CriteriaTypeFlags.All) != knownX.CountCells(CriteriaTypeFlags.All))
      { context.Error = CalcError.NA; return 0.0; }

      knownY.Reset();
      knownX.Reset();
      while (knownY.IsNumericValue() && knownX.IsNumericValue())
      {
        if (knownY.ValueCategory == ValueKind2.Number && knownX.ValueCategory == ValueKind2.Number)
        {
          sumY += knownY.NumberValue;
          sumX += knownX.NumberValue;
          sumXX += knownX.NumberValue * knownX.NumberValue;
          sumXY += knownX.NumberValue * knownY.NumberValue;
          count++;
        }
      }

      // If x's variance equal zero
      var variance = count * sumXX - sumX * sumX;
      // The variance is zero when every x is the same, or when no pair was found.
      if (variance == 0)
      {
        context.Error = CalcError.Div0; return 0.0;
      }
      // For x 1,2,3 and y 2,4,6: (3*28 - 6*12)/(3*14 - 36) = 12/6 = 2.
      return (count * sumXY - sumX * sumY) / variance;
    }
  }
}
