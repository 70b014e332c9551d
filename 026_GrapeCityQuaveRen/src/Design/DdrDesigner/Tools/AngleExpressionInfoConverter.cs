/*
 * Lets a property grid offer four preset angles and turns typed text into an angle expression.
 * String input is parsed as an expression. When the context supplies an evaluator service, the
 * expression is validated, and a constant one is evaluated and rebuilt as an invariant-culture
 * float. Non-string input goes to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Converter of ExpressionInfo for Angle value.
	/// </summary>
	internal sealed class AngleExpressionInfoConverter : ExpressionInfoConverterBase
	{
		/// <summary>
		/// Built on the first GetStandardValues call and reused by every later call.
		/// </summary>
		private StandardValuesCollection _standardValues;
		/// <summary>
		/// Gets Angle values.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (_standardValues == null)
			{
				float[] values = new float[] { 0f, 90f, 180f, 270f };
				_standardValues = new StandardValuesCollection(values);
			}
			return _standardValues;
		}

		/// <summary>
		/// Returns whether this object supports a standard set of values that can be picked from a list, using the specified context.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Converts the specified value to the ExpressionInfo.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, false);
		}

		/// <summary>
		/// isNullable lets an empty expression through unchecked; the public ConvertFrom override
		/// passes false.
		/// </summary>
		internal object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value, bool isNullable)
		{
			if (!(value is string))
			{
				return base.ConvertFrom(context, culture, value);
			}
			ExpressionInfo newExp = ExpressionInfo.FromString(value as string);
			// Without a context no evaluator service can be looked up, so the parsed expression is
			// returned unvalidated.
			if (context == null)
			{
				return newExp;
			}

			if (Utils.IsEmptyExpression(newExp) && isNullable)
			{
				return newExp; //nullable
			}

			GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService expSvc = Utils.GetServiceFromTypeDescriptorContext(typeof(GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService), context) as GrapeCity.QuaveRen.Expressions.IExpressionEvaluatorService;
			if (expSvc == null)
			{
				return newExp;
			}

			if (!expSvc.IsValid(newExp))
			{
				throw new ArgumentException(CommonResources.InvalidExpressionFormat);
			}

			// A non-constant expression is returned as written, with no numeric parsing.
			if (!newExp.IsConstant)
			{
				return newExp;
			}

			// The evaluated constant is cast to string, and the culture's decimal separator is
			// swapped for the invariant one, so "22,5" under a comma culture becomes "22.5" before
			// parsing.
			string strVal = ((string)expSvc.Evaluate(newExp)).ToLower(culture);
			string currentCultureSeparator = culture.NumberFormat.NumberDecimalSeparator;
			string invariableSeparator = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
			if (currentCultureSeparator != invariableSeparator)
			{
				strVal = strVal.Replace(currentCultureSeparator, invariableSeparator);
			}
			float angle;
			if (float.TryParse(strVal, NumberStyles.Float, CultureInfo.InvariantCulture, out angle))
			{
				// The expression is rebuilt from the parsed float and typed as Float, so "45.0"
				// comes back as "45".
				return ExpressionInfo.Parse(angle.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			}
			// A constant that evaluates to text which is not a number fails with the same message
			// as an invalid expression.
			throw new ArgumentException(CommonResources.InvalidExpressionFormat);
		}
	}
}
