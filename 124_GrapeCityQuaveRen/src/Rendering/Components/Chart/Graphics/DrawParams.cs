/*
 * Immutable pair of an item index and a coordinate reverser, fixed by the constructor.
 */
using System.CodeDom.Compiler;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	internal sealed class DrawParams
	{
		public readonly int ItemIndex;
		public readonly IDrawCoordReverser CoordReverser;
		public DrawParams(int itemIndex, IDrawCoordReverser coordReverser)
		{
			ItemIndex = itemIndex; CoordReverser = coordReverser;
		}
	}
}
