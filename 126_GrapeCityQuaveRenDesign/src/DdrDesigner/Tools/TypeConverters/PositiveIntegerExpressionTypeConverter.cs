using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.TypeConverters
{
    internal sealed class PositiveIntegerExpressionTypeConverter : ExpressionInfoConverterBase
	{
        /// <summary>
		/// Converts a string to an expression object representing a positive integer
		/// </summary>
		/// <param name="context">The interface through which we receive design time type information</param>
		/// <param name="culture">The culture in which to perform the operation</param>
		/// <param name="value">The string to be converted to an expression object</param>
		/// <returns>The expression object created from converting the string</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Non-string input is left to the base converter, so only typed text goes through the
			// positive-integer checks below.
			string expression1 = value as string;
			if (expression1 == null)
			{
				return base.ConvertFrom(context, culture, value);
			}
			// An empty entry clears the property to the empty expression instead of being parsed.
			if (string.IsNullOrEmpty(expression1))
			{
				return ExpressionInfo.EmptyString;
			}
			ExpressionInfo expressionInfo1 = ExpressionInfo.Parse(expression1, ExpressionResultType.Integer);
			IExpressionEvaluatorService evaluatorService = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
			// Without an evaluator service, the parsed expression is returned with no validity or
			// range check.
			if (evaluatorService != null)
			{
				if (!evaluatorService.IsValid(expressionInfo1))
					throw new ArgumentException(CommonResources.InvalidExpressionFormat);
				// Only constants are range-checked; a valid expression whose value is known only
				// at run time is accepted as it is.
				if (!expressionInfo1.IsConstant)
					return expressionInfo1;
				if (expressionInfo1.ResultType != ExpressionResultType.Integer)
					throw new ArgumentException(CommonResources.InvalidExpressionInteger);
				int num = DesignerHelpers.Evaluate<int>(evaluatorService, expressionInfo1);
				// Zero and negative constants are rejected, so 0 and -3 both fail.
				if (num < 1)
					throw new ArgumentException(CommonResources.Error_MustBePositiveInteger);
				try
				{
					// The constant is rebuilt from its evaluated value in invariant culture, so
					// the stored text holds only that number.
					return ExpressionInfo.Parse(Convert.ToString(num, CultureInfo.InvariantCulture), ExpressionResultType.Integer);
				}
				catch
				{
					throw new ArgumentException(CommonResources.InvalidExpressionInteger);
				}
			}
			return expressionInfo1;
		}

		/// <summary>
		/// Converts an expression object to a string object
		/// </summary>
		/// <param name="context">The interface through which we receive design time type information</param>
		/// <param name="culture">The culture in which to perform the operation</param>
		/// <param name="value">The expression object to be converted to a string object </param>
		/// <param name="destinationType">The type to convert the expression object to</param>
		/// <returns>The string object created from converting the expression object</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				ExpressionInfo expressionInfo = value as ExpressionInfo;
				if (expressionInfo != null)
				{
					if (DesignerHelpers.IsEmptyExpression(expressionInfo))
						return string.Empty;
					// Integer expressions show as plain text; any other result type gets a leading
					// "=", so an expression "A" shows as "=A".
					if (expressionInfo.ResultType == ExpressionResultType.Integer)
						return expressionInfo.Expression;
					return "=" + expressionInfo.Expression;
				}
				if (value != null)
					return value.ToString();
				return null;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
