/*
 * Computes STANDARDIZE as (x - mean) / standardDev.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions;

// Standardize(double x, double mean, double standardDev)
internal sealed class StandardizeFunctionExpression : ThreeArgumentsFunctionExpression
{
    public StandardizeFunctionExpression(Function function, Expression[] args) : base(function, args) { }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
    {
      double x = context.GetValue(startIndex).GetNumber(context);
      double mean = context.GetValue(startIndex + 1).GetNumber(context);
      double standardDev = context.GetValue(startIndex + 2).GetNumber(context);

      // A zero or negative deviation sets #NUM!. Example: x 5, mean 3 and deviation 2 give 1.
      if (standardDev <= 0)
      {
        context.Error = CalcError.Number;
      }
      else
      {
        result.SetValue(context, (x - mean) / standardDev);
      }
    }
}
