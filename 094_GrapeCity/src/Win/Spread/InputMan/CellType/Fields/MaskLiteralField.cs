namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Wraps a view-layer field that shows fixed literal text inside a mask, such as a separator
    /// between editable parts.
    /// </summary>
    internal class MaskLiteralField : MaskField
    {

        #region Constructor
        
#pragma warning disable 1587
        /// <summary>
        /// Constructs a new instance of the <see cref="MaskLiteralField"></see> class.
        /// </summary>
#pragma warning restore 1587
        public MaskLiteralField()
        {
            // As in the enumeration field, the virtual factory runs before any subclass
            // constructor body.
            this.FieldImp = this.CreateFieldImp();
        }


#pragma warning disable 1587
        /// <summary>
        /// Constructs a new instance of the <see cref="MaskLiteralField"></see> class.
        /// </summary>
        /// <param name="literalText">
        /// Literal text to be displayed.
        /// </param>
#pragma warning restore 1587
        public MaskLiteralField(string literalText)
        {
            // The literal text goes straight to the view field. This skips CreateFieldImp.
            this.FieldImp = new GrapeCity.Win.Views.MaskLiteralField(literalText);
        }
        #endregion
        ///<summary>
        /// Gets or sets the literal text of this field.
        ///</summary> 
        [
        System.ComponentModel.Browsable(true),
        System.ComponentModel.DefaultValue(" "),
        ]
        public override string Text
        {
            // Text maps to LiteralText. The designer treats a single space as the default and does
            // not save it.
            get => this.FieldImp.LiteralText;
            set => this.FieldImp.LiteralText = value;
        }

        /// <summary>
        /// If the base holds a different field type, the 'as' cast yields null.
        /// </summary>
        internal new GrapeCity.Win.Views.MaskLiteralField FieldImp
        {
            get => base.FieldImp as GrapeCity.Win.Views.MaskLiteralField;
            set => base.FieldImp = value;
        }

        internal virtual GrapeCity.Win.Views.MaskLiteralField CreateFieldImp()
        {
            // Subclasses can override this to supply a derived literal view field.
            return new GrapeCity.Win.Views.MaskLiteralField();
        }
    }
}
