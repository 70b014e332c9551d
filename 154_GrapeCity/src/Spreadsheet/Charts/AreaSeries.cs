/*
 * Represents one area-chart series and holds its own picture options, data labels, custom data
 * points and trendlines on top of the category series base. It plugs into the shared line painter
 * through ILineSeries and IMarkerSeries but reports no smoothing, no marker and no category value
 * function, and it closes each painted outline into a filled path. ImportNode and ExportNode map
 * the series XML children to these fields. Clone and PickUpFrom copy them, and Delete drops them.
 */
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Localization;
using System;
using System.Xml;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Charts
{
	internal class AreaSeries : Category2DSeries, ILineSeries, IMarkerSeries
	{
		private PictureOptions _pictureOptions;

		/// <summary>
		/// Custom data points in import order. ExportDataPoints writes them out.
		/// </summary>
		private DynamicArray<DataPoint> _dataPointList;

		/// <summary>
		/// When this is null, nothing is exported. DataLabels.NoLabel, set by ClearDataLabels, is
		/// non-null and is still exported.
		/// </summary>
		private DataLabels _dLbls;

		private DynamicArray<Trendline> _trendlineList;

		/// <summary>
		/// The setter discards the value, so reads stay false and the line painter never smooths an
		/// area series.
		/// </summary>
		bool ILineSeries.Smooth
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		Marker IMarkerSeries.Marker
		{
			get
			{
				return null;
			}
		}

		public AreaSeries()
		{
			this._trendlineList = new DynamicArray<Trendline>(0);
			this._dataPointList = new DynamicArray<DataPoint>(0);
		}

		internal override bool AllowAddErrorBar(ErrorBarDirection direction, out int errorbarIndex)
		{
			// With no error bars yet, adding is allowed and the index is -1. Otherwise it is
			// allowed only when FindErrorbar returns an index other than -1 for the direction, and
			// that index is handed back.
			if (this.ErrorBarsList._size == 0)
			{
				errorbarIndex = -1;
				return true;
			}
			errorbarIndex = this.FindErrorbar(direction);
			return errorbarIndex != -1;
		}

		private protected override void PickUpErrorBar(ChartObject chartObj, Series sourceSeries)
		{
			// The BarSeries helper updates this series' error bar list by reference before the
			// base class picks up the rest.
			BarSeries.PickUpErrorBar(ref this._errorBarsList, this, chartObj, sourceSeries.ErrorBarsList);
			base.PickUpErrorBar(chartObj, sourceSeries);
		}

		internal override void Delete(Chart owner = null)
		{
			// The fields local to this class are dropped before the base deletion runs.
			this._pictureOptions = null;
			this._dLbls = null;
			this._dataPointList.Clear();
			this._trendlineList.Clear();
			base.Delete(owner);
		}

		public Func<int, double> CatValueFn
		{
			get
			{
				return null;
			}
		}

		internal override int TrendlineCount
		{
			get
			{
				return this._trendlineList._size;
			}
		}

		public override DataLabels DataLabels
		{
			get
			{
				return this._dLbls;
			}
			set
			{
				this._dLbls = value;
			}
		}

		internal override void ClearDataLabels()
		{
			this._dLbls = DataLabels.NoLabel;
		}

		/// <summary>
		/// The new labels are stored on the series and also returned, so later reads of DataLabels
		/// see the same instance.
		/// </summary>
		private protected override DataLabels CreateDataLabels()
		{
			return this._dLbls = new DataLabels();
		}

		internal override Trendline GetTrendline(int index)
		{
			// The inner array is read directly, so the index must be below TrendlineCount.
			return this._trendlineList._innerArray[index];
		}

		void ILineSeries.OnPaintEndPoint(FreeFormBuilder builder, double baseY)
		{
			int nodeCount = builder.NodeCount;
			// With fewer than four nodes, the builder's path is left open and nothing is closed.
			if (nodeCount >= 4)
			{
				Shape shape = null;
				builder.ClosePath(ref shape, 0, false);
			}
		}

		LineSeriesShape ILineSeries.CreateSeriesShape(ShapeProperties spPr, AutoShapeType shapeType, int chartIndex, int seriesIndex)
		{
			return new AreaSeriesShape(chartIndex, seriesIndex, spPr, shapeType);
		}

		internal override void AddTrendline(Trendline trendline)
		{
			this._trendlineList.Add(trendline);
		}

		internal override void HideTrendline()
		{
			this._trendlineList.Clear();
		}

		internal override void RemoveTrendline(int index)
		{
			this._trendlineList.RemoveAt(index);
		}

		internal override string GetDataPointTooltip(ChartHitTestResult chartHitTestResult)
		{
			ChartObject chartObjectHit = chartHitTestResult.ChartObjectHit;
			Chart chartHit = chartHitTestResult.ChartHit;
			int dataPointIndex = chartHitTestResult.DataPointIndex;
			string seriesDisplayName = chartObjectHit.GetSeriesDisplayName(chartHitTestResult);
			string pointDisplayName = chartObjectHit.GetPointDisplayName(chartHit, this, dataPointIndex, -1);
			// The series display name and the point display name fill the localized format in that
			// order.
			string localizedText = Localizer.Chart.GetLocalizedText("Tooltip.AreSeries.DataPoint", null);
			return string.Format(localizedText, seriesDisplayName, pointDisplayName);
		}

		internal override void ShowTrendline(ChartObject chartObject, bool displayEquation, bool displayRSqure)
		{
			// A default trendline is added only when none exists. Later calls neither add a second
			// one nor change the equation and R-squared flags of the existing one.
			if (this._trendlineList._size == 0)
			{
				Trendline trendline = Trendline.CreateDefaultTrendline(chartObject, this);
				trendline.SetDisplayEquation(chartObject, displayEquation);
				trendline.SetDisplayRSquare(chartObject, displayRSqure);
				this._trendlineList.Add(trendline);
			}
		}

		internal override void AddDataPoint(DataPoint dataPoint)
		{
			this._dataPointList.Add(dataPoint);
		}

		internal override void ClearCustomDataPoints()
		{
			this._dataPointList.Clear();
		}

		private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context)
		{
			string text = reader.LocalName;
			string text2 = text;
			// A null local name falls through to the base import.
			if (text2 != null)
			{
				if (!(text2 == "pictureOptions"))
				{
					if (!(text2 == "dPt"))
					{
						if (!(text2 == "dLbls"))
						{
							if (!(text2 == "trendline"))
							{
								if (!(text2 == "errBars"))
								{
									base.ImportNode(reader, packagePart, context);
									return;
								}
								ErrorBars errorBars = new ErrorBars();
								errorBars.Import(reader, packagePart, context);
								// The -1 index is passed to AddErrorBar together with the imported
								// bars.
								this.AddErrorBar(errorBars, -1);
								return;
							}
							else
							{
								Trendline trendline = new Trendline();
								trendline.Import(reader, packagePart, context);
								this.AddTrendline(trendline);
							}
						}
						else
						{
							(this._dLbls = new DataLabels()).Import(reader, packagePart, context);
						}
					}
					else
					{
						DataPoint dataPoint = new DataPoint();
						dataPoint.Import(reader, packagePart, context);
						this.AddDataPoint(dataPoint);
					}
				}
				else
				{
					(this._pictureOptions = new PictureOptions()).Import(reader);
				}
				// Every element handled above ends here, so the base import runs only for a null
				// name or for elements not listed here.
				return;
			}
			base.ImportNode(reader, packagePart, context);
		}

		private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
		{
			// The order is pictureOptions, dPt, dLbls, trendline. The base class then writes its
			// own elements after these.
			if (this._pictureOptions != null)
			{
				this._pictureOptions.Export(writer, packagePart, context, prefix);
			}
			BarSeries.ExportDataPoints(this._dataPointList, this, writer, packagePart, context, parent, ref rImageId, prefix);
			if (this._dLbls != null)
			{
				this._dLbls.Export(writer, packagePart, context, parent, chart, ref rImageId, prefix, "dLbls");
			}
			int size = this._trendlineList._size;
			for (int i = 0; i < size; i++)
			{
				this._trendlineList._innerArray[i].Export(writer, packagePart, context, parent, ref rImageId, prefix);
			}
			base.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);
		}

		internal override void PickUpFrom(ChartObject chartObj, Worksheet worksheet, Series series)
		{
			Chart chartFromSeries = chartObj.PlotArea.GetChartFromSeries(this);
			// Trendlines are taken over only when the source has some and the owning chart is
			// either not found or supports them. For example, a Stacked area chart keeps its own
			// list.
			if (series.TrendlineCount > 0 && (chartFromSeries == null || chartFromSeries.SupportTrendline()))
			{
				// The source's trendline array is cloned, so each series holds its own list.
				this._trendlineList = series.Trendlines.Clone();
			}
			base.PickUpFrom(chartObj, worksheet, series);
		}

		internal override DynamicArray<Trendline> Trendlines
		{
			get
			{
				return this._trendlineList;
			}
		}

		Marker IMarkerSeries.GetPaintingMarker(ChartPaintingContext context, IDrawingContext drawingContext, Chart owner, int markerIndex)
		{
			return null;
		}

		ShapeProperties ILineSeries.GetPaintingDataPointSpPr(ChartPaintingContext context, Chart owner, int index)
		{
			// The count of number values is passed in along with the index, so the owner can
			// resolve the shape properties of that point.
			return owner.GetDataPointSpPr(context, this, null, index, base.GetNumberValues().Count, -1, true);
		}

		private protected override Series CreateInstance()
		{
			return new AreaSeries();
		}

		internal override Series Clone(ChartObject chartObject)
		{
			AreaSeries areaSeries = (AreaSeries)base.Clone(chartObject);
			// Picture options, data labels, trendlines and data points are all cloned, so the copy
			// shares none of these objects with the original.
			areaSeries._pictureOptions = ((this._pictureOptions != null) ? this._pictureOptions.Clone() : null);
			DataLabels dLbls = this._dLbls;
			areaSeries._dLbls = ((dLbls != null) ? ((DataLabels)dLbls.Clone(true, true)) : null);
			areaSeries._trendlineList = this._trendlineList.Clone();
			areaSeries._dataPointList = this._dataPointList.Clone();
			return areaSeries;
		}
	}
}
