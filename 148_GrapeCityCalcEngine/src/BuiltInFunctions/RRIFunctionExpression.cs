/*
 * Evaluates RRI for one cell. The three arguments are read as numbers from consecutive context
 * slots starting at startIndex, and context.RRI does the computation.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions;

// RRI(double nper, double pv, double fv)
internal sealed class RRIFunctionExpression : ThreeArgumentsFunctionExpression
{
    public RRIFunctionExpression(Function function, Expression[] args) : base(function, args) { }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
    {
      double nper = context.GetValue(startIndex).GetNumber(context);
      double pv = context.GetValue(startIndex + 1).GetNumber(context);
      double fv = context.GetValue(startIndex + 2).GetNumber(context);

      // A failed number conversion leaves context.Error set, and in that case the result is never
      // written.
      if (context.Error == CalcError.None)
      {
        result.SetValue(context.RRI(nper, pv, fv));
      }
    }
}
