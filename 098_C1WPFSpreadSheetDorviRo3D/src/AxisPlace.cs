using System.Windows;

namespace C1.WPF.SpreadSheet.DorviRo3D
{
	/// <summary>
	/// Where an axis is drawn on the screen: the edge of the cube from Point1 (the minimum) to
	/// Point2 (the maximum), and the centre of the cube, away from which labels are put. For the
	/// axis drawn on the far faces, Offset1 and Offset2 run across those faces for grid lines.
	/// </summary>
	internal class AxisPlace
	{
		internal Point Point1 { get; set; }

		internal Point Point2 { get; set; }

		internal Point Center { get; set; }

		internal Point Offset1 { get; set; }

		internal Point Offset2 { get; set; }
	}
}
