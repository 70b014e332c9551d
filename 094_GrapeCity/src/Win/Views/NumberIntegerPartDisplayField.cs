/*
 * Shows the absolute integer part of the editor's value, rounded with the same number of decimal
 * places as the decimal-part field so that a round-up carry appears here. The digits have leading
 * zeros removed, are padded to MinDigits, and are split into groups with GroupSeparator according
 * to GroupSizes. The separator and the sizes start from the thread culture and are validated when
 * changed.
 */
using System;
using System.Text;
using System.Threading;
using System.Globalization;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Views
{
    internal class NumberIntegerPartDisplayField : NumberDisplayField
    {
        private char _groupSeparator = NumberDisplayField.CurrentSystemNumberFormat.NumberGroupSeparator[0];
        /// <summary>
        /// Taken from the thread culture at creation time; the setter and getter copy the array, so
        /// outside code never holds this instance.
        /// </summary>
        private int[] _groupSize = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSizes;
        private int _minDigits = 1;

        public NumberIntegerPartDisplayField()
            : base()
        {
        }

        public char GroupSeparator
        {
            get
            {
                return _groupSeparator;
            }
            set
            {
                if (value != _groupSeparator)
                {
                    if (!NumberSegments.VerifyExcludeText("0123456789+-", value.ToString()))
                    {
                        throw new System.ArgumentException("Invalid value for GroupSeparator.");
                    }
                    _groupSeparator = value;
                    PerformLayout();
                }
            }
        }
        public int[] GroupSizes
        {
            get
            {
                // Returns a copy, so changing the returned array does not change the grouping.
                return (int[])_groupSize.Clone();
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException("value");
                }
                // Clones the input, so later changes to the caller's array have no effect.
                int[] groupSizes = (int[])value.Clone();
                for (int i = 0; i < groupSizes.Length; i++)
                {
                    // Each size must be between 1 and 9, except that the last one may be 0. For
                    // example, {3, 0} is accepted, while {0, 3} and {10} throw.
                    if (groupSizes[i] < 1)
                    {
                        if (i != groupSizes.Length - 1 || groupSizes[i] != 0)
                        {
                            throw new System.ArgumentException("Invalid group size.");
                        }
                    }
                    if (groupSizes[i] > 9)
                    {
                        throw new System.ArgumentException("Invalid group size.");
                    }
                }
                _groupSize = groupSizes;
                PerformLayout();
            }
        }
        public decimal? Value
        {
            get
            {
                // The absolute truncated value, for example -12.7 gives 12; null when the editor
                // has no value.
                decimal? value = this.NumberEditor.Value;
                if (value.HasValue)
                {
                    value = this.NumberEditor.Value;
                    return Math.Abs(decimal.Truncate(value.Value));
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
                if (value < 0)
                {
                    throw new System.ArgumentOutOfRangeException("MinDigits", global::GrapeCity.Win.SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "MinDigits", value.ToString(), 0));
                }
                if (_minDigits != value)
                {
                    _minDigits = value;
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
                    NumberDecimalPartDisplayField decimalPartView = Owner.DisplayFields.Find<NumberDecimalPartDisplayField>();
                    // Uses the decimal field's MaxDigits, or 0 when there is no such field. For
                    // example, 9.996 with MaxDigits 2, if the round pattern rounds it up, becomes
                    // 10.00, and the integer part shows 10 instead of 9.
                    decimal rounded = NumberEditor.RoundValue(value.Value, decimalPartView == null ? 0 : decimalPartView.MaxDigits, this.NumberEditor.RoundPattern);
                    // TrimStart turns 0 into an empty string before padding, so MinDigits 1 shows
                    // "0" and MinDigits 0 shows nothing.
                    string s = Math.Abs(decimal.Truncate(rounded)).ToString(CultureInfo.CurrentCulture).TrimStart('0').PadLeft(MinDigits, '0');
                    return NumberSegments.FillingGroupSeparator(s, GroupSizes, GroupSeparator);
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
