/*
 * Computes SLN, straight-line depreciation per period, as (cost - salvage) / life, with a guard
 * against a zero life.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions;

// Sln(double cost, double salvage, double life)
internal sealed class SlnFunctionExpression : ThreeArgumentsFunctionExpression
{
    public SlnFunctionExpression(Function function, Expression[] args) : base(function, args) { }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
    {
      double cost = context.GetValue(startIndex).GetNumber(context);
      double salvage = context.GetValue(startIndex + 1).GetNumber(context);
      double life = context.GetValue(startIndex + 2).GetNumber(context);

      // A zero life sets #DIV/0!. Example: cost 1000, salvage 100 and life 9 give 900 / 9 = 100.
      if (life == 0)
      {
        context.Error = CalcError.DivideByZero;
        return;
      }

      if (context.Error == CalcError.None)
      {
        result.SetValue(context, (cost - salvage) / life);
      }
    }

    /// <summary>
    /// Always reports format id 8, which is not taken from a cell.
    /// </summary>
    internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
    {
      isFromCell = false;
      return 8;
    }
}
