/*
 * Holds the bar-specific settings of a chart series on top of Category2DSeries. These are the
 * invert-if-negative flag and its inverted solid fill, custom data points kept by index,
 * trendlines, data labels, picture options and the bar shape. Import sends known child elements
 * through ImportNode and one extension block through ReadExt. Export writes those children in a
 * fixed order with the shape last, and ExportExt writes the inverted fill as an extension.
 * PickUpFrom, PickUpErrorBar and PickUpDataPoint copy state in from another series, and Clone
 * gives the copy its own lists and formats through their Clone methods.
 */
namespace GrapeCity.Spreadsheet.Charts;

using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Drawing;
using System.Xml;


internal class BarSeries : Category2DSeries
{
	private protected override Series CreateInstance() => new BarSeries();

	/// <summary>
	/// A new series starts with invertIfNegative on and empty point and trendline lists; Initialize
	/// later turns the flag off and drops the inverted fill.
	/// </summary>
	public BarSeries() {
		BarShape = BarShape.Unspecified;
		_invertIfNegative = true;
		_trendlineList = new DynamicArray<Trendline>(0);
		_dataPoints = new DynamicArray<DataPoint>(0);
	}

	private protected override bool IgnoreErrorBarDirection => true;

	/// <summary>
	/// Fills this series' error bar list from the source list through the static helper, then lets
	/// the base class run its own pickup.
	/// </summary>
	private protected override void PickUpErrorBar(ChartObject chartObj, Series sourceSeries) {
		PickUpErrorBar(ref _errorBarsList, this, chartObj, sourceSeries.ErrorBarsList);
		base.PickUpErrorBar(chartObj, sourceSeries);
	}

	/// <summary>
	/// Copies at most one error bar, and nothing when the source list is empty or the chart owning
	/// the target series is 3D. With one entry, its direction is forced to Y before it is added.
	/// With two, the first is taken unless it is the X bar, so [X, Y] yields Y and [Y, X] yields Y.
	/// Three or more entries add nothing.
	/// </summary>
	internal static void PickUpErrorBar(
			ref DynamicArray<ErrorBars> targetErrorBars,
			Series targetSeries,
			ChartObject chartObj, DynamicArray<ErrorBars> sourceErrorBars) {
		var size = sourceErrorBars._size;
		if (size <= 0) {
			return;
		}
		var c = chartObj.PlotArea.GetChartFromSeries(targetSeries);
		if (c.Is3D) {
			return;
		}

		switch (size) {
		case 1:
			var a = sourceErrorBars._innerArray[0];
			a.ErrorDirection = ErrorBarDirection.Y;
			targetErrorBars.Add(a);
			break;
		case 2:
			a = sourceErrorBars._innerArray[0];
			if (a.ErrorDirection == ErrorBarDirection.X) {
				a = sourceErrorBars._innerArray[1];
			}
			targetErrorBars.Add(a);
			break;
		}
	}
	/// <summary>
	/// With no error bars yet, adding is allowed and the index is -1. Otherwise adding is allowed
	/// only when FindErrorbar finds a bar for that direction, and its index is returned.
	/// </summary>
	internal override bool AllowAddErrorBar(ErrorBarDirection direction, out int errorbarIndex) {
		if (ErrorBarsList._size == 0) {
			errorbarIndex = -1;
			return true;
		}
		errorbarIndex = FindErrorbar(direction);
		return errorbarIndex != -1;
	}

	/// <summary>
	/// Clears every bar-specific setting and turns invertIfNegative off before the base deletion
	/// runs.
	/// </summary>
	internal override void Delete(Chart owner = null) {
		_dLbls = null;
		_invertIfNegative = false;
		_pictureOptions = null;
		_invertSolidFillFmt = null;
		_dataPoints.Clear();
		_trendlineList.Clear();
		base.Delete(owner);
	}

