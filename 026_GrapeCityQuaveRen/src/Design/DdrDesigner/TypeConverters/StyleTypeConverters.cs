/*
 * Type converters for a report designer's composite style properties (background image, padding,
 * font, border colour, border style and border width) that show each one as a single summary
 * string and rebuild it from its edited sub-properties. A generic base class passes conversion,
 * property listing, instance creation and standard values to the converter that
 * StyleConverterWrapper<T> resolves for the context. When the context offers an
 * IErrorMessageProvider, the base turns conversion failures into localized messages. Each
 * subclass's ConvertToString replaces inherited parts with values from the external style found
 * for the instance, then joins them with the culture's list separator, and its CreateInstance
 * fills empty parts with an "Inherit" expression. A final converter offers palette colours as
 * standard values for style colour properties.
 */
using System;
using System.Text;
using System.ComponentModel;
using System.Drawing.Design;
using System.Collections;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    /// <summary>
    /// Base for the style converters below. Most TypeConverter work is forwarded to the wrapper.
    /// Subclasses add a summary string through ConvertToString and build their designer objects in
    /// CreateInstance.
    /// </summary>
    internal class StyleBaseExpandableConverter<T> : BaseExpandableConverter, IStyleConverter
        where T : TypeConverter
    {
        /// <summary>
        /// Created lazily by ConverterWrapper, so it exists only after the first member that needs
        /// it runs.
        /// </summary>
        private StyleConverterWrapper<T> _converterWrapper;

        protected StyleConverterWrapper<T> ConverterWrapper
        {
            // The wrapper is created on first access with this converter as its argument, and the
            // same instance is reused for every later call.
            get { return _converterWrapper ?? (_converterWrapper = new StyleConverterWrapper<T>(this)); }
        }

        /// <summary>
        /// Runs the factory and returns its result. If the factory throws, the exception is either
        /// replaced by a localized one or rethrown unchanged. Subclasses pass their designer
        /// constructor here so that invalid part values reach the user with a provider's message.
        /// </summary>
        protected object LocalizeException(Func<object> createInstance, ITypeDescriptorContext context)
        {
            try
            {
                return createInstance();
            }
            catch (Exception ex)
            {
                RethrowLocalized(ex, context);
                // Reached only when RethrowLocalized found no context or no provider. The bare
                // throw keeps the original exception and stack trace.
                throw;
            }
        }

        /// <summary>
        /// Returns normally only when there is no context or the context has no
        /// IErrorMessageProvider. Otherwise it throws a plain Exception carrying the provider's
        /// message, with the original as InnerException. Every caller must follow it with throw so
        /// the failure is never swallowed.
        /// </summary>
        private void RethrowLocalized(Exception ex, ITypeDescriptorContext context)
        {
            if (context != null)
            {
                var errorMessageProvider = context.GetService<IErrorMessageProvider>();
                if (errorMessageProvider != null)
                {
                    throw new Exception(errorMessageProvider.GetErrorMessage(ex), ex);
                }
            }
        }

        /// <summary>
        /// Conversion is done by the wrapper. The try/catch gives wrapper failures the same
        /// localized form as LocalizeException.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object retVal = null;

            try
            {
                retVal = ConverterWrapper.ConvertFrom(context, culture, value);
            }
            catch (Exception ex)
            {
                RethrowLocalized(ex, context);
                throw;
            }

            // A null result from the wrapper is treated as "not handled", and the value goes to
            // BaseExpandableConverter's own ConvertFrom instead.
            return retVal ?? base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Unlike the members below, this goes to the wrapper itself rather than to the converter
        /// it resolves for the context.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return ConverterWrapper.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// These forwards make the expandable sub-properties and the standard-value list come from
        /// the converter the wrapper resolves for this context. Every subclass shown here overrides
        /// CreateInstance, so its forward applies only to types that don't.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return ConverterWrapper.GetRealTypeConverter(context).GetProperties(context, value, attributes);
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            return ConverterWrapper.GetRealTypeConverter(context).CreateInstance(context, propertyValues);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return ConverterWrapper.GetRealTypeConverter(context).GetStandardValuesSupported(context);
        }
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return ConverterWrapper.GetRealTypeConverter(context).GetStandardValues(context);
        }

        /// <summary>
        /// The base supplies no summary and returns null. Each subclass returns string.Empty when
        /// value is not the interface it expects, including when value is null.
        /// </summary>
        public virtual string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value) { return null; }

        /// <summary>
        /// Explicit IStyleConverter member. It goes through TypeConverter.ConvertFromString, which
        /// calls ConvertFrom with the current culture, so the localized-failure handling above
        /// applies here too.
        /// </summary>
        object IStyleConverter.ConvertFromString(ITypeDescriptorContext context, string value)
        {
            return ConvertFromString(context, value);
        }
    }

    /// <summary>
    /// Summarises and rebuilds the background image part of a style.
    /// </summary>
    internal sealed class BackgroundImageDesignerConverter<T> : StyleBaseExpandableConverter<T> where T : TypeConverter
    {
        public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            // Anything that is not an IBackgroundImage, including null, gives an empty summary.
            var backgroundImage = value as IBackgroundImage;
            if (backgroundImage == null)
            {
                return string.Empty;
            }

            var backgroundImageValue = backgroundImage.Value;

            // Only the Value part is resolved against the external style. Source, MIME type and
            // repeat do not appear in the summary.
            var externalStyle = this.GetExternalStyle(context, instance);

            if (externalStyle != null && backgroundImageValue.IsInheritedValue())
            {
                backgroundImageValue = externalStyle.BackgroundImage.Value;
            }

            // The result comes from BackgroundImageValueExpressionInfoConverter and is cast
            // straight to string.
            return (string)new BackgroundImageValueExpressionInfoConverter()
                .ConvertTo(context, culture, backgroundImageValue, typeof(string));
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // If the "Value" entry is already a complete BackgroundImageDesigner, it is returned
            // as is and the remaining entries are ignored.
            var instance = propertyValues["Value"] as BackgroundImageDesigner;
            if (instance != null)
            {
                return propertyValues["Value"];
            }

            // One "Inherit" expression object is shared by every empty part in this call.
            var inheritExpression = ExpressionInfo.FromString("Inherit");

            // Source is cast directly and, unlike the three expression parts, is never replaced
            // with "Inherit".
            var source = (ImageSource)propertyValues["Source"];
            var value = (ExpressionInfo)propertyValues["Value"];
            if (Utils.IsEmptyExpression(value))
            {
                value = inheritExpression;
            }
            var mimeType = (ExpressionInfo)propertyValues["MIMEType"];
            if (Utils.IsEmptyExpression(mimeType))
            {
                mimeType = inheritExpression;
            }
            var repeatStyle = (ExpressionInfo)propertyValues["BackgroundRepeat"];
            if (Utils.IsEmptyExpression(repeatStyle))
            {
                repeatStyle = inheritExpression;
            }

            // Not wrapped in LocalizeException, so a constructor failure reaches the caller
            // unchanged.
            return new BackgroundImageDesigner(source, value, mimeType, repeatStyle);
        }
    }

    /// <summary>
    /// Summarises padding as four lengths and rebuilds it from its four sides.
    /// </summary>
    internal sealed class PaddingDesignerConverter<T> : StyleBaseExpandableConverter<T> where T : TypeConverter
    {
        public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            var padding = value as IPadding;
            if (padding == null)
            {
                return string.Empty;
            }

            // A missing culture falls back to the UI culture. That culture then supplies both the
            // list separator and the length formatting.
            if (culture == null)
            {
                culture = CultureInfo.CurrentUICulture;
            }

            var left = padding.Left;
            var right = padding.Right;
            var top = padding.Top;
            var bottom = padding.Bottom;

            // Each side is resolved on its own. For example, if only Left is inherited, Left comes
            // from the external style and the other three keep their own values.
            var externalStyle = this.GetExternalStyle(context, instance);
            if (externalStyle != null)
            {
                if (left.IsInheritedValue())
                {
                    left = externalStyle.PaddingLeft;
                }
                if (right.IsInheritedValue())
                {
                    right = externalStyle.PaddingRight;
                }
                if (top.IsInheritedValue())
                {
                    top = externalStyle.PaddingTop;
                }
                if (bottom.IsInheritedValue())
                {
                    bottom = externalStyle.PaddingBottom;
                }
            }

            // With a list separator of "," this gives ", ", so the result reads like "L, R, T, B".
            // Note the order is left, right, top, bottom.
            var listSeparator = culture.TextInfo.ListSeparator + " ";
            // 30 is only an initial capacity, and longer results still grow the builder.
            var resultBuilder = new StringBuilder(30);
            var converter = new LengthExpressionInfoConverter();
            resultBuilder.Append(converter.ConvertTo(context, culture, left, typeof(string)));
            resultBuilder.Append(listSeparator);
            resultBuilder.Append(converter.ConvertTo(context, culture, right, typeof(string)));
            resultBuilder.Append(listSeparator);
            resultBuilder.Append(converter.ConvertTo(context, culture, top, typeof(string)));
            resultBuilder.Append(listSeparator);
            resultBuilder.Append(converter.ConvertTo(context, culture, bottom, typeof(string)));

            return resultBuilder.ToString();
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Sides missing or empty in the edited values become "Inherit". They are read in the
            // order Top, Bottom, Left, Right but passed to the constructor as left, right, top,
            // bottom.
            var inheritExpression = ExpressionInfo.FromString("Inherit");

            var top = (ExpressionInfo)propertyValues["Top"];
            if (Utils.IsEmptyExpression(top))
            {
                top = inheritExpression;
            }
            var bottom = (ExpressionInfo)propertyValues["Bottom"];
            if (Utils.IsEmptyExpression(bottom))
            {
                bottom = inheritExpression;
            }
            var left = (ExpressionInfo)propertyValues["Left"];
            if (Utils.IsEmptyExpression(left))
            {
                left = inheritExpression;
            }
            var right = (ExpressionInfo)propertyValues["Right"];
            if (Utils.IsEmptyExpression(right))
            {
                right = inheritExpression;
            }

            // Invalid side values surface through LocalizeException, with a provider's message
            // when the context has one.
            return LocalizeException(() => new PaddingDesigner(left, right, top, bottom), context);
        }
    }

    /// <summary>
    /// Summarises a font as style, family, size and weight, and rebuilds it from those four parts.
    /// </summary>
    internal sealed class FontDesignerConverter<T> : StyleBaseExpandableConverter<T> where T : TypeConverter
    {
        public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            var font = value as IFont;
            if (font == null)
            {
                return string.Empty;
            }

            if (culture == null)
            {
                culture = CultureInfo.CurrentUICulture;
            }

            var fontStyle = font.FontStyle;
            var fontFamily = font.FontFamily;
            var fontSize = font.FontSize;
            var fontWeight = font.FontWeight;

            var externalStyle = this.GetExternalStyle(context, instance);
            if (externalStyle != null)
            {
                if (fontStyle.IsInheritedValue())
                {
                    fontStyle = externalStyle.FontStyle;
                }
                if (fontFamily.IsInheritedValue())
                {
                    fontFamily = externalStyle.FontFamily;
                }
                if (fontSize.IsInheritedValue())
                {
                    fontSize = externalStyle.FontSize;
                }
                if (fontWeight.IsInheritedValue())
                {
                    fontWeight = externalStyle.FontWeight;
                }
            }

            // The invariant culture only affects how the four values are formatted. The separator
            // still comes from the given culture, so with ";" the result reads like "S; F; Z; W"
            // in the order style, family, size, weight.
            return string.Format(CultureInfo.InvariantCulture, "{0}{4} {1}{4} {2}{4} {3}", fontStyle, fontFamily, fontSize, fontWeight, culture.TextInfo.ListSeparator);
        }

        /// <summary>
        /// Each of the four parts that is missing or empty becomes the shared "Inherit" expression
        /// before the FontDesigner is built inside LocalizeException.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            var inheritExpression = ExpressionInfo.FromString("Inherit");

            var fontStyle = (ExpressionInfo)propertyValues["FontStyle"];
            if (Utils.IsEmptyExpression(fontStyle))
            {
                fontStyle = inheritExpression;
            }
            var fontFamily = (ExpressionInfo)propertyValues["FontFamily"];
            if (Utils.IsEmptyExpression(fontFamily))
            {
                fontFamily = inheritExpression;
            }
            var fontSize = (ExpressionInfo)propertyValues["FontSize"];
            if (Utils.IsEmptyExpression(fontSize))
            {
                fontSize = inheritExpression;
            }
            var fontWeight = (ExpressionInfo)propertyValues["FontWeight"];
            if (Utils.IsEmptyExpression(fontWeight))
            {
                fontWeight = inheritExpression;
            }

            return LocalizeException(() => new FontDesigner(fontStyle, fontFamily, fontSize, fontWeight), context);
        }
    }

    /// <summary>
    /// Summarises border colours as either one default colour or a default plus four sides, and
    /// rebuilds them.
    /// </summary>
    internal sealed class BorderColorDesignerConverter<T> : StyleBaseExpandableConverter<T> where T : TypeConverter
    {
        public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            var borderColor = value as IBorderColor;
            if (borderColor == null)
            {
                return string.Empty;
            }

            if (culture == null)
            {
                culture = CultureInfo.CurrentUICulture;
            }

            var defaultColor = borderColor.Default;
            var left = borderColor.Left;
            var right = borderColor.Right;
            var top = borderColor.Top;
            var bottom = borderColor.Bottom;

            var externalStyle = this.GetExternalStyle(context, instance);
            if (externalStyle != null)
            {
                if (defaultColor.IsInheritedValue())
                {
                    defaultColor = externalStyle.BorderColor.Default;
                }
                if (left.IsInheritedValue())
                {
                    left = externalStyle.BorderColor.Left;
                }
                if (right.IsInheritedValue())
                {
                    right = externalStyle.BorderColor.Right;
                }
                if (top.IsInheritedValue())
                {
                    top = externalStyle.BorderColor.Top;
                }
                if (bottom.IsInheritedValue())
                {
                    bottom = externalStyle.BorderColor.Bottom;
                }
            }

            // The default is formatted by ColorExpressionInfoConverter, while the four sides use
            // the nullable variant.
            var converter = new ColorExpressionInfoConverter();
            var nullableColorConverter = new NullableColorExpressionInfoConverter();

            // The check runs after inherited values were resolved. If all four sides end up empty,
            // only the default is shown. If any side has a value, the result has five parts:
            // default, left, right, top, bottom.
            if (Utils.IsEmptyExpression(left) && Utils.IsEmptyExpression(right) && Utils.IsEmptyExpression(top) && Utils.IsEmptyExpression(bottom))
            {
                return (string)converter.ConvertTo(context, culture, defaultColor, typeof(string));
            }

            // The separator is the culture's list separator plus a space, as in the padding
            // summary.
            var listSeparator = culture.TextInfo.ListSeparator + " ";
            var stringBuilder = new StringBuilder(50);
            stringBuilder.Append(converter.ConvertTo(context, culture, defaultColor, typeof(string)));
            stringBuilder.Append(listSeparator);
            stringBuilder.Append(nullableColorConverter.ConvertTo(context, culture, left, typeof(string)));
            stringBuilder.Append(listSeparator);
            stringBuilder.Append(nullableColorConverter.ConvertTo(context, culture, right, typeof(string)));
            stringBuilder.Append(listSeparator);
            stringBuilder.Append(nullableColorConverter.ConvertTo(context, culture, top, typeof(string)));
            stringBuilder.Append(listSeparator);
            stringBuilder.Append(nullableColorConverter.ConvertTo(context, culture, bottom, typeof(string)));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Each of the five parts that is empty becomes "Inherit". The BorderColorDesigner is built
        /// outside LocalizeException, so its failures propagate unchanged.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            var inheritExpression = ExpressionInfo.FromString("Inherit");

            var defaultColor = (ExpressionInfo)propertyValues["Default"];
            if (Utils.IsEmptyExpression(defaultColor))
            {
                defaultColor = inheritExpression;
            }
            var top = (ExpressionInfo)propertyValues["Top"];
            if (Utils.IsEmptyExpression(top))
            {
                top = inheritExpression;
            }
            var bottom = (ExpressionInfo)propertyValues["Bottom"];
            if (Utils.IsEmptyExpression(bottom))
            {
                bottom = inheritExpression;
            }
            var left = (ExpressionInfo)propertyValues["Left"];
            if (Utils.IsEmptyExpression(left))
            {
                left = inheritExpression;
            }
            var right = (ExpressionInfo)propertyValues["Right"];
            if (Utils.IsEmptyExpression(right))
            {
                right = inheritExpression;
            }

            return new BorderColorDesigner(defaultColor, left, right, top, bottom);
        }
    }

    /// <summary>
    /// Summarises border styles in the same default-plus-sides form as border colours, and rebuilds
    /// them.
    /// </summary>
    internal sealed class BorderStyleDesignerConverter<T> : StyleBaseExpandableConverter<T> where T : TypeConverter
    {
        public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            var borderStyle = value as IBorderStyle;
            if (borderStyle == null)
            {
                return string.Empty;
            }

            if (culture == null)
            {
                culture = CultureInfo.CurrentUICulture;
            }

            var defaultStyle = borderStyle.Default;
            var left = borderStyle.Left;
            var right = borderStyle.Right;
            var top = borderStyle.Top;
            var bottom = borderStyle.Bottom;

            // Each of the five parts, including the default, is taken from the external style only
            // when it is itself inherited.
            var externalStyle = this.GetExternalStyle(context, instance);
            if (externalStyle != null)
            {
                if (defaultStyle.IsInheritedValue())
                {
                    defaultStyle = externalStyle.BorderStyle.Default;
                }
                if (left.IsInheritedValue())
                {
                    left = externalStyle.BorderStyle.Left;
                }
                if (right.IsInheritedValue())
                {
                    right = externalStyle.BorderStyle.Right;
                }
                if (top.IsInheritedValue())
                {
                    top = externalStyle.BorderStyle.Top;
                }
                if (bottom.IsInheritedValue())
                {
                    bottom = externalStyle.BorderStyle.Bottom;
                }
            }

            // One EnumExpressionInfoConverter formats the default and all four sides.
            var converter = new EnumExpressionInfoConverter();
            // If all four sides are empty after resolution, the summary is just the default style.
            // Otherwise it lists five parts: default, left, right, top, bottom.
            if (Utils.IsEmptyExpression(left) && Utils.IsEmptyExpression(right) && Utils.IsEmptyExpression(top) && Utils.IsEmptyExpression(bottom))
            {
                return (string)converter.ConvertTo(context, culture, defaultStyle, typeof(string));
            }

            var listSeparator = culture.TextInfo.ListSeparator + " ";
            var stringBuilder = new StringBuilder(50);
            stringBuilder.Append(converter.ConvertTo(context, culture, defaultStyle, typeof(string)));
            stringBuilder.Append(listSeparator);
            stringBuilder.Append(converter.ConvertTo(context, culture, left, typeof(string)));
            stringBuilder.Append(listSeparator);
            stringBuilder.Append(converter.ConvertTo(context, culture, right, typeof(string)));
            stringBuilder.Append(listSeparator);
            stringBuilder.Append(converter.ConvertTo(context, culture, top, typeof(string)));
            stringBuilder.Append(listSeparator);
            stringBuilder.Append(converter.ConvertTo(context, culture, bottom, typeof(string)));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Empty parts become "Inherit". The BorderStyleDesigner is created through
        /// LocalizeException so that invalid style values get a localized message.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            var inheritExpression = ExpressionInfo.FromString("Inherit");

            var defaultStyle = (ExpressionInfo)propertyValues["Default"];
            if (Utils.IsEmptyExpression(defaultStyle))
            {
                defaultStyle = inheritExpression;
            }
            var top = (ExpressionInfo)propertyValues["Top"];
            if (Utils.IsEmptyExpression(top))
            {
                top = inheritExpression;
            }
            var bottom = (ExpressionInfo)propertyValues["Bottom"];
            if (Utils.IsEmptyExpression(bottom))
            {
                bottom = inheritExpression;
            }
            var left = (ExpressionInfo)propertyValues["Left"];
            if (Utils.IsEmptyExpression(left))
            {
                left = inheritExpression;
            }
            var right = (ExpressionInfo)propertyValues["Right"];
            if (Utils.IsEmptyExpression(right))
            {
                right = inheritExpression;
            }

            return LocalizeException(() => new BorderStyleDesigner(defaultStyle, left, right, top, bottom), context);
        }
    }

    /// <summary>
    /// Summarises border widths as lengths in the same default-plus-sides form, and rebuilds them.
    /// </summary>
    internal sealed class BorderWidthDesignerConverter<T> : StyleBaseExpandableConverter<T> where T : TypeConverter
    {
        public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            var borderWidth = value as IBorderWidth;
            if (borderWidth == null)
            {
                return string.Empty;
            }

            if (culture == null)
            {
                culture = CultureInfo.CurrentUICulture;
            }

            var defaultWidth = borderWidth.Default;
            var left = borderWidth.Left;
            var right = borderWidth.Right;
            var top = borderWidth.Top;
            var bottom = borderWidth.Bottom;

            // The default and each side are resolved from the external style separately, and only
            // when inherited.
            var externalStyle = this.GetExternalStyle(context, instance);
            if (externalStyle != null)
            {
                if (defaultWidth.IsInheritedValue())
                {
                    defaultWidth = externalStyle.BorderWidth.Default;
                }
                if (left.IsInheritedValue())
                {
                    left = externalStyle.BorderWidth.Left;
                }
                if (right.IsInheritedValue())
                {
                    right = externalStyle.BorderWidth.Right;
                }
                if (top.IsInheritedValue())
                {
                    top = externalStyle.BorderWidth.Top;
                }
                if (bottom.IsInheritedValue())
                {
                    bottom = externalStyle.BorderWidth.Bottom;
                }
            }

            // LengthExpressionInfoConverter formats all five widths.
            var converter = new LengthExpressionInfoConverter();
            // If no side is set after resolution, only the default width is returned. Otherwise
            // five parts follow in the order default, left, right, top, bottom.
            if (Utils.IsEmptyExpression(left) && Utils.IsEmptyExpression(right) && Utils.IsEmptyExpression(top) && Utils.IsEmptyExpression(bottom))
            {
                return (string)converter.ConvertTo(context, culture, defaultWidth, typeof(string));
            }

            var listSeparator = culture.TextInfo.ListSeparator + " ";
            // 35 is only an initial capacity for the builder.
            var stringBuilder = new StringBuilder(35);
            stringBuilder.Append(converter.ConvertTo(context, culture, defaultWidth, typeof(string)));
            stringBuilder.Append(listSeparator);
            stringBuilder.Append(converter.ConvertTo(context, culture, left, typeof(string)));
            stringBuilder.Append(listSeparator);
            stringBuilder.Append(converter.ConvertTo(context, culture, right, typeof(string)));
            stringBuilder.Append(listSeparator);
            stringBuilder.Append(converter.ConvertTo(context, culture, top, typeof(string)));
            stringBuilder.Append(listSeparator);
            stringBuilder.Append(converter.ConvertTo(context, culture, bottom, typeof(string)));

            return stringBuilder.ToString();
        }

        /// <summary>
        /// The five parts are defaulted to "Inherit" the same way as for border style, and the
        /// BorderWidthDesigner is built inside LocalizeException.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            var inheritExpression = ExpressionInfo.FromString("Inherit");

            var defaultWidth = (ExpressionInfo)propertyValues["Default"];
            if (Utils.IsEmptyExpression(defaultWidth))
            {
                defaultWidth = inheritExpression;
            }
            var top = (ExpressionInfo)propertyValues["Top"];
            if (Utils.IsEmptyExpression(top))
            {
                top = inheritExpression;
            }
            var bottom = (ExpressionInfo)propertyValues["Bottom"];
            if (Utils.IsEmptyExpression(bottom))
            {
                bottom = inheritExpression;
            }
            var left = (ExpressionInfo)propertyValues["Left"];
            if (Utils.IsEmptyExpression(left))
            {
                left = inheritExpression;
            }
            var right = (ExpressionInfo)propertyValues["Right"];
            if (Utils.IsEmptyExpression(right))
            {
                right = inheritExpression;
            }

            return LocalizeException(() => new BorderWidthDesigner(defaultWidth, left, right, top, bottom), context);
        }
    }


    /// <summary>
    /// Colour expression converter whose standard values come from the designer's colour palette
    /// when the property uses a style colour editor.
    /// </summary>
    internal class StyleColorExpressionInfoConverter : ColorExpressionInfoConverter
    {
        /// <summary>
        /// The palette's colours as the constant expressions the grid lists: a known colour by its
        /// name, any other as "#RRGGBB".
        /// </summary>
        private static ExpressionInfo[] ConvertToExpressionInfo(System.Drawing.Color[] colors)
        {
            // The mask keeps only the red, green and blue bytes, so alpha is dropped. For example,
            // ARGB 0xFF123456 & 0xFFFFFF gives 0x123456, which formats as "#123456". Each string
            // is parsed as a String-typed expression.
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(colors, color => ExpressionInfo.Parse(
                color.IsNamedColor ? color.Name : "#" + (color.ToArgb() & 0xFFFFFF).ToString("X6", System.Globalization.CultureInfo.InvariantCulture),
                ExpressionResultType.String)));
        }

        /// <summary>
        /// Expects a context with a PropertyDescriptor, because both are dereferenced without a
        /// check.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Properties without a StyleColorTypeEditor keep the base colour list.
            var styleColorTypeEditor = context.PropertyDescriptor.GetEditor(typeof(UITypeEditor)) as UITypeEditors.StyleColorTypeEditor;
            if (styleColorTypeEditor == null)
            {
                return base.GetStandardValues(context);
            }

            // The palette flag is true only when the editor is the
            // StyleColorTypeEditorWithTransparent subtype, so only those properties request the
            // palette variant that includes transparent.
            return new StandardValuesCollection(ConvertToExpressionInfo(ColorListBox.GetColors(styleColorTypeEditor is UITypeEditors.StyleColorTypeEditorWithTransparent)));
        }
    }
}
