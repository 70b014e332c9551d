/*
 * Holds a chart's legend options as designer components created through the chart's designer host.
 * Each one is initialized with its option, the parent item and the chart's verbs, and removal
 * through the UI is refused.
 */
using GrapeCity.QuaveRen.PageReportModel.DV;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	sealed class LegendCollection : HostedDesignCollection<LegendOption, LegendDesigner>
	{
		readonly ReportItem _parent;

		DvChartDesigner _chart;

		public LegendCollection(Collection<LegendOption> legends, ReportItem parent, DvChartDesigner chart)
		{
			_parent = parent;
			_chart = chart;
			Initialize(legends);
		}

		public override LegendDesigner CreateDesigner(LegendOption item)
		{
			// The name uses the current Count, so with Count 0 and a site named Chart1 this yields
			// Chart1_Legend0.
			string name = _parent.Site.Name + "_Legend" + Count.ToString();

			LegendDesigner designer = _chart.DesignerHost.CreateComponent(typeof(LegendDesigner), name) as LegendDesigner;
			designer.Initialize(item, _parent, _chart.Verbs);
			return designer;
		}

		// disallow deleting legends from ui
		public override bool CanRemove(object o)
		{
			return false;
		}
	}
}
