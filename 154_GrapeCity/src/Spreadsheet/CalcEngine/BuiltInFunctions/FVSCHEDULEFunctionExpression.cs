/*
 * Compounds a principal (first argument) through a schedule of rates (second argument).
 * EvaluateAsMultiCellsCore puts the principal into the context's shared DblValue and sends the
 * schedule through EvaluateArguments, which calls ProcessValue once per accepted rate, each step
 * multiplying the running value by (1 + rate). The shared value is saved before and restored
 * after, so an enclosing evaluation that uses the same field keeps its value. Booleans, text and
 * NaN kinds among the rates become #VALUE!.
 */
#nullable disable
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal class FvScheduleFunctionExpression : TwoArgumentsFunctionExpression
    {
        public FvScheduleFunctionExpression(Function function, Expression[] args)
          : base(function, args)
        {
        }

        protected internal override bool IsValueTypeAccepted(GrapeCity.CalcEngine.ValueType valuetype)
        {
            return valuetype != GrapeCity.CalcEngine.ValueType.Boolean && valuetype != GrapeCity.CalcEngine.ValueType.NaN && valuetype != GrapeCity.CalcEngine.ValueType.NaNText;
        }

        internal override bool IsNaNTextAccepted() => false;

        protected internal override GrapeCity.CalcEngine.ValueType GetProcessedValueType(
          Value value)
        {
            GrapeCity.CalcEngine.ValueType valueType = value._valueType;
            // Text passes IsValueTypeAccepted above, yet it is still turned into #VALUE! here.
            if (valueType == GrapeCity.CalcEngine.ValueType.Boolean || valueType == GrapeCity.CalcEngine.ValueType.Text || valueType == GrapeCity.CalcEngine.ValueType.NaN || valueType == GrapeCity.CalcEngine.ValueType.NaNText)
            {
                value.SetValue(CalcError.Value);
                return GrapeCity.CalcEngine.ValueType.Error;
            }
            return value._valueType;
        }

        internal sealed override bool IsSingleCellAllowable(
          EvaluationContext context,
          int expressionIndex,
          int firstArgResultIndex)
        {
            // Only the principal (index 0) may be reduced to a single cell; the schedule is read
            // whole.
            return expressionIndex == 0;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => false;

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => false;

        protected internal override void ProcessValue(EvaluationContext context, double value)
        {
            // For example, with principal 100 and rates 0.1 and 0.2 the running value goes 100 →
            // 110 → 132.
            context._sharedData.DblValue *= value + 1.0;
        }

        protected override void EvaluateAsMultiCellsCore(
          EvaluationContext context,
          Value operand1,
          Value operand2,
          ref CellValue result)
        {
            double oneCellAvailableNumberExceptLogical = operand1.GetOneCellAvailableNumberExceptLogical(context);
            // The enclosing value is saved here and put back after the result is set; skipping
            // that would corrupt any caller that uses the same field.
            double dblValue = context._sharedData.DblValue;
            context._sharedData.DblValue = oneCellAvailableNumberExceptLogical;
            // Argument processing starts at index 1, so the principal is never multiplied in as a
            // rate.
            FunctionExpressionExtensions.EvaluateArguments(this, context, FunctionExpressionExtensions.GetNumberOptions(this), 1, operand2, false);
            result.SetValue(context, context._sharedData.DblValue);
            context._sharedData.DblValue = dblValue;
        }

        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            // The per-cell evaluation is redone only when the principal involves a reference.
            return this.FirstArgument.ContainsReference();
        }
    }
}
