/*
 * LCMFunctionExpression folds its argument values into a running result that is held in the
 * context's shared LongValue. EvaluateCoreInternal saves that shared value, starts the result at
 * 1, and evaluates the arguments with ThrowError, text-and-logical and empty inclusion enabled. It
 * writes out the result and then restores the saved value, which keeps any caller's use of the
 * slot intact.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class LCMFunctionExpression : MultiArgumentsFunctionExpression
    {
        public LCMFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// A negative value gives #NUM!; any other value is truncated to a long before it is
        /// combined, so 4.7 is used as 4.
        /// </summary>
        protected internal override void ProcessValue(EvaluationContext context, double value)
        {
            if (value < 0d)
            {
                context.Error = CalcError.NumberInvalid;
                return;
            }

            // Combines the running result with the new value; once a zero is combined, the result
            // stays 0 for every later value.
            context._sharedData.LongValue = LCM(context._sharedData.LongValue, (long)value);
        }

        protected internal override bool IsValueTypeAccepted(ValueType valuetype)
        {
            if (valuetype == ValueType.Boolean || valuetype == ValueType.MultiReference || valuetype == ValueType.Reference3DMulti)
                return false;

            return true;
        }

        /// <summary>
        /// Boolean, multi-area and 3D multi-sheet values are turned into a #VALUE! error in place,
        /// matching the types rejected by IsValueTypeAccepted.
        /// </summary>
        protected internal override ValueType GetProcessedValueType(Value value)
        {
            ValueType valueType = value._valueType;
            if (valueType == ValueType.Boolean || valueType == ValueType.MultiReference || valueType == ValueType.Reference3DMulti)
            {
                value.SetValue(CalcError.ValueError);
                return ValueType.Error;
            }

            return value._valueType;
        }

        /// <summary>
        /// Divides a by the value RENLABEX returns for a and b before multiplying by b; if either
        /// input is 0, the result is 0.
        /// </summary>
        private long LCM(long a, long b)
        {
            if (a == 0L || b == 0L)
                return 0L;

            return a / RENLABEXFunctionExpression.RENLABEX(a, b) * b;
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
            var formerSingleCellEvaluating = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();

            // The shared slot may be in use by an enclosing evaluation, so it is saved here and
            // put back after the result is written.
            var saved = context._sharedData.LongValue;
            context._sharedData.LongValue = 1L;
            GettingNumberOptions options = FunctionExpressionExtensions.GetNumberOptions(this);
            options.ThrowError = true;
            options.IncludeTextAndLogical = true;
            options.IncludeEmpty = true;
            FunctionExpressionExtensions.EvaluateArguments(this, context, options, 0, result, rebuild);
            // Whatever value the arguments left in the slot is written out, even when an argument
            // set an error on the context.
            result.SetValue(context, context._sharedData.LongValue);
            context._sharedData.LongValue = saved;

            if (context.IsCalculatingArrayFormula)
            {
                context._isCalculatingSingleCellFormula = formerSingleCellEvaluating;
            }
        }
    }
}
