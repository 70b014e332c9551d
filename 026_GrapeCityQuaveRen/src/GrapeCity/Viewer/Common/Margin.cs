using System;

namespace GrapeCity.Viewer.Common
{
    /// <summary> Represents the margins of a document page. </summary>
    public struct Margin
    {
        /// <summary> Gets the left margin. </summary>
        public readonly float Left;
        /// <summary> Gets the right margin. </summary>
        public readonly float Right;
        /// <summary> Gets the top margin. </summary>
        public readonly float Top;
        /// <summary> Gets the bottom margin. </summary>
        public readonly float Bottom;

        /// <summary> Gets an empty margin. </summary>
        public static Margin Empty = new Margin(0, 0, 0, 0);

        /// <summary> Initializes member fields. </summary>
        public Margin(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        /// <summary> Gets the sum of left and right margins. </summary>
        public float Horizontal
        {
            // For example, Left 10 and Right 15 give a Horizontal of 25.
            get { return Left + Right; }
        }

        /// <summary> Gets the sum of top and bottom margins. </summary>
        public float Vertical
        {
            get { return Top + Bottom; }
        }

        /// <summary>
        ///	Tests whether <paramref name="obj"/> is a <see cref="Margin"/> that has the
        ///	same <see cref="Left"/>, <see cref="Right"/>, <see cref="Top"/> and <see cref="Bottom"/> as this <see cref="Margin"/>.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is Margin)) return false;
            Margin r = (Margin)obj;
            return FloatEquals(r.Left, this.Left) &&
                FloatEquals(r.Right, this.Right) &&
                FloatEquals(r.Top, this.Top) &&
                FloatEquals(r.Bottom, this.Bottom);
        }

        /// <summary> Gets the hash code that combines the integer parts of left, top, right and bottom. </summary>
        public override int GetHashCode()
        {
            // Only the integer parts feed the hash, so 1.2 and 1.9 hash alike; equal margins still
            // hash equally because each field is truncated the same way.
            return (int)(Left) ^ (int)(Right) ^ (int)(Top) ^ (int)(Bottom);
        }

        private static bool FloatEquals(float x, float y)
        {
            // float.Epsilon is the smallest positive float, so this is practically exact equality:
            // 0.1f and 0.1000001f differ by far more and compare unequal.
            return Math.Abs(x - y) <= float.Epsilon;
        }
    }
}
