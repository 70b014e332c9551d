/*
 * Serializes the same space-separated name lists for XAML: any string is accepted and split on
 * white space into a string array, and any enumerable is written as its items' text joined with
 * single spaces. Values that are not enumerable are left to the ValueSerializer base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Markup;

namespace C1.WPF.SpreadSheet.DorviRo
{
    /// <summary>
    /// Used to implemented DorviRo PropertyGrid editor for properties of IEnumerable&lt;string&gt; type.
    /// </summary>
    internal class StringNamesValueSerializer : ValueSerializer
    {
        public override bool CanConvertFromString(string value, IValueSerializerContext context)
        {
            // Every string is reported as convertible, including an empty one, which
            // ConvertFromString turns into a one-element array holding an empty string.
            return true;
        }

        public override bool CanConvertToString(object value, IValueSerializerContext context)
        {
            // Only enumerables report true, matching the one kind of value that ConvertToString
            // handles itself.
            if (value is System.Collections.IEnumerable)
                return true;
            return false;
        }

        public override object ConvertFromString(string value, IValueSerializerContext context)
        {
            if (value != null)
                return value.Split();
            return base.ConvertFromString(value, context);
        }

        public override string ConvertToString(object value, IValueSerializerContext context)
        {
            if (value is System.Collections.IEnumerable)
            {
                System.Collections.IEnumerable strings = value as System.Collections.IEnumerable;
                System.Collections.IEnumerator items = strings.GetEnumerator();
                items.Reset();
                StringBuilder text = new StringBuilder();
                while (items.MoveNext())
                {
                    if (text.Length > 0)
                        text.Append(' ');
                    text.Append(items.Current.ToString());
                }

                return text.ToString();

            }
            return base.ConvertToString(value, context);
        }
    }
}
