using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Displays number with format used system.
    /// </summary>
    public class NumberSystemFormatDisplayField : NumberDisplayField
    {
        #region コンストラクタ
        /// <summary>
        /// Constructs a new instance of the <see cref="NumberSystemFormatDisplayField"></see> class.
        /// </summary>
        #pragma warning disable 1587
        public NumberSystemFormatDisplayField()
        #pragma warning restore 1587
        {
            // This starts with the view field's default format.
            this.DisplayFieldImp = new GrapeCity.Win.Views.NumberSystemFormatDisplayField();
        }
        #endregion
            #region プロパティ

        /// <summary>
        /// Gets or sets the format of the value to display.
        /// </summary>
        [
        SRDescription("NumberSystemFormatDisplayField.Pattern"),
        DefaultValue("G"),
        TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.SystemFormatTypeConverter))
        ]
        public string Pattern
        {
            // "G" is declared as the designer default, so it is not saved. The string is a .NET
            // numeric format string that the view field applies.
            get => this.DisplayFieldImp.Pattern;
            set => this.DisplayFieldImp.Pattern = value;
        }

        internal new GrapeCity.Win.Views.NumberSystemFormatDisplayField DisplayFieldImp
        {
            // The 'as' cast yields null for any other display field type.
            get => base.DisplayFieldImp as GrapeCity.Win.Views.NumberSystemFormatDisplayField;
            set => base.DisplayFieldImp = value;
        }
        #endregion
    }
}
