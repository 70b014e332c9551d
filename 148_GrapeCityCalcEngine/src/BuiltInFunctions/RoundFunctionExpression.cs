/*
 * Evaluates ROUND for one cell. Both operands become numbers, an oversized digit count
 * short-circuits, and otherwise context.Round produces the value, which is stored together with
 * the context.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions;

// Round(double number, double digits)
internal sealed class RoundFunctionExpression : TwoArgumentsFunctionExpression
{
    public RoundFunctionExpression(Function function, Expression[] args) : base(function, args) { }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
    {
      double number = operand1.GetNumber(context);
      double digits = operand2.GetNumber(context);

      // A digit count above this fixed bound gives 0 directly, and context.Round is not called.
      if (digits > 2147483637d)
      {
        result.SetValue(0d);
        return;
      }

      number = context.Round(number, digits);
      result.SetValue(context, number);
    }

    /// <summary>
    /// Formatting is delegated to the base GetAutoFormattingCore.
    /// </summary>
    internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
    {
      return GetAutoFormattingCore(worksheet, row, column, out isFromCell);
    }
}
