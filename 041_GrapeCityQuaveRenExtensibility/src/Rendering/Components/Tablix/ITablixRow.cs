/*
 * A body row that is also a render component and service provider, exposing its cells and its
 * height as a Length value.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ITablixRow: IRenderComponent, System.IServiceProvider
	{
		IItemCollection<ITablixCell> Cells
		{
			get;
		}

		GrapeCity.QuaveRen.Extensibility.Definition.Components.Length Height
		{
			get;
		}
	}
}
