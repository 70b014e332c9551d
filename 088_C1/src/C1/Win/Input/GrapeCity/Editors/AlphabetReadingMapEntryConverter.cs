/*
 * Lets designers and property grids show an AlphabetReadingMapEntry as text, parse it back, expand
 * it into its two properties and write it into generated code. Text puts the culture's list
 * separator between the character and the reading. The all-default entry is shown as a localized
 * null string instead. Designer code generation goes through an InstanceDescriptor that calls the
 * public (char, string) constructor.
 */
#nullable disable
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Reflection;
using System.Globalization;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.GrapeCity.Editors;
using C1.Win.Input.GrapeCity.Resources;

namespace C1.Win.Input.GrapeCity.Editors
{
  internal class AlphabetReadingMapEntryConverter : TypeConverter
  {
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      return sourceType == typeof (string) || base.CanConvertFrom(context, sourceType);
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return typeof (InstanceDescriptor).IsAssignableFrom(destinationType) || base.CanConvertTo(context, destinationType);
    }

    /// <summary>
    /// Example with a list separator of ",": "A, ei" is trimmed, split into "A" and " ei", and
    /// yields the entry ('A', "ei"). Blank text gives null. A split that does not give exactly two
    /// parts, such as a reading that itself contains the separator, falls through to the base
    /// converter.
    /// </summary>
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
      if (value is string)
      {
        string str1 = value.ToString().Trim();
        if (str1.Length == 0)
          return (object) null;
        if (culture == null)
          culture = CultureInfo.CurrentCulture;
        // Only the first character of the separator is used for splitting, while ConvertTo joins
        // with the full separator plus a space, so its own output splits back into two parts.
        char listSeparator = culture.TextInfo.ListSeparator[0];
        if (str1 == SR<Strings>.GetString("Common.NullString"))
          return (object) new AlphabetReadingMapEntry();
        string[] strArray = str1.Split(listSeparator);
        if (strArray.Length == 2)
        {
          char ch = (char) TypeDescriptor.GetConverter(typeof (char)).ConvertFromString(context, culture, strArray[0]);
          string str2 = strArray[1].Trim();
          return (object) new AlphabetReadingMapEntry(ch, str2);
        }
      }
      return base.ConvertFrom(context, culture, value);
    }

    public override object ConvertTo(
      ITypeDescriptorContext context,
      CultureInfo culture,
      object value,
      Type destinationType)
    {
      if (destinationType == null)
        throw new ArgumentNullException(nameof (destinationType));
      if ((object) typeof (string) == (object) destinationType && value != null && value is AlphabetReadingMapEntry)
      {
        AlphabetReadingMapEntry readingMapEntry = (AlphabetReadingMapEntry) value;
        // An entry whose character is char.MinValue and whose reading is null or empty is written
        // as the localized null string, which ConvertFrom maps back to a default entry.
        if (readingMapEntry.Alphabet == char.MinValue && string.IsNullOrEmpty(readingMapEntry.Reading))
          return (object) SR<Strings>.GetString("Common.NullString");
        if (culture == null)
          culture = CultureInfo.CurrentCulture;
        string separator = culture.TextInfo.ListSeparator + " ";
        string[] values = new string[2]
        {
          TypeDescriptor.GetConverter(typeof (char)).ConvertToString(context, culture, (object) readingMapEntry.Alphabet),
          readingMapEntry.Reading
        };
        return (object) string.Join(separator, values);
      }
      // The descriptor's arguments are the current Alphabet and Reading, so generated code
      // recreates the entry through that same constructor.
      if (typeof (InstanceDescriptor).IsAssignableFrom((Type) destinationType) && value != null && value is AlphabetReadingMapEntry)
      {
        AlphabetReadingMapEntry readingMapEntry = (AlphabetReadingMapEntry) value;
        ConstructorInfo constructor = typeof (AlphabetReadingMapEntry).GetConstructor(new Type[2]
        {
          typeof (char),
          typeof (string)
        });
        if (constructor != (ConstructorInfo) null)
          return (object) new InstanceDescriptor((MemberInfo) constructor, (ICollection) new object[2]
          {
            (object) readingMapEntry.Alphabet,
            (object) readingMapEntry.Reading
          });
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override object CreateInstance(
      ITypeDescriptorContext context,
      IDictionary propertyValues)
    {
      // Both setters are private, so an edit to one property in the grid is applied by building a
      // new entry from both dictionary values.
      return (object) new AlphabetReadingMapEntry((char) propertyValues[(object) "Alphabet"], (string) propertyValues[(object) "Reading"]);
    }

    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
    {
      // Creation is allowed when there is no context or when the context refers to a property.
      return context == null || context.PropertyDescriptor != null;
    }

    public override PropertyDescriptorCollection GetProperties(
      ITypeDescriptorContext context,
      object value,
      Attribute[] attributes)
    {
      return TypeDescriptor.GetProperties(value, attributes);
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context) => true;
  }
}
