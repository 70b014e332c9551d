using System.Windows;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	/// <summary>
	/// A contour line across a triangle on the screen. ID tells which corner of the triangle lies
	/// alone on one side of the level (1 to 6), so the band to the next level can be closed.
	/// </summary>
	internal class Line2D
	{
		internal Point Point1 { get; set; }

		internal Point Point2 { get; set; }

		internal int ID { get; set; }
	}
}