	#region DataLabels
	public override DataLabels DataLabels {
		get { return _dLbls; }
		set { _dLbls = value; }
	}

	/// <summary>
	/// Assigns DataLabels.NoLabel rather than null, so the getter returns that value instead of
	/// null.
	/// </summary>
	internal override void ClearDataLabels() {
		_dLbls = DataLabels.NoLabel;
	}

	private protected override DataLabels CreateDataLabels() => _dLbls = new DataLabels();

	DataLabels _dLbls;
	#endregion

	#region InvertIfNegative
	internal bool InvertIfNegative => _invertIfNegative;

	/// <summary>
	/// Stores the series flag and pushes it onto every custom point already present. Points created
	/// later by GetDataPoint take the flag through their constructor.
	/// </summary>
	internal void SetInvertIfNegative(bool value) {
		_invertIfNegative = value;
		var c = _dataPoints._size;
		var a = _dataPoints._innerArray;
		for (var i = 0; i < c; ++i) {
			a[i].InvertIfNegative = value;
		}
	}

	bool _invertIfNegative;
	#endregion

	#region InvertSolidFill

	internal ShapeProperties InvertSolidFill => _invertSolidFillFmt;

	/// <summary>
	/// The inverted color depends on the series fill. A solid fill gives the stored inverted fill's
	/// color, or the Window brush color when none is stored. A pattern fill gives its background
	/// color. Any other fill gives SchemeColor.Default.
	/// </summary>
	internal SchemeColor GetInvertColor() {
		var b = seriesShapeProperties._fill;
		if (b is SolidColorBrush) {
			var sFill = _invertSolidFillFmt;
			return sFill == null ? Brushes.Window.GetColor() : sFill._fill.GetColor();
		}
		var pFill = b as PatternBrush;
		if (pFill != null)
			return pFill.backgroundColor;
		return SchemeColor.Default;
	}

	/// <summary>
	/// Mirrors GetInvertColor. A solid fill stores the color in the inverted fill format, which is
	/// created on first use. A pattern fill is rebuilt with the same preset and foreground and the
	/// new background. Any other fill becomes Brush.Empty. In every case invertIfNegative ends up
	/// on.
	/// </summary>
	internal void SetInvertColor(SchemeColor color) {
		var b = seriesShapeProperties._fill;
		if (b is SolidColorBrush) {
			var sFill = _invertSolidFillFmt;
			if (sFill == null)
				_invertSolidFillFmt = sFill = new ShapeProperties(false);
			sFill._fill = new SolidColorBrush(color);
		} else {
			var pFill = b as PatternBrush;
			if (pFill != null) {
				seriesShapeProperties._fill = new PatternBrush(pFill.presetType, color, pFill.foregroundColor);
			} else {
				seriesShapeProperties._fill = Brush.Empty;
			}
		}

		_invertIfNegative = true;
	}

	ShapeProperties _invertSolidFillFmt;
	#endregion

	#region Trendline

	internal override int TrendlineCount => _trendlineList._size;

	internal override Trendline GetTrendline(int index) => _trendlineList._innerArray[index];

	internal override DynamicArray<Trendline> Trendlines => _trendlineList;

	 internal BarShape BarShape { get; set; }

	internal override void AddTrendline(Trendline trendline) {
		_trendlineList.Add(trendline);
	}

	internal override void HideTrendline() {
		_trendlineList.Clear();
	}

	internal override void RemoveTrendline(int index) {
		_trendlineList.RemoveAt(index);
	}

	/// <summary>
	/// Adds a default trendline only when the series has none. If trendlines already exist, nothing
	/// changes, including their equation and R-squared display.
	/// </summary>
	internal override void ShowTrendline(ChartObject chartObject, bool displayEquation, bool displayRSqure) {
		if (_trendlineList._size == 0) {
			var trendline = Trendline.CreateDefaultTrendline(chartObject, this);
			trendline.SetDisplayEquation(chartObject, displayEquation);
			trendline.SetDisplayRSquare(chartObject, displayRSqure);
			_trendlineList.Add(trendline);
		}
	}

