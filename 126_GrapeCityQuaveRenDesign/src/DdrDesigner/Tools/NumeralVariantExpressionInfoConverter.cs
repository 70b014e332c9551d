/*
 * Converts a bounded integer choice between designer text and ExpressionInfo, accepting constants
 * only within an inclusive range that defaults to 1 to 7. ConvertFrom parses the text as an
 * Integer expression, validates it through the evaluator service when the context provides one,
 * and range-checks constants before re-storing them as invariant-culture text. GetStandardValues
 * builds the drop-down items by sending each number in the range through ConvertFromString, which
 * reaches ConvertFrom with a null context. It caps the list at 10.
 */
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.Win.Internal;
using System.Collections.Generic;
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal class NumeralVariantExpressionInfoConverter : ExpressionInfoConverterBase
    {
        /// <summary>
        /// Inclusive bounds used both to reject out-of-range constants and to build the drop-down
        /// list; the constructor does not check that min is at most max.
        /// </summary>
        private readonly int _min;
        private readonly int _max;

        public NumeralVariantExpressionInfoConverter() : this(1, 7)
        {
        }

        public NumeralVariantExpressionInfoConverter(int min, int max)
        {
            _min = min;
            _max = max;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var strVal = value as string;
            if (strVal != null)
            {
                var expr = ExpressionInfo.Parse(value as string, ExpressionResultType.Integer);
                if (context == null)
                    return expr;

                var evaluator = kl.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;

                if (evaluator != null)
                {
                    if (!evaluator.IsValid(expr))
                        throw new ArgumentException(CommonResources.InvalidExpressionFormat);

                    // Only constants are range-checked; an "=" expression is accepted here even if
                    // it could evaluate outside the range at run time.
                    if (expr.IsConstant)
                    {
                        if (expr.ResultType != ExpressionResultType.Integer)
                            throw new ArgumentException(CommonResources.InvalidExpressionNumeralVariant);

                        var intVal = Convert.ToInt32(evaluator.Evaluate(expr));
                        // With the default bounds, 3 is stored as 3 while 0 or 8 throws
                        // InvalidExpressionNumeralVariant.
                        if (intVal < _min || intVal > _max)
                            throw new ArgumentException(CommonResources.InvalidExpressionNumeralVariant);

                        return ExpressionInfo.Parse(Convert.ToString(intVal, CultureInfo.InvariantCulture), ExpressionResultType.Integer);
                    }
                    else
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

                // Unlike the integer converter, a null value is not turned into an empty string
                // here but falls through to the base converter.
                if (value != null)
                    return value.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The upper end is capped, not the item count. With bounds 1 to 20 the list is 1 to
            // 10, while bounds 12 to 20 give Min(20, 10) = 10, so the list is empty.
            const int maxMenuItemsCount = 10;
            // Items are rebuilt on each call and are ExpressionInfo objects from
            // ConvertFromString, which reaches ConvertFrom with a null context and so returns them
            // without evaluation.
            var numerals = Range(_min, Math.Min(_max, maxMenuItemsCount)).Select(i => ConvertFromString(i.ToString(CultureInfo.InvariantCulture))).ToArray();

            return new StandardValuesCollection(numerals);
        }

        /// <summary>
        /// Yields min through max inclusive, unlike Enumerable.Range which takes a count, and
        /// yields nothing when min is greater than max.
        /// </summary>
        private static IEnumerable<int> Range(int min, int max)
        {
            var i = min;
            while (i <= max)
            {
                yield return i;
                i++;
            }
        }
    }
}
