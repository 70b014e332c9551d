/*
 * Exposes a chart's bar settings to the renderer by reading the wrapped model on each access. Only
 * Overlap gets a fallback value.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	internal class BarOption : IBarOption
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.DV.BarOption _chartBar;

		public BarOption(GrapeCity.QuaveRen.PageReportModel.DV.BarOption chartBar)
		{
			_chartBar = chartBar;
		}

		public double? BottomWidth => _chartBar.BottomWidth;

		public double? NeckHeight => _chartBar.NeckHeight;

		/// <summary>
		/// A missing Overlap reads as 0, so null gives 0.0. The width and neck values stay nullable
		/// and are passed on as they are.
		/// </summary>
		public double Overlap => _chartBar.Overlap ?? 0;

		public double? TopWidth => _chartBar.TopWidth;

		public double? Width => _chartBar.Width;
	}
}
