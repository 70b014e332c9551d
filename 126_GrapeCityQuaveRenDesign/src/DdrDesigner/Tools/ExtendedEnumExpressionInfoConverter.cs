/*
 * Base for converters whose property takes either a name from the list returned by GetPseudoEnums
 * or an expression. ConvertFrom maps empty text to the subclass default. When an evaluator is
 * available, it validates the expression and requires any constant to match a listed name,
 * ignoring case. GetStandardValues offers the same names as String expressions, built once per
 * converter instance.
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
	internal abstract class ExtendedEnumExpressionInfoConverter : ExpressionInfoConverterBase
	{
		private StandardValuesCollection _standardValues;

		protected abstract string[] GetPseudoEnums();
		protected abstract ExpressionInfo GetDefaultExpression(ITypeDescriptorContext context);

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string str = value as string;
			if (str != null)
			{
				if (string.IsNullOrEmpty((string)value))
				{
					return GetDefaultExpression(context);
				}
				ExpressionInfo expr = ExpressionInfo.FromString((string)value);

				if (context == null)
					return expr;

				IExpressionEvaluatorService eval = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;

				if (eval != null)
				{
					if (!eval.IsValid(expr))
					{
						throw new ArgumentException(CommonResources.InvalidExpressionFormat);
					}
					// A constant whose value is not a string gives null here, which matches no
					// name and so ends in the error below.
					var val = eval.Evaluate(expr) as string;
					if (expr.IsConstant)
					{
						foreach (var pEnum in GetPseudoEnums())
							if (string.Compare(pEnum, val, true, CultureInfo.InvariantCulture) == 0)
								return ExpressionInfo.Parse(pEnum, ExpressionResultType.String);
                        // The error lists the allowed names, joined by the culture's list
                        // separator plus a space.
                        var enums = string.Join(culture.TextInfo.ListSeparator + " ", GetPseudoEnums());
                        throw new ArgumentException(CommonResources.InvalidExpressionEnumerator + enums);
                    }
				}

				return expr;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// GetPseudoEnums is read only on the first call, and later calls reuse the cached
			// collection.
			if (_standardValues == null)
			{
				var arr = GetPseudoEnums();
				var arrEx = new object[arr.Length];
				var i = 0;
				foreach (var existing in arr)
					arrEx[i++] = ExpressionInfo.Parse(existing, ExpressionResultType.String);
				_standardValues = new StandardValuesCollection(arrEx);
			}

			return _standardValues;
		}
	}
}
