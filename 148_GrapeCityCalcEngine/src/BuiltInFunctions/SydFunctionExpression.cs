/*
 * Computes SYD, sum-of-years'-digits depreciation for period per, after validating the arguments.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions;

// Syd(double cost, double salvage, double life, double per)
internal sealed class SydFunctionExpression : MultiArgumentsFunctionExpression
{
    public SydFunctionExpression(Function function, Expression[] args) : base(function, args) { }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
    {
      double cost = context.GetValue(startIndex).GetNumber(context);
      double salvage = context.GetValue(startIndex + 1).GetNumber(context);
      double life = context.GetValue(startIndex + 2).GetNumber(context);
      double per = context.GetValue(startIndex + 3).GetNumber(context);

      if (context.Error == CalcError.None)
      {
        // Negative salvage, a life below 1, or a per that is not greater than 0 or exceeds life
        // sets #NUM!.
        if ((salvage < 0) || (life < 1) || (per <= 0) || (per > life))
        {
          context.Error = CalcError.Number;
        }
        else
        {
          // Example: cost 1000, salvage 100, life 5 and per 1 give 900 * 5 * 2 / 30 = 300.
          result.SetValue(context, (cost - salvage) * (life - per + 1) * 2 / (life * (life + 1)));
        }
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
