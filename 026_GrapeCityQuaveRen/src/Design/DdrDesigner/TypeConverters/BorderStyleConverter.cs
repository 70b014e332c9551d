/*
 * Converts border style values between text and BorderStyleDesigner objects, like the color
 * converter, and also offers a drop-down list. Standard values come from the real converter for T.
 * Each is wrapped in a designer, and the wrapped collection is cached in a field for later calls.
 * A parsed ExpressionInfo gets a designer whose Site is copied from the designer the property
 * currently holds.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    sealed class BorderStyleConverter<T> : StyleExpressionInfoConverterBase<T> where T : TypeConverter
    {
        /// <summary>
        /// Cache of the wrapped standard values; it stays null until one wrapping succeeds, so a
        /// null or failed attempt is retried on the next call.
        /// </summary>
        TypeConverter.StandardValuesCollection _designBorderStyleValues;

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var result = base.ConvertFrom(context, culture, value);
            return CreateBorderStyleDesigner(context, result as ExpressionInfo) ?? result;
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            return new BorderStyleDesigner((ExpressionInfo)propertyValues["Default"]);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Always reports a list, even when the base list later turns out to be null.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (_designBorderStyleValues != null)
                return _designBorderStyleValues;

            // Base values come from the real converter for T and are cast to ExpressionInfo one by
            // one.
            var baseValues = base.GetStandardValues(context);
            if (baseValues == null)
                return null;

            // If wrapping throws ArgumentException or ArgumentNullException, the cache is not
            // assigned. In that case null is returned and the next call tries again.
            try
            {
                var borderStyles =
                    baseValues.Cast<ExpressionInfo>().Select(v => new BorderStyleDesigner(v)).ToArray();
                _designBorderStyleValues = new StandardValuesCollection(borderStyles);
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
            var designer = value as BorderStyleDesigner;
            if (designer == null) return string.Empty;

            if (!ValueIsInherit(designer.Default))
                return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, designer.Default, typeof(string));

            // An inherited default is shown using the border style of the external style, or the
            // designer's own default if no external value is found.
            var externalStyleValue = (PageReportModel.BorderStyle)this.GetExternalStyleValue(context, instance);
            var expressionInfo = externalStyleValue == null ? designer.Default : externalStyleValue.Default;
            return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, expressionInfo, typeof(string));
        }

        public override object ConvertFromString(ITypeDescriptorContext context, string value)
        {
            var result = base.ConvertFromString(context, value);
            return CreateBorderStyleDesigner(context, result as ExpressionInfo) ?? result;
        }

        static BorderStyleDesigner CreateBorderStyleDesigner(ITypeDescriptorContext context, ExpressionInfo defaultStyle)
        {
            if (defaultStyle == null) return null;
            var designer = new BorderStyleDesigner(defaultStyle);
            StyleConverterWrapper<T>.SetSiteToInstance(context, designer);
            return designer;
        }
    }
}
