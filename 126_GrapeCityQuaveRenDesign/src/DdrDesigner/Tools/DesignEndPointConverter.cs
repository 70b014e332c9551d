/*
 * Converts a DesignEndPoint, a pair of Length values, to and from property-grid text and to a
 * constructor descriptor for code serialization. It also exposes the point's two parts as editable
 * sub-properties. Text is written as the horizontal value, then the vertical one, joined by the
 * culture's list separator and a space. ConvertFrom reads the same two-part list back and parses
 * each part with the project's LengthConverter. When one sub-property is edited in the grid,
 * GetProperties fixes which two properties are shown, and CreateInstance rebuilds the whole value
 * from both.
 */
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class DesignEndPointConverter : BaseExpandableConverter
    {
        // Methods
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && (value is DesignEndPoint))
            {
                DesignEndPoint position = (DesignEndPoint)value;
                // A null culture falls back to the current UI culture, so both the separator and
                // each Length's text come from it.
                if (culture == null)
                {
                    culture = CultureInfo.CurrentUICulture;
                }
                string ts = culture.TextInfo.ListSeparator + " ";
                StringBuilder result = new StringBuilder(30);
                // Each part is formatted by the project's LengthConverter, the same converter
                // ConvertFrom parses with. With en-US, whose list separator is a comma, the result
                // reads "<horizontal>, <vertical>".
                LengthConverter converter = new LengthConverter();

                result.Append(converter.ConvertTo(context, culture, position.Horizontal, typeof(string)));
                result.Append(ts);
                result.Append(converter.ConvertTo(context, culture, position.Vertical, typeof(string)));
                return result.ToString();
            }
            // The InstanceDescriptor lets designer code serialization rebuild the point by calling
            // the (Length, Length) constructor with Horizontal and Vertical in that order. If no
            // such constructor is found, control falls to the base converter.
            if ((destinationType == typeof(InstanceDescriptor)) && (value is DesignEndPoint))
            {
                DesignEndPoint point = (DesignEndPoint)value;
                ConstructorInfo ci = typeof(DesignEndPoint).GetConstructor(
                    new Type[] { typeof(Length), typeof(Length) });
                if (ci != null)
                {
                    return new InstanceDescriptor(ci, new object[] { point.Horizontal, point.Vertical });
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Creates a collection of properties of the DesignEndPoint.
        /// </summary>
        /// <param name="context">Ref context arg as ITypeDescriptorContext.</param>
        /// <param name="value">Ref value as object.</param>
        /// <param name="attributes">Ref attributes as Attribute().</param>
        /// <returns>The PropertyDescriptorCollection.</returns>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Only these two properties are exposed, in this order, under the same names
            // CreateInstance reads from its dictionary.
            return GetProperties(context, value, attributes, new string[] { nameof(DesignEndPoint.Horizontal), nameof(DesignEndPoint.Vertical) });
        }

        // Methods
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string stringValue = (value as string);
            if (stringValue != null)
            {
                // The trimmed text is split into parts by the base helper for the given culture.
                // Exactly two parts are required, so a single value or three values throw
                // ParameterCountMismatch before any parsing.
                string[] valueStrs = BaseExpandableConverter.GetValuesFromList(((string)value).Trim(), culture);
                int length = valueStrs.Length;
                LengthConverter converter = new LengthConverter();
                Length[] values = new Length[length];
                if (length != 2)
                {
                    throw new ArgumentException(CommonResources.ParameterCountMismatch);
                }
                else
                {
                    for (int i = 0; i < length; i++)
                    {
                        // Each part takes the non-nullable LengthConverter path, so an unparseable
                        // part raises its ArgumentException. values[0] becomes Horizontal and
                        // values[1] becomes Vertical.
                        values[i] = (Length)converter.ConvertFrom(context, culture, valueStrs[i]);
                    }
                    return new DesignEndPoint(values[0], values[1]);
                }
            }

            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Creates an instance of the DesignEndPoint class using the specified context and an <see cref="IDictionary"/> object containing a new collection of property values.
        /// </summary>
        /// <param name="context">Ref context arg as ITypeDescriptorContext.</param>
        /// <param name="propertyValues">Ref propertyValues arg as IDictionary.</param>
        /// <returns>The new DesignEndPoint, or null when no property values are given.</returns>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            if (propertyValues != null)
            {
                // Both values are read by property name and cast to Length. The result is a new
                // point, not a change to the old one.
                var horizontal = (Length)propertyValues[nameof(DesignEndPoint.Horizontal)];
                var vertical = (Length)propertyValues[nameof(DesignEndPoint.Vertical)];

                return new DesignEndPoint(horizontal, vertical);
            }

            return null;
        }
    }
}
