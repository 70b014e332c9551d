/*
 * The tablix corner as a collection of corner rows, each holding corner cells.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ITablixCorner
	{
		IItemCollection<ITablixCornerRow> RowCollection
		{
			get;
		}
	}
}
