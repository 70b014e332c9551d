using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Displays a literal string.
    /// </summary>
    public class NumberLiteralDisplayField : NumberDisplayField
    {
        #region コンストラクタ

        /// <summary>
        /// Constructs a new instance of the <see cref="NumberLiteralDisplayField"/> class.
        /// </summary>
        public NumberLiteralDisplayField()
        {
            // Without an argument, the literal text is whatever the view field starts with.
            this.DisplayFieldImp = new GrapeCity.Win.Views.NumberLiteralDisplayField();
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="NumberLiteralDisplayField"/> class.
        /// </summary>
        /// <param name="literalText">
        /// Literal text to be displayed.
        /// </param>
        public NumberLiteralDisplayField(string literalText)
        {
            // The text is passed to the view field unchanged.
            this.DisplayFieldImp = new GrapeCity.Win.Views.NumberLiteralDisplayField(literalText);
        }
        #endregion

        /// <summary>
        /// Gets or sets the literal text of this field.
        /// </summary>
        [
        Browsable(true),
        DefaultValue(" "),
        ]
        public string Text
        {
            // Text maps to LiteralText. A single space is the designer default.
            get =>  this.DisplayFieldImp.LiteralText;
            set => this.DisplayFieldImp.LiteralText =  value;
        }

        internal new GrapeCity.Win.Views.NumberLiteralDisplayField DisplayFieldImp
        {
            // The 'as' cast yields null for any other display field type.
            get => base.DisplayFieldImp as GrapeCity.Win.Views.NumberLiteralDisplayField;
            set => base.DisplayFieldImp = value;
        }
    }
}
