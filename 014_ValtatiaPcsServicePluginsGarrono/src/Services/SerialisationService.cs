/*
 * Converts values to strings and back, so that a value written by SerializeValue can be rebuilt by
 * ParseValue when given its target type. Both methods branch on the value's type: enums use member
 * names, List<T> becomes a comma-joined string of its items, DateTime uses the round-trip format,
 * and other values use ToString and the matching Parse call. The two methods share no state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public class SerialisationService : ISerialisationService
{
    public string SerializeValue(Object value)
    {
        // Null and DBNull both give null, not an empty string.
        if (value == null || value is DBNull)
        {
            return null;
        }

        var valueType = value.GetType();

        if (valueType.IsEnum)
        {
            // Gives the member name, which ParseValue reads back without regard to case. A value
            // with no defined name, such as a combined flag value, gives null.
            return Enum.GetName(valueType, value);
        }

        // Only a closed List<T> matches here; arrays and other collections fall through to
        // ToString. Items are serialised one by one, so a List<int> of 1, 2 and 3 gives "1,2,3",
        // and a null item leaves an empty slot, as in "1,,3".
        if (valueType.IsGenericType && valueType.GetGenericTypeDefinition() == typeof(List<>))
        {
            var values = new List<string>();
            var itemList = (IEnumerable)value;
            foreach (var item in itemList)
            {
                values.Add(SerializeValue(item));
            }
            return String.Join(",", values);
        }

        if (value is DateTime)
        {
            // The "O" format keeps the Kind and full tick precision, which matches the
            // RoundtripKind parse in ParseValue.
            return ((DateTime)value).ToString("O");
        }

        // Numbers are written with the current culture, and ParseValue also parses with the
        // current culture.
        return value.ToString();
    }

    /// <summary>
    /// The type must match exactly. A nullable enum or a nullable Version matches none of the
    /// branches below and reaches the exception at the end.
    /// </summary>
    public object ParseValue(Type type, string value)
    {
        if (type.IsEnum )
        {
            return Enum.Parse(type, value, true);
        }

        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var underlyingType = type.GenericTypeArguments[0];
            var list = Activator.CreateInstance(type);
            // An empty string gives an empty list rather than a list with one item parsed from "".
            // Otherwise "4,5" for a List<int> gives 4 and 5.
            var stringList = value.Length == 0 ? new List<string>() : value.Split(',').ToList();
            foreach (var stringItem in stringList)
            {
                // dynamic lets Add be called on the list built by reflection without knowing T at
                // compile time.
                dynamic parsedItem = this.ParseValue(underlyingType, stringItem);
                dynamic listDynamic = list;
                listDynamic.Add(parsedItem);
            }
            return list;
        }

        if (type == typeof(String))
        {
            return value;
        }

        // The non-nullable forms call Parse, which throws on empty or out-of-range text, for
        // example "300" for a byte.
        if (type == typeof(byte))
        {
            return byte.Parse(value);
        }
        if (type == typeof(Int16))
        {
            return Int16.Parse(value);
        }
        if (type == typeof(UInt16))
        {
            return UInt16.Parse(value);
        }
        if (type == typeof(Int32))
        {
            return Int32.Parse(value);
        }
        if (type == typeof(UInt32))
        {
            return UInt32.Parse(value);
        }
        if (type == typeof(Int64))
        {
            return Int64.Parse(value);
        }
        if (type == typeof(UInt64))
        {
            return UInt64.Parse(value);
        }
        if (type == typeof(decimal))
        {
            return decimal.Parse(value);
        }
        if (type == typeof(float))
        {
            return float.Parse(value);
        }
        if (type == typeof(double))
        {
            return double.Parse(value);
        }

        if (type == typeof(DateTime))
        {
            return DateTime.Parse(value, null, DateTimeStyles.RoundtripKind);
        }
        if (type == typeof(TimeSpan))
        {
            return TimeSpan.Parse(value);
        }

        if (type == typeof(Boolean))
        {
            // Any casing of t, true, yes or 1 gives true, and all other text gives false, so "Y"
            // and "on" both become false.
            return new[] { "t", "true", "yes", "1" }.Contains(value.ToLower());
        }

        if (type == typeof(Guid))
        {
            return Guid.Parse(value);
        }

        if (type == typeof(Version))
        {
            return Version.Parse(value);
        }

        // The nullable forms return null for null or empty text and otherwise parse the value the
        // same way as the non-nullable branch above.
        if (type == typeof(byte?))
        {
            return string.IsNullOrEmpty(value) ? (byte?)null : byte.Parse(value);
        }
        if (type == typeof(Int16?))
        {
            return string.IsNullOrEmpty(value) ? (Int16?)null : Int16.Parse(value);
        }
        if (type == typeof(UInt16?))
        {
            return string.IsNullOrEmpty(value) ? (UInt16?)null : UInt16.Parse(value);
        }
        if (type == typeof(Int32?))
        {
            return string.IsNullOrEmpty(value) ? (Int32?)null : Int32.Parse(value);
        }
        if (type == typeof(UInt32?))
        {
            return string.IsNullOrEmpty(value) ? (UInt32?)null : UInt32.Parse(value);
        }
        if (type == typeof(Int64?))
        {
            return string.IsNullOrEmpty(value) ? (Int64?)null : Int64.Parse(value);
        }
        if (type == typeof(UInt64?))
        {
            return string.IsNullOrEmpty(value) ? (UInt64?)null : UInt64.Parse(value);
        }
        if (type == typeof(decimal?))
        {
            return string.IsNullOrEmpty(value) ? (decimal?)null : decimal.Parse(value);
        }
        if (type == typeof(float?))
        {
            return string.IsNullOrEmpty(value) ? (float?)null : float.Parse(value);
        }
        if (type == typeof(double?))
        {
            return string.IsNullOrEmpty(value) ? (double?)null : double.Parse(value);
        }
        if (type == typeof(DateTime?))
        {
            return string.IsNullOrEmpty(value) ? (DateTime?)null : DateTime.Parse(value, null, DateTimeStyles.RoundtripKind);
        }
        if (type == typeof(TimeSpan?))
        {
            return string.IsNullOrEmpty(value) ? (TimeSpan?)null : TimeSpan.Parse(value);
        }
        if (type == typeof(Boolean?))
        {
            return string.IsNullOrEmpty(value) ? (Boolean?)null : new[] { "t", "true", "yes", "1" }.Contains(value.ToLower());
        }
        if (type == typeof(Guid?))
        {
            return string.IsNullOrEmpty(value) ? (Guid?)null : Guid.Parse(value);
        }

        throw new Exception($"Unsupported data type \"{type.Name}\" encountered when parsing value");
    }
}
