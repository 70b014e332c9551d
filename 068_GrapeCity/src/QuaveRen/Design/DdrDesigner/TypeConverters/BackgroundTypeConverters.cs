/*
 * Design-time type converters for background image source and border style, width and color
 * properties of report items. Each derives from StyleExpressionInfoConverterBase, which parses and
 * formats through the real converter T. The border converters then wrap a parsed ExpressionInfo in
 * a BorderStyleDesigner, BorderWidthDesigner or BorderColorDesigner, which gets the Site of the
 * designer the property currently holds. When formatting, a border value marked as inherited is
 * shown as the Default expression of the matching border object in the element's external style,
 * so the grid displays the effective value rather than the inherit marker.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    internal sealed class BackgroundImageSourceConverter<T> : StyleExpressionInfoConverterBase<T>  where T : TypeConverter
    {
        /// <summary>
        /// Only changes how an inherited value is recognized: instead of the base expression check,
        /// a value counts as inherited when its string form equals that of ImageSource.Inherited.
        /// </summary>
        protected override bool ValueIsInherit(object value)
        {
            return value.ToString() == ImageSource.Inherited.ToString();
        }
    }

    /// <summary>
    /// Converts a border style expression to and from a BorderStyleDesigner. It also supplies a
    /// cached list of standard values wrapped as designers, which keeps drop-down items the same
    /// type as ConvertFrom results.
    /// </summary>
    internal sealed class BorderStyleConverter<T> : StyleExpressionInfoConverterBase<T>  where T : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var result = base.ConvertFrom(context, culture, value);
            // Results that are not an ExpressionInfo pass through unchanged because of the ??
            // fallback; this includes null from empty input with no default value.
            return CreateBorderStyleDesigner(context, result as ExpressionInfo) ?? result;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Rebuilds the designer from the Default entry of the property values the grid
            // collected; the entry is cast to ExpressionInfo, so any other type throws
            // InvalidCastException.
            return new BorderStyleDesigner((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Default"]);
        }

        /// <summary>
        /// Cache of standard values wrapped as designers. It is filled on the first successful
        /// GetStandardValues call and reused afterwards for every context.
        /// </summary>
        private StandardValuesCollection _designBorderStyleValues;
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Returns true whatever the real converter reports for this context.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (_designBorderStyleValues != null)
                return _designBorderStyleValues;

            var values = base.GetStandardValues(context);
            if (values == null)
                return null;
            // If building the wrapped collection throws ArgumentException or
            // ArgumentNullException, the field stays unset, null is returned, and the next call
            // tries again.
            try
            {
                _designBorderStyleValues = new StandardValuesCollection(values.Cast<ExpressionInfo>().Select(v => new BorderStyleDesigner(v)).ToArray());
            }
            catch (ArgumentNullException)
            {
                return _designBorderStyleValues;
            }
            catch (ArgumentException)
            {
                return _designBorderStyleValues;
            }
            return _designBorderStyleValues;
        }
        public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            var valueDesigner = value as BorderStyleDesigner;
            if (valueDesigner == null)
                return string.Empty;

            // if BorderStyle is not inherit
            if (!ValueIsInherit(valueDesigner.Default))
                return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, valueDesigner.Default, typeof(string));

            // if style is inherit than we should take it style
            var externalValue = (BorderStyle)this.GetExternalStyleValue(context, instance);
            // Example: if Default is the inherit marker and the element's style has a border style
            // whose Default is some expression E, then E is formatted. With no external value, the
            // marker itself is formatted.
            var expression = externalValue == null ? valueDesigner.Default : externalValue.Default;
            return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, expression, typeof(string));
        }

        public override object ConvertFromString(ITypeDescriptorContext context, string value)
        {
            var instance = base.ConvertFromString(context, value);
            // Same wrapping as ConvertFrom, but parsing goes straight to the real converter and
            // skips the wrapper's empty-input default handling.
            return CreateBorderStyleDesigner(context, instance as ExpressionInfo) ?? instance;
        }

        private static BorderStyleDesigner CreateBorderStyleDesigner(ITypeDescriptorContext context, ExpressionInfo defaultStyle)
        {
            if (defaultStyle == null)
                return null;
            var instance = new BorderStyleDesigner(defaultStyle);
            // Gives the new designer the Site of the designer the property currently holds.
            StyleConverterWrapper<T>.SetSiteToInstance(context, instance);
            return instance;
        }
    }

    /// <summary>
    /// Same pattern as BorderStyleConverter, except that designer construction runs inside
    /// LocalizeException. An exception from the BorderWidthDesigner constructor therefore carries
    /// the IErrorMessageProvider message when that service is reachable.
    /// </summary>
    internal sealed class BorderWidthConverter<T> : StyleExpressionInfoConverterBase<T> where T : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var result = base.ConvertFrom(context, culture, value);
            return CreateBorderWidthDesigner(context, result as ExpressionInfo) ?? result;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            return
                LocalizeException(() => new BorderWidthDesigner((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Default"]), context);
        }

        public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            var valueDesigner = value as BorderWidthDesigner;
            if (valueDesigner == null)
                return string.Empty;

            // if BorderWidth is not inherit
            if (!ValueIsInherit(valueDesigner.Default))
                return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, valueDesigner.Default, typeof(string));

            // if style is inherit than we should take it style
            var externalValue = (BorderWidth)this.GetExternalStyleValue(context, instance);
            // As with border style, an inherited width resolves to the external style's width
            // Default, falling back to this designer's own Default.
            var expression = externalValue == null ? valueDesigner.Default : externalValue.Default;
            return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, expression, typeof(string));
        }

        public override object ConvertFromString(ITypeDescriptorContext context, string value)
        {
            var instance = base.ConvertFromString(context, value);
            return CreateBorderWidthDesigner(context, instance as ExpressionInfo) ?? instance;
        }

        private static BorderWidthDesigner CreateBorderWidthDesigner(ITypeDescriptorContext context, ExpressionInfo defaultStyle)
        {
            if (defaultStyle == null)
                return null;
            var instance =
                LocalizeException(() => new BorderWidthDesigner(defaultStyle), context);
            StyleConverterWrapper<T>.SetSiteToInstance(context, instance);
            return instance;
        }
    }

    /// <summary>
    /// Same pattern as BorderStyleConverter but without standard-value caching. Standard values
    /// come unwrapped from the real converter through the base class.
    /// </summary>
    internal sealed class BorderColorConverter<T> : StyleExpressionInfoConverterBase<T>  where T : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var result = base.ConvertFrom(context, culture, value);
            return CreateBorderColorDesigner(context, result as ExpressionInfo) ?? result;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            return new BorderColorDesigner((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Default"]);
        }

        public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            var valueDesigner = value as BorderColorDesigner;
            if (valueDesigner == null)
                return string.Empty;

            // if BorderColor is not inherit
            if (!ValueIsInherit(valueDesigner.Default))
                return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, valueDesigner.Default, typeof(string));

            // if style is inherit than we should take it style
            var externalValue = (BorderColor)this.GetExternalStyleValue(context, instance);
            var expression = externalValue == null ? valueDesigner.Default : externalValue.Default;
            return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, expression, typeof(string));
        }

        public override object ConvertFromString(ITypeDescriptorContext context, string value)
        {
            var instance = base.ConvertFromString(context, value);
            return CreateBorderColorDesigner(context, instance as ExpressionInfo) ?? instance;
        }

        private static BorderColorDesigner CreateBorderColorDesigner(ITypeDescriptorContext context, ExpressionInfo defaultStyle)
        {
            if (defaultStyle == null)
                return null;
            var instance = new BorderColorDesigner(defaultStyle);
            StyleConverterWrapper<T>.SetSiteToInstance(context, instance);
            return instance;
        }
    }

   
}