	DynamicArray<Trendline> _trendlineList;
	#endregion

	#region DataPoint

	/// <summary>
	/// Relies on _dataPoints being ordered by point index. A miss gives a negative pos whose
	/// complement is the insertion position. For example, with points at indexes 1 and 5, asking
	/// for 3 gives pos = ~1, so the new point is inserted between them. Without create, a miss
	/// returns null.
	/// </summary>
	internal override DataPoint GetDataPoint(int index, bool create = false, Chart chart = null) {
		var pos = _dataPoints.BinarySearch(index);
		if (pos < 0) {
			// create new data point
			if (create) {
				DataPoint dataPoint = new DataPoint(_invertIfNegative);
				dataPoint.Index = index;
				_dataPoints.Insert(~pos, dataPoint);
				return dataPoint;
			}
			return null;
		}

		return _dataPoints._innerArray[pos];
	}

	internal override int GetCustomDataPointCount() => _dataPoints._size;

	internal override DataPoint GetCustomDataPoint(int index) => _dataPoints._innerArray[index];

	internal override void AddDataPoint(DataPoint dataPoint) => _dataPoints.Add(dataPoint);

	internal override void ClearCustomDataPoints() => _dataPoints.Clear();

	DynamicArray<DataPoint> _dataPoints;
	#endregion

	#region Import Export
	const string OFFICE_2007_CHART_EXT = "{6F2FDCE9-48DA-4B69-8628-5D25D57E5C99}";

	PictureOptions _pictureOptions;


	/// <summary>
	/// Consumes only the extension whose uri equals OFFICE_2007_CHART_EXT, reading its
	/// invertSolidFillFmt child and skipping other children until the end tag. It then returns
	/// true, while other uris go to the base reader.
	/// </summary>
	private protected override bool ReadExt(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context, string uri) {
		if (uri == OFFICE_2007_CHART_EXT) {
			if (!reader.IsEmptyElement) {
				while (reader.Read()) {
					var nt = reader.NodeType;
					switch (nt) {
					case XmlNodeType.Element:
						var localName = reader.LocalName;
						if (localName == "invertSolidFillFmt") {
							this.ReadInvertSolidFill(reader, packagePart, context);
							break;
						}
						OpenXmlHelper.IgnoreReadingElement(reader);
						break;
					case XmlNodeType.EndElement:
						return true;
					}
				}
			}
			return true;
		}
		return base.ReadExt(reader, packagePart, context, uri);
	}

	/// <summary>
	/// Each child element creates a new ShapeProperties, imports it and stores it in
	/// _invertSolidFillFmt. The loop returns at the next end element.
	/// </summary>
	private void ReadInvertSolidFill(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context) {
		if (reader.IsEmptyElement == false) {
			while (reader.Read()) {
				switch (reader.NodeType) {
				case XmlNodeType.Element:
					_invertSolidFillFmt = new ShapeProperties(false);
					_invertSolidFillFmt.Import(reader, packagePart, context, null);
					break;
				case XmlNodeType.EndElement:
					return;
				}
			}
		}
	}

	/// <summary>
	/// Bar-specific children are read here and anything else falls to the base importer.
	/// invertIfNegative passes true as the default to GetValAttributeAsBoolean, and dPt points are
	/// appended in document order.
	/// </summary>
	private protected override void ImportNode(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context) {
		var localName = reader.LocalName;

		switch (localName) {
		/// Invert If Negative
		case "invertIfNegative":
			_invertIfNegative = reader.GetValAttributeAsBoolean(true);
			break;

		/// Data Labels
		case "dLbls":
			_dLbls = new DataLabels();
			_dLbls.Import(reader, packagePart, context);
			break;

		/// Data Point
		case "dPt":
			var dp = new DataPoint();
			dp.Import(reader, packagePart, context);
			AddDataPoint(dp);
			break;

		case "pictureOptions":
			var pictureOptions = new PictureOptions();
			pictureOptions.Import(reader);
			_pictureOptions = pictureOptions;
			break;

		/// Bar Shape
		case "shape":
			BarShape = reader.ReadBarShape();
			break;

		/// Trendline
		case "trendline":
			var trendLine = new Trendline();
			trendLine.Import(reader, packagePart, context);
			AddTrendline(trendLine);
			break;

		default:
			base.ImportNode(reader, packagePart, context);
			break;

		}
	}

