using System.Diagnostics;
using GrapeCity.QuaveRen.Core.Rendering;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Represents point (i.e. position object) on 2D space.
	/// </summary>
	/// <typeparam name="T">The type of coordinate values.</typeparam>
	[DebuggerDisplay("[{X}, {Y}]")]
	public struct Point<T> where T : struct
	{
		/// <summary>
		/// Provides absolute zero position.
		/// </summary>
		public static readonly Point<T> Origin = new Point<T>();

		/// <summary>
		/// Gets X coordinate.
		/// </summary>
		public T X { get; set; }

		/// <summary>
		/// Gets Y coordinate.
		/// </summary>
		public T Y { get; set; }

		/// <summary>
		/// Initializes a new instance of the Point struct with the X and Y coordinates of the new Point.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		public Point(T x, T y)
		{
			X = x;
			Y = y;
		}
	}
}
