/*
 * Gathers general object helpers. One converts a value between types through its culture-aware
 * string form. One checks whether any visible property of a component would be serialized. One
 * reads a named value, with direct support for DataRow and DataRowView. Two add or subtract boxed
 * numbers, switching on the numeric type.
 */
using C1.Win.Input.Localization;
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;

#nullable disable

internal static class ObjectExtensions
{
  internal static object ConvertValue(this object value, Type targetType, CultureInfo culture)
  {
    // Null is rejected; a value that already has the target type is returned as the same object.
    if (value == null)
      throw new NotSupportedException(Strings.ExceptionMessages.TryToConvertNull);
    if (value.GetType().Equals(targetType))
      return value;
    TypeConverter sourceConverter = TypeDescriptor.GetConverter(value.GetType());
    if (sourceConverter == null)
      throw new NotSupportedException(string.Format((IFormatProvider) CultureInfo.CurrentCulture, Strings.ExceptionMessages.NoTypeConverter, (object) value.GetType()));
    // Every conversion after this line starts from the text made by the source converter in the
    // given culture; for example, int 42 becomes "42".
    string text = sourceConverter.ConvertToString((ITypeDescriptorContext) null, culture, value);
    if (targetType.Equals(typeof (string)))
      return (object) text;
    // Uri and Guid are built straight from that text, so malformed text throws here instead of
    // giving DBNull.
    if (targetType.Equals(typeof (Uri)))
      return (object) new Uri(text);
    if (targetType.Equals(typeof (Guid)))
      return (object) new Guid(text);
    // For these integer targets, a bool or a string that parses as a bool maps to 1 or 0. The
    // result is a boxed int even when the target is short or long.
    if (targetType.Equals(typeof (short)) || targetType.Equals(typeof (int)) || targetType.Equals(typeof (long)))
    {
      if (value.GetType().Equals(typeof (bool)))
        return (bool) value ? (object) 1 : (object) 0;
      if (value.GetType().Equals(typeof (string)) && bool.TryParse((string) value, out bool parsed))
        return parsed ? (object) 1 : (object) 0;
    }
    TypeConverter targetConverter = TypeDescriptor.GetConverter(targetType);
    if (targetConverter == null)
      throw new NotSupportedException(string.Format((IFormatProvider) CultureInfo.CurrentCulture, Strings.ExceptionMessages.NoTypeConverter, (object) targetType));
    // An exception from the target converter is swallowed and DBNull.Value comes back, so callers
    // must test for DBNull.
    object result = DBNull.Value;
    try
    {
      result = targetConverter.ConvertFromString((ITypeDescriptorContext) null, culture, text);
    }
    catch
    {
    }
    return result;
  }

  internal static bool ShouldSerializeAny(this object component)
  {
    // Properties hidden from designer serialization are skipped; the first other property with a
    // value to serialize returns true.
    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(component))
    {
      if (property.SerializationVisibility != DesignerSerializationVisibility.Hidden && property.ShouldSerializeValue(component))
        return true;
    }
    return false;
  }

  internal static object GetPropertyValue(this object item, string propertyName)
  {
    // A null or empty name returns the item itself, and so does a name matching no column or
    // property.
    if (!string.IsNullOrEmpty(propertyName))
    {
      if (item is DataRow dataRow && dataRow.Table.Columns.Contains(propertyName))
        return dataRow[propertyName];
      if (item is DataRowView dataRowView && dataRowView.DataView.Table.Columns.Contains(propertyName))
        return (object) dataRowView[propertyName];
      // A DataRow or DataRowView without that column falls through to a normal property lookup on
      // the row object.
      PropertyDescriptor property = TypeDescriptor.GetProperties(item)[propertyName];
      if (property != null)
        return property.GetValue(item);
    }
    return item;
  }

  internal static object Add(this object value, Type type, object amount)
  {
    // Both operands are unboxed as the named type, so they must be boxed as exactly that type or
    // the cast throws; an unlisted type gives null. C# promotes byte, short and ushort, so those
    // sums come back as int; for example, byte 200 plus byte 100 gives int 300.
    object result = (object) null;
    if (type == typeof (byte))
      result = (object) ((byte) value + (byte) amount);
    else if (type == typeof (Decimal))
      result = (object) ((Decimal) value + (Decimal) amount);
    else if (type == typeof (double))
      result = (object) ((double) value + (double) amount);
    else if (type == typeof (short))
      result = (object) ((short) value + (short) amount);
    else if (type == typeof (int))
      result = (object) ((int) value + (int) amount);
    else if (type == typeof (long))
      result = (object) ((long) value + (long) amount);
    else if (type == typeof (ushort))
      result = (object) ((ushort) value + (ushort) amount);
    else if (type == typeof (uint))
      result = (object) ((uint) value + (uint) amount);
    else if (type == typeof (ulong))
      result = (object) ((ulong) value + (ulong) amount);
    else if (type == typeof (float))
      result = (object) ((float) value + (float) amount);
    return result;
  }

  internal static object Subtract(this object value, Type type, object amount)
  {
    // This mirrors Add. byte, short and ushort differences come back as int, so byte 1 minus byte
    // 2 gives int -1.
    object result = (object) null;
    if (type == typeof (byte))
      result = (object) ((byte) value - (byte) amount);
    else if (type == typeof (Decimal))
      result = (object) ((Decimal) value - (Decimal) amount);
    else if (type == typeof (double))
      result = (object) ((double) value - (double) amount);
    else if (type == typeof (short))
      result = (object) ((short) value - (short) amount);
    else if (type == typeof (int))
      result = (object) ((int) value - (int) amount);
    else if (type == typeof (long))
      result = (object) ((long) value - (long) amount);
    else if (type == typeof (ushort))
      result = (object) ((ushort) value - (ushort) amount);
    else if (type == typeof (uint))
      result = (object) ((uint) value - (uint) amount);
    else if (type == typeof (ulong))
      result = (object) ((ulong) value - (ulong) amount);
    else if (type == typeof (float))
      result = (object) ((float) value - (float) amount);
    return result;
  }
}
