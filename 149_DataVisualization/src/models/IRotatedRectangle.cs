/*
 * A rectangle given by its center, size and rotation angle.
 */
using System.Drawing;

namespace DataVisualization.models
{
	internal interface IRotatedRectangle
	{
		PointF center { get; }
		SizeF size { get; }
		double angle { get; }
	}
}
