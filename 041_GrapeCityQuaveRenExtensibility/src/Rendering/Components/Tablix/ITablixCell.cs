/*
 * A body cell that is also a render component and service provider, exposing its contents, data
 * element name and output setting.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix
{
	public interface ITablixCell : IRenderComponent, System.IServiceProvider
	{
		ICellContents CellContents
		{
			get;
		}

		string DataElementName
		{
			get;
		}

		DataElementOutput DataElementOutput
		{
			get;
		}
	}
}
