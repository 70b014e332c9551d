/*
 * The header returned by ITablixMember.TablixHeader: its size as a Length and its cell contents.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ITablixHeader
	{
		GrapeCity.QuaveRen.Extensibility.Definition.Components.Length Size
		{
			get;
		}

		ICellContents CellContents
		{
			get;
		}
	}
}
