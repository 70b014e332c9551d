/*
 * Converts padding and border-color designer values to and from delimited text, and lets a
 * property grid expand them into per-side sub-properties. ConvertFrom splits the text with
 * GetValuesFromList, converts each item through a per-side expression converter, and fills any
 * missing trailing items with designer defaults. ConvertTo writes the sides in the same order that
 * ConvertFrom reads them, so text can round-trip. CreateInstance rebuilds a value from the edited
 * sub-properties, keyed by the names listed in GetProperties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Drawing.Design;
using System.Text;

using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;

using DesignerDefaults=GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DesignerDefaults;
using ExpressionInfo=GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Four-sided padding in which each side is a length expression, in the order left, right, top,
	/// bottom.
	/// </summary>
	internal sealed class PaddingRootConverter : BaseExpandableConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if(value is string)
			{
				string strValue = ((string)value).Trim();
				if(!string.IsNullOrEmpty(strValue))
				{
					string[] values = GetValuesFromList(strValue, culture);
					int nArgCount = values.Length;

					LengthExpressionInfoConverter converter = new LengthExpressionInfoConverter();
					ExpressionInfo[] paddings = new ExpressionInfo[4];

					// Up to four items are accepted, and any the text leaves out take the default.
					// For example, "2pt, 4pt" gives Left=2pt and Right=4pt, while Top and Bottom
					// get DesignerDefaults.Padding.
					if (nArgCount >= 5)
						throw new ArgumentException(CommonResources.ParameterCountMismatch);

					for(int i=0; i<4; ++i)
					{
						// An index past the last supplied item means the text omitted that side,
						// so the default padding string is converted in its place.
						string arg = (i > nArgCount - 1)? (string)DesignerDefaults.Padding: values[i];
						// The "as" cast leaves the side null if the converter returns something
						// other than an ExpressionInfo.
						paddings[i] = converter.ConvertFrom(context, culture, arg) as ExpressionInfo;
					}
					return new DdrDesigner.Designers.PaddingDesigner(paddings[0], paddings[1], paddings[2], paddings[3]);
				}
				// Empty or whitespace-only text gives every side the default padding.
				return new DdrDesigner.Designers.PaddingDesigner(DesignerDefaults.Padding, DesignerDefaults.Padding, DesignerDefaults.Padding, DesignerDefaults.Padding);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				DdrDesigner.Designers.PaddingDesigner padding = value as DdrDesigner.Designers.PaddingDesigner;
				if (padding != null)
				{
					if (culture == null)
						culture = CultureInfo.CurrentUICulture;

					// The culture's list separator plus a space joins the items. With a comma
					// separator the output looks like "2pt, 4pt, 1pt, 0pt", in left, right, top,
					// bottom order.
					string text = culture.TextInfo.ListSeparator + " ";

					StringBuilder sb = new StringBuilder(30);
					DdrDesigner.Designers.PaddingDesigner paddingDesigner = (DdrDesigner.Designers.PaddingDesigner)value;
					LengthExpressionInfoConverter converter = new LengthExpressionInfoConverter();
					sb.Append(converter.ConvertTo(context, culture, paddingDesigner.Left, typeof(string)));
					sb.Append(text);
					sb.Append(converter.ConvertTo(context, culture, paddingDesigner.Right, typeof(string)));
					sb.Append(text);
					sb.Append(converter.ConvertTo(context, culture, paddingDesigner.Top, typeof(string)));
					sb.Append(text);
					sb.Append(converter.ConvertTo(context, culture, paddingDesigner.Bottom, typeof(string)));
					return sb.ToString();
				}
				// Any value that is not a PaddingDesigner, including null, becomes an empty
				// string.
				return string.Empty;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// These names must match the keys that CreateInstance reads back from propertyValues.
			return base.GetProperties(context, value, attributes, new string[4]
			{
				"Left",
				"Right",
				"Top",
				"Bottom"
			});
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Each side that is edited to an empty expression falls back to the default padding on
			// its own. The constructor still takes left, right, top, bottom, regardless of the
			// order the sides are read here.
			ExpressionInfo top = (ExpressionInfo)propertyValues["Top"];
			if (DesignerHelpers.IsEmptyExpression(top))
			{
				top = DesignerDefaults.Padding;
			}
			ExpressionInfo bottom = (ExpressionInfo)propertyValues["Bottom"];
			if (DesignerHelpers.IsEmptyExpression(bottom))
			{
				bottom = DesignerDefaults.Padding;
			}
			ExpressionInfo left = (ExpressionInfo)propertyValues["Left"];
			if (DesignerHelpers.IsEmptyExpression(left))
			{
				left = DesignerDefaults.Padding;
			}
			ExpressionInfo right = (ExpressionInfo)propertyValues["Right"];
			if (DesignerHelpers.IsEmptyExpression(right))
			{
				right = DesignerDefaults.Padding;
			}
			return new DdrDesigner.Designers.PaddingDesigner(left, right, top, bottom);
		}
	}

	/// <summary>
	/// A default border color plus four optional per-side overrides. Only the default uses the
	/// non-nullable color converter.
	/// </summary>
	internal sealed class BorderColorRootConverter : BaseExpandableConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string strValue = ((string)value).Trim();
				if (!string.IsNullOrEmpty((string)value))
				{
					if (culture == null)
						culture = CultureInfo.CurrentUICulture;

					string[] values = GetValuesFromList(strValue, culture);
					int nArgCount = values.Length;

					ColorExpressionInfoConverter converterSingle = new ColorExpressionInfoConverter();
					NullableColorExpressionInfoConverter converter = new NullableColorExpressionInfoConverter();

					// A single item sets only the default color, leaving the sides unset. This is
					// the short form that ConvertTo emits when all sides are empty.
					if (nArgCount == 1)
						return new DdrDesigner.Designers.BorderColorDesigner(converterSingle.ConvertFrom(context, culture, values[0], true) as ExpressionInfo);

					ExpressionInfo[] colors = new ExpressionInfo[5];

					// Six or more items are rejected. One item has already returned above, so only
					// two to five items reach the loop.
					if (nArgCount >= 6)
						throw new ArgumentException(CommonResources.ParameterCountMismatch);

					// Item 0 is always the default color. For example, "Red, Blue" gives
					// Default=Red and Left=Blue, while Right, Top and Bottom come from
					// DesignerDefaults.BorderColor through the nullable converter.
					colors[0] = converterSingle.ConvertFrom(context, culture, values[0]) as ExpressionInfo;

					for (int i = 1; i < 5; ++i)
					{
						string arg = (i > nArgCount - 1) ? (string)DesignerDefaults.BorderColor : values[i];
						colors[i] = converter.ConvertFrom(context, culture, arg) as ExpressionInfo;
					}
					return new DdrDesigner.Designers.BorderColorDesigner(colors[0], colors[1], colors[2], colors[3], colors[4]);
				}
				// Empty text yields a designer holding only DesignerDefaults.DefaultBorderColor.
				return new DdrDesigner.Designers.BorderColorDesigner(DesignerDefaults.DefaultBorderColor);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				DdrDesigner.Designers.BorderColorDesigner color = value as DdrDesigner.Designers.BorderColorDesigner;
				if (color != null)
				{
					if (culture == null)
						culture = CultureInfo.CurrentUICulture;

					string text = culture.TextInfo.ListSeparator + " ";

					ColorExpressionInfoConverter converterSingle = new ColorExpressionInfoConverter();
					NullableColorExpressionInfoConverter converter = new NullableColorExpressionInfoConverter();

					DdrDesigner.Designers.BorderColorDesigner borderColorDesigner = (DdrDesigner.Designers.BorderColorDesigner)value;
					// When no side overrides the default, only the default is written. That keeps
					// the text in the one-item form ConvertFrom reads back as a default-only
					// value.
					if (DesignerHelpers.IsEmptyExpression(borderColorDesigner.Left) &&
							DesignerHelpers.IsEmptyExpression(borderColorDesigner.Right) &&
							DesignerHelpers.IsEmptyExpression(borderColorDesigner.Top) &&
							DesignerHelpers.IsEmptyExpression(borderColorDesigner.Bottom))
					{
						return converterSingle.ConvertTo(context, culture, borderColorDesigner.Default, typeof(string));
					}

					// Otherwise all five items are written as default, left, right, top, bottom,
					// matching the indices ConvertFrom assigns.
					StringBuilder sb = new StringBuilder(50);
					sb.Append(converterSingle.ConvertTo(context, culture, borderColorDesigner.Default, typeof(string)));
					sb.Append(text);
					sb.Append(converter.ConvertTo(context, culture, borderColorDesigner.Left, typeof(string)));
					sb.Append(text);
					sb.Append(converter.ConvertTo(context, culture, borderColorDesigner.Right, typeof(string)));
					sb.Append(text);
					sb.Append(converter.ConvertTo(context, culture, borderColorDesigner.Top, typeof(string)));
					sb.Append(text);
					sb.Append(converter.ConvertTo(context, culture, borderColorDesigner.Bottom, typeof(string)));
					return sb.ToString();
				}
				return string.Empty;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return base.GetProperties(context, value, attributes, new string[5]
			{
				"Default",
				"Left",
				"Right",
				"Top",
				"Bottom"
			});
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Unlike padding, edited sub-property values pass through unchanged, with no default
			// substituted for empty sides. A value that is not an ExpressionInfo makes the cast
			// throw.
			return new DdrDesigner.Designers.BorderColorDesigner((ExpressionInfo)propertyValues["Default"], (ExpressionInfo)propertyValues["Left"], (ExpressionInfo)propertyValues["Right"], (ExpressionInfo)propertyValues["Top"], (ExpressionInfo)propertyValues["Bottom"]);
		}
	}
}
