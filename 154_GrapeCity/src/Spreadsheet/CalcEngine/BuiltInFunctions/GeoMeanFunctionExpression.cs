#nullable disable
using GrapeCity.CalcEngine;
using System;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Computes GEOMEAN: the n-th root of the product of n positive values.
    /// </summary>
    internal sealed class GeoMeanFunctionExpression : MultiArgumentsFunctionExpression
    {
        // 2^300. Whole factors of it are moved out of the running product into a count.
        internal const double Scale = 2.037035976334486E+90;

        public GeoMeanFunctionExpression(Function function, Expression[] args)
          : base(function, args)
        {
        }

        protected internal override void ProcessValue(EvaluationContext context, double value)
        {
            // Zero or negative values make the geometric mean undefined, so they are a #NUM!
            // error.
            if (value <= 0.0)
            {
                context.Error = CalcError.Num;
            }
            else
            {
                context._sharedData.DblValue = Multiply(context._sharedData.DblValue, value, ref context._sharedData.LongValue);
                ++context._sharedData.Count;
            }
        }

        /// <summary>
        /// Multiplies value into product. Whole factors of 2^300 are moved out into scale, so the
        /// product stays between 2^-600 and 2^600 and cannot overflow or underflow; a product
        /// inside that range is the plain product.
        /// </summary>
        internal static double Multiply(double product, double value, ref long scale)
        {
            for (; value > Scale; value /= Scale)
                scale++;
            for (; value > 0 && value < 1 / Scale; value *= Scale)
                scale--;
            product *= value;
            if (product > Scale * Scale)
            {
                product /= Scale;
                scale++;
            }
            else if (product > 0 && product < 1 / (Scale * Scale))
            {
                product *= Scale;
                scale--;
            }
            return product;
        }

        protected internal override bool IsValueTypeAccepted(GrapeCity.CalcEngine.ValueType valuetype)
        {
            // Text is not accepted but reports no error, so text values are skipped.
            return valuetype != GrapeCity.CalcEngine.ValueType.Text;
        }

        internal override CalcError GetUnacceptedValueTypeError(GrapeCity.CalcEngine.ValueType type)
        {
            return type != GrapeCity.CalcEngine.ValueType.Text ? base.GetUnacceptedValueTypeError(type) : CalcError.None;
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
            // The shared product, its factors of 2^300 and count are saved and restored, as nested
            // calls use the same fields.
            double dblValue = context._sharedData.DblValue;
            long longValue = context._sharedData.LongValue;
            int count = context._sharedData.Count;
            context._sharedData.DblValue = 1.0;
            context._sharedData.LongValue = 0;
            context._sharedData.Count = 0;
            GettingNumberOptions printOptions = GettingNumberOptions.Default;
            printOptions.AllowEmpty = false;
            FunctionExpressionExtensions.EvaluateArguments(this, context, printOptions, 0, result, rebuild);
            // With no numbers counted there is no mean, so #NUM! is reported.
            if (context._sharedData.Count == 0)
            {
                context.Error = CalcError.Num;
            }
            else
            {
                double product = context._sharedData.DblValue;
                int valueCount = context._sharedData.Count;
                // The product is raised to 1/n; values 2 and 8 give (16)^(1/2) = 4. The factors of
                // 2^300 moved out of it are put back as (2^300)^(k/n).
                result.SetValue(context, Math.Pow(product, 1.0 / valueCount) * Math.Pow(Scale, (double)context._sharedData.LongValue / valueCount));
            }
            context._sharedData.DblValue = dblValue;
            context._sharedData.LongValue = longValue;
            context._sharedData.Count = count;
            if (context.IsCalculatingArrayFormula)
                context._isCalculatingSingleCellFormula = flag;
        }
    }
}
