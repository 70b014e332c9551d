using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Displays decimal number based on <see cref="DecimalGeneralFormat"/> class.
    /// </summary>
    public class NumberDecimalGeneralFormatDisplayField : NumberDisplayField
    {
        #region Constructor
        /// <summary>
        /// Constructs a new instance of the <see cref="NumberDecimalGeneralFormatDisplayField"></see> class.
        /// </summary>
#pragma warning disable 1587
        public NumberDecimalGeneralFormatDisplayField()
#pragma warning restore 1587
        {
            // This starts with the view field's own default pattern.
            this.DisplayFieldImp = new GrapeCity.Win.Views.NumberDecimalGeneralFormatDisplayField();
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="NumberDecimalGeneralFormatDisplayField"></see> class with a specified format.
        /// </summary>
        /// <param name="pattern">
        /// Format of the value to display
        /// </param>
#pragma warning disable 1587
        public NumberDecimalGeneralFormatDisplayField(DecimalGeneralFormat pattern)
#pragma warning restore 1587
        {
            // The pattern is forwarded unchanged to the view field.
            this.DisplayFieldImp = new GrapeCity.Win.Views.NumberDecimalGeneralFormatDisplayField(pattern);
        }
        #endregion
        /// <summary>
        /// Gets or sets the format of the value to display.
        /// </summary>
        [
        SRDescription("NumberDecimalGeneralFormatDisplayField.Pattern"),
        DefaultValueAttribute(DecimalGeneralFormat.DBNum1_G),
        ]
        public DecimalGeneralFormat Pattern
        {
            // DBNum1_G is declared as the designer default, so it is not saved. Keep this
            // attribute in step with the view field's initial value.
            get => this.DisplayFieldImp.Pattern;
            set => this.DisplayFieldImp.Pattern = value;
        }

        internal new GrapeCity.Win.Views.NumberDecimalGeneralFormatDisplayField DisplayFieldImp
        {
            // The 'as' cast yields null for any other display field type.
            get => base.DisplayFieldImp as GrapeCity.Win.Views.NumberDecimalGeneralFormatDisplayField;
            set => base.DisplayFieldImp = value;
        }
    }
}
