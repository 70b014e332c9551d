/*
 * Evaluates ROUNDUP for one cell by converting both operands to numbers and calling the shared
 * context rounding helper with the upward flag.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions;

// RoundUp(double number, double digits)
internal sealed class RoundUpFunctionExpression : TwoArgumentsFunctionExpression
{
    public RoundUpFunctionExpression(Function function, Expression[] args) : base(function, args) { }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
    {
      double number = operand1.GetNumber(context);
      double digits = operand2.GetNumber(context);
      // true selects the upward direction; RoundDown passes false to the same helper.
      result.SetValue(context.RoundUporDown(context, number, digits, true));
    }

    /// <summary>
    /// Formatting is delegated to the base GetAutoFormattingCore.
    /// </summary>
    internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
    {
      return GetAutoFormattingCore(worksheet, row, column, out isFromCell);
    }
}
