/*
 * Moves values between objects and strings through component-model property descriptors.
 * ApplyDefaults and SetValue send string values through FromString, which prefers a TypeConverter
 * named on the property and falls back to invariant-culture Convert.ChangeType.
 * ToNameValueCollection goes the other way and turns each property into a string entry.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
	public static class ObjectExtensions
	{
		public static void ApplyDefaults<TObject>(this TObject obj)
        {
			// Properties come from the static type TObject, not the runtime type, so properties
			// found only on a derived type get no defaults.
			foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(typeof(TObject)).OfType<PropertyDescriptor>())
			{
				var attr = (DefaultValueAttribute)prop.Attributes[typeof(DefaultValueAttribute)];
				if (attr != null)
				{
					// String defaults are parsed for the property type, so [DefaultValue("12")] on
					// an int property becomes 12. Other default values, including null, are
					// assigned as they are.
					var val = attr.Value as string;
					if (val != null)
					{
						object value = FromString(prop, val);
						prop.SetValue(obj, value);
					}
					else
					{
						prop.SetValue(obj, attr.Value);
					}
				}
			}
        }

        public static void SetValue<TObject>(this TObject obj, PropertyDescriptor prop, string value)
        {
            prop.SetValue(obj,FromString(prop, value));
        }
        
		private static object FromString(PropertyDescriptor prop, string stringValue)
		{
			// Null or empty text is rejected only for non-class property types, so an int property
			// throws here while a string property accepts it.
			if (string.IsNullOrEmpty(stringValue) && !prop.PropertyType.IsClass)
			{
				throw new ArgumentOutOfRangeException("stringValue", "Value can't be null or empty");
			}
			var convAttr = (TypeConverterAttribute)prop.Attributes[typeof(TypeConverterAttribute)];
			if (convAttr != null)
			{
				if (!string.IsNullOrEmpty(convAttr.ConverterTypeName))
				{
					// The converter is used only when its type name resolves and it can read
					// strings. A null conversion result also falls through to ChangeType.
					var converterType = Type.GetType(convAttr.ConverterTypeName);
					if (converterType != null)
					{
						var conv = (TypeConverter)Activator.CreateInstance(converterType);
						if (conv.CanConvertFrom(typeof(string)))
						{
							var ret = conv.ConvertFrom(
								new Ctx(null, prop), 
								CultureInfo.CurrentCulture, 
								stringValue);
							if (ret != null)
							{
								return ret;
							}
						}
					}
				}
			}
			// ChangeType uses the invariant culture, unlike the current culture passed to
			// converters, so "1.5" parses as 1.5 for a double in any locale.
			return Convert.ChangeType(stringValue, prop.PropertyType, CultureInfo.InvariantCulture);
		}

		public static NameValueCollection ToNameValueCollection(this object obj)
		{
			var ret = new NameValueCollection();
			if(obj == null)
				return ret;
			foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(obj.GetType()).OfType<PropertyDescriptor>())
			{
				string propName = prop.Name;
				
				var value = prop.GetValue(obj);
				
				if (value == null)
				{
					ret[propName] = "";
					continue;
				}

				var strValue = value as string;
				if (strValue == null)
				{
					var ctx = new Ctx(obj, prop);
					var conv = prop.Converter;
					if (conv != null && conv.CanConvertTo(ctx, typeof(string)))
					{
						ret[propName] = (strValue = conv.ConvertToString(ctx, value));
					}
					else
					{
						ret[propName] = (prop.GetValue(obj)??"").ToString();
					}
				}
				else
				{
					ret[propName] = strValue;
				}
			}
			return ret;
		}

		private class Ctx: ITypeDescriptorContext
		{
			public Ctx(object instance, PropertyDescriptor propertyDescriptor)
			{
				Instance = instance;
				PropertyDescriptor = propertyDescriptor;
			}

			public object Instance { get; private set; }
			public PropertyDescriptor PropertyDescriptor { get; private set; }
			public IContainer Container { get; private set; }
			public void OnComponentChanged() { }
			public bool OnComponentChanging() { return true; }
			public object GetService(Type serviceType) { return null; }
		}
	}
}
