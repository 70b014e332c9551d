/*
 * Shared engine for the style converters. It holds the owning style converter and lazily creates
 * the real converter of type T, which does the actual value conversion. Parsing turns blank or
 * empty-expression text into the property's declared default value. Siting copies the Site from
 * the designer currently stored in the property onto the new instance. For display, each selected
 * instance goes through the owning converter's IStyleConverter.ConvertToString, and one string is
 * returned only when all of them agree.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.ComponentModel;
using System.Globalization;
using Utils = GrapeCity.QuaveRen.Design.Utils;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    sealed class StyleConverterWrapper<T> where T : TypeConverter
    {
        /// <summary>
        /// The owning converter; it supplies default values and must implement IStyleConverter for
        /// string conversion with a context.
        /// </summary>
        readonly TypeConverter _styleTypeConverter;
        /// <summary>
        /// Created on first use and reused afterwards, even if a later context has a different
        /// property type.
        /// </summary>
        TypeConverter _realTypeConverter;

        public StyleConverterWrapper(TypeConverter styleTypeConverter)
        {
            if (styleTypeConverter == null)
                throw new ArgumentNullException("styleTypeConverter");

            _styleTypeConverter = styleTypeConverter;
        }

        public object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var str = value is string ? (value as string).Trim() : null;
            // Non-string input returns null, which StyleExpressionInfoConverterBase.ConvertFrom
            // treats as a signal to use its base conversion.
            if (str == null) return null;

            object result;
            // Whitespace-only text is empty after Trim, so it also yields the property's
            // DefaultValueAttribute value.
            if (string.IsNullOrEmpty(str) || Utils.IsEmptyExpression(ExpressionInfo.FromString(str)))
            {
                result = _styleTypeConverter.GetDefaultValue(context);
            }
            else
            {
                result = GetRealTypeConverter(context).ConvertFrom(context, culture, value);
            }

            SetSiteToInstance(context, result as ItemDesignerBase);

            return result;
        }

        public object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (context == null || destinationType != typeof(string))
                return GetConverterForValue(context, value).ConvertTo(context, culture, value, destinationType);

            string concat = null;
            // A multi-selection arrives as an array of instances; a single instance is wrapped in
            // an array so both cases take the same loop.
            var instancies = context.Instance is Array ? context.Instance as Array : new[] { context.Instance };

            foreach (var instanceValue in instancies)
            {
                var visibleValue = (_styleTypeConverter as IStyleConverter).ConvertToString(context, instanceValue, culture, value);

                // Example: two instances showing "Solid" and "Solid" give "Solid". "Solid" and
                // "Dashed" give null, as does any null result.
                if (visibleValue == null || (concat != null && !concat.Equals(visibleValue)))
                {
                    concat = null;
                    break;
                }

                concat = visibleValue;
            }

            return concat;
        }

        public TypeConverter GetRealTypeConverter(ITypeDescriptorContext context)
        {
            if (_realTypeConverter != null) return _realTypeConverter;

            var converterType = typeof(T);
            // EnumConverter subclasses need the enum type in their constructor, taken here from
            // the context's property type; other converters need a parameterless constructor.
            if (converterType.IsSubclassOf(typeof(EnumConverter)))
                _realTypeConverter = (TypeConverter)Activator.CreateInstance(converterType, context.PropertyDescriptor.PropertyType);
            else
                _realTypeConverter = (TypeConverter)Activator.CreateInstance(converterType);

            return _realTypeConverter;
        }

        private TypeConverter GetConverterForValue(ITypeDescriptorContext context, object value)
        {
            // Without a context the enum type is taken from the value, and nothing is cached.
            if (context == null && _realTypeConverter == null && typeof(T).IsSubclassOf(typeof(EnumConverter)))
                return value is Enum ? (TypeConverter)Activator.CreateInstance(typeof(T), value.GetType()) : new TypeConverter();

            return GetRealTypeConverter(context);
        }

        /// <summary>
        /// Does nothing for a null instance or when the property's current value is not an
        /// ItemDesignerBase; the context itself must not be null.
        /// </summary>
        public static void SetSiteToInstance(ITypeDescriptorContext context, ItemDesignerBase instance)
        {
            if (instance == null) return;

            ItemDesignerBase wrapper = null;
            if (context.Instance != null && context.PropertyDescriptor != null)
            {
                wrapper = context.PropertyDescriptor.GetValue(context.Instance) as ItemDesignerBase;
            }

            if (wrapper == null) return;

            instance.Site = wrapper.Site;
        }
    }
}
