using System;
using System.ComponentModel;
using System.Globalization;
using C1.Win.Interop;
using Strings = C1.Win.C1Themes.Strings;

namespace C1.Win.Interop
{
    /// <summary>
    /// The <see cref="Size"/> structure represents the width and the height of an axis-aligned rectangle.
    /// In functionality is almost equivalent to WPF's one, but has some GDI+ extensions too.
    /// </summary>
    internal struct Size
    {
        #region Fields

        /// <summary>
        /// Never assigned, so Empty is always 0 by 0.
        /// </summary>
        private static Size _empty;
        private double _width;
        private double _height;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="Size"/> structure initializing it with the specified parameters.
        /// </summary>
        /// <param name="width">The width of the size.</param>
        /// <param name="height">The height of the size.</param>
        public Size(double width, double height)
        {
            _width = width;
            _height = height;
        }

        #endregion

        #region Object Model

        /// <summary>
        /// Determines whether the specified object is a <see cref="Size"/> structure and has the same value as this <see cref="Size"/> structure.
        /// </summary>
        /// <param name="obj">The object to compare with the <see cref="Size"/> structure.</param>
        /// <returns>true if the specified object has the same value as the Size structure; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is Size))
            {
                return false;
            }

            Size sz = (Size)obj;
            return _width == sz._width && _height == sz._height;
        }

        /// <summary>
        /// Gets a hash value for the <see cref="Size"/> structure.
        /// </summary>
        /// <returns>An integer value that specifies a hash value for this <see cref="Size"/> structure.</returns>
        public override int GetHashCode()
        {
            // Only the integer parts are hashed; equal sizes still always hash alike.
            return ((int)_width) ^ ((int)_height);
        }

        /// <summary>
        /// Converts this <see cref="Size"/> structure to a human readable string.
        /// </summary>
        /// <returns>A string that represents this <see cref="Size"/> structure.</returns>
        public override string ToString()
        {
            return string.Format("{{Width={0}, Height={1}}}", _width, _height);
        }

        /// <summary>
        /// Obtains an instance of the <see cref="Size"/> structure with the coordinates rounded to the integer value that
        /// is greater than or equal to the original value. 2.3 is converted to 3, 2.0 is converted 2, -2.3 is converted to -2.
        /// </summary>
        /// <returns>With coordinates rounded in direction of +∞</returns>
        public System.Drawing.Size Ceiling()
        {
            return new System.Drawing.Size((int)Math.Ceiling(_width), (int)Math.Ceiling(_height));
        }

        /// <summary>
        /// Obtains an instance of the <see cref="Size"/> structure with the coordinates rounded to the integer value that
        /// is less than or equal to the original value. 2.3 is converted to 2, 2.0 is converted 2, -2.3 is converted to -3.
        /// </summary>
        /// <returns>With coordinates rounded in direction of -∞</returns>
        public System.Drawing.Size Truncate()
        {
            return new System.Drawing.Size((int)_width, (int)_height);
        }

        #endregion

        #region Type conversions

        /// <summary>
        /// Converts the specified <see cref="System.Drawing.Size"/> structure into the <see cref="Size"/> stucture.
        /// </summary>
        /// <param name="value">The instance of the GDI+ <see cref="System.Drawing.Size"/> structure.</param>
        /// <returns>The <see cref="Size"/> structure based on the supplied <paramref name="value"/>.</returns>
        public static implicit operator Size(System.Drawing.Size value)
        {
            return new Size(value.Width, value.Height);
        }

        /// <summary>
        /// Converts the specified <see cref="System.Drawing.SizeF"/> structure into the <see cref="Size"/> stucture.
        /// </summary>
        /// <param name="value">The instance of the GDI+ <see cref="System.Drawing.SizeF"/> structure.</param>
        /// <returns>The <see cref="Size"/> structure based on the supplied <paramref name="value"/>.</returns>
        public static implicit operator Size(System.Drawing.SizeF value)
        {
            return new Size(value.Width, value.Height);
        }

        /// <summary>
        /// Converts the specified <see cref="Size"/> structure into the <see cref="Point"/> stucture.
        /// </summary>
        /// <param name="value">The instance of the <see cref="Size"/> structure.</param>
        /// <returns>The <see cref="Point"/> structure based on the supplied <paramref name="value"/>.</returns>
        public static explicit operator Point(Size value)
        {
            return new Point(value.Width, value.Height);
        }

