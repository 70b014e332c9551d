/*
 * Draws and exports a plain 2D area chart. Painting goes through the shared line-chart painter
 * with the area series type, and any extra shapes it returns become children of the main shape.
 * Export writes the chart under the areaChart element name, and the grouping decides which
 * ChartType is reported. The other members turn off data point selection, data-label position
 * export and styling of the data-point-line element.
 */
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.CalcEngine;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
	internal sealed class AreaChart : AreaChartBase
	{
		internal override int ComboOrder
		{
			get
			{
				return 1;
			}
		}

		internal override bool TruncateCategoryDateAxisIndex
		{
			get
			{
				return false;
			}
		}

		internal override ChartElementShape Paint(ChartPaintingContext context, IDrawingContext drawingContext)
		{
			DynamicArray<ChartElementShape> dynamicArray;
			// The generic line-chart painter is reused with AreaSeries, this chart's axis ids and
			// grouping; the out array receives shapes returned apart from the main one.
			ChartElementShape chartElementShape = LineChart.PaintChart<AreaSeries>(context, drawingContext, this, this.ValueAxisId, this.CategoryAxisId, false, false, false, this.Grouping, out dynamicArray, false);
			// Only the first _size entries of the inner array are valid, so the loop runs up to
			// that count and not to the array length.
			if (dynamicArray._size > 0)
			{
				int size = dynamicArray._size;
				for (int childIndex = 0; childIndex < size; childIndex++)
				{
					chartElementShape.AddChild(dynamicArray._innerArray[childIndex]);
				}
			}
			return chartElementShape;
		}

		internal override bool SupportExportDataLabelPosition()
		{
			return false;
		}

		internal override void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			this.ExportCore(writer, packagePart, context, parent, ref rImageId, "areaChart", prefix);
		}

		internal override ChartType GetChartType(ChartObject chartObject, Series series)
		{
			switch (this._grouping)
			{
				case Grouping.Standard:
				// Percent has no area-specific chart type and reports plain Area, the same as
				// Standard and any unlisted grouping.
				case Grouping.Percent:
				{
					return ChartType.Area;
				}
				case Grouping.Stacked:
				{
					return ChartType.AreaStacked;
				}
				case Grouping.Stacked100:
				{
					return ChartType.AreaStacked100;
				}
				default:
				{
					return ChartType.Area;
				}
			}
		}

		internal override bool CanSelectDataPoint()
		{
			return false;
		}

		private protected override Chart<AreaSeries> CreateInstance()
		{
			return new AreaChart();
		}

		internal override bool SupportChartElementStyle(ChartElement element)
		{
			return element != ChartElement.DataPointLine;
		}
	}
}
