using System;
using System.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// This structure stores border information of two colliding  borders
    /// </summary>
    internal struct BorderEdge : IComparable
    {
        private float width;
        private BorderStyle style;
        private Color color;

        /// <summary>
        /// Initializes a new instance of the BorderEdge structure with specified border style, width and color
        /// </summary>
        /// <param name="style">BorderStyle structure value</param>
        /// <param name="width">Width value</param>
        /// <param name="color">color value</param>
        internal BorderEdge(float width, BorderStyle style, Color color)
        {
            this.width = width;
            this.style = style;
            this.color = color;
        }

        /// <summary>
        /// Initializes a new instance of the BorderEdge structure with BoxInfo object and side of box
        /// </summary>
        /// <param name="boxInfo">Box object</param>
        /// <param name="side">BoxSide structure value</param>
        internal BorderEdge(BoxDecoration boxInfo, BoxSide side)
        {
            // An empty decoration yields a zero-width transparent None edge, so it loses to any
            // visible border.
            if (boxInfo.IsEmpty)
            {
                this.width = 0f;
                this.style = BorderStyle.None;
                this.color = Color.Transparent;
            }
            else
            {
                // The BoxSide value is used as an index into the per-side arrays, so the enum
                // order must match the array layout.
                this.width = boxInfo.BorderWidths[(int)side];
                this.style = boxInfo.BorderStyles[(int)side];
                this.color = boxInfo.BorderColors[(int)side];
            }
        }
        #region Properties
        /// <summary>
        /// Gets border width
        /// </summary>
        internal float Width
        {
            get { return width; }
        }

        /// <summary>
        /// Gets border color
        /// </summary>
        internal Color Color
        {
            get { return color; }
        }

        /// <summary>
        /// Gets border style
        /// </summary>
        internal BorderStyle Style
        {
            get { return style; }
        }

        #endregion Properties

        #region Implementation ICompare

        /// <summary>
        /// Lower rank means a stronger style. Double outranks Solid, and Hidden, None and any
        /// unlisted style all share the weakest rank of 7.
        /// </summary>
        internal static int GetStyleRank(BorderStyle style)
        {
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
        /// Compare two border info structure objects
        /// </summary>
        /// <param name="obj">Border info object to compare</param>
        /// <returns>
        /// A positive number if this border wins over the specified object, otherwise a negative number
        /// </returns>
        public int CompareTo(object obj)
        {
            // Throws InvalidCastException when obj is not a BorderEdge. A null obj fails the
            // unboxing too.
            BorderEdge bs = (BorderEdge)obj;

            //first check the style for hidden
            if (this.Style == BorderStyle.Hidden)
                return 1;

            //if bs is hidden then return -1
            if (bs.Style == BorderStyle.Hidden)
                return -1;

            //if both are none then return 1 
            if (bs.Style == BorderStyle.None && this.style == BorderStyle.None)
                return 1;

            //check the border width
            if (this.width < bs.Width)
                return -1;
            else if (this.width > bs.Width) return 1;

            //check the style rank
            int style1 = GetStyleRank(this.Style);
            int style2 = GetStyleRank(bs.Style);

            // A smaller rank wins, so the sign is reversed relative to the rank difference.
            if (style1 < style2)
                return 1;
            else if (style1 > style2) return -1;

            //else both have the same rank so return 1
            return 1;
        }

        /// <summary>
        /// Compare two border info structures with greater than comparison operator
        /// </summary>
        /// <param name="leftElement">Left element</param>
        /// <param name="rightElement">Right element</param>
        /// <returns>Returns true or false</returns>
        public static bool operator >(BorderEdge leftElement, BorderEdge rightElement)
        {
            // Because ties return positive, a > b and b > a can both be true for equal edges. Only
            // < detects a strict loss.
            return (leftElement.CompareTo(rightElement) > 0);
        }

        /// <summary>
        /// Compare two border info structures with lesser than comparison operator
        /// </summary>
        /// <param name="leftElement">Left element</param>
        /// <param name="rightElement">Right element</param>
        /// <returns>Returns true or false</returns>
        public static bool operator <(BorderEdge leftElement, BorderEdge rightElement)
        {
            return (leftElement.CompareTo(rightElement) < 0);
        }

        #endregion Implementation ICompare
    }
}
