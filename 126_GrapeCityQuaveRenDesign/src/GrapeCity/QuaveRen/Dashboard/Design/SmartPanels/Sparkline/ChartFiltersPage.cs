/*
 * Sparkline filters page that passes the report item's site and a custom data filters provider to
 * the shared base.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels.Sparkline
{
	internal sealed class ChartFiltersPage : FiltersPageBase
	{
		public ChartFiltersPage(SparklineChartDesigner designer)
			: base(
				  designer.ReportItem.Site,
				  new CustomDataFiltersPropertyProvider(designer.ReportItem))
		{
		}
	}
}
