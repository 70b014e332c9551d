/*
 * Mutable generic coordinate pair. Origin holds default(T) for both values, e.g. (0, 0) for int,
 * and the debugger shows the point as [X, Y].
 */
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Layout
{
    [DebuggerDisplay("[{X}, {Y}]")]
    public struct Point<T> where T : struct
    {
        public T X { get; set; }
        public T Y { get; set; }

        public static readonly Point<T> Origin = new Point<T>(default(T), default(T));

        public Point(T x, T y) : this()
        {
            this.X = x;
            this.Y = y;
        }
    }
}
