/*
 * Keeps a rotation angle with its sine and cosine computed once, and maps a rectangle to a
 * quadrilateral by passing each corner with those values to BitFlags.al.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.OpenType
{
    internal class TextRotation2
    {
        public readonly float Angle;

        public readonly float Sin;

        public readonly float Cos;

        /// <summary>
        /// Treats Angle as radians: 1.5707964 times 180 over pi gives 90.
        /// </summary>
        public float Degrees => (float)(Angle * 180f / 3.141592653589793);

        public TextRotation2(float rotation)
        {
            Angle = rotation;
            Sin = (float)Math.Sin(Angle);
            Cos = (float)Math.Cos(Angle);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public Quadrilateral RotateRect(RectangleF box)
        {
            float sin = Sin;
            float cos = Cos;
            // Corners go in as left-bottom, left-top, right-top, right-bottom.
            return new Quadrilateral(BitFlags.al(box.Left, box.Bottom, cos, sin), BitFlags.al(box.Left, box.Top, cos, sin), BitFlags.al(box.Right, box.Top, cos, sin), BitFlags.al(box.Right, box.Bottom, cos, sin));
        }
    }
}
