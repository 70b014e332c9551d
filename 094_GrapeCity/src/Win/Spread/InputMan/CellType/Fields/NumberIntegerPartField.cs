using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Threading;
using GrapeCity.Win.Spread.InputMan.CellType.Design;
using GrapeCity.Win.Spread.InputMan;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
#pragma warning disable 1587
    /// <summary>
    /// Displays the integer part of a numeric value, with each group of digits separated by the specified 
    /// character (, by default). 
    /// </summary>
	#pragma warning restore 1587
    public class NumberIntegerPartField : NumberField, ISpinable
    {
        #region Constructor
        /// <summary>
        /// The view field comes from the owning numeric cell and must not be null.
        /// </summary>
        internal NumberIntegerPartField(GrapeCity.Win.Views.NumberIntegerPartField fieldImp)
        {
            if(fieldImp == null)
                throw new ArgumentNullException("fieldImp");
            this.FieldImp = fieldImp;
        }
        #endregion

#pragma warning disable 1587
        // Tag:NumberIntegerPartField.GroupSeparator
        /// <summary>
        /// Gets or sets the group separator character.
        /// </summary>
        #pragma warning restore 1587
        [SRDescription("NumberIntegerPartField.GroupSeparator")]
        public char GroupSeparator
        {
            // The default is the first character of the culture's group separator. See
            // ShouldSerializeGroupSeparator.
            get => this.FieldImp.GroupSeparator;
            set => this.FieldImp.GroupSeparator = value;
        }

#pragma warning disable 1587
        // Tag:NumberIntegerPartField.GroupSizes
        /// <summary>
        /// Gets or sets the group size integer array..
        /// </summary>
        #pragma warning restore 1587
        [SRDescription("NumberIntegerPartField.GroupSizes")]
        public int[] GroupSizes
        {
            // The default is the culture's NumberGroupSizes, compared by content in
            // ShouldSerializeGroupSizes.
            get => this.FieldImp.GroupSizes;
            set => this.FieldImp.GroupSizes = value;
        }

#pragma warning disable 1587
        // Tag:NumberIntegerPartField.Value
        /// <summary>
        /// Gets or sets the value to be passed as the <see cref="Field.Text"></see> attribute in the cell type tag.
        /// </summary>
        #pragma warning restore 1587
        [
        SRDescription("NumberIntegerPartField.Value"),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal? Value
        {
            // This is null when no integer part is entered. Setting it to null passes straight
            // through.
            get => this.FieldImp.Value;
            set
            {
                // The integer part holds only the magnitude, so negative values are rejected here.
                // For example, -5 throws, and the sign belongs to the sign field.
                if(value != null && value < decimal.Zero)
                    throw new ArgumentException(SR.GetString("InvalidArgument", "Value", value.ToString()), "value");
                // A fractional remainder is rejected. For example, 12.5 - 12 = 0.5 throws, while
                // 12.0 - 12 = 0 is accepted.
                if(value != null && value - decimal.Truncate((decimal)value) != decimal.Zero)
                    throw new ArgumentException(SR.GetString("InvalidArgument", "Value", value.ToString()), "value");
                // Errors from the view field, for instance too many digits for MaxDigits, are
                // rethrown as one localized ArgumentException that names Value.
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
        // Tag:NumberIntegerPartField.MinDigits
        /// <summary>
        /// Gets or sets the minimum number of digits to display.
        /// </summary>
        #pragma warning restore 1587
        [SRDescription("NumberIntegerPartField.MinDigits"),DefaultValue(0)]
        public int MinDigits
        {
            // Zero is the designer default. ShouldSerializeSelf and ResetAllDefaultValue compare
            // against 0 to match.
            get => this.FieldImp.MinDigits;
            set => this.FieldImp.MinDigits =  value;
        }

#pragma warning disable 1587
        // Tag:NumberIntegerPartField.MaxDigits
        /// <summary>
        /// Gets or sets the maximum number of digits required.
        /// </summary>
        #pragma warning restore 1587
        [SRDescription("NumberIntegerPartField.MaxDigits"),NotifyParentProperty(true)]
        public int MaxDigits
        {
            // NotifyParentProperty makes the designer refresh the parent when this changes. Any
            // relation between MinDigits and MaxDigits is enforced by the view field.
            get => this.FieldImp.MaxDigits;
            set => this.FieldImp.MaxDigits =  value;
        }

        internal new GrapeCity.Win.Views.NumberIntegerPartField FieldImp
        {
            get => base.FieldImp as GrapeCity.Win.Views.NumberIntegerPartField;
            set => base.FieldImp = value;
        }

        internal bool ShouldSerializeMaxDigits()
        {
            // MaxDigits has no fixed default. It is saved only once it has been set explicitly,
            // away from the view field's default mode.
            return this.FieldImp.IsUseDefaultMaxDigits == false;
        }
        internal void ResetMaxDigits()
        {
            // This returns the view field to its default max-digit mode, instead of writing a
            // specific number.
            this.FieldImp.UseDefaultMaxDigits();
        }

        internal bool ShouldSerializeGroupSeparator()
        {
            // Only the first character of the culture's group separator is compared.
            return this.GroupSeparator != Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator[0];
        }
        internal void ResetGroupSeparator()
        {
            this.GroupSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator[0];
        }
        internal bool ShouldSerializeGroupSizes()
        {
            // This starts as "save" so that a null array or a length different from the culture's
            // is always saved.
            bool residue = true;
            int[] groupSizes = this.GroupSizes;
            // The culture's sizes are compared by content, position by position. For example, {3}
            // equals the en-US {3}, but {3,2} does not.
            if(groupSizes != null && groupSizes.Length == Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSizes.Length)
            {
                // When the lengths match, the sizes are treated as default unless some element
                // differs.
                residue = false;
                for(int i = 0;i < groupSizes.Length;i++)
                {
                    if(groupSizes[i] != Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSizes[i])
                    {
                        residue = true;
                        break;
                    }
                }
            }
            return residue;
        }
        internal void ResetGroupSizes()
        {
            // This assigns the culture's array as is.
            this.GroupSizes = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSizes;
        }

        internal override bool ShouldSerializeSelf()
        {
            // The field is saved if any setting differs from its default. MinDigits 0 and
            // SpinIncrement 1 are the defaults compared here, and they must match the values used
            // in ResetAllDefaultValue and the attributes.
            return base.ShouldSerializeSelf()
                || this.ShouldSerializeGroupSeparator()
                || this.ShouldSerializeGroupSizes()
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
        #endregion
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
        /// Decrements the field value by the value of the <see cref="NumberIntegerPartField.SpinIncrement"/> property.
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
        /// Increments the field value by the value of the <see cref="NumberIntegerPartField.SpinIncrement"/> property.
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

        internal virtual bool ShouldSerializeSpinIncrement()
        {
            // Virtual so that a subclass can change what counts as the default step.
            return this.FieldImp.ShouldSerializeSpinIncrement();
        }
        internal virtual void ResetSpinIncrement()
        {
            this.FieldImp.ResetSpinIncrement();
        }
        #endregion

        #region Util
        internal override void ResetAllDefaultValue()
        {
            // Appearance is reset first, then each numeric setting that differs from its default.
            // The checks keep properties already at their defaults from being written again.
            base.ResetAllDefaultValue();
            if(this.ShouldSerializeGroupSeparator())
                this.ResetGroupSeparator();
            if(this.ShouldSerializeGroupSizes())
                this.ResetGroupSizes();
            if(this.ShouldSerializeMaxDigits())
                this.ResetMaxDigits();
            if(this.ShouldSerializeSpinIncrement())
                ResetSpinIncrement();
            // Zero matches the DefaultValue on MinDigits.
            if(this.MinDigits != 0)
                this.MinDigits = 0;
        }
        #endregion
    }
}
