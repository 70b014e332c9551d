/*
 * Converts border color style values between text and BorderColorDesigner objects for the property
 * grid. Parsing goes through the base style converter. Any resulting ExpressionInfo is then
 * wrapped in a designer that takes the Site of the designer the edited property currently holds.
 * Display text comes from the wrapped default expression. When that expression is inherited, the
 * text comes from the BorderColor of the external style resolved for the instance.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    sealed class BorderColorConverter<T> : StyleExpressionInfoConverterBase<T> where T : TypeConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var result = base.ConvertFrom(context, culture, value);
            // A base result that is not an ExpressionInfo is returned as is.
            return CreateBorderColorDesigner(context, result as ExpressionInfo) ?? result;
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // Expects an ExpressionInfo under the key Default; a value of another type makes the
            // cast throw.
            return new BorderColorDesigner((ExpressionInfo)propertyValues["Default"]);
        }

        public override string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            var designer = value as BorderColorDesigner;
            if (designer == null) return string.Empty;

            if (!ValueIsInherit(designer.Default))
                return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, designer.Default, typeof(string));

            // For inherited defaults, the external style's value is shown; if that style value is
            // null, the designer's own default is converted instead.
            var externalStyleValue = (PageReportModel.BorderColor)this.GetExternalStyleValue(context, instance);
            var expressionInfo = externalStyleValue == null ? designer.Default : externalStyleValue.Default;
            return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, expressionInfo, typeof(string));
        }

        public override object ConvertFromString(ITypeDescriptorContext context, string value)
        {
            var result = base.ConvertFromString(context, value);
            return CreateBorderColorDesigner(context, result as ExpressionInfo) ?? result;
        }

        static BorderColorDesigner CreateBorderColorDesigner(ITypeDescriptorContext context, ExpressionInfo defaultStyle)
        {
            if (defaultStyle == null) return null;
            var designer = new BorderColorDesigner(defaultStyle);
            StyleConverterWrapper<T>.SetSiteToInstance(context, designer);
            return designer;
        }
    }
}
