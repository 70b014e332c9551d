/*
 * Defines two property attributes and a converter that reads them. StandardExpressionsAttribute
 * maps display labels to expressions; ExpressionConverter shows those labels in place of matching
 * values and offers them as the drop-down list. ValidatorAttribute holds a predicate that
 * ExpressionConverter applies to constant expressions converted from user input. Anything not
 * matched by a label is handled by the base expression converter.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using StandardValuesCollection = System.ComponentModel.TypeConverter.StandardValuesCollection;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
	/// <summary>
	/// Make it possible to select keyword from DropDown in the property and display multibyte text in the property.
	/// </summary>
	internal sealed class StandardExpressionsAttribute : Attribute
	{
		public StandardExpressionsAttribute(IDictionary<string, ExpressionInfo> map)
		{
			if (map == null)
			{
				throw new ArgumentNullException("map");
			}

			Map = map;
		}

		public IDictionary<string, ExpressionInfo> Map { get; private set; }
	}

	/// <summary>
	/// Define value constraints for a [ConvertFrom].
	/// </summary>
	internal class ValidatorAttribute : Attribute
	{
		private readonly Func<object, bool> _validate;

		public ValidatorAttribute(Func<object, bool> validate)
		{
			if (validate == null)
			{
				throw new ArgumentNullException("validate");
			}

			_validate = validate;
		}

		public bool Validate(object value)
		{
			return _validate(value);
		}

		public static ValidatorAttribute Int(int min, int max)
		{
			return new ValidatorAttribute(v => ValidateInt(v, min, max));
		}

		/// <summary>
		/// Rejects non-integral input before converting. For Int(0, 100), 50 and "50" pass, "5.0"
		/// and 2.5 fail, and 150 fails the inclusive range check.
		/// </summary>
		private static bool ValidateInt(object value, int min, int max)
		{
			if (value is float || value is double || value is decimal || value is string && ((string)value).Contains("."))
			{
				return false;
			}

			// Text that has no decimal point but is not a number, such as "abc", makes
			// Convert.ToInt32 throw a FormatException instead of returning false.
			var i = Convert.ToInt32(value, CultureInfo.InvariantCulture);
			return i >= min && i <= max;
		}
	}

	/// <summary>
	/// Converter that converts a value of ExpressionInfo to a string using StandardExpressionsAttribute.Map dictionary.
	/// </summary>
	internal class ExpressionConverter : ExpressionInfoConverterBase
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (context != null && value is ExpressionInfo && destinationType == typeof(string))
			{
				var attr = context.PropertyDescriptor.Attributes[typeof(StandardExpressionsAttribute)] as StandardExpressionsAttribute;
				if (attr != null)
				{
					var pair = attr.Map.FirstOrDefault(x => object.Equals(x.Value, (ExpressionInfo)value));
					if (!string.IsNullOrEmpty(pair.Key))
					{
						return pair.Key;
					}
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			ExpressionInfo expr;
			var attr = context.PropertyDescriptor.Attributes[typeof(StandardExpressionsAttribute)] as StandardExpressionsAttribute;
			// A string that exactly matches a label becomes that label's expression; everything
			// else is parsed by the base converter.
			if (!(value is string) || attr == null || !attr.Map.TryGetValue((string)value, out expr))
			{
				expr = base.ConvertFrom(context, culture, value) as ExpressionInfo;
			}

			// Validation runs only for constant expressions, and only when both a
			// ValidatorAttribute and an IExpressionEvaluatorService are available. Otherwise the
			// expression is returned unchecked.
			if (expr != null && expr.IsConstant)
			{
				var validator = context.PropertyDescriptor.Attributes[typeof(ValidatorAttribute)] as ValidatorAttribute;
				if (validator != null)
				{
					var evaluator = context.GetDesignService<IExpressionEvaluatorService>();
					if (evaluator != null)
					{
						var evaluated = evaluator.Evaluate(expr);
						if (!validator.Validate(evaluated))
						{
							// A constant that fails its validator is reported as an invalid
							// expression format, so no expression is returned.
							throw new ArgumentException(CommonResources.InvalidExpressionFormat);
						}
					}
				}
			}

			return expr;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			var attr = context.PropertyDescriptor.Attributes[typeof(StandardExpressionsAttribute)] as StandardExpressionsAttribute;
			// When the attribute is present, the drop-down is offered only if the map has at least
			// one entry.
			return attr == null ? base.GetStandardValuesSupported(context) : attr.Map.Count > 0;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var attr = context.PropertyDescriptor.Attributes[typeof(StandardExpressionsAttribute)] as StandardExpressionsAttribute;
			// The items are the map's expressions, not its labels; ConvertTo turns each one back
			// into its label for display.
			return attr == null ? base.GetStandardValues(context) : new StandardValuesCollection(attr.Map.Values.ToArray());
		}
	}
}
