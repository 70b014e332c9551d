/*
 * Immutable two-dimensional size with scaling, addition and value equality. Equals(object) rejects
 * null and every other type before comparing both dimensions exactly, and the == and != operators
 * go through that same comparison.
 */
using System;

namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// A two-dimensional size. Holds floating-point width and height.
    /// </summary>
    public struct Size
    {
        public static Size Empty
        {
            get { return __empty; }
        }

        /// <summary>
        /// Calling this() zero-initializes the struct first, so the auto-property setters may be
        /// used inside a struct constructor.
        /// </summary>
        public Size(double width, double height) : this()
        {
            Width = width;
            Height = height;
        }

        public double Width
        {
            get;
            private set;
        }

        public double Height
        {
            get;
            private set;
        }

        /// <summary>
        /// Scales both dimensions by the same factor; for example 10 by 4 times 1.5 gives 15 by 6.
        /// </summary>
        public static Size operator *(Size size, double factor)
        {
            return size.Scale(factor, factor);
        }

        public Size Scale(double factorX, double factorY)
        {
            return new Size(Width*factorX, Height*factorY);
        }

        public static Size operator +(Size size, Size offset)
        {
            return new Size(size.Width + offset.Width, size.Height + offset.Height);
        }

        public override string ToString()
        {
            return string.Format("Width = {0}, Height = {1}", Width, Height);
        }
        
        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return false;
            }

            // Exact type test, so only a boxed Size reaches the typed comparison.
            if(obj.GetType() != typeof(Size))
            {
                return false;
            }
            return Equals((Size)obj);
        }

        public static bool operator ==(Size s1, Size s2)
        {
            return s1.Equals(s2);

        }
        public static bool operator !=(Size s1, Size s2)
        {
            return !s1.Equals(s2);
        }

        public bool Equals(Size other)
        {
            // Compares doubles exactly with no tolerance, so 0.1 + 0.2 and 0.3 differ, and a
            // dimension that is NaN never equals itself.
            return other.Width == Width && other.Height == Height;
        }

        public override int GetHashCode()
        {
            // Width's hash is multiplied by 397 before the XOR, so swapping width and height
            // usually yields a different hash.
            return Width.GetHashCode()*397 ^ Height.GetHashCode();
        }

        private static readonly Size __empty = new Size(0, 0);
    }
}
