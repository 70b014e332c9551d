/*
 * Computes ROWS, the height of its argument. References and value arrays report their row count,
 * scalar values count as 1, and multi-area references give #REF!. The single-cell evaluation state
 * is requested before the argument is evaluated and restored afterwards.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions;

// Rows(Expression range)
internal sealed class RowsFunctionExpression : OneArgumentFunctionExpression
{
    public RowsFunctionExpression(Function function, Expression[] args) : base(function, args) { }

    internal override bool ShouldWrapBySingleFunction(int expressionIndex)
    {
      return false;
    }

    internal override bool IsAppliedImplicitIntersection(int expressionIndex)
    {
      return false;
    }

    internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
    {
      EvaluateCoreInternal(context, result, false);
    }

    internal override void EvaluateRebuild(EvaluationContext context, Value result)
    {
      EvaluateCoreInternal(context, result, true);
    }

    private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
    {
      // This returns the previous state, which must be written back at the end so callers see it
      // unchanged.
      bool wasSingleCell = context.RequestSingleCellEvaluating();

      if (rebuild)
      {
        // Only the precedents added by the argument are marked as not reading data, because ROWS
        // depends on the range's shape alone.
        int precedentCount = context.PrecedentNodeLength;
        Argument.EvaluateRebuild(context, result);
        context.MarkPrecedentsAsAffectNoData(precedentCount);
      }
      else
      {
        Argument.EvaluateCore(context, result, true);
      }

      if (context.Error == CalcError.None)
      {
        switch (result._valueType)
        {
          // An error value becomes the context error.
          case ValueType.Error:
            context.Error = result._error;
            break;
          case ValueType.Reference:
          case ValueType.AdjustableReference:
            result.SetValue(result.GetRowCount(context));
            break;
          case ValueType.ValuesArray:
            result.SetValue(result.GetValuesArray()._rowCount);
            break;
          case ValueType.MultiReference:
            context.Error = CalcError.Reference;
            break;
          case ValueType.Logical:
          case ValueType.Number:
          case ValueType.Text:
          case ValueType.DateTime:
          case ValueType.TimeSpan:
            result.SetValue(1);
            break;
          // Any other value type sets #VALUE!.
          default:
            context.Error = CalcError.Value;
            break;
        }
      }

      context._isCalculatingSingleCellFormula = wasSingleCell;
    }
}
