/*
 * Negates one argument per cell: the operand is read as a logical value and the inverted boolean
 * is stored as that cell's result.
 */
using System.Runtime.CompilerServices;

namespace GrapeCity.CalcEngine
{
    internal sealed class NotFunctionExpression : OneArgumentFunctionExpression
    {
        public NotFunctionExpression(Function function, Expression[] args) : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            result.SetValue(!operand.GetLogical(context, true));
        }
    }
}