	/// <summary>
	/// invertIfNegative is written only when it is false. Children are written as invertIfNegative,
	/// pictureOptions, points, labels, trendlines, then the base nodes, with the shape after those.
	/// </summary>
	private protected override void ExportNode(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent, Chart chart,
		ref int rImageId, string prefix ="c") {

		if (_invertIfNegative == false) {
			writer.WritePropertyWithVal("invertIfNegative", "0", prefix);
		}

		if (_pictureOptions != null) {
			_pictureOptions.Export(writer, packagePart, context, prefix);
		}

		ExportDataPoints(_dataPoints, this, writer, packagePart, context, parent, ref rImageId, prefix);

		_dLbls?.Export(writer, packagePart, context, parent, chart, ref rImageId, prefix);

		for (int i = 0, count = _trendlineList.Length; i < count; ++i) {
			_trendlineList._innerArray[i].Export(writer, packagePart, context, parent, ref rImageId, prefix);
		}

		base.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);

		if (BarShape != BarShape.Unspecified) {
			ExportShape(writer, BarShape);
		}
	}

	/// <summary>
	/// Exports each custom point. When the owning chart varies colors by category, the auto color
	/// is set for each point from the color style, using the point's index and the series point
	/// count. The previous auto brush is restored after the loop.
	/// </summary>
	internal static void ExportDataPoints(DynamicArray<DataPoint> dataPoints, Series series, XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent,
		ref int rImageId, string prefix = "c") {
		var count = dataPoints.Length;
		var chartObj = parent.GraphicObject as ChartObject;
		var plotArea = chartObj.PlotArea;
		var chart = plotArea.GetChartFromSeries(series);
		var varyByCategories = chart.VaryByCategories(chartObj);
		var pointCount = series.GetDataPointCount();
		var autoBrushToRestore = varyByCategories ? context.ChartContext.AutoBrush : null;
		for (int i = 0; i < count; ++i) {
			var dp = dataPoints._innerArray[i];
			if (varyByCategories) {
				context.ChartContext.SetAutoColor(chartObj.ColorStyle.GetSchemeColor(dp.Index, pointCount));
			}
			dp.Export(writer, packagePart, context, parent, chart, series, ref rImageId, prefix);
		}
		if (varyByCategories) {
			context.ChartContext.SetAutoColor(autoBrushToRestore.GetColor());
		}
	}

	/// <summary>
	/// Writes the extension only when an inverted solid fill exists. The fill's shape properties go
	/// as spPr inside invertSolidFillFmt under the c14 prefix, and base extensions follow.
	/// </summary>
	private protected override void ExportExt(XmlWriter writer, GrapeCity.IO.Packaging.PackagePart packagePart, ExportContext context, GraphicFrame parent,
		ref int rImageId, string prefix ="c") {
		
		// ext (Chart Extensibility)
		if (_invertSolidFillFmt != null) {
			const string extPrefix = "c14";
			writer.WriteStartElement(prefix, "ext", null);
			writer.WriteAttributeString("uri", OFFICE_2007_CHART_EXT);
			writer.WriteAttributeString("xmlns", extPrefix, null, @"http://schemas.microsoft.com/office/drawing/2007/8/2/chart");

			// invertSolidFillFmt
			writer.WriteStartElement(extPrefix, "invertSolidFillFmt", null);

			_invertSolidFillFmt.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", extPrefix);

			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		base.ExportExt(writer, packagePart, context, parent, ref rImageId, prefix);
	}

	/// <summary>
	/// Maps the shape to its attribute text, where ConeToPoint and PyramidToPoint become "cone" and
	/// "pyramid". Unspecified or any unlisted value leaves val null, so nothing is written.
	/// </summary>
	internal static void ExportShape(XmlWriter writer, BarShape shape, string prefix ="c") {
		string val = null;
		switch (shape) {
		case BarShape.Box:
			val = "box";
			break;

		case BarShape.ConeToMax:
			val = "coneToMax";
			break;

		case BarShape.ConeToPoint:
			val = "cone";
			break;
		case BarShape.Cylinder:
			val = "cylinder";
			break;
		case BarShape.PyramidToMax:
			val = "pyramidToMax";
			break;
		case BarShape.PyramidToPoint:
			val = "pyramid";
			break;
		}

		if (string.IsNullOrEmpty(val) == false) {
			writer.WritePropertyWithVal("shape", val, prefix);
		}
	}
	#endregion

	#region Internal
	internal override void Initialize(int seriesIndex, ChartObject chartObject, Chart ownerChart, ChartType ownerChartType) {
		// Initailize
		_invertIfNegative = false;
		_invertSolidFillFmt = null;
		base.Initialize(seriesIndex, chartObject, ownerChart, ownerChartType);
	}
	#endregion

	#region Static
	/// <summary>
	/// A point with no flag of its own gets false when the series flag is false. When the series
	/// flag is true, the point stays unset.
	/// </summary>
	private protected override void PickUpDataPoint(DataPoint dataPoint) {

		// Set invertIfNegative to false if it is unspecified and series's value is false
		if ((dataPoint.InvertIfNegativeValue == null) && (_invertIfNegative == false)) {
			dataPoint.InvertIfNegativeValue = false;
		}

		AddDataPoint(dataPoint);
	}

	/// <summary>
	/// From another BarSeries, the invert flag and the inverted fill are copied. The fill is
	/// assigned by reference here, unlike in Clone, so both series refer to the same
	/// ShapeProperties object.
	/// </summary>
	internal override void PickUpFrom(ChartObject chartObj, Worksheet worksheet, Series series) {
		var ownerChart = chartObj.PlotArea.GetChartFromSeries(this);
		if (series.TrendlineCount > 0) {
			if (ownerChart == null || ownerChart.SupportTrendline()) {
				// The source's trendline list is cloned, so each series holds its own. Trendlines
				// are skipped when the owner chart is known and does not support them.
				_trendlineList = series.Trendlines.Clone();
			}
		}

		if (series is BarSeries bs) {
			_invertIfNegative = bs._invertIfNegative;
			_invertSolidFillFmt = bs._invertSolidFillFmt;
		}
		base.PickUpFrom(chartObj, worksheet, series);
	}
	#endregion

	#region ICloneable<Series2D>
	/// <summary>
	/// The base clone supplies the instance through CreateInstance. Lists, labels, picture options
	/// and the inverted fill are then cloned so the copy can change independently, and the inverted
	/// fill keeps its Mutable setting.
	/// </summary>
	internal override Series Clone(ChartObject chartObject) {
		BarSeries series = (BarSeries)base.Clone(chartObject);

		series._pictureOptions = _pictureOptions?.Clone();
		series._dLbls = (DataLabels)_dLbls?.Clone();
		series._trendlineList = _trendlineList.Clone();
		series._dataPoints = _dataPoints.Clone();
		series._invertIfNegative = _invertIfNegative;
		series._invertSolidFillFmt = _invertSolidFillFmt?.Clone(_invertSolidFillFmt.Mutable);
		series.BarShape = BarShape;
		return series;
	}
	#endregion
}
