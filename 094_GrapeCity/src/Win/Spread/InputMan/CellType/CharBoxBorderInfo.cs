using System;
using System.ComponentModel;
using System.Drawing;
using FarPoint.Win;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The border settings of a <c>CharBoxInfo</c>: one line per side. They are pushed onto the
    /// editing box's <c>CharBoxBorder</c> by InitializeEditingControl and InitializePaintHelper.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(CharBoxBorderInfoTypeConverter))]
    public class CharBoxBorderInfo
    {
        #region Fields

        private Line _left;
        private Line _top;
        private Line _right;
        private Line _bottom;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <c>CharBoxBorderInfo</c> class with the default border,
        /// a single ActiveBorder line on every side.
        /// </summary>
        public CharBoxBorderInfo()
            : this(new Line(LineStyle.Single, SystemColors.ActiveBorder))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>CharBoxBorderInfo</c> class with the same line on every side.
        /// </summary>
        public CharBoxBorderInfo(Line all)
            : this(all, all, all, all)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>CharBoxBorderInfo</c> class.
        /// </summary>
        public CharBoxBorderInfo(Line left, Line top, Line right, Line bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        #endregion

        #region Properties

        public Line Left
        {
            get { return _left; }
            set { _left = Copy(value); }
        }

        public Line Top
        {
            get { return _top; }
            set { _top = Copy(value); }
        }

        public Line Right
        {
            get { return _right; }
            set { _right = Copy(value); }
        }

        public Line Bottom
        {
            get { return _bottom; }
            set { _bottom = Copy(value); }
        }

        /// <summary>
        /// The line every side shares; setting it sets all four. When the sides differ there is no
        /// common line and an empty line (None) is returned. CharBoxBorderInfoTypeConverter shows
        /// it in the property grid; it is not serialized itself.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Line All
        {
            get
            {
                if (_left.Equals(_top) && _left.Equals(_right) && _left.Equals(_bottom))
                    return (Line)_left.Clone();
                return Line.Empty;
            }
            set
            {
                Left = value;
                Top = value;
                Right = value;
                Bottom = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets every side to a line of the given color and style.
        /// </summary>
        public void SetAllLines(Color color, LineStyle style)
        {
            All = new Line(style, color);
        }

        internal void InitializeEditingControl(CharBoxBorder border)
        {
            border.Left = _left;
            border.Top = _top;
            border.Right = _right;
            border.Bottom = _bottom;
        }

        /// <summary>
        /// The text-only paint pass takes no styling; in grayscale painting the line colors are
        /// converted while the stored ones keep theirs.
        /// </summary>
        internal void InitializePaintHelper(CharBoxBorder border, bool forText, bool isGrayScale)
        {
            if (forText)
                return;
            border.Left = ForPaint(_left, isGrayScale);
            border.Top = ForPaint(_top, isGrayScale);
            border.Right = ForPaint(_right, isGrayScale);
            border.Bottom = ForPaint(_bottom, isGrayScale);
        }

        private static Line ForPaint(Line line, bool isGrayScale)
        {
            return isGrayScale ? new Line(line.Style, ElementWindowless.ToGrayscale(line.Color)) : line;
        }

        private static Line Copy(Line line)
        {
            return line == null ? Line.Empty : (Line)line.Clone();
        }

        #endregion
    }
}
