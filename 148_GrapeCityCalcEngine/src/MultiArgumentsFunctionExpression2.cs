/*
 * Reverses the hook direction for subclasses: they implement the Value-based EvaluateAsMultiCells,
 * and the sealed per-cell method adapts it by evaluating into a temporary context value and
 * copying out one cell.
 */
using System;

namespace GrapeCity.CalcEngine
{
    internal abstract class MultiArgumentsFunctionExpression2 : MultiArgumentsFunctionExpression
    {
        public MultiArgumentsFunctionExpression2(Function function, Expression[] args)
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCells(EvaluationContext context, int startIndex, Value result, bool rebuild)
        {
            context.SetEmptyCell(result);
        }

        protected sealed override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var value = context.AllocValue();
            EvaluateAsMultiCells(context, startIndex, value, rebuild);
            // An array result contributes only its item at row 0, column 0.
            if (value._valueType == ValueType.ValuesArray)
            {
                value.AssignArrayItem(context, 0, 0, ref result);
            }
            else
            {
                value.AssignValue(context, ref result, true, true);
            }
            context.DeallocValue();
        }
    }

}
