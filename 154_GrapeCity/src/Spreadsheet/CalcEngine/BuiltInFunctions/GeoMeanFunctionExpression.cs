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
                context._sharedData.DblValue *= value;
                ++context._sharedData.Count;
            }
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
            // The shared product and count are saved and restored, as nested calls use the same
            // fields.
            double dblValue = context._sharedData.DblValue;
            int count = context._sharedData.Count;
            context._sharedData.DblValue = 1.0;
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
                // The product is raised to 1/n; values 2 and 8 give (16)^(1/2) = 4. A very long or
                // large product can overflow the double before the root is taken.
                result.SetValue(context, Math.Pow(product, 1.0 / valueCount));
            }
            context._sharedData.DblValue = dblValue;
            context._sharedData.Count = count;
            if (context.IsCalculatingArrayFormula)
                context._isCalculatingSingleCellFormula = flag;
        }
    }
}
