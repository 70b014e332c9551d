using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
    /// <summary>
    /// Defines a TableBorder structure.
    /// </summary>
    internal struct TableBorder
    {
        private bool _isSeparate;

        private float _horizontalSpacing;

        private float _verticalSpacing;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables.TableBorder" /> structure.
        /// </summary>
        /// <param name="style">
        /// The css-style of the border element.
        /// </param>
        internal TableBorder(ICssStyleDeclaration style)
        {
            var borderCollapse = style.GetPropertyValue("border-collapse");

            // Only the value "collapse", in any letter case, selects collapsed borders; a missing
            // or unknown value leaves the table in separate mode.
            _isSeparate = !("collapse".Equals(borderCollapse, System.StringComparison.InvariantCultureIgnoreCase));

            _horizontalSpacing = 0.0f;
            // Only absolute lengths are accepted; any other kind of value keeps the spacing at
            // zero.
            var borderHorizontalSpacing = style.GetPropertyCssValue("border-spacing-horizontal");
            if (borderHorizontalSpacing != null
                && (object) borderHorizontalSpacing is CssAbsPrimitiveLengthValue)
            {
                // The spacing is held in twips, and a negative length is clamped to 0.
                _horizontalSpacing = ((CssPrimitiveValue)(object)borderHorizontalSpacing).ToTwips();
                if (_horizontalSpacing < 0.0f)
                    _horizontalSpacing = 0.0f;
            }

            _verticalSpacing = 0.0f;
            var borderVerticalSpacing = style.GetPropertyCssValue("border-spacing-vertical");
            if (borderVerticalSpacing != null
                && (object) borderVerticalSpacing is CssAbsPrimitiveLengthValue)
            {
                // Same rule as the horizontal spacing: absolute lengths only, converted to twips,
                // negatives clamped to 0.
                _verticalSpacing = ((CssPrimitiveValue)(object)borderVerticalSpacing).ToTwips();
                if (_verticalSpacing < 0.0f)
                    _verticalSpacing = 0.0f;
            }
        }

        /// <summary>Gets or sets the horizontal spacing between borders.</summary>
        /// <remarks>
        /// The initial spacing value is 0.0.
        /// </remarks>
        /// <value>The horizontal spacing.</value>
        internal float Horizontal
        {
            get { return _horizontalSpacing; }
            set { _horizontalSpacing = value; }
        }

        /// <summary>
        /// Gets or sets the spacing between borders of the cells.
        /// </summary>
        /// <remarks>
        /// The initial spacing value is 0.0.
        /// </remarks>
        /// <value>The spacing between borders of the cells.</value>
        internal float Vertical
        {
            get { return _verticalSpacing; }
            set { _verticalSpacing = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the table borders are separated.
        /// </summary>
        /// <value>
        /// true if the table borders are separated, otherwise false.
        /// </value>
        internal bool Separate
        {
            get { return _isSeparate; }
            set { _isSeparate = value; }
        }

        /// <summary>
        /// Returns a string representation of the TableBorder.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"></see> that represents the border's style.
        /// </returns>
        public override string ToString()
        {
            // In collapse mode the spacings are omitted from the text even though they may be
            // nonzero.
            if (!_isSeparate)
                return "Collapse";
            return "Separate,Vertical:" + _verticalSpacing + ", Horizontal:" + _horizontalSpacing;
        }
    }
}
