/*
 * Rendering-side cover flow holding a navigation item and a slider, either built from the model
 * with the rendering context and data scope or passed in as existing components.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal class CoverFlow : ICoverFlow
	{
		public CoverFlow(IReportRenderingContext context, PageReportModel.CoverFlow coverFlow, IDataScopeInternal dataScope)
		{
			NavigationItem = new NavigationItem(context, coverFlow.NavigationItem, dataScope);
			Slider = new Slider(coverFlow.Slider);
		}

		/// <summary>
		/// Lets a caller assemble a cover flow from existing components without a model definition.
		/// </summary>
		public CoverFlow(INavigationItem navigationItem, ISlider slider)
		{
			NavigationItem = navigationItem;
			Slider = slider;
		}

		public INavigationItem NavigationItem { get; private set; }

		public ISlider Slider { get; private set; }
	}
}
