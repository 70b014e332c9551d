/*
 * Helpers that let style converters read the style a report item inherits from. The external style
 * is found by reading the item's ParentStyle or StyleName property through its property
 * descriptors and asking the IStyleSheetService for that name. The value for the edited property
 * is then read from that style by reflection, optionally through a parent property named by an
 * IMappedStyleDesigner. Services are looked up on the context, then on its container as a designer
 * host, then on the instance's site.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    internal static class StyleTypeConverterExtension
    {
        internal static object GetExternalStyleValue(this TypeConverter typeConverter, ITypeDescriptorContext context, object instance)
        {
            var externalStyle = GetExternalStyle(typeConverter, context, instance);
            if (externalStyle == null) return null;

            var parentPropertyName = string.Empty;
            var propertyName = string.Empty;
            // Without a mapped designer, or when it gives no property name, the descriptor's own
            // name is used and the value is read directly from the style.
            var mappedDesigner = instance as IMappedStyleDesigner;
            if (mappedDesigner != null)
            {
                parentPropertyName = mappedDesigner.GetParentPropertyName(context.PropertyDescriptor);
                propertyName = mappedDesigner.GetPropertyName(context.PropertyDescriptor);
            }
            if (string.IsNullOrEmpty(propertyName))
            {
                propertyName = context.PropertyDescriptor.Name;
            }

            if (string.IsNullOrEmpty(parentPropertyName))
            {
                // A style with no property of that name yields null rather than an exception.
                return externalStyle.GetType().GetProperty(propertyName)?.GetValue(externalStyle, null);
            }

            // Here both the parent property and the child property must exist, unlike the direct
            // lookup above.
            var parentProperty = externalStyle.GetType().GetProperty(parentPropertyName).GetValue(externalStyle, null);
            return parentProperty.GetType().GetProperty(propertyName).GetValue(parentProperty, null);
        }

        internal static Style GetExternalStyle(this TypeConverter typeConverter, ITypeDescriptorContext context, object instance)
        {
            if (context == null || context.PropertyDescriptor == null || instance == null) return null;

            var styleService = GetService<IStyleSheetService>(context);

            // Without a style sheet service, a newly created default style is returned rather than
            // null.
            if (styleService == null) return Style.CreateDefaultStyle(false);

            // No descriptors means the style name cannot be read, so no external style is
            // returned.
            var propertyDescriptors = GetPropertyDescriptors(context, instance);
            if (propertyDescriptors == null) return null;

            var styleNameProperty = propertyDescriptors.FirstOrDefault(p => p.Name == "StyleName");
            var parentStyleProperty = propertyDescriptors.FirstOrDefault(p => p.Name == "ParentStyle");

            var expressionValues = string.Empty;
            // ParentStyle takes precedence over StyleName; if neither yields a name, the empty
            // string is passed to the service.
            PageReportModel.Style parentStyle = parentStyleProperty == null ? null : (PageReportModel.Style)parentStyleProperty.GetValue(instance);
            if (parentStyle != null)
            {
                expressionValues = parentStyle.Name;
            }
            else if (styleNameProperty != null)
            {
                var expInfo = styleNameProperty.GetValue(instance) as ExpressionInfo;

                expressionValues = expInfo == null ? string.Empty : expInfo.ToString();
            }

            return styleService.GetStyle(expressionValues);
        }

        internal static object GetDefaultValue(this TypeConverter typeConverter, ITypeDescriptorContext context)
        {
            if (context == null || context.PropertyDescriptor == null) return null;

            // StyleConverterWrapper uses this for blank input; a property without
            // DefaultValueAttribute gives null.
            var attr = (DefaultValueAttribute)context.PropertyDescriptor.Attributes[typeof(DefaultValueAttribute)];
            return attr != null ? attr.Value : null;
        }

        internal static T GetService<T>(this ITypeDescriptorContext context)
        {
            // Tries the context first; each later source is consulted only while the value is
            // still null.
            var value = (T)context.GetService(typeof(T));
            if (value != null) return value;

            var designerHost = context.Container as IDesignerHost;
            if (designerHost != null)
                value = (T)designerHost.GetService(typeof(T));

            if (value != null) return value;

            var instance = context.Instance as IComponent;
            if (instance == null || instance.Site == null) return default(T);

            return (T)instance.Site.GetService(typeof(T));
        }

        private static PropertyDescriptor[] GetPropertyDescriptors(ITypeDescriptorContext context, object instance)
        {
            // Descriptor sources in order: the instance's own custom descriptor, the instance as a
            // ReportComponentDesigner, then the designer the host holds for the component. If none
            // applies, null is returned, which makes GetExternalStyle return null.
            if (instance is ICustomTypeDescriptor)
                return (instance as ICustomTypeDescriptor).GetProperties().Cast<PropertyDescriptor>().ToArray();

            var rcDesigner = instance as ReportComponentDesigner;
            if (rcDesigner != null)
                return rcDesigner.ShadowProperties.PropertyDescriptors.ToArray();

            var designerHost = GetService<IDesignerHost>(context);
            if (designerHost == null) return null;

            rcDesigner = (instance as IComponent) == null ? null : designerHost.GetDesigner(instance as IComponent) as ReportComponentDesigner;
            if (rcDesigner != null)
                return rcDesigner.ShadowProperties.PropertyDescriptors.ToArray();

            return null;
        }
    }
}
