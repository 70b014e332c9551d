/*
 * Generic rectangle stored as a Location point plus a Size, with Left, Top, Width and Height read
 * through those two. Both are set only by the constructors, so a change means building a new Rect,
 * as the extension helpers do.
 */
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Layout
{
    [DebuggerDisplay("[{Left}, {Top}, {Width}, {Height}]")]
    public struct Rect<T> where T : struct
    {
        public Rect(T left, T top, T width, T height) : this(new Point<T>(left, top), new Size<T>(width, height))
        {
        }

        public Rect(Point<T> location, Size<T> size) : this()
        {
            this.Location = location;
            this.Size = size;
        }

        public Point<T> Location { get; private set; }
        public Size<T> Size { get; private set; }

        public T Left => Location.X;
        public T Top => Location.Y;
        public T Width => this.Size.Width;
        public T Height => this.Size.Height;

        /// <summary>
        /// Zero location and zero size, built from Point.Origin and Size.Empty.
        /// </summary>
        public static Rect<T> Empty = new Rect<T>(Point<T>.Origin, Size<T>.Empty);
    }
}
