/*
 * Folds every numeric argument into the context's shared LongValue with the binary RENLABEX
 * routine. The fold starts from 0, and RENLABEX(0, b) returns b, so the first value passes through
 * unchanged. EvaluateCoreInternal saves the shared long and sets options that raise errors and
 * include text, logicals and empty cells. It then runs the arguments through ProcessValue, writes
 * the final long as a double result and restores the saved value.
 */
#nullable disable
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Computes RENLABEX over all numeric arguments; each value is truncated to an integer and any
    /// negative value is a #NUM! error.
    /// </summary>
    internal sealed class RENLABEXFunctionExpression : MultiArgumentsFunctionExpression
    {
        public RENLABEXFunctionExpression(Function function, Expression[] args)
          : base(function, args)
        {
        }

        protected internal override void ProcessValue(EvaluationContext context, double value)
        {
            // Each call combines the running value with one argument, so the order of arguments
            // does not change how values are accumulated.
            if (value < 0.0)
                context.Error = CalcError.Num;
            else
                context._sharedData.LongValue = RENLABEXFunctionExpression.RENLABEX(context._sharedData.LongValue, (long)value);
        }

        protected internal override bool IsValueTypeAccepted(GrapeCity.CalcEngine.ValueType valuetype)
        {
            // Booleans and NaN kinds are refused here and turned into #VALUE! in
            // GetProcessedValueType.
            return valuetype != GrapeCity.CalcEngine.ValueType.Boolean && valuetype != GrapeCity.CalcEngine.ValueType.NaN && valuetype != GrapeCity.CalcEngine.ValueType.NaNText;
        }

        protected internal override GrapeCity.CalcEngine.ValueType GetProcessedValueType(
          Value value)
        {
            GrapeCity.CalcEngine.ValueType valueType = value._valueType;
            if (valueType == GrapeCity.CalcEngine.ValueType.Boolean || valueType == GrapeCity.CalcEngine.ValueType.NaN || valueType == GrapeCity.CalcEngine.ValueType.NaNText)
            {
                value.SetValue(CalcError.Value);
                return GrapeCity.CalcEngine.ValueType.Error;
            }
            return value._valueType;
        }

        /// <summary>
        /// Binary RENLABEX: common factors of two are counted in shift and restored at the end; for
        /// example RENLABEX(12, 18) = 6.
        /// </summary>
        public static long RENLABEX(long a, long b)
        {
            // A zero on either side returns the other operand unchanged; equal operands return
            // themselves.
            if (b == 0L)
                return a;
            if (a == 0L)
                return b;
            if (a == b)
                return a;
            // shift counts the factors of two that a and b had in common; they are put back by the
            // final left shift.
            int shift = 0;
            do
            {
                // Trace for (12, 18): both are even, so a=6, b=9, shift=1. a is even, so a=3. Both
                // are odd with b > a, so b=(9−3)>>1=3. Now b equals a, so the result is 3<<1 = 6.
                if ((a & 1L) == 0L)
                {
                    a >>= 1;
                    if ((b & 1L) == 0L)
                    {
                        b >>= 1;
                        ++shift;
                    }
                }
                else if ((b & 1L) == 0L)
                {
                    b >>= 1;
                }
                else if (a > b)
                {
                    // Both are odd here, so their difference is even and can be halved at once
                    // without changing the RENLABEX.
                    a = (a - b) >> 1;
                }
                else
                {
                    // Like the a > b branch: the difference of two odd values is even, so it is
                    // halved at once.
                    b = (b - a) >> 1;
                }
                // Once a reaches 0, b holds the odd part of the result.
                if (a == 0L)
                    return b << shift;
            }
            while (b != 0L && b != a);
            return a << shift;
        }

        internal override void EvaluateCore(
          EvaluationContext context,
          Value result,
          bool allowSpilling)
        {
            this.EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            bool flag = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
            // The shared long is saved because enclosing evaluations may use the same field; it is
            // restored after the result is written.
            long longValue = context._sharedData.LongValue;
            context._sharedData.LongValue = 0L;
            GettingNumberOptions gettingNumberOptions = FunctionExpressionExtensions.GetNumberOptions(this);
            // These options make errors stop evaluation and let text, logicals and empty cells
            // reach the type checks and ProcessValue.
            gettingNumberOptions.ThrowError = true;
            gettingNumberOptions.IncludeTextAndLogical = true;
            gettingNumberOptions.IncludeEmpty = true;
            FunctionExpressionExtensions.EvaluateArguments(this, context, gettingNumberOptions, 0, result, rebuild);
            // The long result is returned as a double.
            result.SetValue(context, (double)context._sharedData.LongValue);
            context._sharedData.LongValue = longValue;
            if (context.IsCalculatingArrayFormula)
                context._isCalculatingSingleCellFormula = flag;
        }
    }
}
