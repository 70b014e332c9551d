/*
 * A corner row: the collection of corner cells it contains.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ITablixCornerRow
	{
		IItemCollection<ITablixCornerCell> CellCollection
		{
			get;
		}
	}
}
