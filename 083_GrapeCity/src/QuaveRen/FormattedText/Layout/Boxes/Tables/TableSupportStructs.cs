/*
 * Two value types support table layout. TableElementBorder takes one side's width, style and color
 * from a BoxInfo and orders two such borders, so the stronger one can be kept where collapsed cell
 * borders meet. TableBorder reads border-collapse and the two border-spacing properties from a CSS
 * declaration into plain fields, with settable properties. In the ordering, Hidden beats
 * everything, then the wider border wins, then the style with the lower StyleRank.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.FormattedText.Layout.Formatting;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;


namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
    /// <summary>
    /// Temporary structure for calcucation of the borders on the intersection of two borders on the table cell
    /// with collapsed borders.
    /// </summary>
    internal struct TableElementBorder : IComparable
    {
        private float _width;
        private BorderStyle _style;
        private Color _color;

        /// <summary>
        /// Constructor that takes values
        /// </summary>
        internal TableElementBorder(float width, BorderStyle style, Color color)
        {
            _width = width;
            _style = style;
            _color = color;
        }

        /// <summary>
        /// Constructor for BoxInfo
        /// </summary>
        internal TableElementBorder(BoxInfo boxInfo, BoxSide side)
        {
            // An empty box gets a zero-width None border, which loses to any border of positive
            // width.
            if (boxInfo.IsEmpty)
            {
                _width = 0f;
                _style = BorderStyle.None;
                _color = Color.Transparent;

            }
            else
            {
                // The integer value of side selects the entry from three parallel arrays, so one
                // index yields width, style and color of the same side.
                _width = boxInfo.BorderWidths[(int)side];
                _style = boxInfo.BorderStyles[(int)side];
                _color = boxInfo.BorderColors[(int)side];
            }
        }

        /// <summary>
        /// The border width
        /// </summary>
        internal float Width { get { return _width; } }

        /// <summary>
        /// The border color
        /// </summary>
        internal Color Color { get { return _color; } }
        
        /// <summary>
        /// The border style
        /// </summary>
        internal BorderStyle Style { get { return _style; } }

        /// <summary>
        /// The border style ranking
        /// </summary>
        internal static int StyleRank(BorderStyle style)
        {
            // A lower rank means a stronger style: Double is 0 and Groove is 6. Any other style,
            // such as None or Hidden, gets 7.
            switch (style)
            {
                case BorderStyle.Double:
                    return 0;
                case BorderStyle.Solid:
                    return 1;
                case BorderStyle.Dashed:
                    return 2;
                case BorderStyle.Dotted:
                    return 3;
                case BorderStyle.Ridge:
                    return 4;
                case BorderStyle.Outset:
                    return 5;
                case BorderStyle.Groove:
                    return 6;
                default:
                    return 7;
            }


        }

        public int CompareTo(object obj)
        {
            // Unboxing throws if obj is null or not a TableElementBorder.
            TableElementBorder tableElementBorder = (TableElementBorder)obj;

            // Return the biggest if one of the styles is hidden
            if (this.Style == BorderStyle.Hidden)
            {
                // This is checked before the other side, so when both are Hidden this border still
                // compares greater.
                return 1;
            }

            if (tableElementBorder.Style == BorderStyle.Hidden)
            {
                return -1;
            }

            // Both Styles are None.
            if (tableElementBorder.Style == BorderStyle.None && this._style == BorderStyle.None)
            {
                // Two None borders never reach the width test. This border is reported greater.
                return 1;
            }

            // Compare widths
            if (this._width < tableElementBorder.Width)
            {
                return -1;
            }

            if (this._width > tableElementBorder.Width)
            {
                return 1;
            }
            // only widths are equal
            int rank1 = StyleRank(this.Style);
            int rank2 = StyleRank(tableElementBorder.Style);

            // The ranks invert into the result. For example, this Double (0) against another Solid
            // (1) gives 1, so Double wins.
            if (rank1 < rank2) return 1;
            if (rank1 > rank2) return -1;

            // CompareTo never returns 0. For two identical borders, both a > b and b > a are true,
            // so the left operand wins ties.
            return 1; // if all is equal
        }

        public static bool operator >(TableElementBorder leftElement, TableElementBorder rightElement)
        {
            return leftElement.CompareTo(rightElement) > 0;
        }

        public static bool operator <(TableElementBorder leftElement, TableElementBorder rightElement)
        {
            return leftElement.CompareTo(rightElement) < 0;
        }


    }

    /// <summary>
    /// Holds the collapse mode and the cell spacing of one table.
    /// </summary>
    internal struct TableBorder
    {
        // Border separation or not
        private bool _isSeparate;
        private float _horizontalSpacing;
        private float _verticalSpacing;


        /// <summary>
        /// Constructor
        /// </summary>
        internal TableBorder(ICssStyleDeclaration style)
        {
            string borderCollapse = style.GetPropertyValue("border-collapse");
            // Any value other than "collapse" in any letter case, including a missing or null
            // value, means separate borders.
            _isSeparate = !(string.Compare(borderCollapse, "collapse", true, System.Globalization.CultureInfo.InvariantCulture) == 0);

            _horizontalSpacing = 0f;

            ICssValue spacingValue = style.GetPropertyCssValue("border-spacing-horizontal");
            // Only absolute lengths are used. Any other value leaves the spacing at 0. The result
            // is in twips, and negative results are clamped to 0.
            if (spacingValue != null && spacingValue is CssAbsPrimitiveLengthValue)
            {
                _horizontalSpacing = ((CssPrimitiveValue)spacingValue).ToTwips();
                if (_horizontalSpacing < 0) _horizontalSpacing = 0;
            }

            
            _verticalSpacing = 0f;

            // Same rule as the horizontal spacing: only absolute lengths, converted to twips and
            // clamped at 0.
            ICssValue spacingValueVer = style.GetPropertyCssValue("border-spacing-vertical");
            if (spacingValueVer != null && spacingValueVer is CssAbsPrimitiveLengthValue)
            {
                _verticalSpacing = ((CssPrimitiveValue)spacingValueVer).ToTwips();
                if (_verticalSpacing < 0) _verticalSpacing = 0;
            }
            
        }

        /// <summary>
        /// Horizontal spacing
        /// </summary>
        internal float Horizontal
        {
            get
            {
                return _horizontalSpacing;
            }
            set
            {
                _horizontalSpacing = value;
            }
        }

        public override string ToString()
        {
            // A collapsed table prints only its mode, because spacing is not reported for it.
            if (!_isSeparate) return "Collapse";
            return "Separate,Vertical:" + _verticalSpacing + ", Horizontal:" + _horizontalSpacing;
        }

        /// <summary>
        /// Vertical spacing
        /// </summary>
        internal float Vertical
        {
            get
            {
                return _verticalSpacing;
            }

            set
            {
                _verticalSpacing = value;
            }
        }

        /// <summary>
        /// Indicates if the border is separated
        /// </summary>
        internal bool Separate
        {
            get
            {
                return _isSeparate;
            }
            set
            {
                _isSeparate = value;
            }
        }
    }
}
