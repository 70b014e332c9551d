using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a document property: a name, a typed value and the format the value is
    /// stored in (the element of the docPropsVTypes namespace it is written as).
    /// </summary>
    public class DocumentProperty
    {
        // Local names of the docPropsVTypes elements, indexed by PropertyFormat.
        private static readonly string[] s_localNames =
        {
            "bool", "date", "r8", "i4", "lpwstr", "array", "vector", "empty", "null", "vstream",
            "lpstr", "blob", "bstr", "i1", "clsid", "cf", "cy", "decimal", "error", "filetime",
            "r4", "i8", "int", "oblob", "ostorage", "ostream", "i2", "storage", "stream", "ui1",
            "ui4", "ui8", "uint", "ui2",
        };

        private const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss'Z'";

        private string _name;
        private object _value;
        private PropertyFormat _format;
        private readonly bool _defined;

        /// <summary>
        /// An undefined property: written nowhere, read where an array runs out of elements.
        /// </summary>
        internal DocumentProperty()
        {
        }

        /// <summary>
        /// A named scalar property holding a typed value.
        /// </summary>
        internal DocumentProperty(string name, object value, PropertyFormat format)
        {
            _name = name;
            _format = format;
            _defined = true;
            Value = value;
        }

        /// <summary>
        /// A property read from a file: <paramref name="text"/> is the element's raw text.
        /// </summary>
        internal DocumentProperty(string text, PropertyFormat format, bool isTypePropOfVariant)
        {
            _format = format;
            _defined = true;
            IsTypePropOfVariant = isTypePropOfVariant;
            InnerText = text;
        }

        /// <summary>
        /// An array or vector property whose items are stored in <paramref name="typeFormat"/>
        /// (or each in its own format when <paramref name="isTypeOfVariant"/> is true).
        /// </summary>
        internal DocumentProperty(PropertyFormat format, bool isTypePropOfVariant, PropertyFormat typeFormat, bool isTypeOfVariant)
        {
            _format = format;
            _defined = true;
            IsTypePropOfVariant = isTypePropOfVariant;
            TypeFormat = typeFormat;
            IsTypeOfVariant = isTypeOfVariant;
        }

        /// <summary>
        /// A named array or vector property built from plain values.
        /// </summary>
        internal DocumentProperty(string name, Array values, PropertyFormat format, bool isTypePropOfVariant, PropertyFormat typeFormat, bool isTypeOfVariant)
            : this(format, isTypePropOfVariant, typeFormat, isTypeOfVariant)
        {
            _name = name;
            Value = values;
        }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        public string Name
        {
            get => _name;
            internal set => _name = value;
        }

        /// <summary>
        /// Gets the format the value is stored in.
        /// </summary>
        public PropertyFormat Format => _format;

        /// <summary>
        /// Gets or sets the value of the property. Array and vector properties give an
        /// <see cref="object"/> array of their item values.
        /// </summary>
        public object Value
        {
            get
            {
                if (IsList(_format))
                    return _value is Array a ? ItemValues(a) : null;
                return _value;
            }
            set
            {
                if (IsList(_format))
                    _value = value is Array a ? ToItems(a) : null;
                else
                    _value = Convert(value, _format);
            }
        }

        internal void SetValue(object value) => Value = value;

        /// <summary>
        /// The stored value as it is, without conversion (null when never set).
        /// </summary>
        internal object RawValue => _value;

        /// <summary>
        /// The items of an array or vector property (each one a <see cref="DocumentProperty"/>).
        /// </summary>
        internal Array Array
        {
            get => IsList(_format) ? _value as Array : null;
            set => _value = value;
        }

        /// <summary>
        /// The value as the text of its element.
        /// </summary>
        internal string InnerText
        {
            get => ToText(_value, _format);
            set => _value = Parse(value, _format);
        }

        internal bool IsUndefined => !_defined;

        /// <summary>
        /// True when the value is wrapped in a variant element.
        /// </summary>
        internal bool IsTypePropOfVariant { get; set; }

        /// <summary>
        /// True when the items of an array or vector are variants.
        /// </summary>
        internal bool IsTypeOfVariant { get; }

        /// <summary>
        /// The format of the items of an array or vector.
        /// </summary>
        internal PropertyFormat TypeFormat { get; }

        internal string VersionOfVStream { get; set; }

        internal int PropertyId { get; set; }

        internal string FormatId { get; set; }

        internal string LinkSource { get; set; }

        internal string XmlName { get; set; }

        /// <summary>
        /// The format written as the element <paramref name="localName"/>; "variant" gives Null,
        /// an unknown name gives Empty.
        /// </summary>
        internal static PropertyFormat LocalName2Format(string localName)
        {
            int i = Array.IndexOf(s_localNames, localName);
            if (i >= 0)
                return (PropertyFormat)i;
            return localName == "variant" ? PropertyFormat.Null : PropertyFormat.Empty;
        }

        internal static string GetLocalName(PropertyFormat format)
        {
            int i = (int)format;
            return i >= 0 && i < s_localNames.Length ? s_localNames[i] : "empty";
        }

        /// <summary>
        /// Builds an array with the given bounds (one entry per dimension, inclusive), asking
        /// <paramref name="itemAt"/> for every index in row order.
        /// </summary>
        internal static Array ToArray<T>(int[] lowerBounds, int[] upperBounds, Func<int[], T> itemAt)
        {
            int rank = lowerBounds.Length;
            int[] lengths = new int[rank];
            for (int i = 0; i < rank; i++)
                lengths[i] = Math.Max(0, upperBounds[i] - lowerBounds[i] + 1);
            Array result = Array.CreateInstance(typeof(T), lengths, lowerBounds);
            if (result.Length == 0)
                return result;
            int[] index = (int[])lowerBounds.Clone();
            while (true)
            {
                result.SetValue(itemAt((int[])index.Clone()), index);
                int d = rank - 1;
                while (d >= 0)
                {
                    if (++index[d] <= upperBounds[d])
                        break;
                    index[d] = lowerBounds[d];
                    d--;
                }
                if (d < 0)
                    return result;
            }
        }

        /// <summary>
        /// A date as written in document properties: UTC, to the second.
        /// </summary>
        internal static string ToLPWStringUtcString(object value)
        {
            if (value is DateTime d)
                return d.ToUniversalTime().ToString(DateFormat, CultureInfo.InvariantCulture);
            return value == null ? null : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A date as written in the file, kept as given (no time zone change).
        /// </summary>
        internal static string ToOpenXmlString(DateTime? value)
        {
            return value?.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a date written in the file; null when the text is missing or not a date.
        /// </summary>
        internal static DateTime? ParseDateTime(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime d))
                return d;
            return null;
        }

        private static bool IsList(PropertyFormat format) => format == PropertyFormat.Array || format == PropertyFormat.Vector;

        private static object ItemValues(Array items)
        {
            int rank = items.Rank;
            int[] lengths = new int[rank];
            int[] lower = new int[rank];
            for (int i = 0; i < rank; i++)
            {
                lengths[i] = items.GetLength(i);
                lower[i] = items.GetLowerBound(i);
            }
            Array result = rank == 1 && lower[0] == 0 ? new object[lengths[0]] : Array.CreateInstance(typeof(object), lengths, lower);
            foreach (int[] index in Indexes(items))
            {
                object item = items.GetValue(index);
                result.SetValue(item is DocumentProperty p ? p.Value : item, index);
            }
            return result;
        }

        private Array ToItems(Array values)
        {
            int rank = values.Rank;
            int[] lengths = new int[rank];
            int[] lower = new int[rank];
            for (int i = 0; i < rank; i++)
            {
                lengths[i] = values.GetLength(i);
                lower[i] = values.GetLowerBound(i);
            }
            Array result = rank == 1 && lower[0] == 0 ? new DocumentProperty[lengths[0]] : Array.CreateInstance(typeof(DocumentProperty), lengths, lower);
            foreach (int[] index in Indexes(values))
            {
                object v = values.GetValue(index);
                DocumentProperty item = v as DocumentProperty;
                if (item == null)
                {
                    if (IsTypeOfVariant)
                        item = new DocumentProperty(null, v, FormatOf(v)) { IsTypePropOfVariant = true };
                    else
                        item = new DocumentProperty(null, v, TypeFormat);
                }
                result.SetValue(item, index);
            }
            return result;
        }

        private static IEnumerable<int[]> Indexes(Array a)
        {
            if (a.Length == 0)
                yield break;
            int rank = a.Rank;
            int[] index = new int[rank];
            for (int i = 0; i < rank; i++)
                index[i] = a.GetLowerBound(i);
            while (true)
            {
                yield return (int[])index.Clone();
                int d = rank - 1;
                while (d >= 0)
                {
                    if (++index[d] <= a.GetUpperBound(d))
                        break;
                    index[d] = a.GetLowerBound(d);
                    d--;
                }
                if (d < 0)
                    yield break;
            }
        }

        /// <summary>
        /// The format a variant item of this CLR type is written in.
        /// </summary>
        private static PropertyFormat FormatOf(object v)
        {
            switch (v)
            {
                case null: return PropertyFormat.Null;
                case bool _: return PropertyFormat.Bool;
                case DateTime _: return PropertyFormat.FileTime;
                case double _: return PropertyFormat.Double;
                case float _: return PropertyFormat.Float;
                case decimal _: return PropertyFormat.Decimal;
                case int _: return PropertyFormat.Int32;
                case long _: return PropertyFormat.Int64;
                case short _: return PropertyFormat.Short;
                case sbyte _: return PropertyFormat.Byte;
                case byte _: return PropertyFormat.UByte;
                case uint _: return PropertyFormat.UInt32;
                case ulong _: return PropertyFormat.UInt64;
                case ushort _: return PropertyFormat.UShort;
                case byte[] _: return PropertyFormat.Blob;
                case Array _: return PropertyFormat.Vector;
                default: return PropertyFormat.Lpwstr;
            }
        }

        private static bool IsBinary(PropertyFormat format)
        {
            switch (format)
            {
                case PropertyFormat.Blob:
                case PropertyFormat.OBlob:
                case PropertyFormat.Stream:
                case PropertyFormat.OStream:
                case PropertyFormat.Storage:
                case PropertyFormat.Ostorage:
                case PropertyFormat.VStream:
                case PropertyFormat.ClipboardData:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Converts a value given by the user to the CLR type of <paramref name="format"/>.
        /// </summary>
        private static object Convert(object value, PropertyFormat format)
        {
            if (value == null)
                return null;
            if (value is string s && format != PropertyFormat.Lpwstr && format != PropertyFormat.Lpstr
                && format != PropertyFormat.BString && format != PropertyFormat.ClassId && format != PropertyFormat.Error)
                return Parse(s, format);
            var ci = CultureInfo.InvariantCulture;
            switch (format)
            {
                case PropertyFormat.Empty:
                case PropertyFormat.Null:
                    return null;
                case PropertyFormat.Bool: return System.Convert.ToBoolean(value, ci);
                case PropertyFormat.Date:
                case PropertyFormat.FileTime: return System.Convert.ToDateTime(value, ci);
                case PropertyFormat.Double: return System.Convert.ToDouble(value, ci);
                case PropertyFormat.Float: return System.Convert.ToSingle(value, ci);
                case PropertyFormat.Decimal:
                case PropertyFormat.Currency: return System.Convert.ToDecimal(value, ci);
                case PropertyFormat.Int32:
                case PropertyFormat.Integer: return System.Convert.ToInt32(value, ci);
                case PropertyFormat.Int64: return System.Convert.ToInt64(value, ci);
                case PropertyFormat.Short: return System.Convert.ToInt16(value, ci);
                case PropertyFormat.Byte: return System.Convert.ToSByte(value, ci);
                case PropertyFormat.UByte: return System.Convert.ToByte(value, ci);
                case PropertyFormat.UInt32:
                case PropertyFormat.UInteger: return System.Convert.ToUInt32(value, ci);
                case PropertyFormat.UInt64: return System.Convert.ToUInt64(value, ci);
                case PropertyFormat.UShort: return System.Convert.ToUInt16(value, ci);
                default:
                    if (IsBinary(format))
                        return value as byte[] ?? throw new ArgumentException(nameof(value));
                    return System.Convert.ToString(value, ci);
            }
        }

        /// <summary>
        /// Reads the element text of <paramref name="format"/> (null stays null).
        /// </summary>
        private static object Parse(string text, PropertyFormat format)
        {
            if (text == null)
                return null;
            var ci = CultureInfo.InvariantCulture;
            var n = NumberStyles.Float;
            switch (format)
            {
                case PropertyFormat.Empty:
                case PropertyFormat.Null:
                    return null;
                case PropertyFormat.Bool:
                    string t = text.Trim();
                    return t == "1" || t.Equals("true", StringComparison.OrdinalIgnoreCase);
                case PropertyFormat.Date:
                case PropertyFormat.FileTime:
                    return ParseDateTime(text) ?? (object)text;
                case PropertyFormat.Double: return double.TryParse(text, n, ci, out double dv) ? dv : (object)text;
                case PropertyFormat.Float: return float.TryParse(text, n, ci, out float fv) ? fv : (object)text;
                case PropertyFormat.Decimal:
                case PropertyFormat.Currency: return decimal.TryParse(text, n, ci, out decimal mv) ? mv : (object)text;
                case PropertyFormat.Int32:
                case PropertyFormat.Integer: return int.TryParse(text, NumberStyles.Integer, ci, out int iv) ? iv : (object)text;
                case PropertyFormat.Int64: return long.TryParse(text, NumberStyles.Integer, ci, out long lv) ? lv : (object)text;
                case PropertyFormat.Short: return short.TryParse(text, NumberStyles.Integer, ci, out short sv) ? sv : (object)text;
                case PropertyFormat.Byte: return sbyte.TryParse(text, NumberStyles.Integer, ci, out sbyte bv) ? bv : (object)text;
                case PropertyFormat.UByte: return byte.TryParse(text, NumberStyles.Integer, ci, out byte ubv) ? ubv : (object)text;
                case PropertyFormat.UInt32:
                case PropertyFormat.UInteger: return uint.TryParse(text, NumberStyles.Integer, ci, out uint uiv) ? uiv : (object)text;
                case PropertyFormat.UInt64: return ulong.TryParse(text, NumberStyles.Integer, ci, out ulong ulv) ? ulv : (object)text;
                case PropertyFormat.UShort: return ushort.TryParse(text, NumberStyles.Integer, ci, out ushort usv) ? usv : (object)text;
                default:
                    if (IsBinary(format))
                    {
                        try { return System.Convert.FromBase64String(text.Trim()); }
                        catch (FormatException) { return text; }
                    }
                    return text;
            }
        }

        /// <summary>
        /// Writes a value as the element text of <paramref name="format"/>.
        /// </summary>
        private static string ToText(object value, PropertyFormat format)
        {
            switch (value)
            {
                case null:
                    return format == PropertyFormat.Empty ? string.Empty : null;
                case string s:
                    return s;
                case bool b:
                    return b ? "true" : "false";
                case DateTime d:
                    return ToLPWStringUtcString(d);
                case byte[] bytes:
                    return System.Convert.ToBase64String(bytes);
                case double dv:
                    return dv.ToString("R", CultureInfo.InvariantCulture);
                case float fv:
                    return fv.ToString("R", CultureInfo.InvariantCulture);
                case Array _:
                    return null;
                default:
                    return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
