/*
 * Models one chart inside a worksheet shape: its type, series, axes, title, legend, walls, 3-D
 * settings and the shapes drawn on it. It converts that state to and from a ChartPartModel. Apply
 * loads a model and keeps it, and Create writes the current state back into that kept model or
 * into a deep copy of it. Changes to series, axes, groups and points go through HandleChange,
 * which resolves the chart type again, rebuilds axes and rescales them. SuspendUpdates and
 * ResumeUpdates bracket batches of changes so the work runs once, when the outermost resume is
 * reached.
 */
namespace GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel;
using TextDirection2 = GrapeCity.Documents.Excel.Drawing.OOModels.TextDirection2; // two imported namespaces hold this name: the one this file means
using ExtensionList = GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList; // two imported namespaces hold this name: the one this file means
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ChartOptions = GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions; // two imported namespaces hold this name: the chart style model

/// <summary>
/// Implements IShapeInfo by handing theme and colour questions to the owning sheet, and IPivotSink
/// so a pivot table can list this chart in its Extensions.
/// </summary>
internal class ChartObject : ChartObjectHolder, IConverter<ChartPartModel>, IShapeInfo, IPivotSink
{
	/// <summary>
	/// Sheet named in the loaded model's data-table reference; set only by Apply and null when no
	/// reference was read or the sheet was not found.
	/// </summary>
	private Worksheet4 linkedSheet;

	private readonly ShapeBase owner;

	/// <summary>
	/// Current chart type. The ChartKind setter checks it and then updates axes and series;
	/// ChartKindRaw, ResolveChartType and ApplyDrawingModel write it directly and skip those
	/// checks.
	/// </summary>
	private ChartType chartType;

	private readonly ChartSeriesCollection seriesCollection;

	private AxisCollection axes;

	/// <summary>
	/// The four primary and secondary axis fields cache members of axes; UpdatePrimarySecondaryAxes
	/// adds and removes them together with the collection, so null means that axis does not exist.
	/// </summary>
	private ChartAxis primaryCategoryAxis;

	private ChartAxis primaryValueAxis;

	private ChartAxis secondaryCategoryAxis;

	private ChartAxis secondaryValueAxis;

	/// <summary>
	/// Depth axis, present only while ChartTypeHelper.Is3DType holds for the chart type.
	/// </summary>
	private ChartAxis seriesAxis;

	/// <summary>
	/// Kept in 0..500 by the GapWidth setter; both the constructor and ApplyDefaultRightAngles
	/// start it at 150.
	/// </summary>
	private int gapWidth;

	private ChartModelConverter plotArea;

	private Legend legend;

	/// <summary>
	/// Exists only while hasDataTable is true; HasUserShapes creates and drops it.
	/// </summary>
	public DataLabelFormat userShapes;

	private ChartTitle title;

	private ChartElementFormat elementFormat;

	private ThicknessFormat floor;

	private ThicknessFormatBase backWall;

	private ThicknessFormatBase sideWall;

	private ThicknessFormatBase frontWall;

	private bool plotVisibleOnly;

	private bool hasLegend;

	private bool hasTitle;

	private bool roundedCorners;

	private bool hasDataTable;

	private BarShape barShape;

	/// <summary>
	/// shapes and shapeNames are parallel lists kept in step by AddSeries and RemoveSeries.
	/// </summary>
	private readonly List<ShapeBase> shapes;

	private readonly List<string> shapeNames;

	private ChartOptions chartStyle;

	private PivotTable2 linkedTable;

	private DisplayFlags seriesFlags;

	private DisplayBlanksAs blanksDisplay;

	private bool autoUpdate;

	/// <summary>
	/// Cache filled on demand by GetGroup, one collection per group kind.
	/// </summary>
	private readonly Dictionary<ChartGroupKind, ChartGroupCollection> groups;

	private readonly ChartLineCollection chartGroups;

	/// <summary>
	/// Nesting depth of SuspendUpdates calls; HandleChange does nothing while it is above zero.
	/// </summary>
	private int suspendCount;

	/// <summary>
	/// Model last passed to Apply; Create writes into it when reuse is true, and
	/// ClearExtendedStyles clears parts of it.
	/// </summary>
	private ChartPartModel model;

	/// <summary>
	/// Colour scheme read from a loaded model; Create writes it back for extended chart types and
	/// builds a default one when it is null.
	/// </summary>
	internal RichText2 colorStyle;

	public List<ShapeBase> Extension => shapes;

	public List<string> SeriesNames => shapeNames;

	internal PivotTable2 LinkedTable
	{
		get
		{
			return linkedTable;
		}
		set
		{
			linkedTable = value;
		}
	}

	/// <summary>
	/// Created on first read, so callers never see null.
	/// </summary>
	public DisplayFlags SeriesFlags
	{
		get
		{
			if (seriesFlags == null)
			{
				seriesFlags = new DisplayFlags();
			}
			return seriesFlags;
		}
	}

	/// <summary>
	/// The fields set first are defaults that the type checks below can override. seriesCollection
	/// must exist before InitializeElements, because CreateAxes calls UpdateAxes, which reads the
	/// series list. elementFormat, which InitializeElements creates, must exist before
	/// ApplyDefaultRightAngles and ApplyDefaultRotation, since both write its 3-D format.
	/// </summary>
	public ChartObject(ShapeBase owner, ChartType chartType)
	{
		gapWidth = 150;
		plotVisibleOnly = true;
		hasLegend = true;
		hasTitle = true;
		shapes = new List<ShapeBase>();
		shapeNames = new List<string>();
		groups = new Dictionary<ChartGroupKind, ChartGroupCollection>();
		this.owner = owner;
		// Combo is refused here and in the ChartKind setter; a combo type only arises when
		// ResolveChartType detects mixed series.
		if (chartType == ChartType.Combo)
		{
			throw new NotSupportedException(ResourceStrings.ExceptionDrawingCombo2);
		}
		// These types start with no legend. The legend object is still created, so turning
		// HasLegend on later has one to show.
		if (ChartTypeHelper.IsSunburst(chartType) || ChartTypeHelper.IsFunnel(chartType) || ChartTypeHelper.IsBoxWhisker(chartType) || ChartTypeHelper.IsHistogram(chartType) || ChartTypeHelper.IsPareto(chartType))
		{
			hasLegend = false;
		}
		// Area charts plot blank cells as zero; every other type keeps the default value of the
		// enum.
		if (ChartTypeHelper.IsAreaType(chartType))
		{
			BlanksDisplay = DisplayBlanksAs.Zero;
		}
		// Assigned only after the checks above and before InitializeElements, which reads the
		// field to choose legend position, title text and walls.
		this.chartType = chartType;
		seriesCollection = new ChartSeriesCollection(this);
		InitializeElements(ChartTypeHelper.IsExtendedChartType(chartType));
		ApplyDefaultRightAngles();
		chartGroups = new ChartLineCollection(this);
		ApplyDefaultRotation();
	}

	/// <summary>
	/// The default chart type is a clustered column.
	/// </summary>
	public ChartObject(ShapeBase owner)
		: this(owner, ChartType.ColumnClustered)
	{
	}

	/// <summary>
	/// Appends the shape and its name together so the two lists keep matching indexes.
	/// </summary>
	public void AddSeries(ShapeBase shape)
	{
		shapes.Add(shape);
		shapeNames.Add(shape.Name);
	}

	/// <summary>
	/// Removes by name first: with duplicate names, List.Remove drops the first equal name,
	/// whichever shape it came from.
	/// </summary>
	public void RemoveSeries(ShapeBase shape)
	{
		shapeNames.Remove(shape.Name);
		shapes.Remove(shape);
	}

	/// <summary>
	/// Creates the collection and at once adds the axes that the current type and series need.
	/// </summary>
	private void CreateAxes()
	{
		axes = new AxisCollection(this);
		UpdateAxes();
	}

	/// <summary>
	/// Builds the chart elements for a new chart; isExtended is true for the types
	/// ChartTypeHelper.IsExtendedChartType accepts. The legend goes on top for radar and extended
	/// types and at the bottom for all others. Only extended types get a preset title text.
	/// </summary>
	private void InitializeElements(bool isExtended)
	{
		elementFormat = new ChartElementFormat(this);
		CreateAxes();
		legend = new Legend(this);
		if (ChartTypeHelper.IsRadarType(chartType) | isExtended)
		{
			legend.Position = LegendPosition.Top;
		}
		else
		{
			legend.Position = LegendPosition.Bottom;
		}
		title = new ChartTitle(this);
		if (isExtended)
		{
			title.TextFrame.TextRange.Text = "Chart Title";
		}
		title.TextFrame.HorizontalAnchor = HorizontalAnchor.Center;
		plotArea = new ChartModelConverter(this);
		// Floor and walls are built only when ChartTypeHelper.Is2DType holds; otherwise the Floor,
		// BackWall, SideWall and FrontWall getters return null.
		if (ChartTypeHelper.Is2DType(chartType))
		{
			floor = CreateFloor();
			backWall = new LinkedThicknessFormat(this);
			sideWall = new SeriesLineFormat(this);
			frontWall = new SeriesLineFormat(this);
		}
	}

