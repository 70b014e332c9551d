/*
 * Makes a series for surface charts that has no data labels: the getter and the factory return
 * null, and the setter and the clear method do nothing. Instead of per-point styling, the first
 * series in the owning SurfaceChart exposes the chart's band formats as custom data points. Each
 * point carries a clone of that band's shape properties, cleared against the chart's default band
 * format.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Charts
{
	internal class SurfaceSeries : Category2DSeries
	{
		public override DataLabels DataLabels
		{
			get
			{
				return null;
			}
			set
			{
			}
		}
		
		internal override void ClearDataLabels()
		{
		}

		internal override bool AllowAddErrorBar(ErrorBarDirection direction, out int errorbarIndex)
		{
			// With no error bars yet, adding is allowed and -1 says there is no existing bar;
			// otherwise adding is allowed only when FindErrorbar returns an index other than -1.
			if (ErrorBarsList.Length == 0)
			{
				errorbarIndex = -1;
				return true;
			}
			errorbarIndex = this.FindErrorbar(direction);
			return errorbarIndex != -1;
		}

		private protected override DataLabels CreateDataLabels()
		{
			return null;
		}

		private protected override Series CreateInstance()
		{
			return new SurfaceSeries();
		}

		internal override void InitializeVaryColorDataPoints(ChartObject chartObject, Chart chart, ChartType? chartType, int seriesIndex)
		{
		}

		internal override int PickUpCustomDataPointCount(Chart ownerChart)
		{
			SurfaceChart surfaceChart = (SurfaceChart)ownerChart;
			// Only the series at index 0 reports the band formats, so they are counted once for
			// the chart and not again for each later series.
			if (surfaceChart.GetSeriesIndex(this) == 0)
			{
				return surfaceChart.BandFormats.ItemCount;
			}
			return 0;
		}

		internal override DataPoint GetPickUpCustomDataPoint(ChartObject chartObject, Chart ownerChart, Chart targetChart, int index)
		{
			SurfaceChart surfaceChart = (SurfaceChart)ownerChart;
			DataPoint dataPoint = new DataPoint();
			dataPoint.Index = index;
			GrapeCity.Spreadsheet.Drawing.ShapeProperties shapeProperties = surfaceChart.BandFormats.GetBandFormat(index).ShapeProperties?.Clone(false);
			if (shapeProperties != null)
			{
				GrapeCity.Spreadsheet.Drawing.ShapeProperties defaultBandFormat = surfaceChart.GetDefaultBandFormat(chartObject);
				if (defaultBandFormat != null)
				{
					// ClearInitFormat gets the default band format and whether the target chart
					// supports the data-point line style; with no default, the clone is kept as it
					// is.
					shapeProperties = this.ClearInitFormat(chartObject, shapeProperties, defaultBandFormat, targetChart.SupportChartElementStyle(ChartElement.DataPointLine));
				}
				dataPoint.ShapeProperties = shapeProperties;
			}
			return dataPoint;
		}
	}
}
