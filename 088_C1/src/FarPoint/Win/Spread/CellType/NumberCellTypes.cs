using System;
using System.Globalization;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>A number, shown with the current culture's number format ("N"); text that is no number is refused.</summary>
    public class NumberCellType : EditBaseCellType
    {
        /// <summary>The standard .NET format the number is shown with.</summary>
        protected virtual string NumberFormat => "N";

        protected virtual NumberStyles NumberStyles => NumberStyles.Number;

        public override string Format(object obj)
        {
            TypeCode code = obj == null ? TypeCode.Empty : Type.GetTypeCode(obj.GetType());
            if (code < TypeCode.SByte || code > TypeCode.Decimal)
                return base.Format(obj);
            return Convert.ToDouble(obj, CultureInfo.CurrentCulture).ToString(NumberFormat, CultureInfo.CurrentCulture);
        }

        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;
            return double.TryParse(s.Trim(), NumberStyles, CultureInfo.CurrentCulture, out double number) ? (object)number : null;
        }
    }

    /// <summary>A number shown as a percentage ("P": 0.5 shows 50%); typed "50%" or "50" both read 0.5.</summary>
    public class PercentCellType : NumberCellType
    {
        protected override string NumberFormat => "P";

        public override object Parse(string s)
        {
            string text = (s ?? string.Empty).Trim().TrimEnd('%', CultureInfo.CurrentCulture.NumberFormat.PercentSymbol[0]);
            return base.Parse(text) is double number ? (object)(number / 100) : null;
        }
    }

    /// <summary>A number shown as money in the current culture ("C"); typed text may carry the currency symbol.</summary>
    public class CurrencyCellType : NumberCellType
    {
        protected override string NumberFormat => "C";

        protected override NumberStyles NumberStyles => NumberStyles.Currency;
    }

    /// <summary>A date and time, shown with the current culture; text that is no date is refused.</summary>
    public class DateTimeCellType : EditBaseCellType
    {
        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;
            return DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime date) ? (object)date : null;
        }
    }
}
