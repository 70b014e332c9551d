/*
 * Computes T. Text passes through, other scalar values become an empty string, errors propagate,
 * and references or arrays are first reduced to a single value. Evaluation writes into a temporary
 * Value borrowed from the context; that value is copied into the cell result and then released.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions;

// T(Value operand)
internal sealed class TFunctionExpression : NFunctionExpression
{
    public TFunctionExpression(Function function, Expression[] args) : base(function, args) { }

    protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
    {
      // AllocValue is paired with the DeallocValue call below.
      Value spillableValue = context.AllocValue();
      EvaluateAsMultiCells(context, operand, spillableValue);
      spillableValue.AssignValue(context, ref result);
      context.DeallocValue();
    }

    protected override void EvaluateAsMultiCells(EvaluationContext context, Value operand, Value result)
    {
      // Each reference or array branch overwrites operand with the value it reads. The switch then
      // runs again on that value, until text, a scalar, an error or an unsupported type ends the
      // loop.
      while (true)
      {
        switch (operand._valueType)
        {
          case ValueType.Text:
            result.SetValue(operand._text);
            return;
          case ValueType.Empty:
          case ValueType.Logical:
          case ValueType.Number:
          case ValueType.DateTime:
          case ValueType.TimeSpan:
            result.SetValue("");
            return;
          case ValueType.Error:
            context.Error = operand._error;
            return;
          case ValueType.Reference:
          case ValueType.AdjustableReference:
            {
              if (context._enableSpilledArray)
              {
                operand.ReadValueFromNonPrimitive(context);
              }
              else
              {
                // Without spilled arrays only the top-left cell is read, with a negative row or
                // column clamped to 0.
                context.GetValue(operand.GetReferenceSource(context, 0), Math.Max(0, operand._row), Math.Max(0, operand._column), operand, false);
              }
            }
            break;
          case ValueType.ValuesArray:
            operand.ReadValueFromNonPrimitive(context);
            break;
          case ValueType.MultiReference:
            {
              // Only the first area's top-left cell is read, from the operand's source or, if it
              // has none, the context's source.
              RangeReference rangeReference = operand._rangeReferences[0];
              var source = operand.ReferenceSource ?? context._contextRefSource;
              source.GetValue(context, rangeReference.Row, rangeReference.Column, operand);
            }
            break;
          case ValueType.Reference3D:
            // A reference across several sheets sets #VALUE!. A single-sheet reference reads the
            // top-left cell of its accessible range.
            if (operand.Start3DReferenceIndex != operand.End3DReferenceIndex)
            {
              context.Error = CalcError.Value;
              return;
            }
            else
            {
              var source = context.GetReferenceSource(operand.Start3DReferenceIndex);
              RangeReference rangeReference = operand.GetAccessibleReference3D(context, source);
              source.GetValue(context, rangeReference.Row, rangeReference.Column, operand);
            }
            break;
          default:
            context.Error = CalcError.Value;
            return;
        }
      }
    }
}
