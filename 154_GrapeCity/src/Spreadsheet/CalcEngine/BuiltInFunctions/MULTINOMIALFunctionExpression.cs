/*
 * Evaluates the spreadsheet MULTINOMIAL function: the factorial of the sum of its arguments
 * divided by the product of their factorials. EvaluateCoreInternal seeds two fields of the shared
 * evaluation data, a running product in DblValue and a running sum in Sum. It then lets the base
 * argument walker feed values through GetProcessedValueType and ProcessValue, and forms the
 * quotient at the end. The earlier contents of those shared fields are saved first and put back
 * afterwards, so an enclosing calculation that uses them sees its own values again.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <remarks>
    /// [ECMA-376 Part 1 SpreadsheetML, 18.18.14] / Multinomial Function / MULTINOMIAL / MULTINOMIAL(number1,[number2],...)
    /// </remarks>
    internal sealed class MULTINOMIALFunctionExpression : MultiArgumentsFunctionExpression
    {
        public MULTINOMIALFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// Text and logical values, and references whose 3D start and end indexes differ, are
        /// turned into the Value error in place. All other types, errors included, pass through
        /// unchanged.
        /// </summary>
        protected internal override ValueType GetProcessedValueType(Value value)
        {
            switch (value._valueType)
            {
                case ValueType.Logical:
                case ValueType.Text:
                    value.SetValue(CalcError.Value);
                    return ValueType.Error;
                case ValueType.Reference:
                    if (value.Start3DReferenceIndex != value.End3DReferenceIndex)
                    {
                        value.SetValue(CalcError.Value);
                        return ValueType.Error;
                    }

                    break;
                case ValueType.Error:
                    break;
            }

            return value._valueType;
        }

        /// <summary>
        /// Rejects text and logical value types; every other type is accepted.
        /// </summary>
        protected internal override bool IsValueTypeAccepted(ValueType valuetype)
        {
            return valuetype switch
            {
                ValueType.Logical or ValueType.Text => false,
                _ => true,
            };
        }

        protected internal override void ProcessValue(EvaluationContext context, double value)
        {
            // Non-integers are floored, so 2.9 counts as 2 both in the factorial and in the sum.
            int intValue = (int)System.Math.Floor(value);
            // 170! is the largest factorial a double can hold, so 171 and above, like any negative
            // number, set the product to zero, and EvaluateCoreInternal turns a zero product into
            // the Num error. Example: arguments 2, 3 and 4 give a product of 2! * 3! * 4! = 288
            // and a sum of 9.
            if (value >= 0 && value < 171)
                context._sharedData.DblValue *= MathOptimizer.FactorialPrecalculatedValues[intValue];
            else
                context._sharedData.DblValue = 0;
            // The floored value is added even when it is out of range, because the zero product
            // already decides the result.
            context._sharedData.Sum += intValue;
        }

        /// <summary>
        /// allowSpilling is not used; this entry point always takes the non-rebuild path.
        /// </summary>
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
            // Captured before the arguments are evaluated and written back at the end, so changes
            // the argument evaluation makes to the single-cell flag do not outlive this call.
            var isCalculatingSingleCellFormula = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
            var storedDblValue = context._sharedData.DblValue;
            double storedSum =context._sharedData.Sum;
            // Product starts at 1 and sum at 0, the neutral values for the multiplication and
            // addition done in ProcessValue.
            context._sharedData.DblValue = 1;
            context._sharedData.Sum = 0;
            var options = FunctionExpressionExtensions.GetNumberOptions(this);
            // Overrides the defaults from GetNumberOptions so that errors are thrown and text,
            // logical and empty inputs are included.
            options.ThrowError = options.IncludeTextAndLogical = options.IncludeEmpty = true;
            FunctionExpressionExtensions.EvaluateArguments(this, context, options, 0, result, rebuild);
            // Continuing the example, 9! / 288 = 362880 / 288 = 1260.
            if (context._sharedData.DblValue == 0)
                context.Error = CalcError.Num;
            else
                result.SetValue(context, context.Fact(context._sharedData.Sum) / context._sharedData.DblValue);
            context._sharedData.DblValue = storedDblValue;
            context._sharedData.Sum = storedSum;
            if (context.IsCalculatingArrayFormula)
                context._isCalculatingSingleCellFormula = isCalculatingSingleCellFormula;
        }
    }
}
