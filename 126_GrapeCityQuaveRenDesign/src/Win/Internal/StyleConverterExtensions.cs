/*
 * Resolves values from the style that a designer property inherits, for use by type converters.
 * GetExternalStyle takes a style name from the instance's ParentStyle property or, failing that,
 * its StyleName expression, and asks the style sheet service for that style. GetExternalStyleValue
 * then reads the matching property off the style by reflection, optionally going through a parent
 * property named by an IMappedStyleDesigner. GetService and GetPropertyDescriptors supply the
 * services and descriptors the lookup needs.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal static class StyleConverterExtensions
	{
		/// <summary>
		/// Returns null when no style resolves; otherwise the value is read from the style under
		/// the names the mapped designer gives, or under the descriptor's own name.
		/// </summary>
		internal static object GetExternalStyleValue(this TypeConverter typeConverter, ITypeDescriptorContext context, object instance)
		{
			var style = typeConverter.GetExternalStyle(context, instance);
			if (style == null) return null;
			var parentName = string.Empty;
			var propName = string.Empty;
			var mappedStyleDesigner = instance as IMappedStyleDesigner;
			if (mappedStyleDesigner != null)
			{
				parentName = mappedStyleDesigner.GetParentPropertyName(context.PropertyDescriptor);
				propName = mappedStyleDesigner.GetPropertyName(context.PropertyDescriptor);
			}
			// The mapped designer may return empty names, so the descriptor name is the fallback:
			// a property named "Color" reads style.Color.
			if (string.IsNullOrEmpty(propName))
				propName = context.PropertyDescriptor.Name;
			if (string.IsNullOrEmpty(parentName))
			{
				// With no parent name, a style lacking the property yields null instead of
				// throwing.
				var prop = style.GetType().GetProperty(propName);
				return prop?.GetValue(style);
			}
			// With parent "Border" and property "Color", this reads style.Border.Color.
			var pI = style.GetType().GetProperty(parentName).GetValue(style);
			return pI.GetType().GetProperty(propName).GetValue(pI);
		}

		internal static Style GetExternalStyle(this TypeConverter typeConverter, ITypeDescriptorContext context, object instance)
		{
			if (context == null || context.PropertyDescriptor == null || instance == null)
				return null;
			var service = GetService<IStyleSheetService>(context);
			// Without a style sheet service there is nothing to look up, so a newly created
			// default style is returned instead of null.
			if (service == null)
				return Style.CreateDefaultStyle(false);
			var descriptors = GetPropertyDescriptors(context, instance);
			if (descriptors == null)
				return null;
			var property1 = descriptors.FirstOrDefault(p => p.Name == "StyleName");
			var property2 = descriptors.FirstOrDefault(p => p.Name == "ParentStyle");
			var style1 = string.Empty;
			var style2 = property2 == null ? null : (Style)property2.GetValue(instance);
			// A set ParentStyle wins over StyleName; when neither is set the name stays empty.
			if (style2 != null)
			{
				style1 = style2.Name;
			}
			else if (property1 != null)
			{
				var ei = property1.GetValue(instance) as ExpressionInfo;
				style1 = ei != null ? ei.ToString() : string.Empty;
			}
			return service.GetStyle(style1);
		}

		internal static object GetDefaultValue(this TypeConverter typeConverter, ITypeDescriptorContext context)
		{
			if (context == null)
				return null;
			return (context.PropertyDescriptor?.Attributes[typeof (DefaultValueAttribute)] as DefaultValueAttribute)?.Value;
		}

		/// <summary>
		/// Tries the context first, then the container if it is a designer host, then the site of a
		/// component instance, and stops at the first non-null result.
		/// </summary>
		internal static T GetService<T>(this ITypeDescriptorContext context)
		{
			T t = (T)context.GetService(typeof(T));
			if (t != null)
			{
				return t;
			}
			IDesignerHost container = context.Container as IDesignerHost;
			if (container != null)
			{
				t = (T)container.GetService(typeof(T));
			}
			if (t != null)
			{
				return t;
			}
			if (context.Instance is IComponent component && component.Site != null)
			{
				return (T)(component.Site.GetService(typeof (T)));
			}
			return default(T);
		}

		private static PropertyDescriptor[] GetPropertyDescriptors(ITypeDescriptorContext context, object instance)
		{
			// A custom type descriptor supplies its properties directly, bypassing designer
			// lookup.
			if (instance is ICustomTypeDescriptor)
				return (instance as ICustomTypeDescriptor).GetProperties().Cast<PropertyDescriptor>().ToArray();
			var reportComponentDesigner1 = instance as ReportComponentDesigner;
			ReportComponentDesigner reportComponentDesigner2;
			if (reportComponentDesigner1 != null)
				reportComponentDesigner2 = reportComponentDesigner1;
			else
			{
				var designerHost = context.GetService<IDesignerHost>();
				if (designerHost == null)
					return null;
				var component = instance as IComponent;
				// Components are mapped to their designer through the host; other instances give
				// no designer.
				reportComponentDesigner2 = component != null ? designerHost.GetDesigner(component) as ReportComponentDesigner : null;
			}
			// Yields null when no ReportComponentDesigner is found, which makes GetExternalStyle
			// return null.
			return reportComponentDesigner2?.ShadowProperties.PropertyDescriptors.ToArray();
		}
	}
}
