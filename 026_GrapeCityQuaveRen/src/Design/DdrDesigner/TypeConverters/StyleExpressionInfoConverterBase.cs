/*
 * Base for style property converters that store values as ExpressionInfo but delegate conversion
 * to a real converter of type T through a lazily created StyleConverterWrapper. With a context,
 * converting to a string goes through the wrapper, which calls back into ConvertToString for each
 * selected instance. Values marked as inherited are shown using the matching value from the
 * external style. LocalizeException lets derived classes rethrow construction errors with messages
 * from an IErrorMessageProvider.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    class StyleExpressionInfoConverterBase<T> : ExpressionInfoConverterBase, IStyleConverter where T : TypeConverter
    {
        StyleConverterWrapper<T> _converterWrapper;

        protected StyleConverterWrapper<T> ConverterWrapper
        {
            // The wrapper receives this converter so it can call back into ConvertToString and
            // read default values.
            get { return _converterWrapper ?? (_converterWrapper = new StyleConverterWrapper<T>(this)); }
        }

        protected static R LocalizeException<R>(Func<R> createInstance, ITypeDescriptorContext context)
        {
            try
            {
                return createInstance();
            }
            catch (Exception ex)
            {
                // RethrowLocalized throws a new exception wrapping ex when a provider exists.
                // Otherwise it returns, and the original exception is rethrown with its stack
                // trace kept.
                RethrowLocalized(ex, context);
                throw;
            }
        }

        private static void RethrowLocalized(Exception ex, ITypeDescriptorContext context)
        {
            if (context != null)
            {
                var errorMessageProvider = context.GetService<IErrorMessageProvider>();
                if (errorMessageProvider != null)
                    throw new Exception(errorMessageProvider.GetErrorMessage(ex), ex);
            }
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null from the wrapper, as for non-string input, falls back to the ExpressionInfo
            // base conversion.
            return ConverterWrapper.ConvertFrom(context, culture, value) ?? base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return ConverterWrapper.ConvertTo(context, culture, value, destinationType);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return ConverterWrapper.GetRealTypeConverter(context).GetStandardValuesSupported(context);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return ConverterWrapper.GetRealTypeConverter(context).GetStandardValues(context);
        }

        protected virtual bool ValueIsInherit(object value)
        {
            // Values that are not ExpressionInfo reach IsInheritedValue as null.
            return (value as ExpressionInfo).IsInheritedValue();
        }

        public virtual string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            // When no external style value is found, the inherited value itself is converted.
            if (ValueIsInherit(value))
            {
                var externalStyleValue = this.GetExternalStyleValue(context, instance);
                if (externalStyleValue != null)
                    return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, externalStyleValue, typeof(string));
            }

            return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, value, typeof(string));
        }

        public virtual object ConvertFromString(ITypeDescriptorContext context, string value)
        {
            return ConverterWrapper.GetRealTypeConverter(context).ConvertFromString(context, value);
        }
    }
}
