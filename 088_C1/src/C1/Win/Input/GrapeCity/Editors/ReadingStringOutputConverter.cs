/*
 * Supports the designer for ReadingStringOutput: it builds a one-line text summary, expands the
 * value into three ordered grid properties, rebuilds a value from edited properties and emits an
 * InstanceDescriptor for generated code. Text is output only; there is no ConvertFrom override to
 * parse it back.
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
  internal class ReadingStringOutputConverter : TypeConverter
  {
    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
      return !(destinationType == typeof (InstanceDescriptor)) && !(destinationType == typeof (string)) ? base.CanConvertTo(context, destinationType) : true;
    }

    public override object ConvertTo(
      ITypeDescriptorContext context,
      CultureInfo culture,
      object value,
      Type destinationType)
    {
      // The descriptor passes TargetControl rather than Target, so a target that is not a Control
      // is written as null. When no constructor matches the three types, control falls through to
      // the string branch and then to the base converter.
      if (destinationType == typeof (InstanceDescriptor) && value is ReadingStringOutput readingStringOutput)
      {
        ConstructorInfo constructor = typeof (ReadingStringOutput).GetConstructor(new Type[3]
        {
          typeof (Control),
          typeof (ReadingStringOutputMode),
          typeof (bool)
        });
        if (constructor != (ConstructorInfo) null)
          return (object) new InstanceDescriptor((MemberInfo) constructor, (ICollection) new object[3]
          {
            (object) readingStringOutput.TargetControl,
            (object) readingStringOutput.OutputMode,
            (object) readingStringOutput.EnableAlphabetReadingMapping
          });
      }
      if (destinationType == typeof (string) && value is ReadingStringOutput)
      {
        readingStringOutput = (ReadingStringOutput) value;
        // None, or a value without a Control target, shows the localized none text. Otherwise a
        // control named textBox1 gives "[ReadingStringOutput TargetControl=textBox1,
        // OutputMode=<mode name>, EnableAlphabetReadingMapping=True]".
        return readingStringOutput == ReadingStringOutput.None || readingStringOutput.TargetControl == null ? (object) SR<Strings>.GetString("Ime.NoneReadingStringOutput") : (object) ("[ReadingStringOutput TargetControl=" + readingStringOutput.TargetControl.Name + ", OutputMode=" + readingStringOutput.OutputMode.ToString() + ", EnableAlphabetReadingMapping=" + readingStringOutput.EnableAlphabetReadingMapping.ToString() + "]");
      }
      return base.ConvertTo(context, culture, value, destinationType);
    }

    public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) => true;

    public override object CreateInstance(
      ITypeDescriptorContext context,
      IDictionary propertyValues)
    {
      // Expects all three keys in the dictionary, and each value is cast to its property type.
      return (object) new ReadingStringOutput((object) (Control) propertyValues[(object) "TargetControl"], (ReadingStringOutputMode) propertyValues[(object) "OutputMode"], (bool) propertyValues[(object) "EnableAlphabetReadingMapping"]);
    }

    public override PropertyDescriptorCollection GetProperties(
      ITypeDescriptorContext context,
      object value,
      Attribute[] attributes)
    {
      // Sorting puts the three properties first in target, mode, flag order instead of
      // alphabetical order.
      return TypeDescriptor.GetProperties(value, attributes).Sort(new string[3]
      {
        "TargetControl",
        "OutputMode",
        "EnableAlphabetReadingMapping"
      });
    }

    public override bool GetPropertiesSupported(ITypeDescriptorContext context) => true;
  }
}
