/*
 * Converts a numeric property value between the text typed in the designer and an ExpressionInfo,
 * with "Auto" as an extra choice. ConvertFrom first parses the input as a String expression. If it
 * is the constant Auto, it stores it as an expression built from NaN. Other constants are
 * re-parsed as Double and normalized. ConvertTo reverses this by showing any NaN expression as
 * Auto. GetStandardValues offers Auto in the drop-down.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class DoubleWithAutoExpressionInfoConverter : ExpressionInfoConverterBase
    {
        /// <summary>
        /// Created on the first GetStandardValues call and then reused for the lifetime of this
        /// converter instance.
        /// </summary>
        private StandardValuesCollection _standardValues;
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var strVal = value as string;
            if (strVal != null)
            {
                // Parsed as String first so that the word Auto can be recognised before any
                // numeric parsing is tried.
                var expr = ExpressionInfo.Parse(value as string, ExpressionResultType.String);
                var evaluator = kl.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
                if (evaluator != null)
                {
                    if (!evaluator.IsValid(expr))
                        throw new ArgumentException(CommonResources.InvalidExpressionFormat);
                    // Non-constant input such as an "=" expression skips this block and is
                    // returned at the end as the String-typed parse, without any numeric check.
                    if (expr.IsConstant)
                    {
                        if (expr.ResultType != ExpressionResultType.String)
                            throw new ArgumentException(CommonResources.InvalidExpressionString);
                        if (string.Compare(expr.Expression, "Auto", StringComparison.InvariantCultureIgnoreCase)  == 0)
                        {
                            // Auto is stored as an expression built from the text NaN. ConvertTo
                            // compares against NaN case-insensitively to show it as Auto again, so
                            // the two literals must stay in step.
                            return ExpressionInfo.Parse(Convert.ToString((string)ExpressionInfo.Parse("NaN", ExpressionResultType.String), CultureInfo.InvariantCulture), ExpressionResultType.String);
                        }
                        // renvozoate with new expression type
                        expr = ExpressionInfo.Parse(value as string, ExpressionResultType.Double);

                        // The Double-typed re-parse is validated separately; text that was a valid
                        // string constant but is not a valid double expression is rejected here.
                        if (evaluator.IsValid(expr))
                        {
                            if (expr.IsConstant)
                            {
                                try
                                {
                                    // Evaluating and writing the result back with the invariant
                                    // culture stores a normalized number, so 1.50 is kept as 1.5
                                    // whatever the user's locale. Any evaluation or parse failure
                                    // is reported as an invalid double.
                                    return ExpressionInfo.Parse(Convert.ToString(kl.Evaluate<double>(evaluator, expr), CultureInfo.InvariantCulture), ExpressionResultType.Double);
                                }
                                catch
                                {
                                    throw new ArgumentException(CommonResources.InvalidExpressionDouble);
                                }
                            }
                            return expr;
                        }
                        else
                            throw new ArgumentException(CommonResources.InvalidExpressionFormat);
                    }
                    return expr;
                }
                // Without an evaluator service in the context, no validation happens and Auto is
                // not mapped to NaN; the raw String-typed parse is returned.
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

                    // String and Double expressions are shown as bare text; any other result type
                    // gets the "=" prefix that marks an expression.
                    string strVal = (expr.ResultType == ExpressionResultType.String || expr.ResultType == ExpressionResultType.Double) ? expr.Expression : "=" + expr.Expression;

                    // Tests the raw expression text rather than strVal, so the "=" prefix added
                    // above does not prevent the match, and "nan" in any case is also shown as
                    // Auto.
                    if (string.Compare(expr.Expression, "NaN", StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        return "Auto";
                    }

                    return strVal;
                }

                // Non-expression values fall back to ToString, and null becomes an empty string
                // rather than reaching the base converter.
                if (value != null)
                    return value.ToString();

                return string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// The single entry is the plain string Auto. When it is picked, it goes back through
        /// ConvertFrom and becomes the NaN expression.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (_standardValues == null)
            {
                var numerals = new string[] { "Auto" };

                _standardValues = new StandardValuesCollection(numerals);
            }

            return _standardValues;
        }
    }
}
