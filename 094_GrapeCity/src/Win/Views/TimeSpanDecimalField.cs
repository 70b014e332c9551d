/*
 * Fractional-digits field of a time-span input. Its segment holds an integer of RealDigits digits,
 * read as a decimal fraction of the carry field's unit, and the unit's tick count is taken from
 * CarryField.
 */
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Text;
using System;
using System.Globalization;
using Thread = System.Threading.Thread;
namespace GrapeCity.Win.Views
{
    internal class TimeSpanDecimalField : TimeSpanInputField
    {
        public TimeSpanDecimalField()
        {
        }

        public TimeSpanDecimalField(int digits)
            : base(digits)
        {
        }

        /// <summary>
        /// Returns zero when no carry field is attached.
        /// </summary>
        internal override long TicksPerUnit
        {
            get
            {
                if (this.CarryField != null)
                    return this.CarryField.TicksPerUnit;
                return 0L;
            }
        }

        internal override int GetMaxValue(ValidateMode validateMode, int digits)
        {
            // Returns the largest number with the given digit count; for example, 3 digits gives
            // 10^3 - 1 = 999.
            return (int)Math.Pow(10.0, (double)digits) - 1;
        }

        internal override int GetRealDigits(int proposedDigits)
        {
            // A digit count outside the allowed range falls back to MinimumDigits instead of being
            // clamped.
            if (proposedDigits < TimeSpanInputField.MinimumDigits || proposedDigits > TimeSpanInputField.MaximumDigits)
                return TimeSpanInputField.MinimumDigits;
            return proposedDigits;
        }

        internal override void SyncRealDigits(int realDigits)
        {
            // The value is captured before the digit count changes and written back afterwards
            // without rounding, so it is re-expressed at the new precision.
            TimeSpan? timeSpan = this.TimeSpan;
            base.SyncRealDigits(realDigits);
            this.AssignValue(ref timeSpan, false);
        }

        internal override double? ToInnerValue(int? value)
        {
            // Turns the stored integer into its fraction; for example, 5 with three digits becomes
            // "0" + separator + "005", parsed as 0.005. A missing or out-of-range value gives
            // null.
            if (value.HasValue && value.Value >= MinValue && value.Value <= MaxValue)
            {
                string zero = "0";
                string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                int item = value.Value;
                return double.Parse(zero + separator + item.ToString("D" + RealDigits.ToString(CultureInfo.CurrentCulture)), CultureInfo.CurrentCulture);
            }
            return null;
        }

        private void AssignValue(ref TimeSpan? value, bool round)
        {
            if (value.HasValue && CarryField != null)
            {
                double fraction = ToValue(value.Value);
                if (round)
                {
                    // Half a unit of the last digit is moved toward zero before formatting, so "F"
                    // rounding acts as truncation. With three digits, half is 0.0005, and 0.0127
                    // becomes 0.0122, formatted as "0.012" and stored as 12.
                    double half = ToInnerValue(1).Value / 2.0;
                    if (fraction >= half)
                        fraction -= half;
                    else if (fraction <= -half)
                        fraction += half;
                }
                string text = fraction.ToString("F" + RealDigits.ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
                int separatorIndex = text.IndexOf(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                // Only the digits after the culture's decimal separator are kept, cut or
                // zero-padded to exactly RealDigits.
                string decimals = text;
                if (separatorIndex != -1)
                    decimals = text.Substring(separatorIndex + 1);
                if (decimals.Length > RealDigits)
                    decimals = decimals.Substring(0, RealDigits);
                else if (decimals.Length < RealDigits)
                    decimals = decimals.PadRight(RealDigits, '0');
                int number = int.Parse(decimals, CultureInfo.CurrentCulture);
                // Once the fraction is stored, the caller's value is set to zero. The sign is
                // dropped, because the segment takes the absolute number.
                value = new TimeSpan?(System.TimeSpan.Zero);
                ((IntegerSegment)(object)this.Segment).Update(Math.Abs(number));
            }
            else
                ((IntegerSegment)(object)this.Segment).Update(IntegerSegment.EmptyValue);
        }

        internal override void AssignValue(ref TimeSpan? value)
        {
            this.AssignValue(ref value, true);
        }
    }
}
