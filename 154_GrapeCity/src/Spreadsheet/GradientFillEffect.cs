using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.Biff12;

#nullable disable
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Groups together the effects of filling the interior of a cell with gradient color.
    /// </summary>
    public struct GradientFillEffect : System.IEquatable<GradientFillEffect>
    {
        /// <summary>
        /// Represents the <see cref="GradientFillEffect"/> structures that have been explicitly initialized with default values.
        /// </summary>
        public static readonly GradientFillEffect Empty;

        /// <summary>
        /// Gives Empty a zero-length stop array, so its stops can be read without a null check.
        /// </summary>
        static GradientFillEffect()
        {
            Empty._stops = new DynamicArray<GradientStop>(0);
        }

        internal DynamicArray<GradientStop> _stops;
        internal double _top;
        internal double _bottom;
        internal double _left;
        internal double _right;
        internal double _degree;
        internal GradientType _gradientType;

        /// <summary>
        /// Return whether this instance is empty.
        /// </summary>
        /// <returns>True for empty instance, false for not.</returns>
        public bool IsEmpty()
        {
            // The gradient type is not checked, so an empty effect counts as empty whether it is
            // linear or rectangular.
            return _stops._size == 0 && _top == 0 && _bottom == 0 && _left == 0 && _right == 0 && _degree == 0;
        }
        /// <summary>
        /// Creates rectangular gradient fill.
        /// </summary>
        /// <param name="top">The distance in percentage from the filling rectangle top to the edge of the gradientstops. </param>
        /// <param name="left">The distance in percentage from the filling rectangle left to the edge of the gradientstops. </param>
        /// <param name="bottom">The distance in percentage from the filling rectangle bottom to the edge of the gradientstops. </param>
        /// <param name="right">The distance in percentage from the filling rectangle right to the edge of the gradientstops. </param>
        /// <param name="color1">Color at position 0.</param>
        /// <param name="color2">Color at position 1.</param>
        /// <returns><see cref="GradientFillEffect"/></returns>
        public static GradientFillEffect Create(
                double top, double left, double bottom, double right,
                Color color1, Color color2)
        {
            var gradientFill = new GradientFillEffect();
            gradientFill._gradientType = GradientType.Rectangular;
            gradientFill._top = top;
            gradientFill._left = left;
            gradientFill._bottom = bottom;
            gradientFill._right = right;
            gradientFill._stops = new DynamicArray<GradientStop>(2);
            gradientFill._stops.Add(new GradientStop(0, color1));
            gradientFill._stops.Add(new GradientStop(1, color2));
            return gradientFill;
        }
        /// <summary>
        /// Creates rectangular gradient fill.
        /// </summary>
        /// <param name="top">The distance in percentage from the filling rectangle top to the edge of the gradientstops. </param>
        /// <param name="left">The distance in percentage from the filling rectangle left to the edge of the gradientstops. </param>
        /// <param name="bottom">The distance in percentage from the filling rectangle bottom to the edge of the gradientstops. </param>
        /// <param name="right">The distance in percentage from the filling rectangle right to the edge of the gradientstops. </param>
        /// <param name="gradientStops">Gradient stops.</param>
        /// <returns><see cref="GradientFillEffect"/></returns>
        public static GradientFillEffect Create(
            double top, double left, double bottom, double right,
            GradientStop[] gradientStops)
        {
            var gradientFill = new GradientFillEffect();
            gradientFill._gradientType = GradientType.Rectangular;
            gradientFill._top = top;
            gradientFill._left = left;
            gradientFill._bottom = bottom;
            gradientFill._right = right;
            // A null stops array leaves _stops as the default. Count and Equals read its size, so
            // they rely on what a default DynamicArray holds.
            if (gradientStops != null)
            {
                gradientFill._stops = new DynamicArray<GradientStop>(gradientStops);
            }
            gradientFill._gradientType = GradientType.Rectangular;
            return gradientFill;
        }
        /// <summary>
        /// Creates linear gradient fill.
        /// </summary>
        /// <param name="degree">Gradient angle in degrees.</param>
        /// <param name="gradientStops">Gradient stops.</param>
        /// <returns><see cref="GradientFillEffect"/></returns>

        public static GradientFillEffect Create(
            double degree, GradientStop[] gradientStops)
        {
            var gradientFill = new GradientFillEffect();
            gradientFill._gradientType = GradientType.Linear;
            gradientFill._degree = degree;
            if (gradientStops != null)
            {
                gradientFill._stops = new DynamicArray<GradientStop>(gradientStops);
            }
            return gradientFill;
        }
        /// <summary>
        /// Creates linear gradient fill.
        /// </summary>
        /// <param name="degree">Gradient angle in degrees.</param>
        /// <param name="color1">Starting color.</param>
        /// <param name="color2">Ending color.</param>
        /// <returns><see cref="GradientFillEffect"/></returns>
        public static GradientFillEffect Create(double degree, Color color1,
                                                Color color2)
        {
            var gradientFill = new GradientFillEffect();
            gradientFill._gradientType = GradientType.Linear;
            gradientFill._degree = degree;
            gradientFill._stops = new DynamicArray<GradientStop>(2);
            gradientFill._stops.Add(new GradientStop(0, color1));
            gradientFill._stops.Add(new GradientStop(1, color2));
            return gradientFill;
        }

        /// <summary>
        /// Gets the <see cref="GradientType"/> of the GradientFillEffect.
        /// </summary>
        /// <returns>The <see cref="GradientType"/>.</returns>
        public GradientType GradientType
        {
            get { return _gradientType; }
        }
        /// <summary>
        /// Gets the number of gradient stops in the GradientFillEffect.
        /// </summary>
        /// <returns>The number of gradient stops in the GradientFillEffect.</returns>
        public int Count
        {
            get { return _stops._size; }
        }
        /// <summary>
        /// Gets the gradient stop at the specified location in the GradientFillEffect.
        /// </summary>
        /// <param name="index">The location of the GradientFillStop.</param>
        /// <returns>The gradient stop at the specified location in the GradientFillEffect.</returns>
        public GradientStop this[int index]
        {
            get { return _stops._innerArray[index]; }
        }

        /// <summary>
        /// Gets the angle, measured in degrees, of the direction of an linear gradient.
        /// </summary>
        /// <returns>The angle, measured in degrees, of the direction of the linear gradient.</returns>
        public double Degree
        {
            get { return _degree; }
        }

        /// <summary>
        /// Get the distance in percentage from the filling rectangle top to the edge of the gradientstops.
        /// </summary>
        public double Top
        {
            get { return _top; }
        }

        /// <summary>
        /// Get the distance in percentage from the filling rectangle bottom to the edge of the gradientstops.
        /// </summary>
        public double Bottom
        {
            get { return _bottom; }
        }

        /// <summary>
        /// Get the distance in percentage from the filling rectangle left to the edge of the gradientstops.
        /// </summary>
        public double Left
        {
            get { return _left; }
        }

        /// <summary>
        /// Get the distance in percentage from the filling rectangle right to the edge of the gradientstops.
        /// </summary>
        public double Right
        {
            get { return _right; }
        }

        /// <summary>
        /// Combines the angle, type and stop count. Effects that differ only in their edges or stop
        /// colours share a hash, and Equals tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return (_degree.GetHashCode() << 1 | (short)_gradientType) ^ _stops._size;
        }
        public override bool Equals(object obj)
        {
            return obj is GradientFillEffect other && this.Equals(other);
        }
        public bool Equals(GradientFillEffect other)
        {
            return this.Equals(ref other);
        }
        internal bool Equals(ref GradientFillEffect other)
        {
            if (
                _gradientType == other._gradientType &&
                _top == other._top &&
                _bottom == other._bottom &&
                _left == other._left &&
                _right == other._right &&
                _degree == other._degree &&
                _stops._size == other._stops._size
                )
            {
                var gradientStops = _stops._innerArray;
                var otherGradientStops = other._stops._innerArray;
                // Stops are compared in order, so the same stops in a different order are not
                // equal.
                for (int i = 0; i < _stops._size; ++i)
                {
                    if (gradientStops[i]._position != otherGradientStops[i]._position
                        || !gradientStops[i]._color.Equals(ref otherGradientStops[i]._color))
                        return false;
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Type 0 is read as linear, and any other value as rectangular. Stops are read by the
        /// caller after this.
        /// </summary>
        internal void ImportBiff12(Biff12RecordVisitor record)
        {
            int gradientType = record.ReadInt32();
            _gradientType = gradientType == 0 ? GradientType.Linear : GradientType.Rectangular;
            _degree = record.ReadXNum();
            _left = record.ReadXNum();
            _right = record.ReadXNum();
            _top = record.ReadXNum();
            _bottom = record.ReadXNum();
            _stops = new DynamicArray<GradientStop>(0);
        }
        public static bool operator ==(GradientFillEffect left, GradientFillEffect right)
        {
            return left.Equals(ref right);
        }
        public static bool operator !=(GradientFillEffect left, GradientFillEffect right)
        {
            return !left.Equals(ref right);
        }

        internal bool IsMatch(Workbook workbook, ref GradientFillEffect other)
        {
            if (other._gradientType == _gradientType
                && other.Degree == Degree && other.Top == Top
                && other.Bottom == Bottom && other.Left == Left
                && other.Right == Right)
            {
                var colorManager = workbook._workbookSet._colorManager;
                var otherStops = other._stops._innerArray;
                var currentStops = _stops._innerArray;
                int count;
                // This compares the used sizes of the stops, not the capacity of the inner arrays.
                if ((count = other._stops._size) == _stops._size)
                {
                    for (int i = 0; i < count; ++i)
                    {
                        // When the positions differ, the colours are not compared, and the stop
                        // fails the match.
                        if (otherStops[i]._position == currentStops[i]._position)
                        {
                            if (!colorManager.ToArgbColor(workbook, currentStops[i]._color)
                               .Equals(colorManager.ToArgbColor(workbook, otherStops[i]._color)))
                                return false;
                        }
                        else
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
