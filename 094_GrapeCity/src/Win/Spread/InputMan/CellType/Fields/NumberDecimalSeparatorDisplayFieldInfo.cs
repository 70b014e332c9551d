/*
 * Holds the decimal separator of a number display field and copies it onto a
 * NumberDecimalSeparatorDisplayField for editing or painting. While no separator is set, the value
 * follows the current thread's culture and is looked up afresh on each read.
 */
using System;
using System.Threading;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Represents the editing control for a cell.
    /// </summary>
    [Serializable()]
    public class NumberDecimalSeparatorDisplayFieldInfo : NumberDisplayFieldInfo
    {
        #region Fields
        /// <summary>
        /// Null means unset. The getter then takes the first character of the culture's
        /// NumberDecimalSeparator, for example '.' under en-US or ',' under de-DE.
        /// </summary>
        private char? _decimalSeparator;
        #endregion

        #region Constructors
        /// <summary>
        /// Defaults to initialization.
        /// </summary>
        public NumberDecimalSeparatorDisplayFieldInfo() { }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the decimal point for the value.
        /// </summary>
        [
        SRDescription("NumberDecimalSeparatorDisplayField.DecimalSeparator")
        ]
        public char DecimalSeparator
        {
            get { return _decimalSeparator ?? Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]; }
            set
            {
                // Throws when NumberSegments.VerifyExcludeText rejects the character against the
                // digits, '+' and '-'. The culture fallback never passes through this check.
                if (!NumberSegments.VerifyExcludeText("0123456789+-", value.ToString()))
                {
                    throw new System.ArgumentException("Invalid value for DecimalSeparator.");
                }
                _decimalSeparator = value;
            }
        }

        /// <summary>
        /// True only after an explicit assignment. ResetDecimalSeparator returns the property to
        /// following the culture.
        /// </summary>
        internal bool ShouldSerializeDecimalSeparator()
        {
            return (_decimalSeparator != null);
        }

        internal void ResetDecimalSeparator()
        {
            this._decimalSeparator = null;
        }

        #endregion

        /// <summary>
        /// Copies the resolved separator rather than the stored one. An unset value therefore
        /// reaches the control as the culture's separator at setup time, not as unset.
        /// </summary>
        internal override void InitializeEditingControl(object numberDecimalSeparatorDisplayFieldValue)
        {
            base.InitializeEditingControl(numberDecimalSeparatorDisplayFieldValue);

            NumberDecimalSeparatorDisplayField numberDecimalSeparatorDisplayField =
                numberDecimalSeparatorDisplayFieldValue as NumberDecimalSeparatorDisplayField;
            numberDecimalSeparatorDisplayField.DecimalSeparator = this.DecimalSeparator;
        }

        /// <summary>
        /// Makes the same assignment as InitializeEditingControl, on the field used for painting.
        /// </summary>
        internal override void InitializePaintHelper(object numberDecimalSeparatorDisplayFieldValue, bool forText,
                                                     bool isGrayScale)
        {
            base.InitializePaintHelper(numberDecimalSeparatorDisplayFieldValue, forText, isGrayScale);

            NumberDecimalSeparatorDisplayField numberDecimalSeparatorDisplayField =
                numberDecimalSeparatorDisplayFieldValue as NumberDecimalSeparatorDisplayField;

            numberDecimalSeparatorDisplayField.DecimalSeparator = this.DecimalSeparator;

        }

        internal override DisplayField CreateEditingControlObject()
        {
            return new NumberDecimalSeparatorDisplayField();
        }
    }
}
