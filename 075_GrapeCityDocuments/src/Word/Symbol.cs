using System.Globalization;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Displays a glyph associated with the specified character.
    /// </summary>
    public class Symbol : Text
    {
        private string _fontName;

        /// <summary>
        /// The default character is taken from the Wingdings font.
        /// </summary>
        internal Symbol(Body body) : this(body, '\uf04b', "Wingdings")
        {
        }

        internal Symbol(Body body, char character, string font)
            : base(body, character.ToString(CultureInfo.InvariantCulture), false)
        {
            FontName = font;
        }

        /// <summary>
        /// Gets or sets the font to be used to lookup the display glyph of the specified character.
        /// </summary>
        public string FontName
        {
            get { return _fontName; }
            set
            {
                // A symbol without a font cannot be resolved, so null, empty and whitespace names
                // are rejected.
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new PropertyNullOrWhiteSpaceException();
                }
                _fontName = value;
            }
        }

        /// <summary>
        /// Gets or sets the character containing the new character to be displayed as a glyph from within the specified font.
        /// </summary>
        public char Character
        {
            get
            {
                // Assumes Value holds at least one character, as the constructors and setter
                // always store exactly one.
                return this.Value.ToCharArray()[0];
            }
            set
            {
                SetValue(value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <inheritdoc/>
        public override string Value
        {
            get { return base.Value; }
            set { throw new IsReadOnlyException(); }
        }

        /// <summary>
        /// Not supported. Split a <see cref="Symbol"/> is not possible.
        /// </summary>
        public override Text Split(int position)
        {
            throw new ContentNotSplittableException();
        }

        internal override bool MatchesStructure(ContentObject other)
        {
            Symbol t = other as Symbol;
            // Assumes other is a Symbol; the font name is compared ordinally, so names differing
            // in case count as different.
            if (_fontName != t._fontName)
            {
                return false;
            }
            return base.MatchesStructure(t);
        }

        internal override GrapeCity.Documents.Core.ContentKind ContentKind => GrapeCity.Documents.Core.ContentKind.Symbol;

        internal override ContentObject Split2()
        {
            throw new ContentNotSplittableException();
        }

        internal override ContentObject Clone(Body newParent)
        {
            Symbol symbol = new Symbol(newParent);
            symbol.PreserveSpace = PreserveSpace;
            // The field is copied directly, skipping the FontName validation the original value
            // already passed.
            symbol._fontName = _fontName;
            if (Value != null)
            {
                symbol.SetValue(Value);
            }
            return symbol;
        }

    }
}
