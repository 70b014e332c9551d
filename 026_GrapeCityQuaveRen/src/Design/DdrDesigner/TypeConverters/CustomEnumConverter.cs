/*
 * Converts enum property values to and from display labels. The labels come from an
 * EnumLabelsAttribute on the property, whose map is keyed by label with enum values as its values.
 * ConvertTo searches the map by value and ConvertFrom looks a label up by key. Whatever the map
 * does not cover goes to a standard EnumConverter for the property's own type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    /// <summary>
    /// Label-to-value map attached to an enum property. Labels must be unique keys, and a value
    /// listed under several labels formats as whichever pair the search finds first.
    /// </summary>
    internal sealed class EnumLabelsAttribute : Attribute
    {
        public IDictionary<string, object> Map { get; private set; }

        public EnumLabelsAttribute(IDictionary<string, object> map)
        {
            Map = map;
        }
    }

    internal sealed class CustomEnumConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Besides the base targets, InstanceDescriptor and Enum[] are declared as convertible.
            return destinationType == typeof(InstanceDescriptor) || destinationType == typeof(Enum[]) || base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || sourceType == typeof(Enum[]) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (context != null && value != null && destinationType == typeof(string))
            {
                var map = context.PropertyDescriptor.Attributes[typeof(EnumLabelsAttribute)] as EnumLabelsAttribute;
                if (map != null)
                {
                    // object.Equals compares boxed enums by value. When nothing matches,
                    // FirstOrDefault returns a default pair whose Key is null, which the next
                    // check treats as no label.
                    var pair =  map.Map.FirstOrDefault(x => Equals(x.Value, value));

                    if (!string.IsNullOrEmpty(pair.Key))
                    {
                        return pair.Key;
                    }
                }
            }

            // With no label found, the enum's own name formatting applies for the property's type.
            if (context != null)
            {
                return new EnumConverter(context.PropertyDescriptor.PropertyType).ConvertTo(context, culture, value, destinationType);
            }
            // Without a context the property type is unknown, so the plain TypeConverter behavior
            // is used.
            return base.ConvertTo(null, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string stringValue = value as string;

            // Only non-empty strings are looked up as labels.
            if (context != null && (value is string && !string.IsNullOrEmpty(stringValue)))
            {
                var map = context.PropertyDescriptor.Attributes[typeof(EnumLabelsAttribute)] as EnumLabelsAttribute;
                object v;
                // The match is an exact key lookup, so case handling follows the map's own
                // comparer.
                if (map != null && map.Map.TryGetValue(stringValue, out v))
                {
                    return v;
                }
            }

            // Text that is not a label, or a non-string value, is parsed as an ordinary enum of
            // the property type.
            return new EnumConverter(context.PropertyDescriptor.PropertyType).ConvertFrom(context, culture, value);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // These are the raw enum values; ConvertTo turns each one into its label when it is
            // displayed.
            return new EnumConverter(context.PropertyDescriptor.PropertyType).GetStandardValues(context);
        }
    }
}
