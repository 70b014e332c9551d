/*
 * A body column, exposing only its width as a Length value.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ITablixColumn
	{
		GrapeCity.QuaveRen.Extensibility.Definition.Components.Length Width
		{
			get;
		}
	}
}
