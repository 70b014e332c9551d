/*
 * Holds a fixed pair of horizontal and vertical radii for one rounded corner.
 */
namespace GrapeCity.QuaveRen.Core.Document.Support
{
	internal struct CornerRadius
	{
		public readonly float RadiusX;
		public readonly float RadiusY;

		public CornerRadius(float radiusX, float radiusY)
		{
			this.RadiusX = radiusX;
			this.RadiusY = radiusY;
		}
	}
}
