/*
 * Converts text typed for a numeric property into a Number ExpressionInfo, and turns such
 * expressions back into text. ConvertFrom expands shortened text, normalizes the decimal separator
 * and parses the result. When the context supplies an expression evaluator, it rejects invalid
 * expressions, keeps non-constant ones as typed, and replaces constants with their evaluated
 * double. ConvertTo gives empty text for an empty expression.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class DoubleExpressionInfoConverter : ExpressionInfoConverterBase
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string str = value as string;

			if (str != null)
			{
				str = DesignerHelpers.ExpandShortenedText(str);

				// The culture's decimal separator is rewritten to the invariant one before
				// parsing. For example, "2,5" typed under a comma culture becomes "2.5". Only text
				// that reads as a plain number in the culture is rewritten.
				string decSep = culture.NumberFormat.NumberDecimalSeparator;
				string invariantSep = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;

				double parsedNumber;
				if (decSep != invariantSep && double.TryParse(str, NumberStyles.Float, culture, out parsedNumber))
					str = str.Replace(decSep, invariantSep);

				ExpressionInfo expr = ExpressionInfo.Parse(str, ExpressionResultType.Number);

				// Without a context, or when the expanded text is empty, the parsed expression is
				// returned without any validation.
				if (context == null || string.IsNullOrEmpty(str))
					return expr;

				IExpressionEvaluatorService eval = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;

				if (eval == null)
				{
					return expr;
				}
				else
				{
					// Invalid expressions are refused before the constant check, so a malformed
					// formula is not stored.
					if (!eval.IsValid(expr))
					{
						throw new ArgumentException(CommonResources.InvalidExpressionFormat);
					}
					else if (!expr.IsConstant)
					{
						return expr;
					}
                    else
                    {
                        try
                        {
                            // A constant is evaluated as a double and reparsed from its
                            // invariant-culture text, so the stored expression holds the computed
                            // number. Any failure in this step is reported as
                            // InvalidExpressionDouble.
                            return ExpressionInfo.Parse(Convert.ToString(DesignerHelpers.Evaluate<double>(eval, expr), CultureInfo.InvariantCulture), ExpressionResultType.Number);
                        }
                        catch
                        {
                            throw new ArgumentException(CommonResources.InvalidExpressionDouble);
                        }                        
                    }
				}
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				ExpressionInfo expr = value as ExpressionInfo;

				if (expr != null)
				{
					if (DesignerHelpers.IsEmptyExpression(expr))
					{
						return string.Empty;
					}
					else if (expr.ResultType != ExpressionResultType.Number &&
						expr.ResultType != ExpressionResultType.String)
					{
						// Result types other than Number and String get a leading "=", while those
						// two show their expression text as is.
						return "=" + expr.Expression;
					}
					else
					{
						return expr.Expression;
					}
				}
				else if (value != null)
				{
					// Values that are not an ExpressionInfo fall back to ToString, and null gives
					// empty text.
					return value.ToString();
				}
				return string.Empty;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
