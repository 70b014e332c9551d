/*
 * Holds the digit limits and spin step for the decimal part of an editable number field and copies
 * them onto a NumberDecimalPartField for editing or painting. MaxDigits and SpinIncrement are
 * nullable, so an unset value makes the target reset to its own default instead of receiving one;
 * MaxDigits reads as NumberSegments.DecimalMaxLength while unset. Only code in the same assembly
 * can create an instance. CreateEditingControlObject throws NotSupportedException, so the object
 * passed to the setup methods is not made by this class.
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
    public class NumberDecimalPartFieldInfo : NumberFieldInfo
    {
        #region Fields
        /// <summary>
        /// _minDigits has no unset state and is always copied. _maxDigits and _spinIncrement use
        /// null to mean unset.
        /// </summary>
        private int _minDigits;
        private int? _maxDigits;
        private int? _spinIncrement;
        #endregion

        #region Constructors
        internal NumberDecimalPartFieldInfo() { }
        #endregion

        #region Properties

        /// <summary>
        /// Indicates the minimum number of Digits.
        /// </summary>
        /// <value></value>
        [
        SRDescription("NumberDecimalPartField.MinDigits"),
        DefaultValue(0)
        ]
        public int MinDigits
        {
            get { return _minDigits; }
            set
            {
                // The upper bound is MaxDigits, which equals DecimalMaxLength while unset.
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
        SRDescription("NumberDecimalPartField.MaxDigits")
        ]
        public int MaxDigits
        {
            // Returns NumberSegments.DecimalMaxLength while no value is stored.
            get { return _maxDigits ?? NumberSegments.DecimalMaxLength; }
            set
            {
                // The bounds are MinDigits and DecimalMaxLength. Assigning DecimalMaxLength
                // explicitly still marks the value as set, so ShouldSerializeMaxDigits turns true
                // even though the getter's result does not change.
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

        /// <summary>
        /// True only after MaxDigits was assigned and ResetMaxDigits has not been called since. The
        /// setup methods use this to choose between copying the value and resetting the target.
        /// </summary>
        internal bool ShouldSerializeMaxDigits()
        {
            return (_maxDigits != null);
        }

        internal void ResetMaxDigits()
        {
            this._maxDigits = null;
        }

        /// <summary>
        /// Gets or sets the spinning step in the editing control.
        /// </summary>
        [
        SRDescription("ISpinable.SpinIncrement")
        ]
        public int? SpinIncrement
        {
            get
            {
                return this._spinIncrement;
            }
            set
            {
                // Null is allowed and means unset. Any other value must fit a 16-bit signed
                // integer, so 40000 throws while -32768 and 32767 pass.
                if (value != null && (value < Int16.MinValue || value > Int16.MaxValue)) { throw new ArgumentOutOfRangeException("SpinIncrement", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "SpinIncrement", value.ToString(), Int16.MinValue, Int16.MaxValue)); }
                this._spinIncrement = value;
            }
        }

        /// <summary>
        /// Virtual, so a derived class may change how an unset spin step is detected and cleared.
        /// </summary>
        internal virtual bool ShouldSerializeSpinIncrement()
        {
            return this._spinIncrement != null;
        }

        internal virtual void ResetSpinIncrement()
        {
            this._spinIncrement = null;
        }
        #endregion Properties

        /// <summary>
        /// After the base setup, the target is widened to 0..DecimalMaxLength so its current limits
        /// cannot block the assignments that follow. MaxDigits is then copied or reset depending on
        /// whether it was set here. MinDigits is copied every time, after MaxDigits. SpinIncrement
        /// is copied or reset in the same way as MaxDigits.
        /// </summary>
        internal override void InitializeEditingControl(object numberDecimalPartFieldValue)
        {
            base.InitializeEditingControl(numberDecimalPartFieldValue);

            NumberDecimalPartField numberDecimalPartField = numberDecimalPartFieldValue as NumberDecimalPartField;
            // This is to circumvent the strict judgement of range at the setting
            numberDecimalPartField.MinDigits = 0;
            numberDecimalPartField.MaxDigits = NumberSegments.DecimalMaxLength;
            // normal
            if (this.ShouldSerializeMaxDigits())
            {
                numberDecimalPartField.MaxDigits = this.MaxDigits;
            }
            else
            {
                // Resetting instead of copying DecimalMaxLength lets the target apply its own
                // default maximum before MinDigits is copied.
                numberDecimalPartField.ResetMaxDigits();
            }
            numberDecimalPartField.MinDigits = this.MinDigits;
            if (this.SpinIncrement != null)
            {
                numberDecimalPartField.SpinIncrement = this.SpinIncrement.Value;
            }
            else
            {
                numberDecimalPartField.ResetSpinIncrement();
            }
        }

        /// <summary>
        /// Repeats the InitializeEditingControl steps on the field used for painting; the two
        /// methods must change together.
        /// </summary>
        internal override void InitializePaintHelper(object numberDecimalPartFieldValue, bool forText, bool isGrayScale)
        {
            base.InitializePaintHelper(numberDecimalPartFieldValue, forText, isGrayScale);

            NumberDecimalPartField numberDecimalPartField = numberDecimalPartFieldValue as NumberDecimalPartField;
            // This is to circumvent the strict judgement of range at the setting
            numberDecimalPartField.MinDigits = 0;
            numberDecimalPartField.MaxDigits = NumberSegments.DecimalMaxLength;
            // normal
            if (this.ShouldSerializeMaxDigits())
            {
                numberDecimalPartField.MaxDigits = this.MaxDigits;
            }
            else
            {
                numberDecimalPartField.ResetMaxDigits();
            }
            numberDecimalPartField.MinDigits = this.MinDigits;
            if (this.SpinIncrement != null)
            {
                numberDecimalPartField.SpinIncrement = this.SpinIncrement.Value;
            }
            else
            {
                numberDecimalPartField.ResetSpinIncrement();
            }
        }

        /// <summary>
        /// Throws NotSupportedException on every call; this class never creates its own field.
        /// </summary>
        internal override Field CreateEditingControlObject()
        {
            throw new System.NotSupportedException();
        }
    }
}
