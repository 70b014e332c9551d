using System.Globalization;
using System.Drawing;
using System.IO;

namespace DataDynamics.GDI
{
    /// <summary>
    /// Represents a rectangle structure which is used in EMF header
    /// </summary>
    internal struct RectL
    {
        /// <summary>
        /// The parameter order is top, left, right, bottom, which differs from the left, top,
        /// right, bottom order in the stream, so callers must swap the first two.
        /// </summary>
        public RectL(int top, int left, int right, int bottom)
        {
            Top = top;
            Left = left;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// Reads a single rectange structure from a stream.
        /// </summary>
        /// <param name="reader">A binary reader connected to a stream.</param>
        /// <returns>A rectangle structure (RectL) value that can be passed directing to a GDI function.</returns>
        public static RectL Read(BinaryReader reader)
        {
            // The fields are stored as left, top, right, bottom, each a 32-bit signed value, for
            // 16 bytes in total.
            var left = (int) reader.ReadInt32();
            var top = (int) reader.ReadInt32();
            var right = (int) reader.ReadInt32();
            var bottom = (int) reader.ReadInt32();

            var rect = new RectL(top, left, right, bottom);
            return rect;
        }

        public Rectangle ToRectangle()
        {
            // FromLTRB computes the width as Right minus Left, so a rectangle with a reversed edge
            // gets a negative width or height.
            var rectangle = Rectangle.FromLTRB(Left, Top, Right, Bottom);
            return rectangle;
        }

        public int Top;
        public int Left;
        public int Right;
        public int Bottom;

        public override string ToString()
        {
            // The "L:=" prefix has an extra equals sign that the other labels lack, and anything
            // parsing this text must expect it.
            return string.Format(CultureInfo.InvariantCulture, 
                "L:={0} T:{1} R:{2} B:{3}",
                Left, Top, Right, Bottom);
        }
    }
}
