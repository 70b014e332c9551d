/*
 * Mutable generic width-height pair. Empty holds default(T) for both dimensions, e.g. zero width
 * and height for int.
 */
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Layout
{
    [DebuggerDisplay("[{Width}, {Height}]")]
    public struct Size<T> where T : struct
    {
        public T Width { get; set; }
        public T Height { get; set; }

        public Size(T width, T height) : this()
        {
            this.Width = width;
            this.Height = height;
        }

        public static readonly Size<T> Empty = new Size<T>(default(T), default(T));
    }
}
