/*
 * Static helpers for editor values: null and DBNull checks, numeric-aware change detection,
 * HTML-encoded template formatting from a DataRow or object properties, alignment conversion, and
 * setting edit-control margins.
 */
using System;
using System.Collections.Generic;
using System.Data;

internal static class ValueHelper
{
    internal static bool IsNullOrDBNull(object value)
    {
        if (value != null)
        {
            return value is DBNull;
        }
        return true;
    }

    internal static bool AreValuesDifferent(object oldValue, object newValue)
    {
        // Comparison works by cases: both null means equal, one null means different, numeric
        // pairs compare by value across types, and other values use object.Equals.
        if (oldValue != null && newValue != null)
        {
            if (TypeExtensions.IsNumericType(newValue.GetType()) && TypeExtensions.IsNumericType(oldValue.GetType()))
            {
                double oldNumber = Convert.ToDouble(oldValue);
                double newNumber = Convert.ToDouble(newValue);
                bool oldIsNaN = double.IsNaN(oldNumber);
                bool newIsNaN = double.IsNaN(newNumber);
                // NaN never equals itself under ==, so two NaNs are treated as unchanged and NaN
                // against a number as changed.
                if (newIsNaN && oldIsNaN)
                {
                    return false;
                }

                if (newIsNaN || oldIsNaN)
                {
                    return true;
                }

                double minDecimal = Convert.ToDouble(decimal.MinValue);
                double maxDecimal = Convert.ToDouble(decimal.MaxValue);
                // Inside the decimal range, values are compared as decimals, so int 1 and double
                // 1.0 count as equal. Outside that range, the double difference decides.
                if (!(oldNumber < minDecimal) && !(oldNumber > maxDecimal) && !(newNumber < minDecimal) && !(newNumber > maxDecimal))
                {
                    return Convert.ToDecimal(newValue) != Convert.ToDecimal(oldValue);
                }

                return Math.Abs(oldNumber - newNumber) > 0.0;
            }

            return !object.Equals(newValue, oldValue);
        }

        return !(oldValue == newValue);
    }

    internal static string FormatEncodedTemplate(object source, string value, string template)
    {
        List<object> list = new List<object>();
        // The edited value, HTML-encoded, takes index 0 only when the template contains {0}.
        if (template.Contains("{0}"))
        {
            list.Add(System.Net.WebUtility.HtmlEncode(Convert.ToString(value)));
        }

        string text = template;
        if (source is DataRow dataRow)
        {
            DataColumnCollection columns = dataRow.Table.Columns;
            foreach (DataColumn column in columns)
            {
                string columnName = column.ColumnName ?? "";
                // Each column name found in the template is replaced by the next free index, and
                // its encoded value is appended at that index. Example: "{0}: {Name}" becomes
                // "{0}: {1}", with the Name value at index 1.
                if (template.Contains(columnName))
                {
                    text = text.Replace(columnName, $"{list.Count}");
                    list.Add(System.Net.WebUtility.HtmlEncode(Convert.ToString(dataRow[column.ColumnName])));
                }
            }
        }
        else
        {
            // Non-row sources use their component-model properties in the same way.
            System.ComponentModel.PropertyDescriptorCollection properties = System.ComponentModel.TypeDescriptor.GetProperties(source);
            foreach (System.ComponentModel.PropertyDescriptor property in properties)
            {
                string propertyName = property.Name ?? "";
                if (template.Contains(propertyName))
                {
                    text = text.Replace(propertyName, $"{list.Count}");
                    list.Add(System.Net.WebUtility.HtmlEncode(Convert.ToString(property.GetValue(source))));
                }
            }
        }

        // The template must keep braces around each name, because the name is replaced only by the
        // bare index.
        return string.Format(text, list.ToArray());
    }

    internal static string FormatSingle(string value, string format)
    {
        // The value fills the {0} placeholder of the format.
        return string.Format(format, value);
    }

    internal static (System.Windows.Forms.HorizontalAlignment, System.Windows.Forms.VisualStyles.VerticalAlignment) ToAlignmentPair(System.Drawing.ContentAlignment alignment)
    {
        switch (alignment)
        {
            case System.Drawing.ContentAlignment.TopRight:
                return (System.Windows.Forms.HorizontalAlignment.Right, System.Windows.Forms.VisualStyles.VerticalAlignment.Top);
            case System.Drawing.ContentAlignment.TopCenter:
                return (System.Windows.Forms.HorizontalAlignment.Center, System.Windows.Forms.VisualStyles.VerticalAlignment.Top);
            case System.Drawing.ContentAlignment.TopLeft:
                return (System.Windows.Forms.HorizontalAlignment.Left, System.Windows.Forms.VisualStyles.VerticalAlignment.Top);
            case System.Drawing.ContentAlignment.MiddleRight:
                return (System.Windows.Forms.HorizontalAlignment.Right, System.Windows.Forms.VisualStyles.VerticalAlignment.Center);
            case System.Drawing.ContentAlignment.MiddleCenter:
                return (System.Windows.Forms.HorizontalAlignment.Center, System.Windows.Forms.VisualStyles.VerticalAlignment.Center);
            case System.Drawing.ContentAlignment.BottomRight:
                return (System.Windows.Forms.HorizontalAlignment.Right, System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom);
            case System.Drawing.ContentAlignment.BottomCenter:
                return (System.Windows.Forms.HorizontalAlignment.Center, System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom);
            case System.Drawing.ContentAlignment.BottomLeft:
                return (System.Windows.Forms.HorizontalAlignment.Left, System.Windows.Forms.VisualStyles.VerticalAlignment.Bottom);
            default:
                // MiddleLeft and any other value map to left and vertically centered.
                return (System.Windows.Forms.HorizontalAlignment.Left, System.Windows.Forms.VisualStyles.VerticalAlignment.Center);
        }
    }

    internal static void SetEditMargins(System.Windows.Forms.Control control, int margin)
    {
        // The margin is packed into both the low and high 16 bits of the parameter. Example: 4
        // gives (4 << 16) | 4 = 262148.
        C1.Util.Win.Win32.SendMessage(control.Handle, 211, (IntPtr)3, (IntPtr)((margin << 16) | margin));
    }
}
