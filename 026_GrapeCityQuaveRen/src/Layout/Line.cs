namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Represents linear segment objects on 2D-plane.
	/// </summary>
	public class Line<T> where T : struct
	{
		/// <summary>
		/// Creates instance of the segment.
		/// </summary>
		/// <param name="p1">The first point of the segment.</param>
		/// <param name="p2">The last point of the segment.</param>
		public Line(Point<T> p1, Point<T> p2)
		{
			// The order of the points sets the direction; P1 is the start and P2 is the end.
			P1 = p1;
			P2 = p2;
		}

		/// <summary>
		/// Gets point which is the starting point of the segment.
		/// </summary>
		public Point<T> P1 { get; private set; }

		/// <summary>
		/// Gets point which is the ending point of the segment.
		/// </summary>
		public Point<T> P2 { get; private set; }
	}
}
