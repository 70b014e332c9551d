/*
 * Computes SWITCH. Argument 0 is compared with the value arguments at odd indices, and the first
 * equal one returns the result argument that follows it. When the argument count is even, the last
 * argument is the default; with no match and no default the result is #N/A. An error in the
 * switched value, or in a value reached before a match, stops evaluation with that error.
 */
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine.BuiltInFunctions;

// =Switch(A1, 1, 100, 2, 200, 300)
internal sealed class SwitchFunctionExpression : MultiArgumentsFunctionExpression
{
    public SwitchFunctionExpression(Function function, Expression[] args) : base(function, args) { }

    /// <summary>
    /// Result arguments at even non-zero indices are never wrapped. Argument 0 and odd indices
    /// follow the base rule.
    /// </summary>
    internal override bool ShouldWrapBySingleFunction(int expressionIndex)
    {
      if (expressionIndex != 0)
      {
        if ((expressionIndex & 1) == 0)
        {
          return false;
        }
      }

      return base.ShouldWrapBySingleFunction(expressionIndex);
    }

    /// <summary>
    /// Implicit intersection uses the same split: results at even non-zero indices are excluded,
    /// and all other arguments follow the base rule.
    /// </summary>
    internal override bool IsAppliedImplicitIntersection(int expressionIndex)
    {
      if (expressionIndex != 0)
      {
        if ((expressionIndex & 1) == 0)
        {
          return false;
        }
      }

      return base.IsAppliedImplicitIntersection(expressionIndex);
    }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
    {
      var expressionToSwitch = context.GetValue(startIndex);
      // Non-primitive values are read as primitives before the comparison.
      if (expressionToSwitch._valueType >= ValueType.Object)
      {
        expressionToSwitch.ReadValueFromNonPrimitive(context);
      }

      if (expressionToSwitch._valueType == ValueType.Error)
      {
        context.SetErrorDirect(expressionToSwitch._error);
        return;
      }
      else
      {
        // The context error is cleared before the value and result pairs are scanned.
        context.SetErrorDirect(CalcError.None);
      }

      // The i++ inside GetValue steps from a value to its result, and last keeps a result slot
      // after every value. Example: 6 arguments at startIndex 0 give last 5, pairs (1,2) and
      // (3,4), and argument 5 as the default.
      for (int i = startIndex + 1, last = ExpressionCount + startIndex - 1; i < last; i++)
      {
        var val = context.GetValue(i++);
        if (val._valueType >= ValueType.Object)
        {
          val.ReadValueFromNonPrimitive(context, false);
        }

        if (val._valueType == ValueType.Error)
        {
          context.SetErrorDirect(val._error);
          return;
        }

        int comparison = expressionToSwitch.CompareTo(context, val);
        if (comparison == 0)
        {
          var resultValue = context.GetValue(i);
          if (resultValue._valueType >= ValueType.Object)
          {
            resultValue.ReadValueFromNonPrimitive(context, true);
          }

          resultValue.AssignValue(context, ref result);
          return;
        }
      }

      // An even argument count means a trailing default exists.
      if (ExpressionCount % 2 == 0)
      {
        var value = context.GetValue(startIndex + ExpressionCount - 1);
        value.AssignValue(context, ref result);
      }
      else
      {
        context.Error = CalcError.NotAvailable;
      }
    }
}
