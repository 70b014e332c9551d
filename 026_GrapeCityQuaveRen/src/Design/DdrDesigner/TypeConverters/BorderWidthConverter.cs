/*
 * Converts border width style values between text and BorderWidthDesigner objects, in the same way
 * as the other border converters. Designer construction goes through LocalizeException, so a
 * failure while building a designer can surface with a message from the context's error message
 * provider. Inherited widths are displayed from the BorderWidth of the external style for the
 * edited instance.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    sealed class BorderWidthConverter<T> : StyleExpressionInfoConverterBase<T> where T : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var result = base.ConvertFrom(context, culture, value);
            return CreateBorderWidthDesigner(context, result as ExpressionInfo) ?? result;
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // An exception from the cast or the constructor passes through LocalizeException. It
            // is rethrown with a localized message when a provider is available, and unchanged
            // otherwise.
            return LocalizeException(() => new BorderWidthDesigner((ExpressionInfo)propertyValues["Default"]), context);
        }

        public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            var designer = value as BorderWidthDesigner;
            if (designer == null) return string.Empty;

            if (!ValueIsInherit(designer.Default))
                return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, designer.Default, typeof(string));

            // Same fallback as the other border converters: a null external value keeps the
            // designer's own default.
            var externalStyleValue = (PageReportModel.BorderWidth)this.GetExternalStyleValue(context, instance);
            var expressionInfo = externalStyleValue == null ? designer.Default : externalStyleValue.Default;
            return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, expressionInfo, typeof(string));
        }

        public override object ConvertFromString(ITypeDescriptorContext context, string value)
        {
            var result = base.ConvertFromString(context, value);
            return CreateBorderWidthDesigner(context, result as ExpressionInfo) ?? result;
        }

        static BorderWidthDesigner CreateBorderWidthDesigner(ITypeDescriptorContext context, ExpressionInfo defaultStyle)
        {
            if (defaultStyle == null) return null;
            // The designer is built before the Site is copied, so a constructor failure stops here
            // and nothing is sited.
            var designer = LocalizeException(() => new BorderWidthDesigner(defaultStyle), context);
            StyleConverterWrapper<T>.SetSiteToInstance(context, designer);
            return designer;
        }
    }
}
