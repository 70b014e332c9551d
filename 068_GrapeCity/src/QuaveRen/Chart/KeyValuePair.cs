/*
 * Holds one immutable key, value, optional validator and point-overridable flag. The
 * CustomProperties array constructor reads each pair: it adds a property of the value's runtime
 * type with the pair's validator, then assigns the value, so Value must be non-null there. The
 * nested converter lets the designer emit a constructor call for a pair, but it uses the
 * two-argument constructor, so generated code carries only Key and Value.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// KeyValuePair is used to specify a pair of values of a property key and its value.
    /// It can optionally refer to a validator.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(KeyValuePair.KeyValuePairConverter))]
    public sealed class KeyValuePair
    {
        /// <summary>
        /// Used as the property name; CustomProperties maps one special name to another before
        /// lookup.
        /// </summary>
        private readonly string _key;
        private readonly object _value;
        /// <summary>
        /// Passed on to the property descriptor, which calls it on every non-null value assigned
        /// later.
        /// </summary>
        private readonly ICustomPropertyValueValidator _validator;
        /// <summary>
        /// The initializer only matters for the private constructor; every public constructor
        /// assigns this field.
        /// </summary>
        private readonly bool _isPointOverridable = true;

        /// <summary>
        /// Leaves key, value and validator null and the flag true.
        /// </summary>
        private KeyValuePair()
        {
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public KeyValuePair(string key, object value) : this(key, value, true)
        {
        }

        /// <summary>
        /// Builds a pair without a validator, so any value of the right type is accepted.
        /// </summary>
        public KeyValuePair(string key, object value, bool isPointOverridable)
        {
            _key = key;
            _value = value;
            _isPointOverridable = isPointOverridable;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="validator"></param>
        public KeyValuePair(string key, object value, ICustomPropertyValueValidator validator) : this(key, value, validator, true)
        {
        }

        public KeyValuePair(string key, object value, ICustomPropertyValueValidator validator, bool isPointOverridable)
        {
            _key = key;
            _value = value;
            _validator = validator;
            _isPointOverridable = isPointOverridable;
        }

        public object Value
        {
            get { return _value; }
        }

        public string Key
        {
            get { return _key; }
        }

        public ICustomPropertyValueValidator Validator
        {
            get { return _validator; }
        }

        public bool IsPointOverridable
        {
            get { return _isPointOverridable; }
        }
        
        #region Custom TypeConverter

        internal sealed class KeyValuePairConverter : TypeConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                // InstanceDescriptor support is what lets the designer serialize a pair as a
                // constructor call.
                if (destinationType == typeof(InstanceDescriptor))
                    return true;
                return base.CanConvertTo(context, destinationType);
            }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
                                             object value, Type destinationType)
            {
                while (destinationType == typeof(InstanceDescriptor))
                {
                    // The provider wraps the object being converted and supplies the two
                    // constructor arguments.
                    KeyValueArgumentProvider p = new KeyValueArgumentProvider(value);
                    // Matches the (string, object) constructor, so the argument array must hold
                    // exactly key then value in that order.
                    return new InstanceDescriptor(typeof(KeyValuePair).GetConstructor(new Type[] { typeof(string), typeof(object) }), new object[] { p.KeyArgument, p.ValueArgument });
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }

            #region Nested type: KeyValueArgumentProvider

            /// <summary>
            /// Reads Key and Value from the wrapped object through the inherited expression-based
            /// accessor.
            /// </summary>
            internal class KeyValueArgumentProvider : ExpressionPropertyAccessor
            {
                private readonly object _point;

                public KeyValueArgumentProvider(object point)
                {
                    _point = point;
                }

                public string KeyArgument
                {
                    get
                    {
                        KeyValuePair pair = null;
                        // The expression only names the Key property for GetPropertyValue; the
                        // wrapped object is passed separately.
                        Expression<Func<KeyValuePair, string>> expression = k => pair.Key;
                        return GetPropertyValue<KeyValuePair, string>(_point, expression);
                    }
                }

                public object ValueArgument
                {
                    get
                    {
                        KeyValuePair pair = null;
                        Expression<Func<KeyValuePair, object>> expression = k => pair.Value;
                        return GetPropertyValue<KeyValuePair, object>(_point, expression);
                    }
                }
            }

            #endregion
        }
        #endregion Custom TypeConverter
    }
}
