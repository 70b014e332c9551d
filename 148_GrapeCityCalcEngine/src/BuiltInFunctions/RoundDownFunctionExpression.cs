/*
 * Evaluates ROUNDDOWN for one cell by converting both operands to numbers and passing them to the
 * rounding helper on the context, which ROUNDUP also uses.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions;

// RoundDown(double number, double digits)
internal sealed class RoundDownFunctionExpression : TwoArgumentsFunctionExpression
{
    public RoundDownFunctionExpression(Function function, Expression[] args) : base(function, args) { }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
    {
      double number = operand1.GetNumber(context);
      double digits = operand2.GetNumber(context);
      // The final false selects the downward direction; RoundUp passes true to the same helper.
      result.SetValue(context.RoundUporDown(context, number, digits, false));
    }

    /// <summary>
    /// The result format comes from the base GetAutoFormattingCore for the same cell position.
    /// </summary>
    internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
    {
      return GetAutoFormattingCore(worksheet, row, column, out isFromCell);
    }
}
