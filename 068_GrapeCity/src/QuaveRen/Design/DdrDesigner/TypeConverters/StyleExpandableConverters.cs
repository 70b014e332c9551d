/*
 * Renders and rebuilds the expandable composite style properties in the property grid: background
 * image, padding, font, border color, border style and border width. Each ConvertToString takes
 * the composite value and looks up the style returned by GetExternalStyle. It swaps every part
 * marked as inherited for the matching part of that style. It then renders the parts, mostly with
 * a part-specific converter, joined by the culture's list separator. CreateInstance goes the other
 * way: it reads the edited sub-properties from the dictionary by name, turns empty expressions
 * into an "Inherit" expression and constructs the designer object.
 */
using System.ComponentModel;
using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
	/// <summary>
	/// The collapsed row shows only the image value; source, MIME type and repeat are not part of
	/// the summary text.
	/// </summary>
	internal sealed class BackgroundImageDesignerConverter<T> : StyleBaseExpandableConverter<T>
		where T : TypeConverter
	{
		public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
		{
			// A value that is not an IBackgroundImage, including null, renders as an empty string
			// instead of throwing.
			var bgDesigner = value as IBackgroundImage;
			if (bgDesigner == null)
				return string.Empty;

			var bg = bgDesigner.Value;

			var parentStyle = this.GetExternalStyle(context, instance);
			// Inheritance is resolved only when a parent style is found; otherwise an inherited
			// value goes to the converter unchanged.
			if (parentStyle != null && bg.IsInheritedValue())
				bg = parentStyle.BackgroundImage.Value;

			var argsConv = new BackgroundImageValueExpressionInfoConverter();
			var res = (string)argsConv.ConvertTo(context, culture, bg, typeof(string));
			return res;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// A complete BackgroundImageDesigner under "Value" is returned as is. This check must
			// run before the ExpressionInfo cast below, which would throw InvalidCastException for
			// such a value.
			if (propertyValues[@"Value"] is BackgroundImageDesigner)
				return propertyValues[@"Value"];

			// One "Inherit" expression stands in for every empty part, so a cleared sub-property
			// refers back to the parent style instead of being stored blank.
			var inherit = ExpressionInfo.FromString("Inherit");

			// Source is cast directly and gets no Inherit default, unlike the three expression
			// parts.
			var bgSource = (ImageSource)propertyValues[@"Source"];

			var value = (ExpressionInfo)propertyValues[@"Value"];
			if (Utils.IsEmptyExpression(value))
				value = inherit;

			var mimeType = (ExpressionInfo)propertyValues[@"MIMEType"];
			if (Utils.IsEmptyExpression(mimeType))
				mimeType = inherit;

			var repeat = (ExpressionInfo)propertyValues[@"BackgroundRepeat"];
			if (Utils.IsEmptyExpression(repeat))
				repeat = inherit;

			// This constructor is not wrapped in LocalizeException, so any exception it throws
			// reaches the caller with its own message.
			return new BackgroundImageDesigner(bgSource, value, mimeType, repeat);
		}
	}

	internal sealed class PaddingDesignerConverter<T> : StyleBaseExpandableConverter<T>
		where T : TypeConverter
	{
		public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
		{
			var paddingDesigner = value as IPadding;
			if (paddingDesigner == null)
				return string.Empty;

			// A null culture becomes the current UI culture, which then supplies both the list
			// separator and the culture handed to the length converter.
			if (culture == null)
				culture = CultureInfo.CurrentUICulture;

			var left = paddingDesigner.Left;
			var right = paddingDesigner.Right;
			var top = paddingDesigner.Top;
			var bottom = paddingDesigner.Bottom;

			// Each side is resolved on its own, so a padding may mix its own values with values
			// taken from the parent style.
			var parentStyle = this.GetExternalStyle(context, instance);
			if (parentStyle != null)
			{
				if (left.IsInheritedValue())
					left = parentStyle.PaddingLeft;
				if (right.IsInheritedValue())
					right = parentStyle.PaddingRight;
				if (top.IsInheritedValue())
					top = parentStyle.PaddingTop;
				if (bottom.IsInheritedValue())
					bottom = parentStyle.PaddingBottom;
			}

			// Parts are written left, right, top, bottom. With a list separator of "," the text
			// reads "L, R, T, B", where each letter is that side's length as the length converter
			// renders it.
			var separator = culture.TextInfo.ListSeparator + @" ";
			var resSb = new StringBuilder(30);
			var lengthConv = new LengthExpressionInfoConverter();
			resSb.Append(lengthConv.ConvertTo(context, culture, left, typeof (string)));
			resSb.Append(separator);
			resSb.Append(lengthConv.ConvertTo(context, culture, right, typeof (string)));
			resSb.Append(separator);
			resSb.Append(lengthConv.ConvertTo(context, culture, top, typeof (string)));
			resSb.Append(separator);
			resSb.Append(lengthConv.ConvertTo(context, culture, bottom, typeof (string)));
			return resSb.ToString();
		}

		/// <summary>
		/// Parts are read top, bottom, left, right but passed to PaddingDesigner as left, right,
		/// top, bottom; only the constructor's argument order matters.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			var inherit = ExpressionInfo.FromString("Inherit");

			var top = (ExpressionInfo)propertyValues[@"Top"];
			if (Utils.IsEmptyExpression(top))
				top = inherit;

			var bottom = (ExpressionInfo)propertyValues[@"Bottom"];
			if (Utils.IsEmptyExpression(bottom))
				bottom = inherit;

			var left = (ExpressionInfo)propertyValues[@"Left"];
			if (Utils.IsEmptyExpression(left))
				left = inherit;

			var right = (ExpressionInfo)propertyValues[@"Right"];
			if (Utils.IsEmptyExpression(right))
				right = inherit;

			// Construction runs inside LocalizeException, so an error from PaddingDesigner is
			// rethrown with the context's localized message when a provider exists.
			return LocalizeException(() => new PaddingDesigner(left, right, top, bottom), context);
		}
	}

	internal sealed class FontDesignerConverter<T> : StyleBaseExpandableConverter<T>
		where T : TypeConverter
	{
		public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
		{
			var fontDesigner = value as IFont;
			if (fontDesigner == null)
				return string.Empty;

			if (culture == null)
				culture = CultureInfo.CurrentUICulture;

			var style = fontDesigner.FontStyle;
			var family = fontDesigner.FontFamily;
			var size = fontDesigner.FontSize;
			var weight = fontDesigner.FontWeight;

			// Style, family, size and weight are each replaced from the parent style only when
			// that part is marked as inherited.
			var parentStyle = this.GetExternalStyle(context, instance);
			if (parentStyle != null)
			{
				if (style.IsInheritedValue())
					style = parentStyle.FontStyle;
				if (family.IsInheritedValue())
					family = parentStyle.FontFamily;
				if (size.IsInheritedValue())
					size = parentStyle.FontSize;
				if (weight.IsInheritedValue())
					weight = parentStyle.FontWeight;
			}

			// Unlike the other converters, no per-part converter is used. Each part is formatted
			// from its own string form under the invariant culture, and only the separator comes
			// from the resolved culture. With "," the text reads "style, family, size, weight".
			return string.Format(CultureInfo.InvariantCulture, @"{0}{4} {1}{4} {2}{4} {3}", style, family, size, weight, culture.TextInfo.ListSeparator);
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			var inherit = ExpressionInfo.FromString("Inherit");

			var style = (ExpressionInfo)propertyValues[@"FontStyle"];
			if (Utils.IsEmptyExpression(style))
				style = inherit;

			var family = (ExpressionInfo)propertyValues[@"FontFamily"];
			if (Utils.IsEmptyExpression(family))
				family = inherit;

			var size = (ExpressionInfo)propertyValues[@"FontSize"];
			if (Utils.IsEmptyExpression(size))
				size = inherit;

			var weight = (ExpressionInfo)propertyValues[@"FontWeight"];
			if (Utils.IsEmptyExpression(weight))
				weight = inherit;

			// Errors from the FontDesigner constructor are localized the same way as for padding.
			return LocalizeException(() => new FontDesigner(style, family, size, weight), context);
		}
	}

	internal sealed class BorderColorDesignerConverter<T> : StyleBaseExpandableConverter<T>
		where T : TypeConverter
	{
		public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
		{
			var borderColor = value as IBorderColor;
			if (borderColor == null)
				return string.Empty;

			if (culture == null)
				culture = CultureInfo.CurrentUICulture;

			var dflt = borderColor.Default;
			var left = borderColor.Left;
			var right = borderColor.Right;
			var top = borderColor.Top;
			var bottom = borderColor.Bottom;

			var parentStyle = this.GetExternalStyle(context, instance);
			if (parentStyle != null)
			{
				if (dflt.IsInheritedValue())
					dflt = parentStyle.BorderColor.Default;
				if (left.IsInheritedValue())
					left = parentStyle.BorderColor.Left;
				if (right.IsInheritedValue())
					right = parentStyle.BorderColor.Right;
				if (top.IsInheritedValue())
					top = parentStyle.BorderColor.Top;
				if (bottom.IsInheritedValue())
					bottom = parentStyle.BorderColor.Bottom;
			}

			// The default is rendered with the plain color converter and each side with the
			// nullable color converter.
			var defConv = new ColorExpressionInfoConverter();
			var conv = new NullableColorExpressionInfoConverter();
			// When every side is empty after inheritance, only the default color is shown.
			// Otherwise five parts follow: default, left, right, top, bottom.
			if (Utils.IsEmptyExpression(left) && Utils.IsEmptyExpression(right) && Utils.IsEmptyExpression(top) && Utils.IsEmptyExpression(bottom))
				return (string)defConv.ConvertTo(context, culture, dflt, typeof(string));

			var separator = culture.TextInfo.ListSeparator + @" ";
			var resSb = new StringBuilder(50);
			resSb.Append(defConv.ConvertTo(context, culture, dflt, typeof(string)));
			resSb.Append(separator);
			resSb.Append(conv.ConvertTo(context, culture, left, typeof(string)));
			resSb.Append(separator);
			resSb.Append(conv.ConvertTo(context, culture, right, typeof(string)));
			resSb.Append(separator);
			resSb.Append(conv.ConvertTo(context, culture, top, typeof(string)));
			resSb.Append(separator);
			resSb.Append(conv.ConvertTo(context, culture, bottom, typeof(string)));
			return resSb.ToString();
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// An empty default or side becomes "Inherit" before construction, so the designer
			// never receives an empty part.
			var inherit = ExpressionInfo.FromString(@"Inherit");

			var dflt = (ExpressionInfo)propertyValues[@"Default"];
			if (Utils.IsEmptyExpression(dflt))
				dflt = inherit;

			var top = (ExpressionInfo)propertyValues[@"Top"];
			if (Utils.IsEmptyExpression(top))
				top = inherit;

			var bottom = (ExpressionInfo)propertyValues[@"Bottom"];
			if (Utils.IsEmptyExpression(bottom))
				bottom = inherit;

			var left = (ExpressionInfo)propertyValues[@"Left"];
			if (Utils.IsEmptyExpression(left))
				left = inherit;

			var right = (ExpressionInfo)propertyValues[@"Right"];
			if (Utils.IsEmptyExpression(right))
				right = inherit;

			// This constructor is not wrapped in LocalizeException, so its exceptions keep their
			// original message.
			return new BorderColorDesigner(dflt, left, right, top, bottom);
		}
	}

	internal sealed class BorderStyleDesignerConverter<T> : StyleBaseExpandableConverter<T>
		where T : TypeConverter
	{
		public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
		{
			var borderStyle = value as IBorderStyle;
			if (borderStyle == null)
				return string.Empty;

			if (culture == null)
				culture = CultureInfo.CurrentUICulture;

			var dflt = borderStyle.Default;
			var left = borderStyle.Left;
			var right = borderStyle.Right;
			var top = borderStyle.Top;
			var bottom = borderStyle.Bottom;

			var parentStyle = this.GetExternalStyle(context, instance);
			if (parentStyle != null)
			{
				if (dflt.IsInheritedValue())
					dflt = parentStyle.BorderStyle.Default;
				if (left.IsInheritedValue())
					left = parentStyle.BorderStyle.Left;
				if (right.IsInheritedValue())
					right = parentStyle.BorderStyle.Right;
				if (top.IsInheritedValue())
					top = parentStyle.BorderStyle.Top;
				if (bottom.IsInheritedValue())
					bottom = parentStyle.BorderStyle.Bottom;
			}

			// A single enum converter renders the default and all four sides.
			var conv = new EnumExpressionInfoConverter();
			// The same shortcut as for border color applies: if no side has its own style, the row
			// shows just the default.
			if (Utils.IsEmptyExpression(left) && Utils.IsEmptyExpression(right) && Utils.IsEmptyExpression(top) && Utils.IsEmptyExpression(bottom))
				return (string)conv.ConvertTo(context, culture, dflt, typeof(string));

			var separator = culture.TextInfo.ListSeparator + @" ";
			var resSb = new StringBuilder(50);
			resSb.Append(conv.ConvertTo(context, culture, dflt, typeof(string)));
			resSb.Append(separator);
			resSb.Append(conv.ConvertTo(context, culture, left, typeof(string)));
			resSb.Append(separator);
			resSb.Append(conv.ConvertTo(context, culture, right, typeof(string)));
			resSb.Append(separator);
			resSb.Append(conv.ConvertTo(context, culture, top, typeof(string)));
			resSb.Append(separator);
			resSb.Append(conv.ConvertTo(context, culture, bottom, typeof(string)));
			return resSb.ToString();
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			var inherit = ExpressionInfo.FromString(@"Inherit");

			var defaultStyle = (ExpressionInfo)propertyValues[@"Default"];
			if (Utils.IsEmptyExpression(defaultStyle))
				defaultStyle = inherit;

			var top = (ExpressionInfo)propertyValues[@"Top"];
			if (Utils.IsEmptyExpression(top))
				top = inherit;

			var bottom = (ExpressionInfo)propertyValues[@"Bottom"];
			if (Utils.IsEmptyExpression(bottom))
				bottom = inherit;

			var left = (ExpressionInfo)propertyValues[@"Left"];
			if (Utils.IsEmptyExpression(left))
				left = inherit;

			var right = (ExpressionInfo)propertyValues[@"Right"];
			if (Utils.IsEmptyExpression(right))
				right = inherit;

			// Errors from the BorderStyleDesigner constructor are rethrown with the localized
			// message when the context provides one.
			return LocalizeException(() => new BorderStyleDesigner(defaultStyle, left, right, top, bottom), context);
		}
	}

	internal sealed class BorderWidthDesignerConverter<T> : StyleBaseExpandableConverter<T>
		where T : TypeConverter
	{
		public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
		{
			var borderWidth = value as IBorderWidth;
			if (borderWidth == null)
				return string.Empty;

			if (culture == null)
				culture = CultureInfo.CurrentUICulture;

			var dflt = borderWidth.Default;
			var left = borderWidth.Left;
			var right = borderWidth.Right;
			var top = borderWidth.Top;
			var bottom = borderWidth.Bottom;

			var parentStyle = this.GetExternalStyle(context, instance);
			if (parentStyle != null)
			{
				if (dflt.IsInheritedValue())
					dflt = parentStyle.BorderWidth.Default;
				if (left.IsInheritedValue())
					left = parentStyle.BorderWidth.Left;
				if (right.IsInheritedValue())
					right = parentStyle.BorderWidth.Right;
				if (top.IsInheritedValue())
					top = parentStyle.BorderWidth.Top;
				if (bottom.IsInheritedValue())
					bottom = parentStyle.BorderWidth.Bottom;
			}

			// Widths use the same length converter as padding, so a width reads the same way a
			// padding side does.
			var lengthConv = new LengthExpressionInfoConverter();
			// If all four sides are empty, only the default width is shown; otherwise the text
			// lists default, left, right, top, bottom.
			if (Utils.IsEmptyExpression(left) && Utils.IsEmptyExpression(right) && Utils.IsEmptyExpression(top) && Utils.IsEmptyExpression(bottom))
				return (string)lengthConv.ConvertTo(context, culture, dflt, typeof(string));

			var separator = culture.TextInfo.ListSeparator + @" ";
			var resSb = new StringBuilder(35);
			resSb.Append(lengthConv.ConvertTo(context, culture, dflt, typeof(string)));
			resSb.Append(separator);
			resSb.Append(lengthConv.ConvertTo(context, culture, left, typeof(string)));
			resSb.Append(separator);
			resSb.Append(lengthConv.ConvertTo(context, culture, right, typeof(string)));
			resSb.Append(separator);
			resSb.Append(lengthConv.ConvertTo(context, culture, top, typeof(string)));
			resSb.Append(separator);
			resSb.Append(lengthConv.ConvertTo(context, culture, bottom, typeof(string)));
			return resSb.ToString();
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			var inherit = ExpressionInfo.FromString(@"Inherit");

			var defaultWidth = (ExpressionInfo)propertyValues[@"Default"];
			if (Utils.IsEmptyExpression(defaultWidth))
				defaultWidth = inherit;

			var top = (ExpressionInfo)propertyValues[@"Top"];
			if (Utils.IsEmptyExpression(top))
				top = inherit;

			var bottom = (ExpressionInfo)propertyValues[@"Bottom"];
			if (Utils.IsEmptyExpression(bottom))
				bottom = inherit;

			var left = (ExpressionInfo)propertyValues[@"Left"];
			if (Utils.IsEmptyExpression(left))
				left = inherit;

			var right = (ExpressionInfo)propertyValues[@"Right"];
			if (Utils.IsEmptyExpression(right))
				right = inherit;

			// Construction is wrapped in LocalizeException, like padding, font and border style.
			return LocalizeException(() => new BorderWidthDesigner(defaultWidth, left, right, top, bottom), context);
		}
	}
}
