/*
 * Converts integer property values between designer text and ExpressionInfo. ConvertFrom parses
 * the text as an Integer expression. When an evaluator service is available, it validates the
 * expression; constants are evaluated and re-stored as their invariant-culture text. ConvertTo
 * shows Integer expressions as bare text and prefixes others with "=", and maps empty expressions
 * to an empty string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class IntegerExpressionInfoConverter : ExpressionInfoConverterBase
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var strVal = value as string;
            if (strVal != null)
            {
                var expr = ExpressionInfo.Parse(value as string, ExpressionResultType.Integer);
                // A null context means no evaluator can be looked up, so the parsed expression is
                // returned unvalidated; the base TypeConverter.ConvertFromString(string) overload
                // reaches this path.
                if (context == null)
                    return expr;

                var evaluator = kl.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
                if (evaluator != null)
                {
                    if (!evaluator.IsValid(expr))
                        throw new ArgumentException(CommonResources.InvalidExpressionFormat);
                    // Only constants are evaluated; "=" expressions are validated for syntax but
                    // returned as they are, since their value is known only at run time.
                    if (expr.IsConstant)
                    {
                        if (expr.ResultType != ExpressionResultType.Integer)
                            throw new ArgumentException(CommonResources.InvalidExpressionInteger);

                        // This evaluation sits outside the try block, so only a failure in the
                        // re-parse below is turned into InvalidExpressionInteger.
                        var result = kl.Evaluate<int>(evaluator, expr);
                        try
                        {
                            return ExpressionInfo.Parse(Convert.ToString(result, CultureInfo.InvariantCulture), ExpressionResultType.Integer);
                        }
                        catch
                        {
                            throw new ArgumentException(CommonResources.InvalidExpressionInteger);
                        }
                    }
                    return expr;
                }
                return expr;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var expr = value as ExpressionInfo;
                if (expr != null)
                {
                    if (kl.IsEmptyExpression(expr))
                        return string.Empty;

                    return expr.ResultType == ExpressionResultType.Integer ? expr.Expression : "=" + expr.Expression;
                }
                // Values that are not expressions use ToString; null gives an empty string.
                return value != null ? value.ToString() : string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
