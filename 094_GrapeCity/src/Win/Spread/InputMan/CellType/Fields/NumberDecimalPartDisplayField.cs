using System.Drawing.Design;
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Displays the decimal part of a numeric value, with each group of digits separated by the specified 
    /// character.
    /// </summary>
    public class NumberDecimalPartDisplayField : NumberDisplayField
    {
        #region コンストラクタ

        /// <summary>
        /// Constructs a new instance of the <see cref="NumberDecimalPartDisplayField"/> class.
        /// </summary>
        public NumberDecimalPartDisplayField()
        {
            // The digit limits start from the view field's own initial values.
            this.DisplayFieldImp = new GrapeCity.Win.Views.NumberDecimalPartDisplayField();
        }

        #endregion

        /// <summary>
        /// Gets or sets the minimum number of digits to display.
        /// </summary>
        [
        SRDescription("NumberDecimalPartDisplayField.MinDigits"),
        DefaultValue(0),
        ]
        public int MinDigits
        {
            // DefaultValue(0) means the decimal part may show no digits. Zero is not saved.
            get => this.DisplayFieldImp.MinDigits;
            set => this.DisplayFieldImp.MinDigits = value;
        }

        /// <summary>
        /// Gets or sets the maximum number of digits to display.
        /// </summary>
        [
        SRDescription("NumberDecimalPartDisplayField.MaxDigits"),
        DefaultValue(28),
        ]
        public int MaxDigits
        {
            // 28 matches the largest scale a System.Decimal can carry, so the default allows every
            // fractional digit a decimal value can hold.
            get => this.DisplayFieldImp.MaxDigits;
            set => this.DisplayFieldImp.MaxDigits = value;
        }

        /// <summary>
        /// Gets the displayed value.
        /// </summary>
        [
        Browsable(false),
        ]
        internal decimal? Value
        {
            // This is null when nothing is displayed. Only assembly code can read it.
            get => this.DisplayFieldImp.Value;
        }

        /// <summary>
        /// The 'as' cast yields null for any other display field type.
        /// </summary>
        internal new GrapeCity.Win.Views.NumberDecimalPartDisplayField DisplayFieldImp
        {
            get => base.DisplayFieldImp as GrapeCity.Win.Views.NumberDecimalPartDisplayField;
            set => base.DisplayFieldImp = value;
        }

    }
}
