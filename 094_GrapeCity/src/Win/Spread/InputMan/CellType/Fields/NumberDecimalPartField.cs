using System;
using System.Drawing.Design;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread.InputMan;
namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	#pragma warning disable 1587
    /// <summary>
    /// Displays the decimal part of a numeric value, with each group of digits separated by the specified 
    /// character.
    /// </summary>
	#pragma warning restore 1587
    public class NumberDecimalPartField : NumberField, ISpinable
    {
        /// <summary>
        /// The view field is required and must not be null.
        /// </summary>
        internal NumberDecimalPartField(GrapeCity.Win.Views.NumberDecimalPartField fieldImp)
        {
			if(fieldImp == null)
                throw new ArgumentNullException("fieldImp");
            this.FieldImp = fieldImp;
        }
#pragma warning disable 1587
        // Tag:NumberDecimalPartField.Value
        /// <summary>
        /// Gets or sets the value to be passed as the <see cref="Field.Text"></see> attribute in the cell type tag.
        /// </summary>
        #pragma warning restore 1587
        [
        SRDescription("NumberDecimalPartField.Value"),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal? Value
        {
            // This holds only the fraction. It is null when no decimal part is entered.
            get => this.FieldImp.Value;
            set
            {
                // Only values in [0, 1) are accepted, because the integer part lives in a separate
                // field. For example, 0.25 is accepted, while -0.1 and 1.5 throw because
                // Truncate(1.5) = 1.
                if(value != null && (value < decimal.Zero || decimal.Truncate((decimal)value) != decimal.Zero))
                    throw new ArgumentException(SR.GetString("InvalidArgument", "Value", value.ToString()), "value");
                // View-field errors, for instance too many digits for MaxDigits, are rethrown as
                // one localized ArgumentException.
                try
                {
                    this.FieldImp.Value = value;
                }
                catch (ArgumentException)
                {
                    throw new ArgumentException(SR.GetString("InvalidArgument", "Value", value.ToString()), "value");
                }

            }
        }

#pragma warning disable 1587
        // Tag:NumberDecimalPartField.MinDigits
        /// <summary>
        /// Gets or sets the minimum number of digits to display.
        /// </summary>
        #pragma warning restore 1587
        [SRDescription("NumberDecimalPartField.MinDigits"),DefaultValue(0)]
        public int MinDigits
        {
            // Zero is the designer default. It matches ShouldSerializeSelf and
            // ResetAllDefaultValue.
            get => this.FieldImp.MinDigits;
            set => this.FieldImp.MinDigits =  value;
        }

#pragma warning disable 1587
        // Tag:NumberDecimalPartField.MaxDigits
        /// <summary>
        /// Gets or sets the maximum number of digits to display.
        /// </summary>
        #pragma warning restore 1587
        [SRDescription("NumberDecimalPartField.MaxDigits"),NotifyParentProperty(true)]
        public int MaxDigits
        {
            // MaxDigits is saved only when it has been set away from the view field's default
            // mode.
            get => this.FieldImp.MaxDigits;
            set => this.FieldImp.MaxDigits =  value;
        }

        internal new GrapeCity.Win.Views.NumberDecimalPartField FieldImp
        {
            // The 'as' cast yields null if the base holds another field type.
            get => base.FieldImp as GrapeCity.Win.Views.NumberDecimalPartField;
            set => base.FieldImp = value;
        }
        #region ISpinable Members

#pragma warning disable 1587
        // Tag:ISpinable.SpinIncrement
        /// <summary>
        /// Gets or sets how much to increase the value of the field on each spin.
        /// </summary>
        #pragma warning restore 1587
        [SRDescription("ISpinable.SpinIncrement")]
        public int SpinIncrement
        {
            // 1 is treated as the default step, as ShouldSerializeSelf shows.
            get => this.FieldImp.SpinIncrement;
            set => this.FieldImp.SpinIncrement = value;
        }

#pragma warning disable 1587
        /// <summary>
        /// Decrements the field value by the value of the <see cref="NumberDecimalPartField.SpinIncrement"/> property.
        /// </summary>
        #pragma warning restore 1587
        public void SpinDown()
        {
            this.FieldImp.SpinDown();
        }

#pragma warning disable 1587
        /// <summary>
        /// Decrements the field value by a specified increment.
        /// </summary>
        /// <param name="increment">
        /// How much to increase the value of the field on each spin.
        /// </param>
        #pragma warning restore 1587
        public void SpinDown(int increment)
        {
            this.FieldImp.SpinDown(increment);
        }

#pragma warning disable 1587
        /// <summary>
        /// Increments the field value by the value of the <see cref="NumberDecimalPartField.SpinIncrement" /> property. 
        /// </summary>
        #pragma warning restore 1587
        public void SpinUp()
        {
            this.FieldImp.SpinUp();
        }

#pragma warning disable 1587
        /// <summary>
        /// Increments the field value by a specified increment.
        /// </summary>
        /// <param name="increment">
        /// How much to increase the value of the field on each spin.
        /// </param>
        #pragma warning restore 1587
        public void SpinUp(int increment)
        {
            this.FieldImp.SpinUp(increment);
        }

#pragma warning disable 1587
        /// <summary>
        /// Performs a spin up or spin down operation on the field value. 
        /// </summary>
        /// <param name="increment">
        /// How much to increase the value of the field on each spin.
        /// </param>
        /// <param name="wrap">
        /// <c>true</c> to wrap if the spinner is outside the minimum or maximum value; 
        /// otherwise, the default, that is <c>false</c> to stay at the minimum or 
        /// maximum value.
        /// </param>
        #pragma warning restore 1587
        void ISpinable.Spin(int increment, bool wrap)
        {
            // Spinning through ISpinable with a wrap flag always throws here.
            throw new NotSupportedException();
        }
        #endregion

        internal bool ShouldSerializeMaxDigits()
        {
            // MaxDigits has no fixed default. It is saved only after being set explicitly.
            return this.FieldImp.IsUseDefaultMaxDigits == false;
        }
        internal void ResetMaxDigits()
        {
            // This returns the view field to its default max-digit mode.
            this.FieldImp.UseDefaultMaxDigits();
        }
        internal override bool ShouldSerializeSelf()
        {
            // MinDigits 0 and SpinIncrement 1 are the defaults here. Keep them in step with
            // ResetAllDefaultValue.
            return base.ShouldSerializeSelf()
                || this.ShouldSerializeMaxDigits()
                || this.MinDigits != 0
                || this.SpinIncrement != 1;
        }
        #region Util

        internal void LimitMinMaxDigits(int minDigits, int maxDigits)
        {
            // The view field clamps its digit limits to the range given by the caller.
            this.FieldImp.LimitMinMaxDigits(minDigits, maxDigits);
        }
        internal virtual bool ShouldSerializeSpinIncrement()
        {
            return this.FieldImp.ShouldSerializeSpinIncrement();
        }
        internal virtual void ResetSpinIncrement()
        {
            this.FieldImp.ResetSpinIncrement();
        }
		/// <summary>
		/// Appearance is reset first, then the digit limits and the spin step. Only values that
		/// differ from their defaults are written.
		/// </summary>
		internal override void ResetAllDefaultValue()
        {
            base.ResetAllDefaultValue();
            if(this.ShouldSerializeMaxDigits())
                this.ResetMaxDigits();
            if(this.ShouldSerializeSpinIncrement())
                this.ResetSpinIncrement();
            // Zero matches the DefaultValue on MinDigits.
            if(this.MinDigits != 0)
                this.MinDigits = 0;
        }
        #endregion
    }
}
