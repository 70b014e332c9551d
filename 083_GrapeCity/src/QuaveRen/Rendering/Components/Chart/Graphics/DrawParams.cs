/*
 * Immutable pair of an item index and an IDrawCoordReverser; a ShapeArea stores one per mapped
 * region.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	internal sealed class DrawParams
	{
		public readonly int ItemIndex;
		public readonly IDrawCoordReverser CoordReverser;
		public DrawParams(int itemIndex, IDrawCoordReverser coordReverser)
		{
			ItemIndex = itemIndex;
			CoordReverser = coordReverser;
		}
	}
}
