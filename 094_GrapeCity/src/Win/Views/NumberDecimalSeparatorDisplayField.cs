/*
 * Shows the decimal separator between the integer and decimal parts of a number field panel, but
 * only while the panel's decimal-part field exists and has non-empty text. The separator starts as
 * the first character of the thread culture's decimal separator and can be replaced by a validated
 * character.
 */
namespace GrapeCity.Win.Views
{
    internal class NumberDecimalSeparatorDisplayField : NumberDisplayField
    {
        /// <summary>
        /// Taken from the thread culture at creation time; only the first character of the culture
        /// string is kept.
        /// </summary>
        private char _decimalSeparator = NumberDisplayField.CurrentSystemNumberFormat.NumberDecimalSeparator[0];

        public NumberDecimalSeparatorDisplayField()
            : base()
        {
        }

        public override string Text
        {
            get
            {
                if (Owner != null)
                {
                    // Depends on the sibling field's text; for example, MinDigits 0 with a whole
                    // value gives empty decimal text, so the separator is hidden too.
                    NumberDecimalPartDisplayField decimalPartView = Owner.DisplayFields.Find<NumberDecimalPartDisplayField>();
                    if (decimalPartView != null && !string.IsNullOrEmpty(decimalPartView.Text))
                    {
                        return _decimalSeparator.ToString();
                    }
                }
                return string.Empty;
            }
        }

        internal override bool IsInputable
        {
            get { return false; }
        }

        public char DecimalSeparator
        {
            get
            {
                return _decimalSeparator;
            }
            set
            {
                if (value != _decimalSeparator)
                {
                    // Rejects the NUL character and any character that
                    // NumberSegments.VerifyExcludeText refuses against the digits and the plus and
                    // minus signs; assigning the same value skips the check.
                    if (value == '\x0' || !global::GrapeCity.Win.Text.NumberSegments.VerifyExcludeText("0123456789+-", value.ToString()))
                    {
                        throw new System.ArgumentException("Invalid value for DecimalSeparator.");
                    }
                    _decimalSeparator = value;
                    PerformLayout();
                }
            }
        }
    }
}
