namespace C1.Win.Interop
{
    /// <summary>
    /// Thickness is a struct that has units of measurement associated with its values.
    /// In WPF Thickness used to describe border or margin. In this case Thickness has four properties:
    /// Left, Top, Right and Bottom that represent distance in each direction from some transformational origin.
    /// It is used as an auxiliary structure for rectangles calculations.
    /// </summary>
    internal struct Thickness
    {
        /// <summary>
        /// Represents a <see cref="Thickness" /> structure that has all values set to zero.
        /// </summary>
        public static readonly Thickness Empty = new Thickness(0, 0, 0, 0);

        /// <summary>
        /// Initializes a new instance of the <see cref="Thickness" /> structure that has the specified uniform length on each side.
        /// </summary>
        /// <param name="uniformLength">The dimension to use for all four sides of the Thickness structure sizable area.</param>
        public Thickness(double uniformLength)
        {
            _left   = uniformLength;
            _top    = uniformLength;
            _right  = uniformLength;
            _bottom = uniformLength;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Thickness" /> structure that has specific lengths (supplied as
        /// a double) applied to each side of the rectangle.
        /// </summary>
        /// <param name="left">The thickness for the left side of the rectangle.</param>
        /// <param name="top">The thickness for the upper side of the rectangle.</param>
        /// <param name="right">The thickness for the right side of the rectangle.</param>
        /// <param name="bottom">The thickness for the lower side of the rectangle</param>
        public Thickness(double left, double top, double right, double bottom)
        {
            _left   = left;
            _top    = top;
            _right  = right;
            _bottom = bottom;
        }

        private double _left;
        private double _top;
        private double _right;
        private double _bottom;

        /// <summary>
        /// Compares two <see cref="Thickness" /> structures. The result specifies whether the values of the four properties are unequal.
        /// </summary>
        /// <param name="t1">A <see cref="Thickness" /> structure on the left side of the comparison.</param>
        /// <param name="t2">A <see cref="Thickness" /> structure on the right side of the comparison.</param>
        /// <returns>true if any of the four properties are not equal in the two <see cref="Thickness" /> structures; otherwise, false.</returns>
        public static bool operator !=(Thickness t1, Thickness t2)
        {
            // Defined through ==, so the two operators always stay opposites.
            return !(t1 == t2);
        }

        /// <summary>
        /// Compares two <see cref="Thickness" /> structures. The result specifies whether the values of the four properties are equal.
        /// </summary>
        /// <param name="t1">A <see cref="Thickness" /> structure on the left side of the comparison.</param>
        /// <param name="t2">A <see cref="Thickness" /> structure on the right side of the comparison.</param>
        /// <returns>true if the four properties of the current <see cref="Thickness" /> are equal; otherwise, false.</returns>
        public static bool operator ==(Thickness t1, Thickness t2)
        {
            // Exact double comparison on all four sides.
            return (t1._left == t2._left) && (t1._top == t2._top) && (t1._right == t2._right) && (t1._bottom == t2._bottom);
        }

        /// <summary>
        /// Gets or sets the lower side of the <see cref="Thickness" /> structure.
        /// </summary>
        public double Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

        /// <summary>
        /// Gets or sets the left side of the <see cref="Thickness" /> structure.
        /// </summary>
        public double Left
        {
            get { return _left; }
            set { _left = value; }
        }

        /// <summary>
        /// Gets or sets the right side of the <see cref="Thickness" /> structure.
        /// </summary>
        public double Right
        {
            get { return _right; }
            set { _right = value; }
        }

        /// <summary>
        /// Gets or sets the upper side of the <see cref="Thickness" /> structure.
        /// </summary>
        public double Top
        {
            get { return _top; }
            set { _top = value; }
        }

        /// <summary>
        /// Tests equality between this <see cref="Thickness" /> and a specified object.
        /// </summary>
        /// <param name="obj">An object that evaluates to a <see cref="Thickness" />.</param>
        /// <returns>true if <paramref name="obj" /> is a <see cref="Thickness" /> structure and all four values match; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Thickness))
            {
                return false;
            }

            return Equals((Thickness)obj);
        }

        /// <summary>
        /// Tests equality between this <see cref="Thickness" /> and a specified <see cref="Thickness" />.
        /// </summary>
        /// <param name="thickness">A <see cref="Thickness" /> to test.</param>
        /// <returns>true if the four property values match; otherwise, false.</returns>
        public bool Equals(Thickness thickness)
        {
            return this == thickness;
        }

        /// <summary>
        /// Gets a hash value for the current <see cref="Thickness" /> value to use for comparison in a hashing algorithm.
        /// </summary>
        /// <returns>A hash value for the current <see cref="Thickness" />.</returns>
        public override int GetHashCode()
        {
            // Only the integer parts are hashed; equal thicknesses still always hash alike.
            return ((int)_left) ^ ((int)_top) ^ ((int)_right) ^ ((int)_bottom);
        }

        /// <summary>
        /// Translates the <see cref="Thickness" /> to a human-readable string.
        /// </summary>
        /// <returns>A string that represents the current <see cref="Thickness" />.</returns>
        public override string ToString()
        {
            // Formats with the current culture, so the decimal separator depends on the thread
            // culture.
            return string.Format("{0}, {1}, {2}, {3}", _left, _top, _right, _bottom);
        }
    }
}
