/*
 * Provides one shared slicer placeholder that evaluates to empty text. When unparsed it writes
 * nothing, except while the engine is exporting.
 */
#nullable disable

using System.Text;

namespace GrapeCity.CalcEngine
{
  /// <summary>
  /// Specifies a slicer item value.
  /// </summary>
  internal sealed class SlicerExpression : ConstantExpression<string>
  {
    public static SlicerExpression Instance;

    static SlicerExpression()
    {
      Instance = new SlicerExpression();
    }

    private SlicerExpression() : base(string.Empty, ExpressionTypes.String, ExpressionFlags.Text)
    {
    }


    internal protected override void Unparse(FormulaEngine engine, StringBuilder sb)
    {
      // While exporting, writes the shared NotAvailable error node, which carries no whitespace,
      // in place of the slicer.
      if (engine.IsExporting)
        ErrorExpression.Get(CalcError.NotAvailable).Unparse(engine, sb);
    }

    internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
    {
      return false;
    }

    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      result.SetValue(string.Empty);
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      result.SetValue(string.Empty);
    }
  }
}
