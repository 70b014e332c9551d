using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables
{
    /// <summary>
    /// Defines a TableElementBorder struct.
    /// </summary>
    internal struct TableElementBorder : IComparable
    {
        /// <summary>Gets the width of the table element border box.</summary>
        /// <value>The border box width.</value>
        private float _width;

        /// <summary>Gets the table element border box style.</summary>
        /// <value>The border box style.</value>
        private BorderStyle _style;

        /// <summary>Gets the color of the table element border box.</summary>
        /// <value>The border box color.</value>
        private Color _color;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables.TableElementBorder" /> struct.
        /// </summary>
        /// <param name="width">
        /// A width of the border box.
        /// </param>
        /// <param name="style">
        /// A style of the border box.
        /// </param>
        /// <param name="color">
        /// A color of the border box.
        /// </param>
        internal TableElementBorder(float width, BorderStyle style, Color color)
        {
            _width = width;
            _style = style;
            _color = color;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables.TableElementBorder" /> struct.
        /// </summary>
        /// <param name="boxInfo">
        /// The border description of the table <see cref="T:GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables.TableCellBox" /> element.
        /// </param>
        /// <param name="side">
        /// A side of <see cref="T:GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables.TableCellBox" /> element.
        /// </param>
        internal TableElementBorder(BoxInfo boxInfo, BoxSide side)
        {
            // An empty box info yields a zero-width, style-None, transparent border, so it loses
            // the width comparison to any border with positive width.
            if (boxInfo.IsEmpty)
            {
                _width = 0.0f;
                _style = BorderStyle.None;
                _color = Color.Transparent;
            }
            else
            {
                // The side enum value is used as the index into the per-side arrays, so BoxSide
                // order must match the array layout of BoxInfo.
                _width = boxInfo.BorderWidths[(int)side];
                _style = boxInfo.BorderStyles[(int)side];
                _color = boxInfo.BorderColors[(int)side];
            }
        }

        /// <summary>Gets a width of the table element border.</summary>
        /// <value>The width of the table element border.</value>
        internal float Width
        {
            get { return _width; }
        }

        /// <summary>Gets a color of the table element border.</summary>
        /// <value>The color of the table element border.</value>
        internal Color Color
        {
            get { return _color; }
        }

        /// <summary>Gets a style of the table element border.</summary>
        /// <value>The style of the table element border.</value>
        internal BorderStyle Style
        {
            get { return _style; }
        }

        /// <summary>
        /// Returns a style index of the specified <see cref="T:GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BorderStyle" />.
        /// </summary>
        /// <param name="style">
        /// A <see cref="T:GrapeCity.QuaveRen.FormattedText.Layout.Boxes.BorderStyle" /> value.
        /// </param>
        /// <returns>
        /// style index.
        /// </returns>
        internal static int StyleRank(BorderStyle style)
        {
            // Lower rank means a stronger style: Double beats Solid, Solid beats Dashed and so on
            // down to Groove; every other style, including None and Hidden, shares rank 7.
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

        /// <summary>
        /// Compares the current instance with another object of the same type.
        /// </summary>
        /// <param name="obj">
        /// An object to compare with this instance.
        /// </param>
        /// <returns>
        /// A 32-bit signed integer that indicates the relative order of the objects being compared.
        /// </returns>
        /// <exception cref="T:System.InvalidCastException">An object that is not a <see cref="T:GrapeCity.QuaveRen.FormattedText.Layout.Boxes.Tables.TableElementBorder" />.</exception>
        public int CompareTo(object obj)
        {
            // Throws InvalidCastException for anything that is not a TableElementBorder, and a
            // null argument fails the unboxing as well.
            var borderObj = (TableElementBorder) obj;
            // Hidden on this side is checked first, so if both borders are Hidden this one still
            // reports itself greater.
            if (Style == BorderStyle.Hidden)
                return 1;
            // Hidden on the other side makes this border smaller, so Hidden is the greatest value
            // and always wins the comparison.
            if (borderObj.Style == BorderStyle.Hidden)
                return -1;

            // Two None borders compare as greater in either direction; the result depends on which
            // side calls the comparison.
            if (borderObj.Style == BorderStyle.None && _style == BorderStyle.None)
                return 1;

            // Wider border wins before style is considered, e.g. a 1.0 dotted border beats a 0.5
            // double border.
            if (_width < borderObj.Width)
                return -1;
            if (_width > borderObj.Width)
                return 1;

            // At equal width, the lower rank from StyleRank means the stronger style, so a lower
            // rank makes this border greater.
            var left = StyleRank(Style);
            var right = StyleRank(borderObj.Style);
            if (left < right)
                return 1;
            if (left > right)
                return -1;
            // Ties never return 0: equal width and equal rank report this border as greater, so
            // the left operand wins and a > b and b > a can both be true.
            return 1;
        }

        /// <summary>
        /// Defines an operator .
        /// </summary>
        /// <param name="leftElement">
        /// The left element.
        /// </param>
        /// <param name="rightElement">
        /// The right element.
        /// </param>
        /// <returns>
        /// true if the leftElement is greater than the rightElement, false if not.
        /// </returns>
        public static bool operator >(TableElementBorder leftElement, TableElementBorder rightElement)
        {
            // Inherits the tie rule of CompareTo, so at equal width and style the left operand is
            // reported greater.
            return leftElement.CompareTo(rightElement) > 0;
        }

        /// <summary>
        /// Defines an operator.
        /// </summary>
        /// <param name="leftElement">
        /// The left element.
        /// </param>
        /// <param name="rightElement">
        /// The right element.
        /// </param>
        /// <returns>
        /// true if the leftElement is less than the rightElement, false if not.
        /// </returns>
        public static bool operator <(TableElementBorder leftElement, TableElementBorder rightElement)
        {
            return leftElement.CompareTo(rightElement) < 0;
        }

        /// <summary>
        /// Defines an operator.
        /// </summary>
        /// <param name="leftElement">
        /// The left element.
        /// </param>
        /// <param name="rightElement">
        /// The right element.
        /// </param>
        /// <returns>
        /// true if the leftElement equals to the rightElement, false if not.
        /// </returns>
        public static bool operator ==(TableElementBorder leftElement, TableElementBorder rightElement)
        {
            // Equality compares width, style and color, while the ordering ignores color; two
            // borders can therefore be unequal yet neither compares less than the other.
            return leftElement.Width == rightElement.Width
                   && leftElement.Style == rightElement.Style
                   && leftElement.Color == rightElement.Color;
        }
        
        /// <summary>
        /// Defines an operator.
        /// </summary>
        /// <param name="leftElement">
        /// The left element.
        /// </param>
        /// <param name="rightElement">
        /// The right element.
        /// </param>
        /// <returns>
        /// true if the leftElement does not equal to the rightElement, false if not.
        /// </returns>
        public static bool operator !=(TableElementBorder leftElement, TableElementBorder rightElement)
        {
            return leftElement.Width != rightElement.Width
                   || leftElement.Style != rightElement.Style
                   || leftElement.Color != rightElement.Color;
        }
    }
}