	/// <summary>
	/// Builds the style tree that Create writes for extended chart types when no style was loaded.
	/// Each element gets the same three style references plus a text colour; some add a line or
	/// fill format through CreateShapeFormat and a font size through CreateFontSize. Only Title,
	/// Axis and YAxis change with the chart type.
	/// </summary>
	private ChartOptions CreateDefaultChartStyle()
	{
		ChartOptions style = new ChartOptions();
		style.Version = 381u;
		// Only a treemap title gets a heading format, with a fill and a line.
		if (chartType == ChartType.Treemap)
		{
			ShapeOptions2 titleOptions = new ShapeOptions2
			{
				Style = CreateStyleReference(),
				FillSettings = CreateStyleReference(),
				LineSettings = CreateStyleReference(),
				TextStyle = CreateTextStyle("tx1", 65000, 35000)
			};
			titleOptions.Heading = CreateShapeFormat("bg1", 65000, null, true, 19050L, null, null, null, "bg1", null, null);
			titleOptions.Body = CreateFontSize(900);
			style.Title = titleOptions;
		}
		else
		{
			style.Title = new ShapeOptions2
			{
				Style = CreateStyleReference(),
				FillSettings = CreateStyleReference(),
				LineSettings = CreateStyleReference(),
				TextStyle = CreateTextStyle("tx1", 65000, 35000),
				Body = CreateFontSize(900)
			};
		}
		style.Subtitle = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", 65000, 35000),
			Heading = CreateShapeFormat(null, null, null, true, 9525L, "flat", "sng", "ctr", "tx1", 15000, 85000),
			Body = CreateFontSize(900)
		};
		style.Legend = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", null, null),
			Heading = CreateShapeFormat("bg1", null, null, true, 9525L, "flat", "sng", "ctr", "tx1", 15000, 85000),
			Body = CreateFontSize(1000)
		};
		// Waterfall, histogram, Pareto and box-whisker axes take the tinted tx1 text colour; other
		// types use lt1.
		if (chartType == ChartType.Waterfall || chartType == ChartType.Histogram || chartType == ChartType.Pareto || chartType == ChartType.BoxWhisker)
		{
			style.Axis = new ShapeOptions2
			{
				Style = CreateStyleReference(),
				FillSettings = CreateStyleReference(),
				LineSettings = CreateStyleReference(),
				TextStyle = CreateTextStyle("tx1", 65000, 35000),
				Body = CreateFontSize(900)
			};
		}
		else
		{
			style.Axis = new ShapeOptions2
			{
				Style = CreateStyleReference(),
				FillSettings = CreateStyleReference(),
				LineSettings = CreateStyleReference(),
				TextStyle = CreateTextStyle("lt1", null, null),
				Body = CreateFontSize(900)
			};
		}
		ShapeOptions2 xAxisOptions = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("dk1", 65000, 35000)
		};
		xAxisOptions.Heading = CreateShapeFormat("lt1", null, null, true, null, null, null, null, "dk1", 25000, 75000);
		xAxisOptions.Body = CreateFontSize(900);
		// The X axis is the only element given body text properties.
		xAxisOptions.LegendInfo = CreateBodyProperties(0, true, "clip", "clip", "horz", "square", 36576, 18288, 36576, 18288, "ctr", true);
		style.XAxis = xAxisOptions;
		// For box-whisker charts the Y axis uses "auto" scene references for both style and fill,
		// and its line takes the phClr colour rather than lt1.
		if (chartType == ChartType.BoxWhisker)
		{
			ShapeOptions2 yAxisOptions = new ShapeOptions2
			{
				Style = CreateStyleReference("auto"),
				FillSettings = CreateStyleReference("auto"),
				LineSettings = CreateStyleReference()
			};
			yAxisOptions.TextStyle = CreateTextStyle("tx1", null, null);
			yAxisOptions.Heading = CreateShapeFormat("phClr", null, null, true, null, null, null, null, "phClr", null, null);
			style.YAxis = yAxisOptions;
		}
		else
		{
			ShapeOptions2 yAxisOptions = new ShapeOptions2
			{
				Style = CreateStyleReference(),
				FillSettings = CreateStyleReference("auto"),
				LineSettings = CreateStyleReference()
			};
			yAxisOptions.TextStyle = CreateTextStyle("tx1", null, null);
			yAxisOptions.Heading = CreateShapeFormat("phClr", null, null, true, 19050L, null, null, null, "lt1", null, null);
			style.YAxis = yAxisOptions;
		}
		ShapeOptions2 zAxisOptions = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference("auto"),
			LineSettings = CreateStyleReference()
		};
		zAxisOptions.TextStyle = CreateTextStyle("tx1", null, null);
		zAxisOptions.Heading = CreateShapeFormat("phClr", null, null, false, null, null, null, null, null, null, null);
		style.ZAxis = zAxisOptions;
		ShapeOptions2 gridOptions = new ShapeOptions2
		{
			Style = CreateStyleReference("auto"),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference()
		};
		gridOptions.TextStyle = CreateTextStyle("tx1", null, null);
		gridOptions.Heading = CreateShapeFormat(null, null, null, true, 28575L, "rnd", null, null, "phClr", null, null);
		style.Grid = gridOptions;
		ShapeOptions2 seriesOptions = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference("auto"),
			LineSettings = CreateStyleReference()
		};
		seriesOptions.TextStyle = CreateTextStyle("tx1", null, null);
		seriesOptions.Heading = CreateShapeFormat("phClr", null, null, true, 9525L, null, null, null, "lt1", null, null);
		style.Series = seriesOptions;
		style.Plot = new ShapeLocks
		{
			Locks = MarkerSymbol.circle,
			Priority = 5
		};
		ShapeOptions2 labelOptions = new ShapeOptions2
		{
			Style = CreateStyleReference("auto"),
			FillSettings = CreateStyleReference("auto"),
			LineSettings = CreateStyleReference()
		};
		labelOptions.TextStyle = CreateTextStyle("tx1", null, null);
		labelOptions.Heading = CreateShapeFormat(null, null, null, true, 28575L, "rnd", null, null, "phClr", null, null);
		style.Labels = labelOptions;
		style.Ticks = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", 65000, 35000),
			Heading = CreateShapeFormat(null, null, null, true, 9525L, null, null, null, "tx1", 15000, 85000),
			Body = CreateFontSize(900)
		};
		style.Markers = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("dk1", null, null),
			Heading = CreateShapeFormat("dk1", 65000, 35000, true, 9525L, null, null, null, "tx1", 65000, 35000)
		};
		style.Lines = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", null, null),
			Heading = CreateShapeFormat(null, null, null, true, 9525L, "flat", "sng", "ctr", "tx1", 35000, 65000)
		};
		style.Areas = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", null, null),
			Heading = CreateShapeFormat(null, null, null, true, 9525L, "flat", "sng", "ctr", "tx1", 35000, 65000)
		};
		style.Bars = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", null, null)
		};
		style.Pies = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", null, null),
			Heading = CreateShapeFormat(null, null, null, true, 9525L, "flat", "sng", "ctr", "tx1", 15000, 85000)
		};
		style.Rings = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", null, null),
			Heading = CreateShapeFormat(null, null, null, true, 9525L, "flat", "sng", "ctr", "tx1", 15000, 85000)
		};
		style.Bubbles = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", null, null),
			Heading = CreateShapeFormat(null, null, null, true, 9525L, "flat", "sng", "ctr", "tx1", 75000, 25000)
		};
		style.Stocks = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", null, null),
			Heading = CreateShapeFormat(null, null, null, true, 9525L, "flat", "sng", "ctr", "tx1", 35000, 65000)
		};
		style.Ranges = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", 65000, 35000),
			Body = CreateFontSize(900)
		};
		// Errors and Trends are the only elements given an AltText string.
		style.Errors = new ShapeOptions2
		{
			AltText = "allowNoFillOverride allowNoLineOverride",
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", null, null)
		};
		style.Trends = new ShapeOptions2
		{
			AltText = "allowNoFillOverride allowNoLineOverride",
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", null, null)
		};
		style.Callouts = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", 65000, 35000),
			Heading = CreateShapeFormat(null, null, null, true, 9525L, "flat", "sng", "ctr", "tx1", 15000, 85000),
			Body = CreateFontSize(900)
		};
		ShapeOptions2 noteOptions = new ShapeOptions2
		{
			Style = CreateStyleReference("auto"),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference()
		};
		noteOptions.TextStyle = CreateTextStyle("tx1", null, null);
		// The last argument goes through HexToBytes and becomes the line colour payload in place
		// of a scheme colour.
		noteOptions.Heading = CreateShapeFormat(null, null, null, true, 9525L, "flat", null, null, null, null, null, "D9D9D9");
		style.Notes = noteOptions;
		style.Tooltips = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", 65000, 35000),
			Body = CreateFontSize(1400)
		};
		ShapeOptions2 highlightOptions = new ShapeOptions2
		{
			Style = CreateStyleReference("auto"),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference()
		};
		highlightOptions.TextStyle = CreateTextStyle("tx1", null, null);
		// Highlights are the only element given a dash style.
		highlightOptions.Heading = CreateShapeFormat(null, null, null, true, 19050L, "rnd", null, null, "phClr", null, null, null, "sysDash");
		style.Highlights = highlightOptions;
		style.Animations = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", 65000, 35000),
			Body = CreateFontSize(900)
		};
		style.Shadows = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("dk1", null, null),
			Heading = CreateShapeFormat("lt1", null, null, true, 9525L, null, null, null, "tx1", 15000, 85000)
		};
		style.Borders = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", 65000, 35000),
			Body = CreateFontSize(900)
		};
		style.Fills = new ShapeOptions2
		{
			Style = CreateStyleReference(),
			FillSettings = CreateStyleReference(),
			LineSettings = CreateStyleReference(),
			TextStyle = CreateTextStyle("tx1", null, null)
		};
		return style;
	}

	/// <summary>
	/// Builds a fill/line format from plain values; a null argument leaves that part unset. The
	/// string arguments are parsed as enum member names, so a spelling that matches no member makes
	/// Enum.Parse throw ArgumentException. Example: ("bg1", 65000, null, true, 19050L, null, null,
	/// null, "bg1", null, null) gives a bg1 fill with one front modifier and a line of width 19050
	/// coloured bg1.
	/// </summary>
	private ChartOptions3 CreateShapeFormat(string fillColor, int? fillFront, int? fillBack, bool hasLine, long? lineWidth, string lineCap, string compoundType, string penAlignment, string lineColor, int? lineFront, int? lineBack, string linePayload = null, string dashStyle = null)
	{
		ChartOptions3 format = new ChartOptions3();
		// An empty or null fill colour means no fill element at all.
		if (!string.IsNullOrEmpty(fillColor))
		{
			format.LineFormat = new ChartFloor
			{
				SoftEdge = CreateColor(fillColor, fillFront, fillBack)
			};
		}
		if (hasLine)
		{
			ChartSeriesOptions3 line = new ChartSeriesOptions3();
			if (lineWidth.HasValue)
			{
				// The width is stored as given; no unit conversion happens here.
				line.SeriesIndex = lineWidth.Value;
			}
			if (lineCap != null)
			{
				line.Kind = (LineCapStyle2)Enum.Parse(typeof(LineCapStyle2), lineCap);
			}
			if (compoundType != null)
			{
				line.Mode = (LineCompoundType)Enum.Parse(typeof(LineCompoundType), compoundType);
			}
			if (penAlignment != null)
			{
				line.AxisKind = (PenAlignment)Enum.Parse(typeof(PenAlignment), penAlignment);
			}
			if (lineColor != null)
			{
				line.PlotArea = new ChartFloor
				{
					SoftEdge = CreateColor(lineColor, lineFront, lineBack)
				};
			}
			// When both lineColor and linePayload are given, the payload colour is assigned second
			// and replaces the scheme colour.
			if (linePayload != null)
			{
				line.PlotArea = new ChartFloor
				{
					Line = new SheetDrawingModel
					{
						Payload = HexToBytes(linePayload)
					}
				};
			}
			if (dashStyle != null)
			{
				line.LineOptions = new FormatHolder
				{
					Format = (GrapeCity.Documents.Excel.Drawing.OOModels.LineDashStyle2)Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.LineDashStyle2), dashStyle)
				};
			}
			format.SoftEdgeFormat = line;
		}
		return format;
	}

	/// <summary>
	/// Turns each pair of hex digits into one byte, e.g. "0A1B" gives { 0x0A, 0x1B }. Null or empty
	/// input gives null. The input needs an even number of digits: with an odd count the last
	/// Substring call runs past the end and throws.
	/// </summary>
	private byte[] HexToBytes(string hex)
	{
		if (string.IsNullOrEmpty(hex))
		{
			return null;
		}
		int length = hex.Length;
		byte[] array = new byte[length / 2];
		for (int i = 0; i < length; i += 2)
		{
			array[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
		}
		return array;
	}

	/// <summary>
	/// Every reference starts with ZOrder 0; a scene name is attached only when given.
	/// </summary>
	private ShapeStyle2 CreateStyleReference(string scene = null)
	{
		ShapeStyle2 styleReference = new ShapeStyle2();
		styleReference.ZOrder = 0u;
		if (scene != null)
		{
			styleReference.Scene = new ChartLayers
			{
				Caption = scene
			};
		}
		return styleReference;
	}

	/// <summary>
	/// Pairs the fixed minor body setting with a scheme colour built by CreateColor.
	/// </summary>
	private ShapeTextStyle CreateTextStyle(string color, int? front, int? back)
	{
		return new ShapeTextStyle
		{
			BodyProperties = GridlineType.minor,
			Effect = CreateColor(color, front, back)
		};
	}

	/// <summary>
	/// The scheme name must match a ColorSchemeKind member or Enum.Parse throws. front and back
	/// each become a one-item list when present and are left unset when null.
	/// </summary>
	private DrawingContainerLite CreateColor(string scheme, int? front, int? back)
	{
		DrawingContainerLite color = new DrawingContainerLite();
		color.Theme = (ColorSchemeKind)Enum.Parse(typeof(ColorSchemeKind), scheme);
		if (front.HasValue)
		{
			List<OoIntSettingC> list = new List<OoIntSettingC>();
			list.Add(new OoIntSettingC
			{
				Value = front.Value
			});
			color.FrontShapes = list;
		}
		if (back.HasValue)
		{
			List<OoIntSettingC> list2 = new List<OoIntSettingC>();
			list2.Add(new OoIntSettingC
			{
				Value = back.Value
			});
			color.BackShapes = list2;
		}
		return color;
	}

	/// <summary>
	/// The size goes into ZOrder unchanged, so 900 stays 900.
	/// </summary>
	private DrawingObjectOptions CreateFontSize(int size)
	{
		return new DrawingObjectOptions
		{
			ZOrder = size
		};
	}

	/// <summary>
	/// Parses each string argument by enum member name; an unknown name throws ArgumentException.
	/// </summary>
	private ShapeTextProperties CreateBodyProperties(int rotation, bool autoSize, string horizontalOverflow, string verticalOverflow, string direction, string wrap, int leftInset, int topInset, int rightInset, int bottomInset, string anchor, bool italic)
	{
		return new ShapeTextProperties
		{
			Rotation = rotation,
			AutoSize = autoSize,
			HorizontalOverflow = (TextOverflowMode)Enum.Parse(typeof(TextOverflowMode), horizontalOverflow),
			VerticalOverflow = (TextClipMode)Enum.Parse(typeof(TextClipMode), verticalOverflow),
			HorizontalAlignment = (TextDirection2)Enum.Parse(typeof(TextDirection2), direction),
			Capitalization = (TextWrapMode)Enum.Parse(typeof(TextWrapMode), wrap),
			LeftInset = leftInset,
			TopInset = topInset,
			RightInset = rightInset,
			BottomInset = bottomInset,
			Anchor = (VerticalAnchor2)Enum.Parse(typeof(VerticalAnchor2), anchor),
			Italic = italic,
			Effects = new SimpleCloneable()
		};
	}

	/// <summary>
	/// Builds the default colour scheme for extended charts: the six accent colours as runs plus a
	/// list of LineEnds values, each with optional start and end settings. Create uses it only when
	/// no scheme was loaded.
	/// </summary>
	private RichText2 CreateColorStyle()
	{
		return new RichText2
		{
			Language = "cycle",
			Text = "10",
			Runs =
			{
				new DrawingContainerLite
				{
					Theme = ColorSchemeKind.accent1
				},
				new DrawingContainerLite
				{
					Theme = ColorSchemeKind.accent2
				},
				new DrawingContainerLite
				{
					Theme = ColorSchemeKind.accent3
				},
				new DrawingContainerLite
				{
					Theme = ColorSchemeKind.accent4
				},
				new DrawingContainerLite
				{
					Theme = ColorSchemeKind.accent5
				},
				new DrawingContainerLite
				{
					Theme = ColorSchemeKind.accent6
				}
			},
			LineEnds =
			{
				new LineEnds(),
				new LineEnds
				{
					StartArrow = new OoIntSettingC
					{
						Value = 60000
					}
				},
				new LineEnds
				{
					StartArrow = new OoIntSettingC
					{
						Value = 80000
					},
					EndArrow = new OoIntSettingC
					{
						Value = 20000
					}
				},
				new LineEnds
				{
					StartArrow = new OoIntSettingC
					{
						Value = 80000
					}
				},
				new LineEnds
				{
					StartArrow = new OoIntSettingC
					{
						Value = 60000
					},
					EndArrow = new OoIntSettingC
					{
						Value = 40000
					}
				},
				new LineEnds
				{
					StartArrow = new OoIntSettingC
					{
						Value = 50000
					}
				},
				new LineEnds
				{
					StartArrow = new OoIntSettingC
					{
						Value = 70000
					},
					EndArrow = new OoIntSettingC
					{
						Value = 30000
					}
				},
				new LineEnds
				{
					StartArrow = new OoIntSettingC
					{
						Value = 70000
					}
				},
				new LineEnds
				{
					StartArrow = new OoIntSettingC
					{
						Value = 50000
					},
					EndArrow = new OoIntSettingC
					{
						Value = 50000
					}
				}
			}
		};
	}

	/// <summary>
	/// Resets the gap width and sets AutoScale for listed 3-D, pie and surface types. Types not
	/// listed keep the current AutoScale value. Note that AutoScale reads and writes the 3-D
	/// format's RightAngleAxes.
	/// </summary>
	private void ApplyDefaultRightAngles()
	{
		gapWidth = 150;
		switch (chartType)
		{
		case ChartType.Column3D:
		case ChartType.ColumnClustered3D:
		case ChartType.ColumnStacked3D:
		case ChartType.ColumnStacked1003D:
			AutoScale = true;
			break;
		case ChartType.BarClustered3D:
		case ChartType.BarStacked3D:
		case ChartType.BarStacked1003D:
			AutoScale = true;
			break;
		case ChartType.Line3D:
			AutoScale = false;
			break;
		case ChartType.Pie3D:
		case ChartType.Pie:
		case ChartType.PieOfPie:
		case ChartType.PieExploded:
		case ChartType.PieExploded3D:
			AutoScale = false;
			break;
		case ChartType.Surface:
		case ChartType.SurfaceWireframe:
		case ChartType.SurfaceTopView:
		case ChartType.SurfaceTopViewWireframe:
			AutoScale = false;
			break;
		}
	}

	/// <summary>
	/// Sheet name and shape name joined by one space.
	/// </summary>
	public string QualifiedName => owner.OwnerSheet.Name + " " + owner.Name;

	public Worksheet4 ParentSheet => linkedSheet;

	public ShapeBase Owner => owner;

	public ChartType ChartKind
	{
		get
		{
			return chartType;
		}
		set
		{
			// Setting the current type again returns at once, so no axes are rebuilt.
			if (value == chartType)
			{
				return;
			}
			if (value == ChartType.Combo)
			{
				throw new NotSupportedException(ResourceStrings.ExceptionDrawingCombo2);
			}
			// A stock type needs a fixed series count: e.g. StockOHLC needs exactly 4 series, so a
			// chart with 3 series throws here and keeps its type.
			if (ChartTypeHelper.IsStockType(value) && GetStockSeriesCount(value) != seriesCollection.Count)
			{
				throw new InvalidOperationException(ResourceStrings.ExceptionDrawingCanNotSetChartTypeForStockChart2);
			}
			// A chart linked to a pivot table can only switch to types that
			// ChartTypeHelper.UsesSeriesFill accepts.
			if (LinkedTable != null && !ChartTypeHelper.UsesSeriesFill(value))
			{
				throw new NotSupportedException(ResourceStrings.ExceptionInvalidChartTypePivotChart2);
			}
			// The type is stored before ApplyChartTypeChange, because every step there reads
			// chartType.
			chartType = value;
			ApplyChartTypeChange();
		}
	}

	/// <summary>
	/// Sets the type with none of the checks or follow-up updates of ChartKind.
	/// </summary>
	internal ChartType ChartKindRaw
	{
		set
		{
			chartType = value;
		}
	}

	public ChartSeriesCollection SeriesCollection => seriesCollection;

	public AxisCollection Axes => axes;

	public ChartElementFormat ChartFormat => elementFormat;

	/// <summary>
	/// Returns null while HasTitle is false, but the title object is kept, so setting HasTitle back
	/// to true brings back the same formatting.
	/// </summary>
	public ChartTitle Title
	{
		get
		{
			if (!HasTitle)
			{
				return null;
			}
			return title;
		}
	}

	public ChartModelConverter PlotArea => plotArea;

	/// <summary>
	/// Returns null while HasLegend is false; the legend object itself is kept.
	/// </summary>
	public Legend Legend
	{
		get
		{
			if (!HasLegend)
			{
				return null;
			}
			return legend;
		}
	}

	/// <summary>
	/// Throws for chart types other than column, line, bar and area, and also when HasUserShapes is
	/// false, so callers must check both before reading it.
	/// </summary>
	public DataLabelFormat UserShapes
	{
		get
		{
			if (!SupportsDataTable())
			{
				throw new InvalidOperationException(ResourceStrings.ExceptionChartDataTableNotSupportedChartType2);
			}
			if (!hasDataTable)
			{
				throw new InvalidOperationException(ResourceStrings.ExceptionChartDataTypeHasDataTableIsFalse2);
			}
			return userShapes;
		}
	}

	/// <summary>
	/// The floor and the wall getters below return null unless ChartTypeHelper.Is2DType holds, and
	/// create the element on first read if loading left it null.
	/// </summary>
	public ThicknessFormat Floor
	{
		get
		{
			if (!ChartTypeHelper.Is2DType(chartType))
			{
				return null;
			}
			if (floor == null)
			{
				floor = CreateFloor();
			}
			return floor;
		}
	}

	public LinkedThicknessFormat BackWall
	{
		get
		{
			if (!ChartTypeHelper.Is2DType(chartType))
			{
				return null;
			}
			if (backWall == null)
			{
				backWall = new LinkedThicknessFormat(this);
			}
			// The as casts work because the field is always assigned one of these concrete types
			// in this class.
			return backWall as LinkedThicknessFormat;
		}
	}

	public SeriesLineFormat SideWall
	{
		get
		{
			if (!ChartTypeHelper.Is2DType(chartType))
			{
				return null;
			}
			if (sideWall == null)
			{
				sideWall = new SeriesLineFormat(this);
			}
			return sideWall as SeriesLineFormat;
		}
	}

	public SeriesLineFormat FrontWall
	{
		get
		{
			if (!ChartTypeHelper.Is2DType(chartType))
			{
				return null;
			}
			if (frontWall == null)
			{
				frontWall = new SeriesLineFormat(this);
			}
			return frontWall as SeriesLineFormat;
		}
	}

	/// <summary>
	/// Maps to the 3-D format's AutoScale flag, while the AutoScale property below maps to
	/// RightAngleAxes.
	/// </summary>
	public bool IsRightAngled
	{
		get
		{
			return ((ShapeThreeDFormat)elementFormat.ChartFormat.ThreeD).AutoScale;
		}
		set
		{
			((ShapeThreeDFormat)elementFormat.ChartFormat.ThreeD).AutoScale = value;
		}
	}

	public BarShape Bar3DShape
	{
		get
		{
			return barShape;
		}
		// After the new shape is stored, each series resets its own bar shape; SetBarShape stores
		// the value without touching the series.
		set
		{
			barShape = value;
			foreach (ChartSeries item in seriesCollection.SeriesItems)
			{
				item.ResetBarShape();
			}
		}
	}

	public bool SeriesVisible
	{
		get
		{
			return plotVisibleOnly;
		}
		set
		{
			// Setting the same value does nothing; a new value is pushed to every series by
			// ApplyPlotVisibleOnly.
			if (value != plotVisibleOnly)
			{
				ApplyPlotVisibleOnly(value);
			}
		}
	}

	public bool RoundedCorners
	{
		get
		{
			return roundedCorners;
		}
		set
		{
			roundedCorners = value;
		}
	}

	public int DepthPercent
	{
		get
		{
			return ((ShapeThreeDFormat)elementFormat.ChartFormat.ThreeD).DepthPercent;
		}
		set
		{
			((ShapeThreeDFormat)elementFormat.ChartFormat.ThreeD).DepthPercent = value;
		}
	}

	public DisplayBlanksAs BlanksDisplay
	{
		get
		{
			return blanksDisplay;
		}
		set
		{
			blanksDisplay = value;
		}
	}

	public double RotationY
	{
		get
		{
			return elementFormat.ChartFormat.ThreeD.RotationY;
		}
		set
		{
			elementFormat.ChartFormat.ThreeD.RotationY = value;
		}
	}

	public int GapWidth
	{
		get
		{
			return gapWidth;
		}
		set
		{
			// Values outside 0..500 are ignored without an error, e.g. 600 leaves the old width.
			if (value >= 0 && value <= 500)
			{
				gapWidth = value;
			}
		}
	}

	public bool HasLegend
	{
		get
		{
			return hasLegend;
		}
		set
		{
			// Legend entries are rebuilt only when the legend is switched on, so they match series
			// added while it was hidden.
			if (value != hasLegend)
			{
				hasLegend = value;
				if (value)
				{
					legend.Entries.Rebuild(false);
				}
			}
		}
	}

	public bool HasUserShapes
	{
		get
		{
			return hasDataTable;
		}
		set
		{
			// On chart types that cannot show a data table the flag is forced false, whatever
			// value is passed.
			if (!SupportsDataTable())
			{
				hasDataTable = false;
				return;
			}
			if (value != hasDataTable)
			{
				hasDataTable = value;
				if (value)
				{
					// Switching on always creates a new format object, so earlier formatting is
					// not kept across off and on.
					userShapes = new DataLabelFormat(this);
				}
				else
				{
					userShapes = null;
				}
			}
		}
	}

	internal bool IsSuspended => suspendCount > 0;

	public bool HasTitle
	{
		get
		{
			return hasTitle;
		}
		set
		{
			hasTitle = value;
		}
	}

	public int HeightPercent
	{
		get
		{
			return ((ShapeThreeDFormat)elementFormat.ChartFormat.ThreeD).HeightPercent;
		}
		set
		{
			((ShapeThreeDFormat)elementFormat.ChartFormat.ThreeD).HeightPercent = value;
		}
	}

	public int Perspective
	{
		get
		{
			return elementFormat.ChartFormat.ThreeD.Perspective;
		}
		set
		{
			elementFormat.ChartFormat.ThreeD.Perspective = value;
		}
	}

	public bool AutoScale
	{
		get
		{
			return ((ShapeThreeDFormat)elementFormat.ChartFormat.ThreeD).RightAngleAxes;
		}
		set
		{
			((ShapeThreeDFormat)elementFormat.ChartFormat.ThreeD).RightAngleAxes = value;
		}
	}

	public double RotationX
	{
		get
		{
			return elementFormat.ChartFormat.ThreeD.RotationX;
		}
		set
		{
			elementFormat.ChartFormat.ThreeD.RotationX = value;
		}
	}

	public bool AutoUpdate
	{
		get
		{
			return autoUpdate;
		}
		set
		{
			autoUpdate = value;
		}
	}

	public ChartGroup Area3DChartGroup => GetFirstGroup(ChartGroupKind.Area3DGroup);

	public ChartGroup Bar3DChartGroup => GetFirstGroup(ChartGroupKind.Bar3DGroup);

	public ChartGroup Column3DChartGroup => GetFirstGroup(ChartGroupKind.Column3DGroup);

	public ChartGroup Line3DChartGroup => GetFirstGroup(ChartGroupKind.Line3DGroup);

	public ChartGroup Pie3DChartGroup => GetFirstGroup(ChartGroupKind.Pie3DGroup);

	public ChartGroup SurfaceChartGroup => GetFirstGroup(ChartGroupKind.SurfaceGroup);

	/// <summary>
	/// These getters go through GetGroup, so reading one creates and caches an empty collection for
	/// that kind.
	/// </summary>
	public ChartGroupCollection AreaSeriesGroups => GetGroup(ChartGroupKind.AreaGroup);

	public ChartGroupCollection BarSeriesGroups => GetGroup(ChartGroupKind.BarGroup);

	public ChartGroupCollection ColumnSeriesGroups => GetGroup(ChartGroupKind.ColumnGroup);

	public ChartGroupCollection DoughnutSeriesGroups => GetGroup(ChartGroupKind.DoughnutGroup);

	public ChartGroupCollection LineSeriesGroups => GetGroup(ChartGroupKind.LineGroup);

	public ChartGroupCollection PieSeriesGroups => GetGroup(ChartGroupKind.PieGroup);

	public ChartGroupCollection RadarSeriesGroups => GetGroup(ChartGroupKind.RadarGroup);

	public ChartGroupCollection XYSeriesGroups => GetGroup(ChartGroupKind.XYGroup);

	public ChartGroupCollection OtherSeriesGroups => GetGroup(ChartGroupKind.OtherGroup);

	/// <summary>
	/// Returns null rather than an empty collection when no groups exist.
	/// </summary>
	public ChartLineCollection NonEmptyChartGroups
	{
		get
		{
			if (chartGroups.Count > 0)
			{
				return chartGroups;
			}
			return null;
		}
	}

	/// <summary>
	/// Replaces the series from new ranges; rowCol passes on to the collection and is not read
	/// here.
	/// </summary>
	public void SetSeriesData(string formula, List<CellRange4> ranges, RowCol rowCol)
	{
		seriesCollection.ResetSeriesRange(formula, ranges, rowCol);
	}

	public void UpdateSeriesValues(string formula, List<CellRange4> ranges)
	{
		seriesCollection.SetSeriesRange(formula, ranges);
	}

	public void UpdateSeriesNames(string formula, List<CellRange4> ranges)
	{
		seriesCollection.SetSeriesRange(formula, ranges);
	}

	/// <summary>
	/// Unregisters from the linked pivot table before deleting the owning shape, so the table does
	/// not keep this chart in its list.
	/// </summary>
	public void Delete()
	{
		if (LinkedTable != null)
		{
			LinkedTable.Extensions.Remove(this);
		}
		owner.Delete(true);
	}

	/// <summary>
	/// Stores the flag and copies it to each current series.
	/// </summary>
	private void ApplyPlotVisibleOnly(bool value)
	{
		plotVisibleOnly = value;
		for (int i = 0; i < seriesCollection.SeriesItems.Count; i++)
		{
			seriesCollection.SeriesItems[i].PlotVisibleOnly = value;
		}
	}

	/// <summary>
	/// Calls nest: each SuspendUpdates needs a matching ResumeUpdates before changes are handled
	/// again.
	/// </summary>
	public void SuspendUpdates()
	{
		suspendCount++;
	}

	/// <summary>
	/// Only the call that brings the count back to zero, and that names a kind, triggers
	/// HandleChange; a resume without a kind only decrements the count.
	/// </summary>
	public void ResumeUpdates(ChartObjectKind? kind = null, object sender = null, string property = null)
	{
		suspendCount--;
		if (suspendCount == 0 && kind.HasValue)
		{
			HandleChange(kind.Value, sender, property);
		}
	}

	/// <summary>
	/// Sends a change to the handler for its kind; unknown kinds are ignored. While updates are
	/// suspended the change is dropped, not queued, so callers pass it again through ResumeUpdates.
	/// </summary>
	public void HandleChange(ChartObjectKind kind, object sender, string property, object newValue = null, object oldValue = null)
	{
		if (!IsSuspended)
		{
			if (kind == ChartObjectKind.SeriesCollection)
			{
				OnSeriesCollectionChanged(sender, property, newValue, oldValue);
			}
			else if (kind == ChartObjectKind.Series)
			{
				OnSeriesChanged(sender, property, newValue, oldValue);
			}
			else if (kind == ChartObjectKind.CategoryAxis)
			{
				OnCategoryAxisChanged(sender, property, newValue, oldValue);
			}
			else if (kind == ChartObjectKind.ChartGroup)
			{
				OnChartGroupChanged(sender, property, newValue, oldValue);
			}
			else if (kind == ChartObjectKind.Point)
			{
				OnPointChanged(sender, property, newValue, oldValue);
			}
		}
	}

	/// <summary>
	/// Maps the type to its group kind and returns the first group that has that kind and the given
	/// axis group, or null.
	/// </summary>
	public ChartGroup GetChartGroup(ChartType type, AxisGroup axisGroup)
	{
		ChartGroupKind groupType = ChartTypeHelper.GetChartGroup(type);
		using (IEnumerator<ChartGroup> enumerator = chartGroups.GetEnumerator2())
		{
			while (enumerator.MoveNext())
			{
				ChartGroup item = enumerator.Current;
				if (item.GroupType == groupType && item.AxisGroup == axisGroup)
				{
					return item;
				}
			}
		}
		return null;
	}

	internal void SetBarShape(BarShape shape)
	{
		barShape = shape;
	}

	/// <summary>
	/// Rescales only the axis named by the property and returns whether an axis was rescaled. X
	/// min/max changes are skipped on category-scale axes, since their scale does not come from
	/// values.
	/// </summary>
	private bool OnSeriesCollectionChanged(object sender, string property, object newValue, object oldValue)
	{
		bool result = false;
		switch (property)
		{
		case "PrimaryValuesMinMax":
			if (primaryValueAxis != null)
			{
				primaryValueAxis.RefreshScale();
				result = true;
			}
			break;
		case "SecondaryValuesMinMax":
			if (secondaryValueAxis != null)
			{
				secondaryValueAxis.RefreshScale();
				result = true;
			}
			break;
		case "PrimaryXValuesMinMax":
			if (primaryCategoryAxis != null && primaryCategoryAxis.EffectiveCategoryType != CategoryType.CategoryScale)
			{
				primaryCategoryAxis.RefreshScale();
				result = true;
			}
			break;
		case "SecondaryXValuesMinMax":
			if (secondaryCategoryAxis != null && secondaryCategoryAxis.EffectiveCategoryType != CategoryType.CategoryScale)
			{
				secondaryCategoryAxis.RefreshScale();
				result = true;
			}
			break;
		case "PrimaryStackValuesMinMax":
			if (primaryValueAxis != null)
			{
				primaryValueAxis.RefreshScale();
				result = true;
			}
			break;
		case "SecondaryStackValuesMinMax":
			if (secondaryValueAxis != null)
			{
				secondaryValueAxis.RefreshScale();
				result = true;
			}
			break;
		// The series list changed: the chart type is resolved again, and axes, min/max, legend and
		// multi-level labels are updated in that order, because later steps read the axes the
		// earlier ones create.
		case "Collection":
			ResolveChartType();
			UpdateAxes();
			UpdateMinMax();
			if (HasLegend)
			{
				legend.Entries.Rebuild(false);
			}
			UpdateMultiLevelLabels();
			break;
		// Same as "Collection", except the legend entries are rebuilt even while the legend is
		// hidden.
		case "Restore":
			ResolveChartType();
			UpdateAxes();
			UpdateMinMax();
			legend.Entries.Rebuild(false);
			UpdateMultiLevelLabels();
			break;
		}
		return result;
	}

	private void OnSeriesChanged(object sender, string property, object newValue, object oldValue)
	{
		ChartSeries series = sender as ChartSeries;
		switch (property)
		{
		case "ChartType":
			// Axes are rebuilt only when ResolveChartType actually changed the chart type.
			if (ResolveChartType())
			{
				UpdateAxes();
			}
			break;
		case "AxisGroup":
			UpdateAxes();
			UpdateMinMax();
			break;
		case "AreAllXValuesDateTime":
			// Only the first series' x-values decide the category type of its axis group.
			if (series.SeriesIndex == 0)
			{
				UpdateCategoryTypes(series.AxisGroup);
			}
			break;
		case "ValuesMinMax":
			// Stacked types that are not percent-stacked take their value range from the stack
			// totals, so stack ranges are recomputed instead of plain min/max.
			if (ChartTypeHelper.IsStackedType(chartType) && !ChartTypeHelper.IsPercentStackedType(chartType))
			{
				seriesCollection.UpdateStackRanges();
			}
			else
			{
				seriesCollection.UpdateValuesMinMax(series.AxisGroup);
			}
			break;
		case "XValuesMinMax":
			seriesCollection.UpdateXValuesMinMax(series.AxisGroup);
			break;
		case "XValuesFormula":
			seriesCollection.UpdateSiblingSeriesRange(series, newValue as string);
			UpdateMultiLevelLabels();
			break;
		case "IsMultiLevelXValues":
		{
			ChartAxis axis = axes.GetAxis(AxisType.Category, series.AxisGroup);
			// Pivot-linked charts keep their label setting; others hide the category labels while
			// the series has multi-level x-values.
			if (axis != null && linkedTable == null)
			{
				axis.ShowLabels = !series.IsMultiLevelXValues;
			}
			break;
		}
		case "XValues":
			seriesCollection.SetCachedValues(series.AxisGroup, newValue as object[]);
			break;
		case "Values":
			if (ChartTypeHelper.IsStackedType(chartType) && !ChartTypeHelper.IsPercentStackedType(chartType))
			{
				seriesCollection.UpdateStackRanges();
			}
			break;
		// newValue is the new 1-based plot order. Example: visible series A, B, C with orders 1,
		// 2, 3; setting C to 1 gives index 0, the sorted list A, B, C becomes C, A, B, and the
		// orders are renumbered 1, 2, 3. A negative index skips the move and only renumbers.
		case "PlotOrder":
		{
			int index = (int)newValue - 1;
			List<ChartSeries> list = seriesCollection.GetVisibleSeries(false, null);
			list.Sort((ChartSeries left, ChartSeries right) => left.PlotOrder - right.PlotOrder);
			if (index >= 0 && index <= list.Count)
			{
				list.Remove(series);
				list.Insert(index, series);
			}
			for (int i = 0; i < list.Count; i++)
			{
				list[i].SetPlotOrderIndex(i + 1);
			}
			break;
		}
		}
	}

	private void OnCategoryAxisChanged(object sender, string property, object newValue, object oldValue)
	{
		ChartAxis axis = sender as ChartAxis;
		switch (property)
		{
		case "CategoryNames":
			seriesCollection.SetCachedValues(axis.Group, newValue as object[]);
			break;
		case "CategoryType":
		{
			// An automatic category type is resolved from the series through GetCategoryType; an
			// explicit one is used as it is.
			CategoryType categoryType = axis.AxisCategoryType;
			if (categoryType == CategoryType.AutomaticScale)
			{
				axis.EffectiveCategoryType = GetCategoryType(axis.Group);
			}
			else
			{
				axis.EffectiveCategoryType = categoryType;
			}
			break;
		}
		}
	}

	private bool OnChartGroupChanged(object sender, string property, object newValue, object oldValue)
	{
		ChartGroup group = sender as ChartGroup;
		switch (property)
		{
		// A split change is applied again to each series of the group.
		case "SplitType":
		case "SplitValue":
			foreach (ChartSeries item in group.GetSeries())
			{
				item.ApplySplit();
			}
			break;
		case "AxisGroup":
			UpdateAxes();
			UpdateMinMax();
			break;
		}
		return true;
	}

	private void OnPointChanged(object sender, string property, object newValue, object oldValue)
	{
		DataPointFormat point = sender as DataPointFormat;
		// Moving a point to or from the secondary plot switches the group to a custom split.
		if (property == "SecondaryPlot")
		{
			point.Chart.SplitSettings.SplitType = ChartSplitType.SplitByCustomSplit;
		}
	}

	/// <summary>
	/// Resets each series' chart type to match the chart type. Non-stock charts reset to the
	/// default; HLC and OHLC make every series a line. VHLC and VOHLC make the first series a
	/// clustered column on the primary axis and the rest lines on the secondary axis. Nothing
	/// happens with no series.
	/// </summary>
	private void ResetSeriesChartTypes()
	{
		if (seriesCollection.Count == 0)
		{
			return;
		}
		if (!ChartTypeHelper.IsStockType(chartType))
		{
			using IEnumerator<ChartSeries> enumerator = seriesCollection.GetSeriesEnumerator();
			while (enumerator.MoveNext())
			{
				enumerator.Current.ResetChartType(null, null);
			}
		}
		else if (chartType == ChartType.StockHLC || chartType == ChartType.StockOHLC)
		{
			using IEnumerator<ChartSeries> enumerator = seriesCollection.GetSeriesEnumerator();
			while (enumerator.MoveNext())
			{
				enumerator.Current.ResetChartType(ChartType.Line, null);
			}
		}
		else if (chartType == ChartType.StockVHLC || chartType == ChartType.StockVOHLC)
		{
			seriesCollection[0].ResetChartType(ChartType.ColumnClustered, AxisGroup.Primary);
			for (int i = 1; i < seriesCollection.Count; i++)
			{
				seriesCollection[i].ResetChartType(ChartType.Line, AxisGroup.Secondary);
			}
		}
	}

	/// <summary>
	/// Recomputes value ranges for both axis groups, x-value ranges only where a value-like or
	/// time-scale category axis needs them, and stack ranges for stacked types that are not
	/// percent-stacked.
	/// </summary>
	private void UpdateMinMax()
	{
		seriesCollection.UpdateValuesMinMax(AxisGroup.Primary);
		seriesCollection.UpdateValuesMinMax(AxisGroup.Secondary);
		int num = ChartTypeHelper.GetChartTypeKind(ChartKind);
		// For a combo chart the kind is taken from the series; the last series with a kind above 1
		// decides.
		if (ChartKind == ChartType.Combo)
		{
			using IEnumerator<ChartSeries> enumerator = seriesCollection.GetSeriesEnumerator();
			while (enumerator.MoveNext())
			{
				int num2 = ChartTypeHelper.GetChartTypeKind(enumerator.Current.ChartType);
				if (num2 > 1)
				{
					num = num2;
				}
			}
		}
		if (num > 1 || (primaryCategoryAxis != null && primaryCategoryAxis.EffectiveCategoryType == CategoryType.TimeScale))
		{
			seriesCollection.UpdateXValuesMinMax(AxisGroup.Primary);
		}
		if (num > 1 || (secondaryCategoryAxis != null && secondaryCategoryAxis.EffectiveCategoryType == CategoryType.TimeScale))
		{
			seriesCollection.UpdateXValuesMinMax(AxisGroup.Secondary);
		}
		if (ChartTypeHelper.IsStackedType(chartType) && !ChartTypeHelper.IsPercentStackedType(ChartKind))
		{
			seriesCollection.UpdateStackRanges();
		}
	}

	/// <summary>
	/// Order matters: axes must exist before the series axis and the axis types are set on them.
	/// </summary>
	private void UpdateAxes()
	{
		UpdatePrimarySecondaryAxes();
		UpdateSeriesAxis();
		UpdateAxisTypes();
	}

	/// <summary>
	/// Adds or removes the primary and secondary axes. Pie-family charts drop all four. For other
	/// types the primary pair is always kept, even with no series, and the secondary pair exists
	/// only while some series uses the secondary axis group.
	/// </summary>
	private void UpdatePrimarySecondaryAxes()
	{
		bool flag = true;
		bool flag2 = false;
		if (ChartTypeHelper.IsPieFamily(chartType))
		{
			flag = false;
			flag2 = false;
		}
		else
		{
			if (seriesCollection.SeriesItems.Any((ChartSeries item) => item.AxisGroup == AxisGroup.Primary))
			{
				flag = true;
			}
			if (seriesCollection.SeriesItems.Any((ChartSeries item) => item.AxisGroup == AxisGroup.Secondary))
			{
				flag2 = true;
			}
		}
		if (flag)
		{
			if (primaryCategoryAxis == null)
			{
				primaryCategoryAxis = axes.Add(AxisType.Category, AxisGroup.Primary);
			}
			// Funnel charts get no primary value axis.
			if (primaryValueAxis == null && chartType != ChartType.Funnel)
			{
				primaryValueAxis = axes.Add(AxisType.Value, AxisGroup.Primary);
			}
		}
		else
		{
			axes.Remove(AxisType.Value, AxisGroup.Primary);
			primaryValueAxis = null;
			axes.Remove(AxisType.Category, AxisGroup.Primary);
			primaryCategoryAxis = null;
		}
		if (flag2)
		{
			if (secondaryValueAxis == null)
			{
				secondaryValueAxis = axes.Add(AxisType.Value, AxisGroup.Secondary);
				// A new Pareto secondary value axis gets a fixed scale from 0 to 1.
				if (chartType == ChartType.Pareto)
				{
					secondaryValueAxis.IsMaximumScaleAuto = false;
					secondaryValueAxis.MaximumScale = 1.0;
					secondaryValueAxis.IsMinimumScaleAuto = false;
					secondaryValueAxis.MinimumScale = 0.0;
				}
			}
			// Pareto and histogram charts never get a secondary category axis.
			if (secondaryCategoryAxis != null || chartType == ChartType.Pareto || chartType == ChartType.Histogram)
			{
				return;
			}
			secondaryCategoryAxis = axes.Add(AxisType.Category, AxisGroup.Secondary);
		}
		else
		{
			axes.Remove(AxisType.Value, AxisGroup.Secondary);
			secondaryValueAxis = null;
			axes.Remove(AxisType.Category, AxisGroup.Secondary);
			secondaryCategoryAxis = null;
		}
	}

	/// <summary>
	/// A depth axis is kept only for types where ChartTypeHelper.Is3DType holds.
	/// </summary>
	private void UpdateSeriesAxis()
	{
		if (ChartTypeHelper.Is3DType(chartType))
		{
			if (seriesAxis == null)
			{
				seriesAxis = axes.Add(AxisType.SeriesAxis, AxisGroup.Primary);
			}
		}
		else
		{
			axes.Remove(AxisType.SeriesAxis, AxisGroup.Primary);
			seriesAxis = null;
		}
	}

	/// <summary>
	/// Hides an axis group's category labels when any visible series on it has multi-level x-values
	/// and shows them otherwise; pivot-linked charts are left alone.
	/// </summary>
	private void UpdateMultiLevelLabels()
	{
		List<ChartSeries> list = seriesCollection.GetVisibleSeries(true, AxisGroup.Primary);
		if (list.Count > 0 && axes.GetAxis(AxisType.Category, AxisGroup.Primary) is ChartAxis primaryAxis && linkedTable == null)
		{
			primaryAxis.ShowLabels = !list.Any((ChartSeries item) => item.IsMultiLevelXValues);
		}
		List<ChartSeries> list2 = seriesCollection.GetVisibleSeries(true, AxisGroup.Secondary);
		if (list2.Count <= 0 || !(axes.GetAxis(AxisType.Category, AxisGroup.Secondary) is ChartAxis secondaryAxis) || linkedTable != null)
		{
			return;
		}
		// The loop sets ShowLabels to true for each single-level series and stops at the first
		// multi-level one, setting it to false, so the final value is false when any such series
		// exists.
		using (IEnumerator<ChartSeries> enumerator = list2.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.IsMultiLevelXValues)
				{
					secondaryAxis.ShowLabels = false;
					break;
				}
				secondaryAxis.ShowLabels = true;
			}
		}
	}

	/// <summary>
	/// Default rotation applies only when ChartTypeHelper.Is2DType holds: pies get 0 and 30,
	/// top-view surfaces get 0 and 90 with no perspective, and all others get 20 and 15.
	/// </summary>
	private void ApplyDefaultRotation()
	{
		if (ChartTypeHelper.Is2DType(chartType))
		{
			if (ChartTypeHelper.IsPieType(chartType))
			{
				elementFormat.ChartFormat.ThreeD.RotationX = 0.0;
				elementFormat.ChartFormat.ThreeD.RotationY = 30.0;
			}
			else if (chartType == ChartType.SurfaceTopView || chartType == ChartType.SurfaceTopViewWireframe)
			{
				elementFormat.ChartFormat.ThreeD.RotationX = 0.0;
				elementFormat.ChartFormat.ThreeD.RotationY = 90.0;
				elementFormat.ChartFormat.ThreeD.Perspective = 0;
			}
			else
			{
				elementFormat.ChartFormat.ThreeD.RotationX = 20.0;
				elementFormat.ChartFormat.ThreeD.RotationY = 15.0;
			}
		}
	}

	/// <summary>
	/// Refreshes the category types first, then hides value-axis labels for top-view surfaces and
	/// puts them next to the axis for every other type.
	/// </summary>
	private void UpdateAxisTypes(AxisGroup? axisGroup = null)
	{
		UpdateCategoryTypes(axisGroup);
		if (primaryValueAxis != null)
		{
			if (chartType == ChartType.SurfaceTopView || chartType == ChartType.SurfaceTopViewWireframe)
			{
				primaryValueAxis.LabelPosition = TickLabelPosition.None;
			}
			else
			{
				primaryValueAxis.LabelPosition = TickLabelPosition.NextToAxis;
			}
		}
	}

	/// <summary>
	/// Only axes set to an automatic scale are changed; a null group updates both, while a given
	/// group updates only its own axis.
	/// </summary>
	private void UpdateCategoryTypes(AxisGroup? axisGroup = null)
	{
		if (primaryCategoryAxis != null && primaryCategoryAxis.AxisCategoryType == CategoryType.AutomaticScale && (!axisGroup.HasValue || axisGroup.Value == AxisGroup.Primary))
		{
			primaryCategoryAxis.EffectiveCategoryType = GetCategoryType(AxisGroup.Primary);
		}
		if (secondaryCategoryAxis != null && secondaryCategoryAxis.AxisCategoryType == CategoryType.AutomaticScale && (!axisGroup.HasValue || axisGroup.Value == AxisGroup.Secondary))
		{
			secondaryCategoryAxis.EffectiveCategoryType = GetCategoryType(AxisGroup.Secondary);
		}
	}

	/// <summary>
	/// Series types are reset first because UpdateAxes reads their axis groups, e.g. VHLC moves
	/// series onto the secondary axes. Min/max runs after the axes exist because it checks their
	/// category types.
	/// </summary>
	private void ApplyChartTypeChange()
	{
		ResetSeriesChartTypes();
		UpdateAxes();
		axes.RefreshAxes();
		UpdateMinMax();
		ApplyDefaultRotation();
		ClearExtendedStyles();
		UpdateDataTableState();
	}

	/// <summary>
	/// Data tables are allowed only for column, line, bar and area types.
	/// </summary>
	private bool SupportsDataTable()
	{
		if (!ChartTypeHelper.IsColumnType(ChartKind) && !ChartTypeHelper.IsLineType(ChartKind) && !ChartTypeHelper.IsBarType(ChartKind) && !ChartTypeHelper.IsAreaType(ChartKind))
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// After a type change the flag stays true only if the new type supports a data table and a
	/// format object already exists.
	/// </summary>
	private void UpdateDataTableState()
	{
		if (SupportsDataTable())
		{
			hasDataTable = userShapes != null;
		}
		else
		{
			hasDataTable = false;
		}
	}

	/// <summary>
	/// When the chart leaves the extended types, the loaded style and colour scheme are removed
	/// from the kept model; the chartStyle and colorStyle fields are left as they are.
	/// </summary>
	private void ClearExtendedStyles()
	{
		if (!ChartTypeHelper.IsExtendedChartType(ChartKind) && model != null)
		{
			if (model.ChartArea != null)
			{
				model.ChartArea = null;
			}
			if (model.ColorScheme != null)
			{
				model.ColorScheme = null;
			}
		}
	}

	/// <summary>
	/// Derives the chart type from the series and returns whether it changed. If any series is
	/// incompatible with the first and of another type, the result is Combo. If all agree and the
	/// first series' type differs from the chart type and is incompatible with it, the first
	/// series' type is used. Stock charts never change here. Example: series Histogram and Pareto
	/// are compatible, so no Combo results.
	/// </summary>
	private bool ResolveChartType()
	{
		if (seriesCollection.Count == 0)
		{
			return false;
		}
		ChartType firstType = seriesCollection[0].DisplayChartType;
		bool flag = true;
		ChartType resolvedType = chartType;
		using (IEnumerator<ChartSeries> enumerator = seriesCollection.GetSeriesEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ChartSeries current = enumerator.Current;
				if (!AreCompatibleTypes(firstType, current.DisplayChartType) && current.DisplayChartType != firstType)
				{
					flag = false;
					resolvedType = ChartType.Combo;
				}
			}
		}
		if (flag && firstType != chartType && !AreCompatibleTypes(firstType, chartType))
		{
			resolvedType = firstType;
		}
		if (resolvedType != chartType && !ChartTypeHelper.IsStockChart(chartType))
		{
			chartType = resolvedType;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Histogram and Pareto count as compatible in any pairing, as do two types that
	/// ChartTypeHelper.IsLineLikeType accepts; all other pairs do not.
	/// </summary>
	private bool AreCompatibleTypes(ChartType first, ChartType second)
	{
		if (((first == ChartType.Histogram || first == ChartType.Pareto) && (second == ChartType.Pareto || second == ChartType.Histogram)) || (ChartTypeHelper.IsLineLikeType(first) && ChartTypeHelper.IsLineLikeType(second)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Chooses a category axis scale from the kind number of the chart type. Kind -1 looks at the
	/// kinds of the series on that axis group: one distinct kind of 1 gives a time scale when the
	/// x-values pass HasDateXValues and a category scale otherwise, one other kind gives a value
	/// scale, and mixed or no series give a category scale. Kind 1 behaves like the single-kind
	/// case, kinds above 1 give a value scale, and all other kinds give a category scale.
	/// </summary>
	private CategoryType GetCategoryType(AxisGroup axisGroup)
	{
		int num = ChartTypeHelper.GetChartTypeKind(chartType);
		IEnumerable<ChartSeries> enumerable = seriesCollection.GetSeriesByAxis(axisGroup);
		if (num == -1)
		{
			List<int> list = new List<int>();
			using (IEnumerator<ChartSeries> enumerator = enumerable.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					int item = ChartTypeHelper.GetChartTypeKind(enumerator.Current.ChartType);
					if (!list.Contains(item))
					{
						list.Add(item);
					}
				}
			}
			if (list.Count == 1)
			{
				if (list[0] == 1)
				{
					if (HasDateXValues(axisGroup))
					{
						return CategoryType.TimeScale;
					}
					return CategoryType.CategoryScale;
				}
				return CategoryType.ValueScale;
			}
			return CategoryType.CategoryScale;
		}
		if (num == 1)
		{
			if (seriesCollection.Count == 0)
			{
				return CategoryType.CategoryScale;
			}
			if (HasDateXValues(axisGroup))
			{
				return CategoryType.TimeScale;
			}
			return CategoryType.CategoryScale;
		}
		if (num > 1)
		{
			return CategoryType.ValueScale;
		}
		return CategoryType.CategoryScale;
	}

	/// <summary>
	/// Looks only at the first series on the axis group: true when it has x-value references and
	/// ChartTypeHelper.IsNumericDataOnly accepts them, with SeriesVisible passed through.
	/// </summary>
	private bool HasDateXValues(AxisGroup axisGroup)
	{
		ChartSeries series = seriesCollection.GetSeriesAt(0, axisGroup);
		if (series == null)
		{
			return false;
		}
		if (series.XValueReferences != null && ChartTypeHelper.IsNumericDataOnly(owner.OwnerSheet, series.XValueReferences, SeriesVisible))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// For area types where Is2DType also holds, the floor gets a thin Dark1 line at brightness
	/// 0.85; every other floor gets zero thickness.
	/// </summary>
	internal ThicknessFormat CreateFloor()
	{
		ThicknessFormat result = new ThicknessFormat(this);
		if (ChartTypeHelper.IsAreaType(chartType) && ChartTypeHelper.Is2DType(chartType))
		{
			result.Extension.Line.Weight = FormulaUtil.EmuToPoints(9525L);
			result.Extension.Line.Color.ObjectThemeColor = ThemeColor.Dark1;
			((SolidColorFormat)result.Extension.Line.Color).Brightness = 0.85;
		}
		else
		{
			result.Thickness = 0;
		}
		return result;
	}

	/// <summary>
	/// Series counts needed by each stock type: HLC 3, OHLC and VHLC 4, VOHLC 5. Other types give
	/// -1, which no series count can equal.
	/// </summary>
	private int GetStockSeriesCount(ChartType type)
	{
		if (type == ChartType.StockHLC)
		{
			return 3;
		}
		if (type == ChartType.StockOHLC || type == ChartType.StockVHLC)
		{
			return 4;
		}
		if (type == ChartType.StockVOHLC)
		{
			return 5;
		}
		return -1;
	}

	/// <summary>
	/// Creates and caches a collection the first time a kind is asked for, so it never returns
	/// null.
	/// </summary>
	internal ChartGroupCollection GetGroup(ChartGroupKind groupType)
	{
		if (!groups.TryGetValue(groupType, out var value))
		{
			value = new ChartGroupCollection(this, groupType);
			groups[groupType] = value;
		}
		return value;
	}

	/// <summary>
	/// Returns the first group of the kind, or null when the collection is empty.
	/// </summary>
	private ChartGroup GetFirstGroup(ChartGroupKind groupType)
	{
		ChartGroupCollection collection = GetGroup(groupType);
		if (collection != null && collection.Count > 0)
		{
			return collection[0];
		}
		return null;
	}

	/// <summary>
	/// Loads a chart part model into this object. The model is stored even when null so Create
	/// later starts from it. Formats load first, then the kept style and colour scheme, the pivot
	/// link, the drawing model (which also sets the chart type), legend entry formats, drawn shapes
	/// and data label flags.
	/// </summary>
	public void Apply(ChartPartModel chartModel, WorkbookContext3 context)
	{
		model = chartModel;
		if (chartModel == null)
		{
			return;
		}
		bool flag = IsExtendedChart(chartModel);
		ApplyFormatModel(chartModel, context, flag);
		if (chartModel.ColorScheme != null)
		{
			colorStyle = chartModel.ColorScheme;
		}
		if (chartModel.ChartArea != null)
		{
			chartStyle = chartModel.ChartArea;
		}
		// The reference text has the form "[book]sheet!table": the sheet name lies between the
		// last ']' and the last '!', and the table name follows the '!'. Example: "[b]Data!Sales"
		// gives sheet "Data" and table "Sales". Create writes the same form.
		if (chartModel.DataTable != null && !string.IsNullOrEmpty(chartModel.DataTable.Text))
		{
			int num = chartModel.DataTable.Text.LastIndexOf(']');
			int num2 = chartModel.DataTable.Text.LastIndexOf('!');
			string sheetName = chartModel.DataTable.Text.Substring(num + 1, num2 - num - 1);
			string text = chartModel.DataTable.Text.Substring(num2 + 1);
			linkedSheet = owner.OwnerWorksheet.WorkbookModel.Worksheets[sheetName];
			if (linkedSheet != null)
			{
				// Links the first pivot table whose data header matches and registers this chart
				// with it; when none matches, the chart stays unlinked.
				foreach (PivotTable2 table in ((PivotTableManager)owner.OwnerWorksheet.WorkbookModel.Worksheets[sheetName].DataTables).Tables)
				{
					if (string.Equals(table.DataHeader, text))
					{
						linkedTable = table;
						table.Extensions.Add(this);
						break;
					}
				}
			}
		}
		if (model.Background != null)
		{
			ApplyDrawingModel(model.Background, context, flag);
		}
		// Entry formats load after the drawing model, which has already set up the legend from the
		// model.
		if (model.Stylesheet != null && legend != null)
		{
			legend.Entries.ApplyDataChanges(model.Stylesheet, context);
		}
		if (model.Text != null)
		{
			LoadSeriesData(model.Text);
		}
		if (model.Transform != null)
		{
			// An entry sets the flags it carries. An entry carrying neither the display flags nor
			// the leader-line flag clears them all.
			foreach (ExtensionEntry entry in model.Transform.Entries)
			{
				if (entry.ColorValue != null)
				{
					SeriesFlags.ShowValue = entry.ColorValue.IsVisible.Value;
					SeriesFlags.ShowSeriesName = entry.ColorValue.IsLocked.Value;
					SeriesFlags.ShowPercent = entry.ColorValue.IsHidden.Value;
					SeriesFlags.ShowCategory = entry.ColorValue.IsSelected.Value;
					SeriesFlags.ShowBubbleSize = entry.ColorValue.IsEnabled.Value;
				}
				else if (entry.AlignmentValue == null)
				{
					SeriesFlags.ShowValue = false;
					SeriesFlags.ShowSeriesName = false;
					SeriesFlags.ShowPercent = false;
					SeriesFlags.ShowCategory = false;
					SeriesFlags.ShowBubbleSize = false;
				}
				if (entry.AlignmentValue != null)
				{
					SeriesFlags.ShowLeaderLines = entry.AlignmentValue.Flag.Value;
				}
				else if (entry.ColorValue == null)
				{
					SeriesFlags.ShowLeaderLines = false;
				}
			}
		}
	}

	/// <summary>
	/// Treats a model as extended when its palette has shapes and the first entry's type is one of
	/// the listed extended types. An empty palette, or a null first entry, defaults to treemap and
	/// so counts as extended; a missing palette does not.
	/// </summary>
	private bool IsExtendedChart(ChartPartModel chartModel)
	{
		if (chartModel != null && chartModel.Background != null && chartModel.Background.Container != null && chartModel.Background.Container.Palette != null && chartModel.Background.Container.Palette.Shapes != null)
		{
			ExtendedChartType extendedType = ExtendedChartType.treemap;
			if (chartModel.Background.Container.Palette.Shapes.Count > 0 && chartModel.Background.Container.Palette.Shapes[0] != null)
			{
				extendedType = chartModel.Background.Container.Palette.Shapes[0].Locks;
			}
			if (extendedType != ExtendedChartType.sunburst && extendedType != ExtendedChartType.treemap && extendedType != ExtendedChartType.funnel && extendedType != ExtendedChartType.waterfall && extendedType != ExtendedChartType.boxWhisker && extendedType != ExtendedChartType.clusteredColumn && extendedType != ExtendedChartType.paretoLine)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The chart area is visible only when the model's Caption is present and true. 3-D references
	/// are applied only when at least one of them exists in the model.
	/// </summary>
	private void ApplyFormatModel(ChartPartModel chartModel, WorkbookContext3 context, bool isExtended)
	{
		elementFormat.Apply(new ElementSettings
		{
			Visible = (chartModel.Caption != null && chartModel.Caption.Value),
			ShapeProps = chartModel.Fill,
			TextProps = chartModel.Effects,
			Locked = isExtended
		}, context);
		if (chartModel.Background != null || chartModel.Fill != null)
		{
			DrawingRefs refs = new DrawingRefs();
			if (chartModel.Background != null)
			{
				refs.Anchor = chartModel.Background.Border;
			}
			if (chartModel.Fill != null)
			{
				refs.Geometry = chartModel.Fill.ShapeObject;
				refs.Fill = chartModel.Fill.LayoutOptions;
			}
			if (refs.Anchor != null || refs.Fill != null || refs.Geometry != null)
			{
				((ShapeThreeDFormat)elementFormat.Shape.ThreeD).Apply(refs, context);
			}
		}
	}

	/// <summary>
	/// Builds a chart part model from the current state. With reuse true the kept model is changed
	/// in place; with false a deep copy is changed, so the kept model stays as it was. Without a
	/// kept model a new one is built.
	/// </summary>
	public ChartPartModel Create(WorkbookContext3 context, bool reuse = true)
	{
		ChartPartModel chartModel;
		if (model != null)
		{
			chartModel = (reuse ? model : model.DeepCopy());
		}
		else
		{
			chartModel = new ChartPartModel();
		}
		// When no style markup exists it is built from the loaded style's Flags, or from 2 when no
		// style was loaded.
		if (chartModel.Label == null)
		{
			int num = 2;
			if (chartModel.ChartArea != null)
			{
				num = chartModel.ChartArea.Flags;
			}
			chartModel.Label = BuildStyleMarkup(num);
		}
		chartModel.TitleModel = false;
		chartModel.Legend = context.Culture.k;
		// An empty culture name falls back to "en-US".
		if (string.IsNullOrEmpty(chartModel.Legend.Text))
		{
			chartModel.Legend = "en-US";
		}
		// The visibility flag is written back only when reusing the kept model.
		if (elementFormat != null && reuse)
		{
			chartModel.Caption = elementFormat.UseDefault;
		}
		if (linkedTable != null)
		{
			if (chartModel.DataTable == null)
			{
				chartModel.DataTable = new TextModel();
			}
			chartModel.DataTable.Text = string.Format(CultureInfo.InvariantCulture, "[Book1.xlsx]{0}!{1}", linkedTable.Sheet.Name, linkedTable.DataHeader);
		}
		else
		{
			chartModel.DataTable = null;
		}
		// The drawing model is built before the series extensions, because BuildSeriesExtensions
		// reads the plot container from it.
		chartModel.Background = CreateDrawingModel(context, reuse);
		if (legend != null && legend.Entries.EntryList.Count > 0)
		{
			int num2 = 0;
			List<ShapeStyleReference> list = new List<ShapeStyleReference>();
			// Index counts every legend entry, including those that export no format, so each
			// written format keeps its entry's position.
			foreach (LegendEntry item in legend.Entries.EnumerateEntries())
			{
				ChartOptions3 format = item.ExportFormat(context, reuse);
				if (format != null)
				{
					list.Add(new ShapeStyleReference
					{
						Index = (uint)num2,
						Outline = format
					});
				}
				num2++;
			}
			if (list.Count > 0)
			{
				chartModel.Stylesheet = new StyleReferenceList
				{
					References = list
				};
			}
		}
		// Extended types get data labels, a colour scheme and a chart style, using loaded ones
		// where present and defaults otherwise; other types have all three cleared.
		if (ChartTypeHelper.IsExtendedChartType(chartType))
		{
			chartModel.DataLabels = BuildSeriesExtensions(chartModel.Background.Container, context, reuse);
			chartModel.ColorScheme = ((colorStyle != null) ? colorStyle : CreateColorStyle());
			chartModel.ChartArea = ((chartStyle != null) ? chartStyle : CreateDefaultChartStyle());
		}
		else
		{
			chartModel.ChartArea = null;
			chartModel.ColorScheme = null;
		}
		if (elementFormat != null)
		{
			ElementSettings settings = elementFormat.Create(context, reuse);
			// Format parts already present in the model are kept; only missing ones are filled
			// from the element format.
			if (chartModel.Fill == null)
			{
				chartModel.Fill = settings.ShapeProps;
			}
			if (chartModel.Effects == null)
			{
				chartModel.Effects = settings.TextProps;
			}
		}
		chartModel.Text = BuildSeriesData(context, reuse);
		WriteSeriesFlags(chartModel);
		return chartModel;
	}

	/// <summary>
	/// Writes data label flags only for pivot-linked charts; others have Transform cleared. One
	/// entry holds whichever display flags are on and a second entry holds the leader-line flag;
	/// when all flags are off, Transform is left untouched. Apply reads the same fields back:
	/// IsVisible is ShowValue, IsLocked ShowSeriesName, IsHidden ShowPercent, IsSelected
	/// ShowCategory, IsEnabled ShowBubbleSize.
	/// </summary>
	private void WriteSeriesFlags(ChartPartModel chartModel)
	{
		bool flag = false;
		bool hasLeaderLines = false;
		if (linkedTable == null)
		{
			chartModel.Transform = null;
			return;
		}
		if (SeriesFlags.ShowBubbleSize || SeriesFlags.ShowSeriesName || SeriesFlags.ShowCategory || SeriesFlags.ShowValue || SeriesFlags.ShowPercent)
		{
			flag = true;
		}
		if (SeriesFlags.ShowLeaderLines)
		{
			hasLeaderLines = true;
		}
		if (flag || hasLeaderLines)
		{
			chartModel.Transform = new ExtensionList();
			if (flag)
			{
				ExtensionEntry entry = new ExtensionEntry();
				entry.ColorValue = new FlagSet();
				if (SeriesFlags.ShowBubbleSize)
				{
					entry.ColorValue.IsEnabled = true;
				}
				if (SeriesFlags.ShowSeriesName)
				{
					entry.ColorValue.IsLocked = true;
				}
				if (SeriesFlags.ShowCategory)
				{
					entry.ColorValue.IsSelected = true;
				}
				if (SeriesFlags.ShowValue)
				{
					entry.ColorValue.IsVisible = true;
				}
				if (SeriesFlags.ShowPercent)
				{
					entry.ColorValue.IsHidden = true;
				}
				chartModel.Transform.Entries.Add(entry);
			}
			if (hasLeaderLines)
			{
				ExtensionEntry entry2 = new ExtensionEntry();
				entry2.AlignmentValue = new BoolHolder();
				entry2.AlignmentValue.Flag = true;
				chartModel.Transform.Entries.Add(entry2);
			}
		}
	}

	/// <summary>
	/// Builds the extended-chart data model from the palette shapes. Layout ids that match a
	/// defined name are replaced by that name's caption. A title or description formula on a
	/// shape's AltText becomes a newly named defined name, referenced as a category range or a
	/// value range, and marks the shape with its index. Only data sets that got a range are kept.
	/// </summary>
	internal ChartDataModel BuildSeriesExtensions(ObjectContainer container, WorkbookContext3 context, bool reuse = true)
	{
		ChartDataModel dataModel = null;
		if (model != null && model.DataLabels != null)
		{
			dataModel = (reuse ? model.DataLabels : model.DataLabels.DeepCopy());
		}
		else
		{
			dataModel = new ChartDataModel();
		}
		List<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData> shapeDataList = container.Palette.Shapes;
		List<CategoryDataSet> list = new List<CategoryDataSet>();
		INameCollection names = owner.OwnerWorksheet.WorkbookModel.CalculationEngine.Workbook;
		for (int i = 0; i < shapeDataList.Count; i++)
		{
			GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData shapeData = shapeDataList[i];
			string text = null;
			if (shapeData.PrimaryAxis != null && shapeData.PrimaryAxis.Layout != null && shapeData.PrimaryAxis.Layout.Id != null)
			{
				text = shapeData.PrimaryAxis.Layout.Id.Value;
			}
			// When the id names a defined name, the id is replaced by that name's caption.
			if (text != null && names.TryGetName(text, out var definedName))
			{
				shapeData.PrimaryAxis.Layout.Id.Value = definedName.Caption;
			}
			AltTextInfo altText = new AltTextInfo();
			if (shapeData.AltText != null)
			{
				altText = shapeData.AltText;
			}
			if (altText.Description != null || altText.Title != null)
			{
				shapeData.Frame = new Counter
				{
					Count = (uint)i
				};
			}
			CategoryDataSet dataSet = new CategoryDataSet();
			if (altText.Title != null)
			{
				dataSet.Order = (uint)i;
				List<CategoryAxisRange> list2 = new List<CategoryAxisRange>();
				CategoryAxisRange range = new CategoryAxisRange();
				range.Settings = MapDataColumn.cat;
				string text2 = GenerateChartName(names, ChartKind);
				CellReference reference = Owner.OwnerSheet.CalculationOptions.GetUnionRanges(altText.Title)[0];
				// A reference whose first area lies within a single row is marked as running along
				// a row.
				if (reference.Row == reference.LastRow)
				{
					range.Start = new IdValuePair
					{
						Value = text2,
						Id = PlotDirection.row
					};
				}
				else
				{
					range.Start = new IdValuePair
					{
						Value = text2
					};
				}
				list2.Add(range);
				dataSet.Axes = list2;
				ViewState2 name = new ViewState2();
				name.Visible = true;
				name.Caption = text2;
				name.Text = altText.Title;
				// Adding the name raises names.Count, so the next GenerateChartName call starts
				// from a higher number.
				names.Add(name);
			}
			if (altText.Description != null)
			{
				dataSet.Order = (uint)i;
				List<DataSourceRange> list3 = new List<DataSourceRange>();
				DataSourceRange source = new DataSourceRange();
				// Hierarchical types take the description as sizes; all others take it as values.
				if (ChartTypeHelper.IsHierarchical(chartType))
				{
					source.Options = BubbleDataField.size;
				}
				else
				{
					source.Options = BubbleDataField.val;
				}
				string text3 = GenerateChartName(names, ChartKind);
				CellReference reference2 = Owner.OwnerSheet.CalculationOptions.GetUnionRanges(altText.Description)[0];
				if (reference2.Row == reference2.LastRow)
				{
					source.Start = new IdValuePair
					{
						Value = text3,
						Id = PlotDirection.row
					};
				}
				else
				{
					source.Start = new IdValuePair
					{
						Value = text3
					};
				}
				list3.Add(source);
				dataSet.Ranges = list3;
				ViewState2 name2 = new ViewState2();
				name2.Visible = true;
				name2.Caption = text3;
				name2.Text = altText.Description;
				names.Add(name2);
			}
			if (dataSet.Axes.Count > 0 || dataSet.Ranges.Count > 0)
			{
				list.Add(dataSet);
			}
		}
		dataModel.DataSets = list;
		return dataModel;
	}

	/// <summary>
	/// Appends names.Count + n to a prefix that depends on whether the chart is a funnel, raising n
	/// until the name is free. Example: with 5 names taken, it tries suffix 6, then 7 if 6 is in
	/// use.
	/// </summary>
	private string GenerateChartName(INameCollection names, ChartType type)
	{
		int num = 1;
		string text = ((type == ChartType.Funnel) ? "_xlchart.v2." : "_xlchart.v1.");
		string text2 = text + (names.Count + num);
		while (names.Contains(text2))
		{
			num++;
			text2 = text + (names.Count + num);
		}
		return text2;
	}

	/// <summary>
	/// Returns null when no shapes are drawn on the chart. Each shape exports itself and lands in
	/// the sized or the range list by its type; results of any other type are dropped.
	/// </summary>
	internal RichText BuildSeriesData(WorkbookContext3 context, bool reuse = true)
	{
		if (shapes.Count == 0)
		{
			return null;
		}
		RichText data = new RichText();
		data.Runs = new SegmentCollection();
		data.Runs.SizedSegments.Clear();
		data.Runs.RangeSegments.Clear();
		foreach (ShapeBase item in shapes)
		{
			AnchoredShape anchored = item.Create(context, reuse);
			if (anchored is SizedSegment)
			{
				data.Runs.SizedSegments.Add(anchored as SizedSegment);
			}
			else if (anchored is RangeSegment)
			{
				data.Runs.RangeSegments.Add(anchored as RangeSegment);
			}
		}
		return data;
	}

	/// <summary>
	/// Rebuilds the drawn shapes from a model, sized segments first and range segments after.
	/// Shapes the map cannot create are skipped, and each one that is created is marked as grouped
	/// before being added.
	/// </summary>
	internal void LoadSeriesData(RichText data)
	{
		if (data?.Runs == null)
		{
			return;
		}
		List<AnchoredShape> list = new List<AnchoredShape>();
		list.AddRange(data.Runs.SizedSegments);
		list.AddRange(data.Runs.RangeSegments);
		foreach (AnchoredShape item in list)
		{
			ShapeBase shape = AutoShapeGeometryMap.CreateDrawingObject(owner.OwnerSheet, item, this);
			if (shape != null)
			{
				shape.IsGrouped = true;
				AddSeries(shape);
			}
		}
	}

	/// <summary>
	/// Starts from the kept background (itself, or a clone when reuse is false) or a new one, then
	/// writes title, 3-D parts, plot area, legend and chart-wide flags.
	/// </summary>
	private DrawingModel CreateDrawingModel(WorkbookContext3 context, bool reuse = true)
	{
		DrawingModel drawing;
		if (model != null && model.Background != null)
		{
			drawing = (reuse ? model.Background : model.Background.Clone());
		}
		else
		{
			drawing = new DrawingModel();
		}
		if (HasTitle)
		{
			// With a title the layout is written and Owner is false; without one the layout is
			// removed and Owner is true.
			bool flag = ChartTypeHelper.IsExtendedChartType(chartType);
			drawing.Layout = title.BuildModel(context, flag, reuse);
			drawing.Owner = false;
		}
		else
		{
			drawing.Layout = null;
			drawing.Owner = true;
		}
		WriteThreeDModel(drawing, context, reuse);
		// Drawn shapes in the background are kept only for pivot-linked charts.
		if (linkedTable == null)
		{
			drawing.Shapes.Clear();
		}
		drawing.Container = plotArea.Create(context, reuse);
		if (HasLegend)
		{
			drawing.Options = legend.Create(context, reuse);
		}
		else
		{
			drawing.Options = null;
		}
		// Theme holds the plot-visible-only flag, Size the blanks mode, and Background the
		// auto-update flag; ApplyDrawingModel reads them back from the same fields.
		drawing.Theme = SeriesVisible;
		drawing.Size = (SizeOption)ChartTypeHelper.ToModelDisplayBlanks(BlanksDisplay);
		drawing.Background = AutoUpdate;
		// Rounded corners are written both to Foreground and to an added extension entry; nothing
		// is written when the flag is off.
		if (RoundedCorners)
		{
			if (drawing.Effects == null)
			{
				drawing.Effects = new ExtensionList();
			}
			ExtensionEntry entry = new ExtensionEntry();
			drawing.Foreground = RoundedCorners;
			entry.Payload = new FlagHolder
			{
				Flag = RoundedCorners
			};
			drawing.Effects.Entries.Add(entry);
		}
		return drawing;
	}

	/// <summary>
	/// Reads a drawing model into this chart. The chart type comes straight from the plot
	/// container, so none of the ChartKind checks run. Title, legend, floor, side wall and front
	/// wall are rebuilt from the model or dropped when it lacks them; the back wall is not read
	/// here.
	/// </summary>
	private void ApplyDrawingModel(DrawingModel drawing, WorkbookContext3 context, bool isExtended)
	{
		chartType = ChartTypeHelper.GetChartType(drawing.Container);
		if (drawing.Layout != null)
		{
			hasTitle = true;
			title = new ChartTitle(this);
			title.Apply(drawing.Layout, context);
		}
		else
		{
			hasTitle = false;
		}
		// A missing flag means only visible cells are plotted.
		ApplyPlotVisibleOnly(drawing.Theme == null || drawing.Theme.Value);
		if (drawing.Container != null)
		{
			plotArea.Apply(drawing.Container, context);
			// Chart groups load after the plot area, using the same container.
			using (IEnumerator<ChartGroup> enumerator = chartGroups.GetEnumerator2())
			{
				while (enumerator.MoveNext())
				{
					enumerator.Current.LoadFromModel(drawing.Container, context);
				}
			}
		}
		if (drawing.Options != null)
		{
			// The HasLegend setter rebuilds the entries before the legend reads its model;
			// extended charts load the legend through a separate method.
			HasLegend = true;
			if (isExtended)
			{
				legend.LoadModel(drawing.Options, context);
			}
			else
			{
				legend.Apply(drawing.Options, context);
			}
		}
		else
		{
			HasLegend = false;
		}
		if (drawing.Size != null)
		{
			BlanksDisplay = ChartTypeHelper.FromModelDisplayBlanks(drawing.Size.Value);
		}
		if (drawing.Background != null)
		{
			AutoUpdate = drawing.Background.Value;
		}
		if (drawing.Fill != null)
		{
			floor = new ThicknessFormat(this);
			floor.Apply(drawing.Fill, context);
		}
		else
		{
			floor = null;
		}
		if (drawing.Line != null)
		{
			sideWall = new SeriesLineFormat(this);
			sideWall.Apply(drawing.Line, context);
		}
		else
		{
			sideWall = null;
		}
		if (drawing.Shadow != null)
		{
			frontWall = new SeriesLineFormat(this);
			frontWall.Apply(drawing.Shadow, context);
		}
		else
		{
			frontWall = null;
		}
		bool flag = false;
		if (drawing.Effects != null && drawing.Effects.Entries.Count > 0)
		{
			// The loop runs from the last entry to the first, so when several entries hold the
			// flag, the first one in the list decides.
			for (int num = drawing.Effects.Entries.Count - 1; num >= 0; num--)
			{
				if (drawing.Effects.Entries[num].Payload is FlagHolder)
				{
					flag = true;
					roundedCorners = (drawing.Effects.Entries[num].Payload as FlagHolder).Flag.Value;
				}
			}
		}
		// Foreground is used only when no extension entry holds the flag, and only a true value
		// there turns rounded corners on.
		if (!flag && drawing.Foreground != null && drawing.Foreground.Value)
		{
			roundedCorners = drawing.Foreground.Value;
		}
	}

	/// <summary>
	/// Writes the 3-D border, floor, side wall and front wall when ChartTypeHelper.Is2DType holds
	/// and clears all four otherwise. A back wall that produces a model fills a missing side or
	/// front wall slot, or only its missing transform.
	/// </summary>
	private void WriteThreeDModel(DrawingModel drawing, WorkbookContext3 context, bool reuse = true)
	{
		if (ChartTypeHelper.Is2DType(chartType))
		{
			DrawingRefs refs = ((ShapeThreeDFormat)elementFormat.ChartFormat.ThreeD).Create(context, reuse);
			drawing.Border = refs.Anchor;
			if (floor != null)
			{
				drawing.Fill = floor.Create(context, reuse);
			}
			else
			{
				drawing.Fill = null;
			}
			if (sideWall != null)
			{
				drawing.Line = sideWall.Create(context, reuse);
			}
			else
			{
				drawing.Line = null;
			}
			if (frontWall != null)
			{
				drawing.Shadow = frontWall.Create(context, reuse);
			}
			else
			{
				drawing.Shadow = null;
			}
			TextBox2 backModel = null;
			if (backWall != null)
			{
				backModel = backWall.Create(context, reuse);
			}
			if (backModel != null)
			{
				if (drawing.Line == null)
				{
					drawing.Line = backWall.Create(context, reuse);
				}
				else if (drawing.Line.Transform == null)
				{
					drawing.Line.Transform = ((ChartNodeBase)backWall).Extension.Create(context, reuse);
				}
				if (drawing.Shadow == null)
				{
					drawing.Shadow = backWall.Create(context, reuse);
				}
				else if (drawing.Shadow.Transform == null)
				{
					drawing.Shadow.Transform = ((ChartNodeBase)backWall).Extension.Create(context, reuse);
				}
			}
		}
		else
		{
			drawing.Border = null;
			drawing.Fill = null;
			drawing.Line = null;
			drawing.Shadow = null;
		}
	}

	/// <summary>
	/// Wraps the style number in alternate-content markup: the choice carries 100 + style and the
	/// fallback carries style itself, e.g. style 2 gives 102 and 2.
	/// </summary>
	internal string BuildStyleMarkup(int style)
	{
		return "<mc:AlternateContent xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\"><mc:Choice Requires=\"c14\" xmlns:c14=\"http://schemas.microsoft.com/office/drawing/2007/8/2/chart\"><c14:style val=\"" + (100 + style).ToString() + "\"/></mc:Choice><mc:Fallback><c:style val=\"" + style.ToString() + "\"/></mc:Fallback></mc:AlternateContent>";
	}

	/// <summary>
	/// RGB colours convert directly; other kinds are resolved by the owning sheet when it
	/// implements IShapeInfo, and otherwise the Color2.lop value is returned.
	/// </summary>
	public Color2 CreateHandle(ExcelColor color)
	{
		if (color.Kind == ColorKind.RGB)
		{
			return Color2.b(color.Value);
		}
		if (owner.OwnerSheet is IShapeInfo shapeInfo)
		{
			return shapeInfo.CreateHandle(color);
		}
		return Color2.lop;
	}

	/// <summary>
	/// Falls back to an empty name when the sheet cannot resolve theme fonts.
	/// </summary>
	public string GetThemeFontName(ThemeFont font)
	{
		if (owner.OwnerSheet is IShapeInfo shapeInfo)
		{
			return shapeInfo.GetThemeFontName(font);
		}
		return "";
	}

	public ActiveHost GetThemeInfo()
	{
		if (owner.OwnerSheet is IShapeInfo shapeInfo)
		{
			return shapeInfo.GetThemeInfo();
		}
		return null;
	}

	/// <summary>
	/// Resets each series to default values and drops this chart's reference to the pivot table;
	/// unlike Delete, it does not remove the chart from the table's Extensions.
	/// </summary>
	public void Detach()
	{
		using IEnumerator<ChartSeries> enumerator = SeriesCollection.GetSeriesEnumerator();
		while (enumerator.MoveNext())
		{
			enumerator.Current.ApplyDefaultValues();
		}
		LinkedTable = null;
	}

	/// <summary>
	/// Clears the series list directly, so no change notice is raised and axes are not updated.
	/// </summary>
	public void ClearSeries()
	{
		seriesCollection.SeriesItems.Clear();
	}

	public ShapeKind Kind => ShapeKind.Chart;

	public bool IsLocked => owner.IsLocked;

	public bool IsHidden
	{
		set
		{
			// Any attempt to hide the chart this way throws.
			throw new InvalidOperationException();
		}
	}
}
