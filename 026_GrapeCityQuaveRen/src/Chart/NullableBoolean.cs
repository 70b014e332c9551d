/*
 * A three-state boolean (true, false or no value) that serves as a property type, with a converter
 * that shows the no-value state as "Auto". Ordering puts no value below any value and false below
 * true; equality, the operators and hashing all go through that ordering, so two unset values are
 * equal. The converter maps text to and from the struct and offers unset, true and false as the
 * standard values.
 */
namespace GrapeCity.QuaveRen.Chart
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;
    using System.Xml;

    [Serializable]
    [TypeConverter(typeof(NullableBoolean.Converter))]
    public struct NullableBoolean : IComparable
    {
        /// <summary>
        /// default(NullableBoolean) has _hasValue false, which is the unset state the converter
        /// creates for empty text or "Auto".
        /// </summary>
        private bool _hasValue;
        private bool _value;

        public NullableBoolean(bool value)
        {
            _hasValue = true;
            _value = value;
        }

        public NullableBoolean(string xml) : this(xml, null)
        {
        }

        /// <summary>
        /// Reads the first node's text: "&lt;v&gt;True&lt;/v&gt;" gives true, while empty or
        /// unparsable text leaves the value unset with _value false.
        /// </summary>
        public NullableBoolean(string xml, GraphXmlSerializationContext context)
        {
            _hasValue = false;
            _value = false;
            var document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(new System.IO.StringReader(xml));
            if (document.FirstChild != null)
            {
                string s = document.FirstChild.InnerText;
                _hasValue = !string.IsNullOrEmpty(s) && bool.TryParse(s, out _value);
            }
        }

        /// <summary>
        /// Unset sorts before set, two unset values are equal, and two set values compare through
        /// Comparer.Default, where false comes before true.
        /// </summary>
        private static int Compare(NullableBoolean n1, NullableBoolean n2)
        {
            if (n1._hasValue)
            {
                if (n2._hasValue)
                {
                   return Comparer.Default.Compare(n1._value, n2._value);
                }
                return 1;
            }
            
            if (n2._hasValue)
            {
                return -1;
            }
            return 0;
        }

        public static implicit operator NullableBoolean(bool value)
        {
            return new NullableBoolean(value);
        }

        /// <summary>
        /// Returns _value even when unset, which then reads as false.
        /// </summary>
        public static explicit operator bool(NullableBoolean value)
        {
            return value._value;
        }

        public static bool operator ==(NullableBoolean x, NullableBoolean y)
        {
            // Both branches go through Equals, so unset == unset is true and unset == false is
            // false.
            return x._hasValue ? x.Equals(y) : y.Equals(x);
        }

        public static bool operator !=(NullableBoolean x, NullableBoolean y)
        {
            return x._hasValue ? !x.Equals(y) : !y.Equals(x);
        }

        public override bool Equals(object other)
        {
            return (other is NullableBoolean) && (CompareTo((NullableBoolean)other) == 0);
        }

        public bool Equals(NullableBoolean other)
        {
            return Compare(this, other) == 0;
        }

        public override int GetHashCode()
        {
            // Unset hashes to 0, the same hash as false, which still matches Equals.
            return _hasValue ? _value.GetHashCode() : 0;
        }

        public override string ToString()
        {
            // An unset value prints as an empty string; the converter prints "Auto" instead.
            return _hasValue ? _value.ToString() : String.Empty;
        }

        /// <summary>
        /// Expects a boxed NullableBoolean; any other object fails the cast.
        /// </summary>
        int IComparable.CompareTo(object other)
        {
            return CompareTo((NullableBoolean)other);
        }

        public int CompareTo(NullableBoolean other)
        {
            return Compare(this, other);
        }

        public bool HasValue
        {
            get
            {
                return _hasValue;
            }
        }

        public bool Value
        {
            get
            {
                return _value;
            }
        }

        internal sealed class Converter : BooleanConverter
        {
            private StandardValuesCollection values;
            private const string NullValueString = "Auto";

            /// <summary>
            /// Trimmed empty text or "Auto" gives an unset value; any other text goes to
            /// BooleanConverter, which accepts only boolean text.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    string s = ((string)value).Trim();
                    if ((s == null) || (s.Length == 0) || (s == NullValueString))
                    {
                        return new NullableBoolean();
                    }
                    else
                    {
                        return new NullableBoolean((bool)base.ConvertFrom(context, culture, value));
                    }
                }
                else
                {
                    return base.ConvertFrom(context, culture, value);
                }
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    // The value is read through NullableBooleanWrapper, and an unset value is
                    // shown as "Auto".
                    var wrapper = new NullableBooleanWrapper(value);
                    return wrapper.HasValue ? wrapper.Value.ToString() : NullValueString;
                }
                else
                {
                    return base.ConvertTo(context, culture, value, destinationType);
                }
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                if (values == null)
                {
                    // The list is built once per converter instance and reused, with null standing
                    // for the unset entry.
                    values = new StandardValuesCollection(new object[] { null, (NullableBoolean)true, (NullableBoolean)false });
                }
                return values;
            }
        
            private class NullableBooleanWrapper : WrapperBase
            {
                private readonly object _wrapper;

                public NullableBooleanWrapper(object wrapper)
                {
                    _wrapper = wrapper;
                }

                public bool HasValue => GetPropertyValue<NullableBoolean, bool>(_wrapper, _ => _.HasValue);
                public bool Value => GetPropertyValue<NullableBoolean, bool>(_wrapper, _ => _.Value);
            }
        }
    }
}
