/*
 * Exposes a DisplayFlags object as pivot-chart options, and ChartImpl builds it from SeriesFlags.
 * Each option reads and writes one flag: report filter to ShowValue, legend to ShowCategory, axis
 * to ShowSeriesName, value to ShowPercent, all to ShowBubbleSize, and expand/collapse to
 * ShowLeaderLines.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class PivotOptionsImpl : IPivotOptions
	{
		readonly DisplayFlags obj;

		public PivotOptionsImpl(DisplayFlags obj)
		{
			this.obj = obj;
		}

		public bool ShowReportFilterFieldButtons { get => obj.ShowValue; set => obj.ShowValue = value; }

		public bool ShowLegendFieldButtons { get => obj.ShowCategory; set => obj.ShowCategory = value; }

		public bool ShowAxisFieldButtons { get => obj.ShowSeriesName; set => obj.ShowSeriesName = value; }

		public bool ShowValueFieldButtons { get => obj.ShowPercent; set => obj.ShowPercent = value; }

		public bool ShowAllFieldButtons { get => obj.ShowBubbleSize; set => obj.ShowBubbleSize = value; }

		public bool ShowExpandCollapseEntireFieldButtons { get => obj.ShowLeaderLines; set => obj.ShowLeaderLines = value; }
	}
}
