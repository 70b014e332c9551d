/*
 * Represents a chart's series lines, with a border created on first access and removal done by
 * detaching from the owning chart.
 */
namespace GrapeCity.SharpCells.Implementation.Charts
{
	internal class SeriesLines
	{
		private WorkbookData workbook;
		private ChartData chart;
		internal IBorders border;

		public SeriesLines(WorkbookData workbook, ChartData chart)
		{
			this.workbook = workbook;
			this.chart = chart;
		}
		public IBorders Border
		{
			get
			{
				// The border is created on first request and reused afterwards.
				if (border == null)
				{
					border = new Border(this.workbook);
				}
				return border;
			}
		}

		public string Name 
		{
			get 
			{
				return "SeriesLines";
			}
		}

		public void Delete()
		{
			// Detaches by clearing the chart's reference, and this object is left unchanged.
			chart.seriesLines = null;
		}
	}
}
