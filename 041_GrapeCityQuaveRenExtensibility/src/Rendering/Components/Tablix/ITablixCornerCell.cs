/*
 * A corner cell exposing only its contents, with their spans and item.
 */
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ITablixCornerCell
	{
		ICellContents CellContents
		{
			get;
		}
	}
}
