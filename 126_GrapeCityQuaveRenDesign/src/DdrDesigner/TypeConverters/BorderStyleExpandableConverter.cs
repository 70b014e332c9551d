/*
 * Converts a border-style value between a text list and a BorderStyleDesigner that holds five
 * expressions in a fixed order: Default, Left, Right, Top, Bottom. ConvertTo writes that order and
 * ConvertFrom reads it back by position. GetProperties and CreateInstance use the same five names,
 * so the order must stay the same in all four places. Each single value is converted by a new
 * EnumExpressionInfoConverter. The drop-down values are enum names wrapped as single-value
 * designers, and they are cached in the converter after the first successful lookup.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
	internal sealed class BorderStyleExpandableConverter : BaseExpandableConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Whitespace-only input counts as empty and gives a designer built from the
				// designer's default border style.
				var strValue = ((string)value).Trim();
				if (string.IsNullOrEmpty(strValue))
				{
					return new BorderStyleDesigner(DesignerDefaults.DefaultBorderStyle);
				}

				// The text is split into items by the base class for this culture. One item sets
				// only Default, two to five items fill the slots in order, and six or more are
				// rejected.
				var values = GetValuesFromList(strValue, culture);
				var valuesCount = values.Length;
				var innerConverter = new EnumExpressionInfoConverter();
				if (valuesCount == 1)
				{
					return new BorderStyleDesigner(innerConverter.ConvertFrom(context, culture, values[0], false) as ExpressionInfo);
				}

				if (valuesCount < 6)
				{
					var exp = new ExpressionInfo[5];
					for (int i = 0; i < 5; i++)
					{
						string str;
						// Missing trailing slots get the default border style text. For example,
						// "Solid, Dashed" gives Default=Solid and Left=Dashed, and Right, Top and
						// Bottom get the default style.
						if (i > valuesCount - 1)
						{
							str = (string)DesignerDefaults.BorderStyle;
						}
						else
						{
							str = values[i];
						}

						// The last argument is false only for the Default slot (i == 0) and true
						// for the four side slots.
						exp[i] = innerConverter.ConvertFrom(context, culture, str, i != 0) as ExpressionInfo;
					}
					return new BorderStyleDesigner(exp[0], exp[1], exp[2], exp[3], exp[4]);
				}

				throw new ArgumentException(CommonResources.ParameterCountMismatch);
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				var innerConverter = new EnumExpressionInfoConverter();
				if (value is ExpressionInfo)
				{
					return innerConverter.ConvertTo(context, culture, value, destinationType);
				}

				var borderStyle = value as BorderStyleDesigner;
				if (borderStyle == null)
				{
					return string.Empty;
				}

				if (culture == null)
				{
					culture = CultureInfo.CurrentUICulture;
				}

				var separator = culture.TextInfo.ListSeparator + " ";

				// When no side has its own expression, only the Default value is written, so a
				// uniform border round-trips as a single item.
				if (Utils.IsEmptyExpression(borderStyle.Left) && Utils.IsEmptyExpression(borderStyle.Right) && Utils.IsEmptyExpression(borderStyle.Top) && Utils.IsEmptyExpression(borderStyle.Bottom))
				{
					return innerConverter.ConvertTo(context, culture, borderStyle.Default, destinationType);
				}

				// Otherwise all five values are written, including empty ones, so the text always
				// has five positions that ConvertFrom can map back by index.
				var sb = new StringBuilder(50);
				sb.Append(innerConverter.ConvertTo(context, culture, borderStyle.Default, destinationType));
				sb.Append(separator);
				sb.Append(innerConverter.ConvertTo(context, culture, borderStyle.Left, destinationType));
				sb.Append(separator);
				sb.Append(innerConverter.ConvertTo(context, culture, borderStyle.Right, destinationType));
				sb.Append(separator);
				sb.Append(innerConverter.ConvertTo(context, culture, borderStyle.Top, destinationType));
				sb.Append(separator);
				sb.Append(innerConverter.ConvertTo(context, culture, borderStyle.Bottom, destinationType));

				return sb.ToString();
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return GetProperties(context, value, attributes, new[] { "Default", "Left", "Right", "Top", "Bottom" });
		}

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			return new BorderStyleDesigner
			(
				(ExpressionInfo)propertyValues["Default"],
				(ExpressionInfo)propertyValues["Left"],
				(ExpressionInfo)propertyValues["Right"],
				(ExpressionInfo)propertyValues["Top"],
				(ExpressionInfo)propertyValues["Bottom"]
			);
		}

		// Enumeration values
		private StandardValuesCollection _enumValues;

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The collection is built once per converter instance, and later calls return it
			// whatever context they pass.
			if (_enumValues == null)
			{
				try
				{
					var baseType = context.PropertyDescriptor.Attributes[typeof(ExpressionBaseTypeAttribute)];
					if (baseType == null)
					{
						// Nothing is cached on this path, so a later call for a property that has
						// the attribute can still build the list.
						return null;
					}

					var vals = Enum.GetNames(((ExpressionBaseTypeAttribute)baseType).BaseType)
										.Select(v => new BorderStyleDesigner(ExpressionInfo.FromString(v)))
										.ToArray();

					_enumValues = new StandardValuesCollection(vals);
				}
				catch (ArgumentNullException)
				{
					// If reading the enum names fails, whatever is cached is returned; that is
					// null if the list was never built.
					return _enumValues;
				}
				catch (ArgumentException)
				{
					return _enumValues;
				}
			}
			return _enumValues;
		}
	}
}
