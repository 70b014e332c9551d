/*
 * Combines a style converter with a converter of type T0 for properties whose values can come from
 * a style. ConvertFrom passes non-empty expression strings to the T0 converter and turns empty
 * ones into the property's default value. ConvertTo builds strings through the style converter,
 * per selected object.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal sealed class StyleTypeConverterProxy<T0> where T0 : TypeConverter
	{
		private readonly TypeConverter _styleTypeConverter;
		/// <summary>
		/// Created on first use and reused afterwards, so later calls ignore their context's
		/// property type.
		/// </summary>
		private TypeConverter _realTypeConverter;

		public StyleTypeConverterProxy(TypeConverter styleTypeConverter)
		{
			if (styleTypeConverter == null)
				throw new ArgumentNullException("styleTypeConverter");
			_styleTypeConverter = styleTypeConverter;
		}

		public object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string expressionStr = value as string;
			if (expressionStr != null)
			{
				string exprStr = expressionStr.Trim();
				// Blank text or an empty expression resets to the DefaultValueAttribute value
				// rather than being parsed.
				object convertResult = !string.IsNullOrEmpty(exprStr) && !DesignerHelpers.IsEmptyExpression(ExpressionInfo.FromString(exprStr)) ? GetRealTypeConverter(context).ConvertFrom(context, culture, value) : _styleTypeConverter.GetDefaultValue(context);
				// A converted designer borrows the site of the designer currently held by the
				// property.
				SetSiteToInstance(context, convertResult as ItemDesignerBase);
				return convertResult;
			}
			// Non-string input always converts to null.
			return null;
		}

		public object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (context == null || destinationType != typeof(string))
				return GetRealTypeConverter(context).ConvertTo(context, culture, value, destinationType);
			string result = null;
			// With several objects selected, context.Instance is an array; a single instance is
			// wrapped so both cases loop alike.
			var contextInstance = context.Instance as Array ?? new object[] {context.Instance};
			foreach (var contextItem in contextInstance)
			{
				var previous = ((object) _styleTypeConverter as StyleStringConverter).ConvertToString(context, contextItem, culture, value);
				// Objects whose strings differ, or any null string, make the result null, so the
				// grid shows a blank for mixed values.
				if (previous == null || (result != null && !result.Equals(previous)))
					return null;
				result = previous;
			}
			return result;
		}

		public TypeConverter GetRealTypeConverter(ITypeDescriptorContext context)
		{
			if (_realTypeConverter != null)
				return _realTypeConverter;
			var type = typeof(T0);
			// Enum converters need the enum type in their constructor, taken from the property
			// being edited.
			return _realTypeConverter = type.IsSubclassOf(typeof(EnumConverter)) ? (TypeConverter)Activator.CreateInstance(type, context.PropertyDescriptor.PropertyType) : (TypeConverter)Activator.CreateInstance(type);
		}

		public static void SetSiteToInstance(ITypeDescriptorContext context, ItemDesignerBase instance)
		{
			if (instance == null)
				return;
			ItemDesignerBase itemDesignerBase = null;
			if (context.Instance != null && context.PropertyDescriptor != null)
				itemDesignerBase = context.PropertyDescriptor.GetValue(context.Instance) as ItemDesignerBase;
			if (itemDesignerBase == null)
				return;
			instance.Site = itemDesignerBase.Site;
		}
	}
}
