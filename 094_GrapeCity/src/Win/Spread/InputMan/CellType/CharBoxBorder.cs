using System;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The four border lines of one character box of the char mask editor. A change of any line
    /// is reported through PropertyChanged, so the box lays out and paints again.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class CharBoxBorder
    {
        #region Fields

        private Line _left;
        private Line _top;
        private Line _right;
        private Line _bottom;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <c>CharBoxBorder</c> class with the same line on every side.
        /// </summary>
        public CharBoxBorder(Line all)
            : this(all, all, all, all)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <c>CharBoxBorder</c> class.
        /// </summary>
        public CharBoxBorder(Line left, Line top, Line right, Line bottom)
        {
            // Each side holds its own copy, so changing one side does not change the others.
            _left = Wire(left);
            _top = Wire(top);
            _right = Wire(right);
            _bottom = Wire(bottom);
        }

        #endregion

        #region Properties

        public Line Left
        {
            get { return _left; }
            set { SetLine(ref _left, value, "Left"); }
        }

        public Line Top
        {
            get { return _top; }
            set { SetLine(ref _top, value, "Top"); }
        }

        public Line Right
        {
            get { return _right; }
            set { SetLine(ref _right, value, "Right"); }
        }

        public Line Bottom
        {
            get { return _bottom; }
            set { SetLine(ref _bottom, value, "Bottom"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets every side to a line of the given color and style.
        /// </summary>
        public void SetAllLines(Color color, LineStyle style)
        {
            Left = new Line(style, color);
            Top = new Line(style, color);
            Right = new Line(style, color);
            Bottom = new Line(style, color);
        }

        internal event PropertyChangedEventHandler PropertyChanged;

        private Line Wire(Line line)
        {
            Line copy = line == null ? Line.Empty : (Line)line.Clone();
            copy.PropertyChanged += Line_PropertyChanged;
            return copy;
        }

        private void SetLine(ref Line field, Line value, string name)
        {
            if (value == null)
                value = Line.Empty;
            if (field.Equals(value))
                return;
            field.PropertyChanged -= Line_PropertyChanged;
            field = Wire(value);
            OnPropertyChanged(new PropertyChangedEventArgs(name));
        }

        private void Line_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e);
        }

        private void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        #endregion
    }
}
