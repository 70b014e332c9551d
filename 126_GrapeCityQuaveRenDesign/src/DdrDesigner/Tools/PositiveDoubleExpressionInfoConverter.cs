/*
 * Adds a non-negative check to the double converter. After the base conversion, a constant
 * expression is evaluated, and a negative value raises ArgumentOutOfRangeException.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class PositiveDoubleExpressionInfoConverter : DoubleExpressionInfoConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			ExpressionInfo result = (ExpressionInfo)base.ConvertFrom(context, culture, value);

			if (context == null)
				return result;

			var evaluator = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IExpressionEvaluatorService), context) as IExpressionEvaluatorService;
			if (evaluator != null && result != null)
			{
				if (result.IsConstant)
				{
					double val = DesignerHelpers.Evaluate<double>(evaluator, result);
					// Zero passes: "-0.5" is rejected while "0" is accepted. Non-constant
					// expressions are not checked.
					if (val < 0)
					{
						// The exception carries the property name and message only when the
						// context has a property descriptor.
						if (context.PropertyDescriptor == null)
							throw new ArgumentOutOfRangeException();
						throw new ArgumentOutOfRangeException(context.PropertyDescriptor.Name, CommonResources.RequireNonNegativeValue);
					}
				}
			}

			return result;
		}
	}
}
