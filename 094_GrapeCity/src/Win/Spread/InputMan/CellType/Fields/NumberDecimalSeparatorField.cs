/*
 * Wraps a view decimal separator field supplied by the caller and forwards DecimalSeparator to it.
 * The default separator is the first character of the current thread culture's decimal separator.
 * ShouldSerializeSelf and ResetAllDefaultValue add this property to the checks and resets that the
 * NumberField base performs.
 */
using System;
using System.Drawing.Design;
using System.Threading;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	#pragma warning disable 1587
    /// <summary>
    /// Displays a decimal separator. Supports multiple character lengths.
    /// </summary>
	#pragma warning restore 1587
    public class NumberDecimalSeparatorField : NumberField
    {
        internal NumberDecimalSeparatorField(GrapeCity.Win.Views.NumberDecimalSeparatorField fieldImp)
        {
			// A null view is rejected here so that the property accessors never work against a
			// missing field.
			if(fieldImp == null)
                throw new ArgumentNullException("fieldImp");
            this.FieldImp = fieldImp;
        }
  
#pragma warning disable 1587
        // Tag:NumberDecimalSeparatorField.DecimalSeparator
        /// <summary>
        /// Gets or sets the decimal separator character.
        /// </summary>
        #pragma warning restore 1587
        [SRDescription("NumberDecimalSeparatorField.DecimalSeparator")]
        public char DecimalSeparator
        {
            get => this.FieldImp.DecimalSeparator;
            set => this.FieldImp.DecimalSeparator = value;
        }

        internal new GrapeCity.Win.Views.NumberDecimalSeparatorField FieldImp
        {
            get => base.FieldImp as GrapeCity.Win.Views.NumberDecimalSeparatorField;
            set => base.FieldImp = value;
        }

        #region Util
        internal bool ShouldSerializeDecimalSeparator()
        {
            return this.DecimalSeparator != Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        }
        internal void ResetDecimalSeparator()
        {
            this.DecimalSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
        }
        internal override bool ShouldSerializeSelf()
        {
            // If the base already reports a non-default value, the separator is not compared.
            return base.ShouldSerializeSelf()
                || this.ShouldSerializeDecimalSeparator();
        }
        internal override void ResetAllDefaultValue()
        {
            // The base reset runs first and restores back color, font, fore color, margin and
            // padding. After that, the separator is set back only if it differs from the culture
            // default.
            base.ResetAllDefaultValue();
            if(this.ShouldSerializeDecimalSeparator())
                this.ResetDecimalSeparator();
        }
        #endregion
    }
}
