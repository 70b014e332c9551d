/*
 * Gathers one instance of each chart element kind behind plain properties: plot area, floor, data
 * series, data point, axis link and scatter element. There is no constructor body or Clone, so
 * every slot starts null until it is assigned.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
	internal class ChartElementSet
	{
		private ChartPlotArea plotArea;

		private ChartFloor floor;

		private ChartDataSeries dataSeries;

		private ChartDataPoint dataPoint;

		private ChartAxisLink axisLink;

		private ChartScatterElement scatterElement;

		public ChartPlotArea PlotArea
		{
			get
			{
				return this.plotArea;
			}
			set
			{
				this.plotArea = value;
			}
		}

		public ChartFloor Floor
		{
			get
			{
				return this.floor;
			}
			set
			{
				this.floor = value;
			}
		}

		public ChartDataSeries DataSeries
		{
			get
			{
				return this.dataSeries;
			}
			set
			{
				this.dataSeries = value;
			}
		}

		public ChartDataPoint DataPoint
		{
			get
			{
				return this.dataPoint;
			}
			set
			{
				this.dataPoint = value;
			}
		}

		public ChartAxisLink AxisLink
		{
			get
			{
				return axisLink;
			}
			set
			{
				axisLink = value;
			}
		}

		public ChartScatterElement ScatterElement
		{
			get
			{
				return scatterElement;
			}
			set
			{
				scatterElement = value;
			}
		}
	}
}
