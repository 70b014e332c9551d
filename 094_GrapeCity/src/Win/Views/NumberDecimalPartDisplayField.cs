/*
 * Shows the fractional digits of the editor's value without a sign. The value is rounded to
 * MaxDigits with the editor's round pattern, trailing zeros are removed, and the result is padded
 * with zeros to MinDigits. MinDigits and MaxDigits bound each other, and MaxDigits cannot exceed
 * NumberSegments.DecimalMaxLength. The integer-part and separator fields read this field's
 * MaxDigits and Text.
 */
using System;
using System.Text;
using System.Globalization;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Views
{
    internal class NumberDecimalPartDisplayField : NumberDisplayField
    {
        private int _minDigits;
        /// <summary>
        /// Starts at the largest allowed value, so MinDigits can be set to anything up to
        /// DecimalMaxLength at first.
        /// </summary>
        private int _maxDigits = global::GrapeCity.Win.Text.NumberSegments.DecimalMaxLength;

        public NumberDecimalPartDisplayField()
            : base()
        {
        }

        public decimal? Value
        {
            get
            {
                // The absolute fractional part, for example -12.34 gives 0.34; null when the
                // editor has no value.
                decimal? value = this.NumberEditor.Value;
                if (value.HasValue)
                {
                    value = this.NumberEditor.Value;
                    decimal d = value.Value;
                    value = this.NumberEditor.Value;
                    return Math.Abs(d - decimal.Truncate(value.Value));
                }
                return null;
            }
        }
        public int MinDigits
        {
            get
            {
                return _minDigits;
            }
            set
            {
                // Bounded by the current MaxDigits, so lowering MaxDigits below a wanted MinDigits
                // must wait until MinDigits is lowered first.
                if (value < 0 || value > MaxDigits)
                {
                    throw new System.ArgumentOutOfRangeException("MinDigits", global::GrapeCity.Win.SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MinDigits", value.ToString(), 0, MaxDigits));
                }
                if (_minDigits != value)
                {
                    _minDigits = value;
                    PerformLayout();
                }
            }
        }
        public int MaxDigits
        {
            get
            {
                return _maxDigits;
            }
            set
            {
                // Bounded below by MinDigits; for example, with MinDigits 3, setting MaxDigits to
                // 2 throws.
                if (value < MinDigits || value > global::GrapeCity.Win.Text.NumberSegments.DecimalMaxLength)
                {
                    throw new System.ArgumentOutOfRangeException("MaxDigits", global::GrapeCity.Win.SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxDigits", value.ToString(), MinDigits, global::GrapeCity.Win.Text.NumberSegments.DecimalMaxLength));
                }
                if (_maxDigits != value)
                {
                    _maxDigits = value;
                    PerformLayout();
                }
            }
        }

        public override string Text
        {
            get
            {
                decimal? value = this.NumberEditor == null ? null : this.NumberEditor.Value;
                if (value.HasValue)
                {
                    // Rounded to MaxDigits places first, so the digits shown agree with the carry
                    // that the integer-part field applies.
                    decimal rounded = NumberEditor.RoundValue(value.Value, MaxDigits, this.NumberEditor.RoundPattern);
                    // The absolute value keeps the sign out; the sign field shows it instead.
                    string s = Math.Abs(rounded).ToString(CultureInfo.CurrentCulture);
                    // Only the first character of the current culture's separator is searched for.
                    int idx = s.IndexOf(System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]);
                    if (idx != -1)
                    {
                        // Example: 1.2500 with MinDigits 3 gives "2500", then "25" after TrimEnd,
                        // then "250" after PadRight.
                        s = s.Substring(idx + 1).TrimEnd('0').PadRight(MinDigits, '0');
                        if (s.Length > MaxDigits)
                        {
                            s = s.Substring(MaxDigits);
                        }
                        return s;
                    }
                    // A whole number has no separator, so the text is MinDigits zeros, for example
                    // "00" for 2 or an empty string for 0.
                    return new string('0', MinDigits);
                }
                return string.Empty;
            }
        }

        internal override bool IsInputable
        {
            get { return true; }
        }
    }
}
