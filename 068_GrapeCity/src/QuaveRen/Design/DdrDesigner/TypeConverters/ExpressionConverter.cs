/*
 * Type converters and helpers that let the report designer's property grid edit expression-valued
 * properties. ExpressionConverter maps display names from a StandardExpressionsAttribute to
 * expressions and checks constant results with a ValidatorAttribute. For style properties,
 * StyleExpressionInfoConverterBase hands parsing and formatting to a StyleConverterWrapper. The
 * wrapper creates the converter of type T once, substitutes the DefaultValueAttribute value for
 * empty input, and for multi-selection shows a string only when all selected objects agree.
 * StyleTypeConverterExtension resolves inherited values by finding the element's style through
 * IStyleSheetService and reading the matching property by reflection. The service helpers search
 * the context, the designer host and the component site in turn.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    internal class ExpressionConverter : ExpressionInfoConverterBase
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (context != null && value is ExpressionInfo && destinationType == typeof(string))
            {
                // Map pairs display names with expressions. FirstOrDefault yields a pair with a
                // null Key when no expression equals the value; the check below treats that as no
                // match and falls through to base formatting.
                var standardExpressionsAttribute = context.PropertyDescriptor.Attributes[typeof(StandardExpressionsAttribute)] as StandardExpressionsAttribute;
                if (standardExpressionsAttribute != null)
                {
                    var result = standardExpressionsAttribute.Map.FirstOrDefault(x => object.Equals(x.Value, value));
                    if(!string.IsNullOrEmpty(result.Key))
                        return result.Key;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            ExpressionInfo result;
            var standardExpressionsAttribute = context.PropertyDescriptor.Attributes[typeof(StandardExpressionsAttribute)] as StandardExpressionsAttribute;
            // A string naming a Map entry takes that entry's expression. Any other input, or a
            // property without the attribute, is parsed by the base converter.
            if (!(value is string) ||
                standardExpressionsAttribute == null || 
                !standardExpressionsAttribute.Map.TryGetValue((string)value, out result))
            {
                result = base.ConvertFrom(context, culture, value) as ExpressionInfo;
            }

            // Failed parses and non-constant expressions are returned without validation.
            if (result == null || !result.IsConstant)
                return result;

            var validatorAttribute = context.PropertyDescriptor.Attributes[typeof(ValidatorAttribute)] as ValidatorAttribute;
            if (validatorAttribute != null)
            {
                // Validation needs both the attribute and an expression evaluator service; if
                // either is missing, the constant is accepted as is. Example: with
                // ValidatorAttribute.Int(1, 10), a constant evaluating to 12 raises
                // ArgumentException with the invalid-format message.
                var expressionEvaluator = context.GetDesignService<IExpressionEvaluatorService>();
                if (expressionEvaluator != null)
                {
                    var evalValue = expressionEvaluator.Evaluate(result);
                    if (!validatorAttribute.Validate(evalValue))
                        throw new ArgumentException(CommonResources.InvalidExpressionFormat);
                }
            }
            return result;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            var standardExpressionsAttribute = context.PropertyDescriptor.Attributes[typeof(StandardExpressionsAttribute)] as StandardExpressionsAttribute;
            // With the attribute present, a drop-down is offered only when Map has entries. The
            // values offered are Map's expressions, which ConvertTo then shows by their keys.
            return standardExpressionsAttribute == null ? base.GetStandardValuesSupported(context) : standardExpressionsAttribute.Map.Count > 0;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var standardExpressionsAttribute = context.PropertyDescriptor.Attributes[typeof(StandardExpressionsAttribute)] as StandardExpressionsAttribute;
            return standardExpressionsAttribute == null ? base.GetStandardValues(context) : new StandardValuesCollection(standardExpressionsAttribute.Map.Values.ToArray());
        }
    }

    internal static class DesignExtensions
    {
        /// <summary>
        /// Asks the provider itself first, then the IDesignerHost it offers; returns null if
        /// neither has the service.
        /// </summary>
        public static T GetDesignService<T>(this IServiceProvider provider) where T : class
        {
            var instance = provider.GetService(typeof(T)) as T;
            if (instance != null)
                return instance;

            var host = provider.GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (host == null)
                return null;
            return host.GetService(typeof(T)) as T;
        }
    }

    internal static class StyleTypeConverterExtension
    {
        #region GetExternalStyleValue

        /// <summary>
        /// Returns the value the inherited style gives the edited property, or null when no style
        /// applies. The property name comes from the descriptor, or from an IMappedStyleDesigner's
        /// mapping, which may add a parent property. With a parent name P and sub-property S, the
        /// value is read two levels deep by reflection as style.P.S.
        /// </summary>
        internal static object GetExternalStyleValue(this TypeConverter typeConverter, ITypeDescriptorContext context, object instance)
        {
            var externalStyle = GetExternalStyle(typeConverter, context, instance);
            if (externalStyle == null)
                return null;

            string styleName = string.Empty;
            string subStyleName = string.Empty;
            IMappedStyleDesigner mappedStyleDesigner = instance as IMappedStyleDesigner;
            if (mappedStyleDesigner != null)
            {
                styleName = mappedStyleDesigner.GetParentPropertyName(context.PropertyDescriptor);
                subStyleName = mappedStyleDesigner.GetPropertyName(context.PropertyDescriptor);
            }
            if (string.IsNullOrEmpty(subStyleName))
                subStyleName = context.PropertyDescriptor.Name;
            if (string.IsNullOrEmpty(styleName))
                return externalStyle.GetType().GetProperty(subStyleName)?.GetValue(externalStyle, null);
            var subStyle = externalStyle.GetType().GetProperty(styleName).GetValue(externalStyle, null);
            return subStyle.GetType().GetProperty(subStyleName).GetValue(subStyle, null);

        }

        /// <summary>
        /// Finds the style the element inherits from. Without an IStyleSheetService, a new default
        /// style from Style.CreateDefaultStyle(false) is returned; otherwise the service resolves a
        /// style name taken from the element.
        /// </summary>
        internal static Style GetExternalStyle(this TypeConverter typeConverter, ITypeDescriptorContext context, object instance)
        {
            if (context == null || context.PropertyDescriptor == null || instance == null)
                return null;
            var styleSheetService = context.GetService<IStyleSheetService>();
            if (styleSheetService == null)
                return Style.CreateDefaultStyle(false);
            // Descriptors come from the instance or its designer's shadow properties; null means
            // the style properties cannot be read, so no style is returned.
            var descriptors = GetPropertyDescriptors(context, instance);
            if (descriptors == null)
                return null;
            var styleNameProperty = descriptors.FirstOrDefault(p => p.Name == nameof(ReportElement.StyleName));
            var parentStyleProperty = descriptors.FirstOrDefault(p => p.Name == nameof(ReportElement.ParentStyle));
            var parentStyleName = string.Empty;
            var parentStyle = parentStyleProperty == null ? null : (Style)parentStyleProperty.GetValue(instance);
            // ParentStyle takes precedence over the StyleName expression's text. With neither, the
            // name is empty, and the service decides what that resolves to.
            if (parentStyle != null)
                parentStyleName = parentStyle.Name;
            else if (styleNameProperty != null)
            {
                var styleNameExpression = styleNameProperty.GetValue(instance) as ExpressionInfo;
                parentStyleName = styleNameExpression == null ? string.Empty : styleNameExpression.ToString();
            }
            return styleSheetService.GetStyle(parentStyleName);
        }
        #endregion

        #region GetDefaultValue

        /// <summary>
        /// Returns the edited property's DefaultValueAttribute value, or null when there is no
        /// context, descriptor or attribute; StyleConverterWrapper uses it for empty input.
        /// </summary>
        internal static object GetDefaultValue(this TypeConverter typeConverter, ITypeDescriptorContext context)
        {
            if (context == null || context.PropertyDescriptor == null)
                return null;
            var attribute = (DefaultValueAttribute)
                context.PropertyDescriptor.Attributes[typeof(DefaultValueAttribute)];
            if (attribute != null)
            {
                return attribute.Value;
            }
            return null;
        }
        #endregion

        #region GetService

        /// <summary>
        /// Searches three places in order: the context, the context's container when it is an
        /// IDesignerHost, and the site of the context's instance when it is a sited IComponent.
        /// Returns default(T) when none has the service.
        /// </summary>
        internal static T GetService<T>(this ITypeDescriptorContext context)
        {
            var service = (T)context.GetService(typeof(T));
            if (service != null)
                return service;
            var designerHost = context.Container as IDesignerHost;
            if (designerHost != null)
            {
                service = (T)designerHost.GetService(typeof(T));
            }
            if (service != null)
                return service;
            var component = context.Instance as IComponent;
            if (component == null || component.Site == null)
            {
                return (T)default(T);
            }
            return (T)component.Site.GetService(typeof(T));
        }
        #endregion

        #region GetPropertyDescriptors

        /// <summary>
        /// Prefers the instance's own ICustomTypeDescriptor properties. Next come the shadow
        /// properties of a ReportComponentDesigner passed directly, then those of the designer the
        /// host holds for the instance as a component.
        /// </summary>
        private static PropertyDescriptor[] GetPropertyDescriptors(ITypeDescriptorContext context, object instance)
        {
            if (instance is ICustomTypeDescriptor)
                return (instance as ICustomTypeDescriptor).GetProperties().Cast<PropertyDescriptor>().ToArray();
            var rdesigner = instance as ReportComponentDesigner;
            if (rdesigner != null)
                return rdesigner.ShadowProperties.PropertyDescriptors.ToArray();
            var designerHost = context.GetService<IDesignerHost>();
            if (designerHost == null)
                return null;
            var component = instance as IComponent;
            rdesigner = component == null
                ? null
                : designerHost.GetDesigner(component) as ReportComponentDesigner;
            if (rdesigner != null)
                return rdesigner.ShadowProperties.PropertyDescriptors.ToArray();
            return null;
        }
        #endregion
    }

    /// <summary>
    /// Holds the outer style converter, whose DefaultValue lookup and ConvertToString it calls
    /// back. It also lazily creates the real converter of type T that does the actual parsing and
    /// formatting.
    /// </summary>
    internal sealed class StyleConverterWrapper<T> where T : TypeConverter
    {
        #region Constructor
        public StyleConverterWrapper(TypeConverter styleTypeConverter)
        {
            if (styleTypeConverter == null)
                throw new ArgumentNullException(nameof(styleTypeConverter));
            _styleTypeConverter = styleTypeConverter;
        }
        #endregion

        #region IStyleTypeConverter ConvertFrom

        public object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Non-string input yields null, which makes
            // StyleExpressionInfoConverterBase.ConvertFrom fall back to the base converter.
            // Whitespace is trimmed, so a blank string counts as empty.
            var s = value is string ? (value as string).Trim() : null;
            if (s == null)
                return null;
            object result;
            // Empty text, or text that Utils.IsEmptyExpression judges empty, gives the
            // DefaultValueAttribute value instead of a parse. Otherwise the untrimmed value is
            // passed to the real converter.
            if (string.IsNullOrEmpty(s) || Utils.IsEmptyExpression(ExpressionInfo.FromString(s)))
            {
                result = _styleTypeConverter.GetDefaultValue(context);
            }
            else
            {
                result = GetRealTypeConverter(context).ConvertFrom(context, culture, value);
            }
            // A result that is an ItemDesignerBase gets the Site of the designer the property
            // currently holds.
            SetSiteToInstance(context, result as ItemDesignerBase);
            return result;
        }

        #endregion

        #region IStyleTypeConverter ConvertTo

        public object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only string formatting with a context goes through the style converter; other
            // destination types go straight to the real converter.
            if (context == null || destinationType != typeof(string))
                return GetRealTypeConverter(context).ConvertTo(context, culture, value, destinationType);
            // string == destinationType

            var instances = context.Instance is Array ? context.Instance as Array : new[] { context.Instance };
            string expressionStr = null;
            // A multi-selection arrives as an array in context.Instance. The string survives only
            // while every instance gives the same non-null text: texts A and A give A, while A and
            // B give null.
            foreach (var instance in instances)
            {
                var curValue = (_styleTypeConverter as IStyleConverter).ConvertToString(context, instance, culture, value);
                if (curValue == null || (expressionStr != null && !expressionStr.Equals(curValue)))
                {
                    expressionStr = null;
                    break;
                }
                expressionStr = curValue;
            }
            return expressionStr;
        }

        #endregion

        #region GetRealTypeConverter
        /// <summary>
        /// Created once and cached for the wrapper's lifetime. Subclasses of EnumConverter take the
        /// enum type in their constructor, so the first context's property type is passed; later
        /// calls reuse that instance whatever their context.
        /// </summary>
        public TypeConverter GetRealTypeConverter(ITypeDescriptorContext context)
        {
            if (_realTypeConverter != null)
                return _realTypeConverter;
            Type converterType = typeof(T);
            if (converterType.IsSubclassOf(typeof(EnumConverter)))
            {
                _realTypeConverter = (TypeConverter)Activator.CreateInstance(converterType, context.PropertyDescriptor.PropertyType);
            }
            else
            {
                _realTypeConverter = (TypeConverter)Activator.CreateInstance(converterType);
            }
            return _realTypeConverter;
        }
        #endregion

        #region SetSiteToInstance
        /// <summary>
        /// Copies the Site of the ItemDesignerBase stored in the edited property onto the new
        /// designer. Nothing happens if either designer is missing.
        /// </summary>
        public static void SetSiteToInstance(ITypeDescriptorContext context, ItemDesignerBase instance)
        {
            if (instance == null)
                return;

            ItemDesignerBase contextInstance = null;
            if (context.Instance != null && context.PropertyDescriptor != null)
            {
                contextInstance = context.PropertyDescriptor.GetValue(context.Instance) as ItemDesignerBase;
            }
            if (contextInstance == null)
                return;
            instance.Site = contextInstance.Site;
        }
        #endregion

        #region Private props and fields
        /// <summary>
        /// The converter that owns this wrapper. ConvertTo calls its ConvertToString through
        /// IStyleConverter, and ConvertFrom reads its default value.
        /// </summary>
        private readonly TypeConverter _styleTypeConverter;
        private TypeConverter _realTypeConverter;
        #endregion
    }

    /// <summary>
    /// Base for style property converters: parsing and formatting go through the lazily created
    /// wrapper. Derived converters override ValueIsInherit or ConvertToString, and the wrapper's
    /// ConvertTo calls those overrides for each selected object.
    /// </summary>
    internal class StyleExpressionInfoConverterBase<T> : ExpressionInfoConverterBase, IStyleConverter where T : TypeConverter
    {
        #region ConverterWrapper

        private StyleConverterWrapper<T> _converterWrapper;

        protected StyleConverterWrapper<T> ConverterWrapper
        {
            get
            {
                return _converterWrapper ?? (_converterWrapper = new StyleConverterWrapper<T>(this));
            }
        }
        #endregion

        #region LocalizeException
        /// <summary>
        /// Runs createInstance. On an exception, if an IErrorMessageProvider is found through the
        /// context, a new Exception is thrown with its message and the original as inner exception;
        /// otherwise the original is rethrown with its stack intact.
        /// </summary>
        protected static R LocalizeException<R>(Func<R> createInstance, ITypeDescriptorContext context)
        {
            try
            {
                return createInstance();
            }
            catch (System.Exception e)
            {
                RethrowLocalized(e, context);
                throw;
            }
        }

        private static void RethrowLocalized(Exception ex, ITypeDescriptorContext context)
        {
            if (context != null)
            {
                var serv = context.GetService<IErrorMessageProvider>();
                if (serv != null)
                {
                    throw new System.Exception(serv.GetErrorMessage(ex), ex);
                }
            }
        }
        #endregion

        #region TypeConverter

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // A null from the wrapper, meaning non-string input or empty input with no default,
            // falls back to the base expression converter.
            return ConverterWrapper.ConvertFrom(context, culture, value) ??
                   base.ConvertFrom(context, culture, value);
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
        #endregion

        #region IStyleTypeConverter
        protected virtual bool ValueIsInherit(object value)
        {
            return GrapeCity.QuaveRen.PageReportModel.StyleExpressionExtensions.IsInheritedValue(value as ExpressionInfo);
        }
        public virtual string ConvertToString(ITypeDescriptorContext context, object instance, CultureInfo culture, object value)
        {
            // A value not marked inherited is formatted as it is. An inherited one is replaced by
            // the external style's value for this property when found; otherwise the inherit
            // marker itself is formatted.
            if (!ValueIsInherit(value))
                return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, value, typeof(string));
            var externalValue = this.GetExternalStyleValue(context, instance);
            if (externalValue == null)
                return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, value, typeof(string));
            return (string)ConverterWrapper.GetRealTypeConverter(context).ConvertTo(context, culture, externalValue, typeof(string));
        }
        public virtual object ConvertFromString(ITypeDescriptorContext context, string value)
        {
            return ConverterWrapper.GetRealTypeConverter(context).ConvertFromString(context, value);
        }
        #endregion
    }

}
