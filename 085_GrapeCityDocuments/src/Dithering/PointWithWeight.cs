/*
 * Bundles a PointF position with two float weights; the static Empty field holds the default
 * value, with zero position and zero weights.
 */
using System.Drawing;

namespace GrapeCity.Documents.Dithering
{
	internal struct PointWithWeight
	{
		internal PointF Position;

		internal float Weight1;

		internal float Weight2;

		internal static PointWithWeight Empty;

		internal PointWithWeight(float x, float y, float weight1, float weight2)
		{
			this.Position = new PointF(x, y);
			this.Weight1 = weight1;
			this.Weight2 = weight2;
		}
	}
}
