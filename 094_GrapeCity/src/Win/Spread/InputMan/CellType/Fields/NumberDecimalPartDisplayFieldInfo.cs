/*
 * Holds the minimum and maximum number of decimal digits shown by a number display field and
 * copies them onto a NumberDecimalPartDisplayField for editing or painting. The two setters check
 * against each other, so MinDigits stays at or below MaxDigits, and MaxDigits stays at or below
 * NumberSegments.DecimalMaxLength. When copying, both setup methods first widen the target to its
 * full range and then assign the real limits, so the target's current limits cannot block the new
 * pair.
 */
using System;
using System.ComponentModel;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
 /// <summary>
    /// Represents the editing control for a cell.
    /// </summary>
    [Serializable()]
    public class NumberDecimalPartDisplayFieldInfo : NumberDisplayFieldInfo
    {

        #region Fields
        /// <summary>
        /// _minDigits starts at 0 and _maxDigits at 28. Neither has an unset state, so both are
        /// always copied to the target.
        /// </summary>
        private int _minDigits;
        private int _maxDigits = 28;

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes using the default values.
        /// </summary>
        public NumberDecimalPartDisplayFieldInfo()
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// Indicates the minimum number of digits.
        /// </summary>
        /// <value></value>
        [
        SRDescription("NumberDecimalPartDisplayField.MinDigits"),
        DefaultValue(0)
        ]
        public int MinDigits
        {
            get { return _minDigits; }
            set
            {
                // The upper bound is the current MaxDigits. With the default of 28, MinDigits = 29
                // throws.
                if (value < 0 || value > MaxDigits)
                {
                    throw new System.ArgumentOutOfRangeException("MinDigits",
                                                                 SR.GetString(
                                                                     "ArgumentOutOfRangeException.InvalidBoundArgument",
                                                                     "MinDigits", value.ToString(), 0, MaxDigits));
                }
                _minDigits = value;
            }
        }

        /// <summary>
        /// Indicates the maximum number of digits.
        /// </summary>
        /// <value></value>
        [
        SRDescription("NumberDecimalPartDisplayField.MaxDigits"),
        DefaultValue(28)
        ]
        public int MaxDigits
        {
            get { return _maxDigits; }
            set
            {
                // The bounds are the current MinDigits and NumberSegments.DecimalMaxLength. After
                // MinDigits = 5, MaxDigits = 4 throws.
                if (value < MinDigits || value > NumberSegments.DecimalMaxLength)
                {
                    throw new System.ArgumentOutOfRangeException("MaxDigits",
                                                                 SR.GetString(
                                                                     "ArgumentOutOfRangeException.InvalidBoundArgument",
                                                                     "MaxDigits", value.ToString(), MinDigits,
                                                                     NumberSegments.DecimalMaxLength));
                }
                _maxDigits = value;
            }
        }

        #endregion

        internal override void InitializeEditingControl(object numberDecimalPartDisplayFieldValue)
        {
            base.InitializeEditingControl(numberDecimalPartDisplayFieldValue);

            NumberDecimalPartDisplayField numberDecimalPartDisplayField =
                numberDecimalPartDisplayFieldValue as NumberDecimalPartDisplayField;
            // This is to circumvent the strict judgement of range at the setting
            numberDecimalPartDisplayField.MinDigits = 0;
            // Suppose the target's setters check the same bounds this class does. A target holding
            // 8..10 that must become 2..4 would then refuse MaxDigits = 4 while its minimum is
            // still 8. Starting from 0..DecimalMaxLength lets the real pair be assigned whatever
            // the target held.
            numberDecimalPartDisplayField.MaxDigits = NumberSegments.DecimalMaxLength;
            // normal
            numberDecimalPartDisplayField.MaxDigits = this.MaxDigits;
            numberDecimalPartDisplayField.MinDigits = this.MinDigits;
        }

        /// <summary>
        /// Repeats the InitializeEditingControl sequence, including the widening step, on the field
        /// used for painting.
        /// </summary>
        internal override void InitializePaintHelper(object numberDecimalPartDisplayFieldValue, bool forText,
                                                     bool isGrayScale)
        {
            base.InitializePaintHelper(numberDecimalPartDisplayFieldValue, forText, isGrayScale);

            NumberDecimalPartDisplayField numberDecimalPartDisplayField =
                numberDecimalPartDisplayFieldValue as NumberDecimalPartDisplayField;
            // This is to circumvent the strict judgement of range at the setting
            numberDecimalPartDisplayField.MinDigits = 0;
            numberDecimalPartDisplayField.MaxDigits = NumberSegments.DecimalMaxLength;
            // normal
            numberDecimalPartDisplayField.MaxDigits = this.MaxDigits;
            numberDecimalPartDisplayField.MinDigits = this.MinDigits;
        }

        /// <summary>
        /// Creates the display field that both setup methods cast the passed object to.
        /// </summary>
        internal override DisplayField CreateEditingControlObject()
        {
            return new NumberDecimalPartDisplayField();
        }
    }
}
