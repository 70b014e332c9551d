using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	#pragma warning disable 1587
    /// <summary>
    ///  Displays the negative and positive sign of a numeric value, according to the 
    ///  specified pattern. For example, displays a minus sign for a negative number. 
    ///  Supports multiple character lengths for each character group.
    ///  </summary>
	#pragma warning restore 1587
    public class NumberSignField : NumberField
    {
        /// <summary>
        /// The view field is required and comes from the owning numeric cell. Null is rejected at
        /// once, so FieldImp is never null after construction.
        /// </summary>
        internal NumberSignField(GrapeCity.Win.Views.NumberSignPrefixField fieldImp)
        {
			if(fieldImp == null)
                throw new ArgumentNullException("fieldImp");
            this.FieldImp = fieldImp;
        }


        /// <summary>
        /// Gets or sets the negative pattern.
        /// </summary>
        [
        SRDescription("NumberSignField.NegativePattern"),
        TypeConverter(typeof(NumberFormatNegativePatternConverter)),
        ]
        public string NegativePattern
        {
            // The view field owns the default and decides whether to save it.
            get => this.FieldImp.NegativePattern;
            set => this.FieldImp.NegativePattern = value;
        }

        /// <summary>
        /// Gets or sets the positive pattern.
        /// </summary>
        [
        SRDescription("NumberSignField.PositivePattern"),
        DefaultValue(""),
        TypeConverter(typeof(NumberFormatPositivePatternConverter)),
        ]
        public string PositivePattern
        {
            // An empty string is the default, and ResetAllDefaultValue restores it.
            get => this.FieldImp.PositivePattern;
            set => this.FieldImp.PositivePattern = value;
        }

        /// <summary>
        /// Gets the sign state of the value.
        /// </summary>
        [
        SRDescription("NumberSignField.SignState"),
        Browsable(false),
        ]
        public SignState SignState
        {
            get => this.FieldImp.SignState;
        }

        /// <summary>
        /// The 'as' cast yields null if the base holds any other field type.
        /// </summary>
        internal new GrapeCity.Win.Views.NumberSignPrefixField FieldImp
        {
            get => base.FieldImp as GrapeCity.Win.Views.NumberSignPrefixField;
            set => base.FieldImp = value;
        }

        internal bool ShouldSerializeNegativePattern()
        {
            return this.FieldImp.ShouldSerializeNegativePattern();
        }
        internal void ResetNegativePattern()
        {
            this.FieldImp.ResetNegativePattern();
        }

        #region Util

        /// <summary>
        /// Base appearance is reset first, then the sign patterns. A negative pattern that is
        /// already at its default is left alone. A non-empty positive pattern is cleared to empty.
        /// </summary>
        internal override void ResetAllDefaultValue()
        {
            base.ResetAllDefaultValue();
            if(this.ShouldSerializeNegativePattern())
                ResetNegativePattern();
            if(!string.IsNullOrEmpty(this.PositivePattern))
                this.PositivePattern = string.Empty;
        }
        #endregion
    }
}
