namespace GrapeCity.Viewer.Common
{
    using System;

    /// <summary>
    ///     Representation of a UI margin.
    /// </summary>
    public struct Margin
    {
        /// <summary>
        ///     The empty margin.
        /// </summary>
        public static Margin Empty = new Margin(0, 0, 0, 0);

        /// <summary>
        ///     The left margin.
        /// </summary>
        public readonly float Left;

        /// <summary>
        ///     The right margin.
        /// </summary>
        public readonly float Right;

        /// <summary>
        ///     The top margin.
        /// </summary>
        public readonly float Top;

        /// <summary>
        ///     The bottom margin.
        /// </summary>
        public readonly float Bottom;

        /// <summary>
        ///     Creates a new instance of a <see cref="Margin" />.
        /// </summary>
        /// <param name="left">The left margin.</param>
        /// <param name="right">The right margin.</param>
        /// <param name="top">The top margin.</param>
        /// <param name="bottom">The bottom margin.</param>
        public Margin(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        /// <summary>
        ///     Gets the horizontal width of the margin.
        /// </summary>
        public float Horizontal
        {
            get { return Left + Right; }
        }

        /// <summary>
        ///     Gets the vertical height of the margin.
        /// </summary>
        public float Vertical
        {
            get { return Top + Bottom; }
        }

        public override bool Equals(object obj)
        {
            // Null or any other type returns false before the cast. GetHashCode is not overridden
            // to match.
            if (!(obj is Margin))
                return false;
            var margin = (Margin)obj;
            return FloatEquals(margin.Left, Left)
                && FloatEquals(margin.Right, Right)
                && FloatEquals(margin.Top, Top)
                && FloatEquals(margin.Bottom, Bottom);
        }

        private static bool FloatEquals(float x, float y)
        {
            // float.Epsilon is the smallest positive float, so this is effectively exact equality.
            // Sums that differ by rounding compare as unequal.
            return Math.Abs(x - y) <= float.Epsilon;
        }
    }
}
