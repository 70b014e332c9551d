/*
 * Arc step of a shape path: two radii plus start, swing and end angles, and Clone copies every
 * field into a new instance.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
	internal class PathArcCommand : PathCommand
	{
		public double RadiusX;

		public double RadiusY;

		public double StartAngle;

		public double SwingAngle;

		public double EndAngle;

		public override PathCommand Clone()
		{
			return new PathArcCommand
			{
				Kind = Kind,
				RadiusX = RadiusX,
				RadiusY = RadiusY,
				StartAngle = StartAngle,
				SwingAngle = SwingAngle,
				EndAngle = EndAngle
			};
		}
	}
}
