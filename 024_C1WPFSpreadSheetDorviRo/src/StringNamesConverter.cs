/*
 * Converts between one space-separated string and a list of names: a string becomes a string array
 * split on white space, and any enumerable becomes its items' text joined with single spaces.
 * Other source and target types are passed to the TypeConverter base behaviour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using System.Collections;

namespace C1.WPF.SpreadSheet.DorviRo
{
    internal class StringNamesConverter : TypeConverter
    {
        // Methods
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                // Split() with no arguments splits on every white-space character and keeps empty
                // entries, so "a  b" with two spaces yields three elements, the middle one empty.
                string[] strs = text.Split();
                return strs;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (((destinationType == typeof(string)) && (value is IEnumerable)))
            {
                IEnumerable enumerable = value as IEnumerable;
                IEnumerator items = enumerable.GetEnumerator();
                items.Reset();
                StringBuilder text = new StringBuilder();
                while (items.MoveNext())
                {
                    // Testing the built length rather than the item position means leading items
                    // with empty text add no space, so {"", "b"} yields "b", and splitting that
                    // back gives one element, not two.
                    if (text.Length > 0)
                        text.Append(' ');
                    text.Append(items.Current.ToString());
                }

                return text.ToString();

            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
