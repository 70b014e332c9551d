/*
 * Holds four float edge widths and their horizontal and vertical sums, with value equality that
 * compares each edge within a tolerance.
 */
using System;

namespace GrapeCity.Viewer.Common
{
	public struct Margin
    {
        public static Margin Empty = new Margin(0,0,0,0);
        
        public readonly float Left;
        public readonly float Right;
        public readonly float Top;
        public readonly float Bottom;

        /// <summary>
        /// Arguments run left, right, top, bottom; new Margin(1, 2, 3, 4) gives Horizontal 3 and
        /// Vertical 7.
        /// </summary>
        public Margin(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public float Horizontal
        {
            get { return Left + Right; }
        }

        public float Vertical
        {
            get { return Top + Bottom; }
        }

        public override bool Equals(object obj)
        {
            // Null or any other type returns false before unboxing.
            if (!(obj is Margin))
            {
                return false;
            }
            var margin = (Margin) obj;
            if (FloatEquals(margin.Left, Left) && 
                FloatEquals(margin.Right, Right) &&
                FloatEquals(margin.Top, Top))
            {
                return FloatEquals(margin.Bottom, Bottom);
            }
            return false;
        }

        private static bool FloatEquals(float x, float y)
        {
            // float.Epsilon is the smallest positive float, so only near-identical values pass,
            // and NaN never equals anything, itself included.
            return Math.Abs((x - y)) <= float.Epsilon;
        }
    }
}
