/*
 * Lets an enum property show custom display labels. The EnumLabelsAttribute on the property
 * descriptor supplies a label-to-value map, and CustomEnumConverter checks it in both directions.
 * If the map has no match, it falls back to a standard EnumConverter built for the property's
 * type. The drop-down list comes from that EnumConverter, so its items are enum values that
 * ConvertTo then turns into labels.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
	/// <summary>
	/// Make it possible to display multibyte text in the property.
	/// </summary>
	internal sealed class EnumLabelsAttribute : Attribute
	{
		/// <summary>
		/// Keys are the labels shown to the user and values are the enum values they stand for. One
		/// value may appear under several keys.
		/// </summary>
		public EnumLabelsAttribute(IDictionary<string, object> map)
		{
			Map = map;
		}

		public IDictionary<string, object> Map { get; private set; }
	}

	/// <summary>
	/// Converter that converts a value of Enum to a string using Map dictionary.
	/// </summary>
	internal sealed class CustomEnumConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) ||
				destinationType == typeof(Enum[]) ||
				base.CanConvertTo(context, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) ||
				sourceType == typeof(Enum[]) ||
				base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (context != null && value != null && destinationType == typeof(string))
			{
				var attr = context.PropertyDescriptor.Attributes[typeof(EnumLabelsAttribute)] as EnumLabelsAttribute;
				if (attr != null)
				{
					// The reverse lookup scans the map and takes the first entry whose value
					// equals the enum value. An empty or missing key falls through to the standard
					// enum name.
					var pair = attr.Map.FirstOrDefault(x => Equals(x.Value, value));
					if (!string.IsNullOrEmpty(pair.Key))
						return pair.Key;
				}
			}

			return context != null
				? new EnumConverter(context.PropertyDescriptor.PropertyType).ConvertTo(context, culture, value, destinationType)
				: base.ConvertTo(null, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (context != null)
			{
				var str = value as string;
				if (value is string && !string.IsNullOrEmpty(str))
				{
					var attr = context.PropertyDescriptor.Attributes[typeof(EnumLabelsAttribute)] as EnumLabelsAttribute;
					object enumValue;
					// Matching uses the dictionary's own key comparison on the untrimmed text.
					// Anything not found, including plain enum names and non-string values, goes
					// to EnumConverter.
					if (attr != null && attr.Map.TryGetValue(str, out enumValue))
					{
						return enumValue;
					}
				}
			}

			return new EnumConverter(context.PropertyDescriptor.PropertyType).ConvertFrom(context, culture, value);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var converter = new EnumConverter(context.PropertyDescriptor.PropertyType);
			return converter.GetStandardValues(context);
		}
	}
}
