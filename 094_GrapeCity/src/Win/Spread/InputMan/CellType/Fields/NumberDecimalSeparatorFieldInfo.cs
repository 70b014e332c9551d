/*
 * Holds the decimal separator of an editable number field and copies the resolved character onto a
 * NumberDecimalSeparatorField for editing or painting. Only code in the same assembly can create
 * an instance, and it creates no field of its own.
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
    public class NumberDecimalSeparatorFieldInfo : NumberFieldInfo
    {
        #region Fields
        /// <summary>
        /// Null means unset; reads then return the first character of the current culture's
        /// NumberDecimalSeparator.
        /// </summary>
        private char? _decimalSeparator;
        #endregion

        #region Constructors
        internal NumberDecimalSeparatorFieldInfo() { }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the decimal point for the value.
        /// </summary>
        [
        SRDescription("NumberDecimalSeparatorField.DecimalSeparator")
        ]
        public char DecimalSeparator
        {
            get { return _decimalSeparator ?? Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]; }
            set
            {
                // '\0' is rejected first. After that, the character is also rejected when
                // NumberSegments.VerifyExcludeText flags it against the digits, '+' and '-'.
                if ((value == '\0') || (!NumberSegments.VerifyExcludeText("0123456789+-", value.ToString())))
                {
                    throw new System.ArgumentException("Invalid value for DecimalSeparator.");
                }
                _decimalSeparator = value;
            }
        }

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
        /// Copies the resolved character, so a culture default is fixed on the control at setup
        /// time.
        /// </summary>
        internal override void InitializeEditingControl(object numberDecimalSeparatorFieldValue)
        {
            base.InitializeEditingControl(numberDecimalSeparatorFieldValue);

            NumberDecimalSeparatorField numberDecimalSeparatorField =
                numberDecimalSeparatorFieldValue as NumberDecimalSeparatorField;
            numberDecimalSeparatorField.DecimalSeparator = this.DecimalSeparator;
        }

        internal override void InitializePaintHelper(object numberDecimalSeparatorFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(numberDecimalSeparatorFieldValue, forText, isGrayScale);

            NumberDecimalSeparatorField numberDecimalSeparatorField = numberDecimalSeparatorFieldValue as NumberDecimalSeparatorField;
            numberDecimalSeparatorField.DecimalSeparator = this.DecimalSeparator;
        }

        /// <summary>
        /// Throws NotSupportedException on every call.
        /// </summary>
        internal override Field CreateEditingControlObject()
        {
            throw new System.NotSupportedException();
        }
    }
}
