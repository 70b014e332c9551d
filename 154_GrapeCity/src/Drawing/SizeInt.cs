/*
 * Integer width and height pair with value equality. Both Equals overloads compare the two fields
 * exactly, and GetHashCode is built from the same fields, so equal sizes hash alike. Empty is the
 * all-zero default, which IsEmpty also recognises.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.Drawing
{
    [DebuggerDisplay("[{Width}, {Height}]")]
    public struct SizeInt : IEquatable<SizeInt>
    {
        public static readonly SizeInt Empty;
        private int width;
        private int height;

        public SizeInt(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        public bool IsEmpty
        {
            get { return (width == 0 && height == 0); }
        }

        /// <summary>
        /// Returns false for null or any boxed value that is not a SizeInt; otherwise it unboxes
        /// the value and compares fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SizeInt)
            {
                SizeInt size = (SizeInt)obj;
                return Equals(size);
            }
            return false;
        }

        /// <summary>
        /// XOR of the two dimensions, so equal sizes share a hash; swapped sizes such as 2 by 3 and
        /// 3 by 2 share one as well.
        /// </summary>
        public override int GetHashCode()
        {
            return this.width ^ this.height;
        }

        public bool Equals(SizeInt obj)
        {
            return (width == obj.width) && (height == obj.height);
        }
    }
}
