/*
 * Holds a width and height in double precision, with an all-zero Empty value and a comparison that
 * ignores fractional differences by rounding each dimension to a whole number first.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.Drawing
{
    [DebuggerDisplay("{Width}, {Height}")]
    public struct Size
    {
        public static readonly Size Empty;
        private double width;
        private double height;

        public Size(double width, double height)
        {
            this.width = width;
            this.height = height;
        }

        public double Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        public double Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        public bool IsEmpty
        {
            // Requires zero in both dimensions, so a zero width with a non-zero height is not
            // empty.
            get { return (width == 0d && height == 0d); }
        }

        /// <summary>
        /// Rounds each dimension away from zero at midpoints before comparing, so 10.5 and 11.4
        /// both become 11 and match, while 10.4 and 10.5 become 10 and 11 and do not.
        /// </summary>
        internal bool EqualsRounded(Size other)
        {
            double num = Math.Round(this.width, MidpointRounding.AwayFromZero);
            double num2 = Math.Round(other.width, MidpointRounding.AwayFromZero);
            double num3 = Math.Round(this.height, MidpointRounding.AwayFromZero);
            double num4 = Math.Round(other.height, MidpointRounding.AwayFromZero);
            return num == num2 && num3 == num4;
        }
    }
}
