/*
 * Passes a plot's tooltip template through to the renderer unchanged; no evaluator is involved.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Component
{
	internal class TooltipConfig : ITooltipConfig
	{
		private readonly GrapeCity.QuaveRen.PageReportModel.DV.TooltipConfig _plotConfigTooltip;

		public TooltipConfig(GrapeCity.QuaveRen.PageReportModel.DV.TooltipConfig plotConfigTooltip)
		{
			_plotConfigTooltip = plotConfigTooltip;
		}

		public string Template => _plotConfigTooltip.Template;
	}
}
