/*
 * Converts corner-radius values between a five-number text form, CornersRadius objects and
 * InstanceDescriptor values for designer serialization, and exposes the five values as sorted
 * sub-properties. ConvertFrom parses text into a Default value plus four optional corners, and
 * ConvertTo writes text in the same order, so parsing a written value gets back the same values up
 * to two decimals. Subclasses can override the unit symbol and the default value to change both
 * directions. The nested wrapper reads the five values by property name through reflection from
 * whatever object it is given.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Controls;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    class CornersRadiusConverter : TypeConverter
    {
        /// <summary>
        /// Any text from the first occurrence of this symbol onward is cut off before parsing, and
        /// the symbol is appended after the five values when writing text; the empty result here
        /// turns off both steps.
        /// </summary>
        protected virtual string GetUnitSymbol()
        {
            return string.Empty;
        }

        /// <summary>
        /// Used when the first part is empty or fails to parse, so Default always gets a number.
        /// </summary>
        protected virtual float GetDefaultValue()
        {
            return 0;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Text must split into exactly five parts in the order Default, TopLeft, TopRight,
        /// BottomLeft, BottomRight; any non-string value goes to the base converter.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            string stringValue;

            if ((stringValue = value as string) != null)
            {
                string valueString = stringValue.Trim();
                // Blank or whitespace-only text gives null rather than an exception.
                if (valueString.Length == 0)
                {
                    return null;
                }

                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }

                string unitSymbol = GetUnitSymbol();
                if (!string.IsNullOrEmpty(unitSymbol))
                {
                    var index = valueString.IndexOf(unitSymbol, StringComparison.Ordinal);
                    if (index != -1)
                    {
                        valueString = valueString.Substring(0, index);
                        // Text that holds nothing before the unit symbol also gives null.
                        if (valueString == string.Empty) return null;
                    }
                }

                // Only the first character of the culture's list separator splits the text, while
                // ConvertTo writes the whole separator plus a space; the trim in the next step
                // drops that space.
                char listSeparator = culture.TextInfo.ListSeparator[0];

                // With separator ',' the text "5, , 3, , 2" gives parts ["5","","3","","2"], which
                // become floats [5, null, 3, null, 2].
                var parts = valueString.Split(listSeparator).Select(substr => substr.Trim()).ToArray();
                var floats = new float?[parts.Length];
                
                var floatConverter = TypeDescriptor.GetConverter(typeof(float));
                for (int i = 0; i < floats.Length; i++)
                {
                    try
                    {
                        floats[i] = string.IsNullOrEmpty(parts[i]) ? 
                            (float?)null : 
                            (float)floatConverter.ConvertFromString(context, culture, parts[i]);
                    }
                    catch (Exception)
                    {
                        // A part that fails to parse does not abort the conversion: index 0 falls
                        // back to GetDefaultValue and the corner indexes become null.
                        floats[i] = i != 0 ? 
                            (float?)null : 
                            GetDefaultValue();
                    }
                }

                // The count is checked only after every part has been parsed, so "1,2,3" throws
                // here even though its parts parsed.
                if (floats.Length != 5)
                {
                    throw new ArgumentException("Cannot convert from " + valueString + " to CornersRadius", "value");
                }

                return new CornersRadius
                {
                    Default = floats[0] ?? GetDefaultValue(),
                    TopLeft = floats[1],
                    TopRight = floats[2],
                    BottomLeft = floats[3],
                    BottomRight = floats[4]
                };
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object val, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException();
            }

            // A null value is left to the base converter, so no wrapper is built around null.
            if (val == null)
            {
                return base.ConvertTo(context, culture, val, destinationType);
            }

            // The wrapper reads values by property name, so any object with matching property
            // names can be written out.
            var cornersRadiusWrapper = new CornersRadiusWrapper(val);

            var isString = destinationType == typeof(string);

            if (isString)
            {
                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }

                var tokSep = culture.TextInfo.ListSeparator + " ";

                // Index 0 is the separator, and {1}–{5} are the five values with at most two
                // decimals, so 1.234 is written as "1.23". Null corners format as empty text,
                // giving for example "5, , 3, , 2", which ConvertFrom reads back with those
                // corners as null.
                return string.Format(culture, "{1:0.##}{0}{2:0.##}{0}{3:0.##}{0}{4:0.##}{0}{5:0.##}" + GetUnitSymbol(),
                    tokSep, cornersRadiusWrapper.Default, cornersRadiusWrapper.TopLeft, cornersRadiusWrapper.TopRight, cornersRadiusWrapper.BottomLeft, cornersRadiusWrapper.BottomRight);
            }
            if (destinationType == typeof(InstanceDescriptor))
            {
                // The InstanceDescriptor needs a constructor taking a float followed by four
                // nullable floats; if none exists, conversion falls through to the base converter.
                var constructorInfo = typeof(CornersRadius).GetConstructor(
                    new[] { typeof(float), typeof(float?), typeof(float?), typeof(float?), typeof(float?) });
                if (constructorInfo != null)
                {
                    var args = new object[]
                    {
                        cornersRadiusWrapper.Default,
                        cornersRadiusWrapper.TopLeft,
                        cornersRadiusWrapper.TopRight,
                        cornersRadiusWrapper.BottomLeft,
                        cornersRadiusWrapper.BottomRight
                    };
                    return new InstanceDescriptor(constructorInfo, args);
                }
            }
            return base.ConvertTo(context, culture, val, destinationType);
        }

        /// <summary>
        /// Returning true together with GetProperties lets a property grid expand the value into
        /// its five sub-properties.
        /// </summary>
        public override bool GetPropertiesSupported(ITypeDescriptorContext aContext)
        {
            return true;
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Each entry is cast with (float?), so an entry must be a float or null.
        /// </summary>
        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            CornersRadius cornersRadius = new CornersRadius
            {
                Default = (float?)propertyValues["Default"],
                TopLeft = (float?)propertyValues["TopLeft"],
                TopRight = (float?)propertyValues["TopRight"],
                BottomRight = (float?)propertyValues["BottomRight"],
                BottomLeft = (float?)propertyValues["BottomLeft"]
            };
            return cornersRadius;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, Object value, Attribute[] array)
        {
            // Sort puts the sub-properties in the same order as the text form instead of
            // alphabetical order.
            return TypeDescriptor.GetProperties(value).Sort(new[] { "Default", "TopLeft", "TopRight", "BottomLeft", "BottomRight" });
        }

        class CornersRadiusWrapper
        {
            private readonly object _wrapper;

            public CornersRadiusWrapper(object wrapper)
            {
                _wrapper = wrapper;
            }

            public float? Default
            {
                get
                {
                    CornersRadius cr = default(CornersRadius);
                    // The lambda is only examined as an expression tree and never run, so cr being
                    // a default value is harmless; it only names the property to look up.
                    return GetPropertyValue<CornersRadius, float?>(_wrapper, _ => cr.Default);
                }
            }

            public float? TopLeft
            {
                get
                {
                    CornersRadius cr = default(CornersRadius);
                    return GetPropertyValue<CornersRadius, float?>(_wrapper, _ => cr.TopLeft);
                }
            }

            public float? TopRight
            {
                get
                {
                    CornersRadius cr = default(CornersRadius);
                    return GetPropertyValue<CornersRadius, float?>(_wrapper, _ => cr.TopRight);
                }
            }

            public float? BottomRight
            {
                get
                {
                    CornersRadius cr = default(CornersRadius);
                    return GetPropertyValue<CornersRadius, float?>(_wrapper, _ => cr.BottomRight);
                }
            }

            public float? BottomLeft
            {
                get
                {
                    CornersRadius cr = default(CornersRadius);
                    return GetPropertyValue<CornersRadius, float?>(_wrapper, _ => cr.BottomLeft);
                }
            }

            /// <summary>
            /// Gives the default of TProperty when the component is null or has no property of that
            /// name; a property whose type cannot be cast to TProperty makes the cast throw.
            /// </summary>
            private static TProperty GetPropertyValue<TSource, TProperty>(object component, System.Linq.Expressions.Expression<Func<TSource, TProperty>> propertyLambda)
            {
                if (component != null)
                {
                    var propInfo = GetPropertyInfo(component, propertyLambda);
                    if (propInfo != null)
                    {
                        return (TProperty)propInfo.GetValue(component);
                    }
                }
                return default;
            }

            private static PropertyInfo GetPropertyInfo<TSource, TProperty>(object component, System.Linq.Expressions.Expression<Func<TSource, TProperty>> propertyLambda)
            {
                // The loop body returns on its first pass, so it runs at most once; a lambda body
                // that is not a member access gives null.
                var member = propertyLambda.Body as System.Linq.Expressions.MemberExpression;
                while (member != null)
                {
                    var propInfo = member.Member as PropertyInfo;
                    if (propInfo == null) return null;
                    // The property is found by name on the component's runtime type, not on
                    // TSource, which lets the wrapper read objects of other types.
                    return component.GetType().GetProperty(propInfo.Name);
                }
                return null;
            }
        }
    }
}