        /// <summary>
        /// Parses the string representations of the <see cref="Size"/> coordinates.
        /// </summary>
        /// <param name="s">A string containing comma-delimited list of <see cref="Double"/> coordinates.</param>
        /// <param name="result">The converted <see cref="Size"/> value if the optation has succeeded.</param>
        /// <param name="throwException">
        /// If true - this method throws exceptions on parsing errors, othewise the return type indicates whether the conversion succeded or failed.
        /// </param>
        /// <returns>True if the conversion succeeded, false otherwise.</returns>
        public static bool Parse(string s, out Size result, bool throwException)
        {
            result = Empty;
            // s must not be null. The format is "width,height", parsed in the invariant culture,
            // so "3.5,2" gives 3.5 by 2.
            string[] fo = s.Split(new[] { ',' });

            if (fo.Length != 2)
            {
                if (throwException)
                {
                    throw new Exception(string.Format(Strings.InvalidString, s, typeof(Size).Name));
                }
                return false;
            }

            // When the second value fails to parse, result._width may already hold the first value
            // even though false is returned.
            if (double.TryParse(fo[0], NumberStyles.Any, CultureInfo.InvariantCulture, out result._width) && double.TryParse(fo[1], NumberStyles.Any, CultureInfo.InvariantCulture, out result._height))
            {
                return true;
            }

            if (throwException)
            {
                throw new Exception(string.Format(Strings.InvalidString, s, typeof(Size).Name));
            }
            return false;
        }
        #endregion

        #region Operators

        /// <summary>
        /// Adds two specified instances of the <see cref="Size"/> structure.
        /// </summary>
        /// <param name="sz1">The first instance.</param>
        /// <param name="sz2">The second instance.</param>
        /// <returns>The newly created <see cref="Size"/> instance with the sum of dimensions of the
        /// specified <see cref="Size"/> structures.
        /// </returns>
        public static Size Add(Size sz1, Size sz2)
        {
            return new Size(sz1.Width + sz2.Width, sz1.Height + sz2.Height);
        }

        /// <summary>
        /// Subracts two specified instances of the <see cref="Size"/> structure.
        /// </summary>
        /// <param name="sz1">The first instance.</param>
        /// <param name="sz2">The second instance.</param>
        /// <returns>The newly created <see cref="Size"/> instance with the subtraction of dimensions of the
        /// specified <see cref="Size"/> structures.
        /// </returns>
        public static Size Substract(Size sz1, Size sz2)
        {
            // Nothing clamps here, so the result can have negative dimensions.
            return new Size(sz1.Width - sz2.Width, sz1.Height - sz2.Height);
        }

        /// <summary>
        /// Subtracts one instance of the <see cref="Size"/> structure from the another.
        /// </summary>
        /// <param name="sz1">Instance the subtraction operator (-) operetor is applied to.</param>
        /// <param name="sz2">The value that will be subtracted (-) from <paramref name="sz1"/>.</param>
        /// <returns>The newly created <see cref="Size"/> instance with the subtraction of dimensions of the
        /// specified <see cref="Size"/> structures.
        /// </returns>
        public static Size operator -(Size sz1, Size sz2)
        {
            return Substract(sz1, sz2);
        }

        /// <summary>
        /// Adds two specified instances of the <see cref="Size"/> structure.
        /// </summary>
        /// <param name="sz1">The first instance.</param>
        /// <param name="sz2">The second instance.</param>
        /// <returns>The newly created <see cref="Size"/> instance with the sum of dimensions of the
        /// specified <see cref="Size"/> structures.
        /// </returns>
        public static Size operator +(Size sz1, Size sz2)
        {
            return Add(sz1, sz2);
        }

        /// <summary>
        /// Compares two <see cref="Size"/> structures. The result specifies whether the values
        /// of the <see cref="Width"/> and <see cref="Height"/> properties are equal.
        /// </summary>
        /// <param name="x">A <see cref="Size"/> to compare to <paramref name="y"/>.</param>
        /// <param name="y">A <see cref="Size"/> to compare to <paramref name="x"/>.</param>
        /// <returns>true if the <see cref="Width"/> and <see cref="Height"/> values of the
        /// left and right<see cref="Size"/> structures are equal; otherwise, false.
        /// </returns>
        public static bool operator ==(Size x, Size y)
        {
            return x._width == y._width && x._height == y._height;
        }

        /// <summary>
        /// Compares two <see cref="Size"/> structures. The result specifies whether the values
        /// of the<see cref="Width"/> and <see cref="Height"/> properties are unequal.
        /// </summary>
        /// <param name="x">A <see cref="Size"/> to compare to <paramref name="y"/>.</param>
        /// <param name="y">A <see cref="Size"/> to compare to <paramref name="x"/>.</param>
        /// <returns>true if the <see cref="Width"/> or <see cref="Height"/> values of the
        /// left and right<see cref="Size"/> structures are unequal; otherwise, false.
        /// </returns>
        public static bool operator !=(Size x, Size y)
        {
            return !(x._width == y._width && x._height == y._height);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the width component of the <see cref="Size"/> structure.
        /// </summary>
        public double Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Gets or sets the height component of the <see cref="Size"/> structure.
        /// </summary>
        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Size"/> structure has zero width and height. This property is read-only.
        /// </summary>
        [Browsable(false)]
        public bool IsEmpty
        {
            // Only exactly zero width and height count as empty; Rect.IsEmpty also treats a single
            // zero or negative side as empty.
            get { return _width == 0 && _height == 0; }
        }

        /// <summary>
        /// Represents a <see cref="Size"/> that has Width and Height values set to zero.
        /// </summary>
        public static Size Empty
        {
            get { return _empty; }
        }
        #endregion
    }
}
