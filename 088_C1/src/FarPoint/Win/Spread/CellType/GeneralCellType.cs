using System;
using System.ComponentModel;
using System.Globalization;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Shows a value with the current culture, or with its own number and date formats where they are set, and reads text
    /// back as a number, date or text by the same formats.
    /// </summary>
    public class GeneralCellType : BaseCellType
    {
        /// <summary>How numbers show and read; null takes the current culture's.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public NumberFormatInfo NumberFormat { get; set; }

        /// <summary>How dates show and read; null takes the current culture's.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DateTimeFormatInfo DateTimeFormat { get; set; }

        public override string Format(object obj)
        {
            if (obj is DateTime date)
                return DateTimeFormat == null ? base.Format(obj) : date.ToString(DateTimeFormat);
            if (obj is IFormattable number && NumberFormat != null)
                return number.ToString(null, NumberFormat);
            return base.Format(obj);
        }

        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;
            if (double.TryParse(s, NumberStyles.Any, (IFormatProvider)NumberFormat ?? CultureInfo.CurrentCulture, out double number))
                return number;
            if (DateTime.TryParse(s, (IFormatProvider)DateTimeFormat ?? CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime date))
                return date;
            return s;
        }
    }
}
