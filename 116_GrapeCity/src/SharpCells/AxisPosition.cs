using System.ComponentModel;

namespace GrapeCity.SharpCells 
{
	/// <summary>
	/// Specifies the axis group.
	/// </summary>
	internal enum AxisGroup
	{
		/// <summary>
		/// Primary axis group.
		/// </summary>
		Primary,
		/// <summary>
		/// Secondary axis group.
		/// </summary>
		Secondary
	}
    /// <summary>
    /// Defines the background display style.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum Background
    {
        /// <summary>
        /// Undefined
        /// </summary>
        /// <remarks>
        /// The Background property is an inherited property with most object like FormattedCell, ChartArea, etc.  Setting the
        /// Background as Undefined will cause this object to inherit from its container.
        /// 
        /// This can be used to clear style settings as containers only have to generator their defaults as appropriate.
        /// </remarks>
        Undefined = - 4142,
        /// <summary>
        /// Automatic is zero so a default-initialised value inherits nothing and lets the writer
        /// choose.
        /// </summary>
        Automatic = 0,
        /// <summary>
        /// Opaque and Transparent keep their stored codes, so their order here does not match their
        /// numbers.
        /// </summary>
        Opaque = 0x2,
        Transparent = 0x1,
    }
	/// <summary>
	/// Defines a picture's placement on a chart.
	/// </summary>
	internal enum ChartPicturePlacement
	{
		/// <summary>
		/// Picture is applied to all the chart faces
		/// </summary>
		AllFaces,
		/// <summary>
		/// Picture is applied to the end face of a chart
		/// </summary>
		End,
		/// <summary>
		/// Picture is applied to the end face and side faces.
		/// </summary>
		EndSides,
		/// <summary>
		/// Picture is applied to the front face.
		/// </summary>
		Front,
		/// <summary>
		/// Picture is applied to the end and front faces
		/// </summary>
		FrontEnd,
		/// <summary>
		/// Picture is applied to the front and side faces.
		/// </summary>
		FrontSides,
		/// <summary>
		/// Picture is applied to all side faces.
		/// </summary>
		Sides
	}
	/// <summary>
	/// Specifies the appearance of a bar on a 3-D or cone chart.  
	/// </summary>
	internal enum BarShape
	{
		/// <summary>
		/// Values are stored codes, not a sequence; the high byte picks pyramid (512) or cone
		/// (256), and the low bit picks to-max or to-point.
		/// </summary>
		Box = 0,
		ConeToPoint = 257,
		PyramidToMax = 512,
		ConeToMax = 513,
		Cylinder = 1,
		PyramidToPoint = 256
	}
    /// <summary>
    /// Specifies orientation of a page or range
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum PageOrientation
    {
        /// <summary>
        /// These numbers must stay equal to the page-level PageOrientation in the export namespace
        /// so values can be cast between the two.
        /// </summary>
        Default = 0,
        Portrait = 1,
        Landscape = 2,
    }

	/// <summary>
	/// Defines the type of callout line for a chart's call out.
	/// </summary>
	internal enum CalloutType
	{
		/// <summary>
		/// Shows an I-shaped line along the X and Y axes that intersects with the overlapping callout.
		/// </summary>
		CalloutOne,
		/// <summary>
		/// Shows a series of short lines along the X and Y axes that intersect with the overlapping callout.
		/// </summary>
		CalloutTwo,
		/// <summary>
		/// Shows an I-shaped line along the X-axis and short lines along the Y-axis.
		/// </summary>
		CalloutMixed,
		/// <summary>
		/// Shows an I-shaped line along both axes that creates an intersecting box around the overlapping callout.
		/// </summary>
		CalloutThree,
		/// <summary>
		/// Shows a series of short lines around the overlapping callout.
		/// </summary>
		CalloutFour
	}
}
namespace GrapeCity.SharpCells 
{
	
	/// <summary>
	/// Define where ChartPix should save a copy from.
	/// </summary>
	internal enum CopyPictureFormat
	{
		/// <summary>
		/// Saves a bitmap image 
		/// </summary>
		Bitmap,
		/// <summary>
		/// Save a Windows metafile picture
		/// </summary>
		Picture
	}
	/// <summary>
	/// Defines how a picture is sized on a chart.
	/// </summary>
	internal enum ObjectSize
	{
		/// <summary>
		/// Stretches the picture to fit the chart.
		/// </summary>
		FitToPage,
		/// <summary>
		/// Stretches the picture to fit the bounds of the chart plot area.
		/// </summary>
		FullPage,
		/// <summary>
		/// Preserves aspect ratio of the picture.
		/// </summary>
		ScreenSize
	}
    /// <summary>
    /// Defines the BorderWeight values.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum BorderWeight
    {
        /// <summary>
        /// The three thinner weights use negative stored codes and Thick uses 4, so ordering by
        /// number does not match visual thickness.
        /// </summary>
        Undefined = - 4142,
        Hairline = - 4141,
        Thin = - 4140,
        Medium = - 4139,
        Thick = 0x4,
    }
    /// <summary>
    /// Specifies the style of a border line for a formatted cell.
    /// </summary>
    internal enum LineStyle
    {
        /// <summary>
        /// Count is not a style; it is the number of real styles from Continuous to None, used to
        /// size tables.
        /// </summary>
        Undefined = - 4142,
        Continuous = 0,
        Dash = 1,
        DashDot = 2,
        DashDotDot = 3,
        Dot = 4,
        Double = 5,
        SlantDashDot = 6,
        None = 7,
        Count = 8,
    }
}
namespace GrapeCity.SharpCells 
{
	/// <summary>
	/// Specifies the color value type.
	/// </summary>
	internal enum ColorType
	{
		/// <summary>
		/// Specifies colors using the CMS spirit.
		/// </summary>
		Cms,
		/// <summary>
		/// Specifies colors using the CMYK spirit.
		/// </summary>
		Cmyk,
		/// <summary>
		/// Specifies colors using the Ink spirit.
		/// </summary>
		Ink,
		/// <summary>
		/// Specifies colors using a combination of color spirits.
		/// </summary>
		Mixed,
		/// <summary>
		/// Specifies colors using the RGB spirit.
		/// </summary>
		Rgb,
		/// <summary>
		/// Specifies colors using the Scheme spirit.
		/// </summary>
		Scheme
	}
	/// <summary>
	/// Defines chart types.
	/// </summary>
	internal enum ChartType
	{
		/// <summary>
		/// Members are stored by number; new chart types must be added at the end and existing
		/// numbers never changed.
		/// </summary>
		Line = 0,
		LineMarkersStacked = 1,
		LineStacked = 2,
		Pie = 3,
		PieOfPie = 4,
		/// <summary>
		/// Defines the Radar chart.
		/// </summary>
		Radar = 5,
		RadarFilled = 6,
		RadarMarkers = 7,
		Surface = 8,
		SurfaceTopView = 9,
		SurfaceTopViewWireframe = 10,
		SurfaceWireframe = 11,
		XYScatter = 12,
		XYScatterLines = 13,
		XYScatterLinesNoMarkers = 14,
		XYScatterSmooth = 15,
		XYScatterSmoothNoMarkers = 16,
		Area3D = 17,
		Area3DStacked = 18,
		Area3DStacked100 = 19,
		Bar3DClustered = 20,
		Bar3DStacked = 21,
		Bar3DStacked100 = 22,
		Column3D = 23,
		Column3DClustered = 24,
		Column3DStacked = 25,
		Column3DStacked100 = 26,
		Line3D = 27,
		Pie3D = 28,
		Pie3DExploded = 29,
		Area = 30,
		AreaStacked = 31,
		AreaStacked100 = 32,
		BarClustered = 33,
		BarOfPie = 34,
		BarStacked = 35,
		BarStacked100 = 36,
		Bubble = 37,
		Bubble3DEffect = 38,
		Doughnut = 39,
		DoughnutExploded = 40,
		LineMarkers = 41,
		LineMarkersStacked100 = 42,
		LineStacked100 = 43,
		PieExploded = 44,
		ColumnClustered = 45,
		ColumnStacked = 46,
		ColumnStacked100 = 47,
		ConeBarClustered = 48,
		ConeBarStacked = 49,
		ConeBarStacked100 = 50,
		ConeCol = 51,
		ConeColClustered = 52,
		ConeColStacked = 53,
		ConeColStacked100 = 54,
		CylinderBarClustered = 55,
		CylinderBarStacked = 56,
		CylinderBarStacked100 = 57,
		CylinderCol = 58,
		CylinderColClustered = 59,
		CylinderColStacked = 60,
		CylinderColStacked100 = 61,
		PyramidBarClustered = 62,
		/// <summary>
		/// Stacked100 comes before Stacked here, unlike the other groups, so code must not assume
		/// the same offsets in every group.
		/// </summary>
		PyramidBarStacked100 = 63,
		PyramidBarStacked = 64,
		PyramidCol = 65,
		PyramidColClustered = 66,
		PyramidColStacked = 67,
		PyramidColStacked100 = 68,
		StockHlc = 69,
		StockOhlc = 70,
		StockVhlc = 71,
		StockVohlc = 72,
	}
	/// <summary>
	/// Defines the two types of axis.
	/// </summary>
	internal enum AxisType
	{
		/// <summary>
		/// Specifies a category axis (also known as X-axis).
		/// </summary>
		Category = 0,
		/// <summary>
		/// Specifies a series axis (also known as Z-axis). Series axis is applicable only to 3-D charts.
		/// </summary>
		SeriesAxis = 2,
		/// <summary>
		/// Specifies a value axis (also known as Y-axis)
		/// </summary>
		Value = 1
	}
	/// <summary>
	/// Specified the crossing behavior of a chart axis in relation to another axis.
	/// </summary>
	internal enum AxisCrosses
	{
		/// <summary>
		/// Automatic crossing behavior
		/// </summary>
		Automatic,
		/// <summary>
		/// Axis crosses other axis at minimum point.
		/// </summary>
		Minimum,
		/// <summary>
		/// Axis crosses other axis at maximum point.
		/// </summary>
		Maximum,
		/// <summary>
		/// Axis crosses other axis at custom point.
		/// </summary>
		Custom
	}
	/// <summary>
	/// Specifies the format condition operator.
	/// </summary>
	internal enum FormatConditionOperator
	{
		/// <summary>
		/// Values are stored operator codes, so they are listed out of numeric order and must keep
		/// their numbers.
		/// </summary>
		Between = 1,
		Equal = 3,
		Greater = 5,
		GreaterEqual = 7,
		Less = 6,
		LessEqual = 8,
		NotBetween = 2,
		NotEqual = 4,
		NoComparison = 0,
	}
	/// <summary>
	/// Specifies the category scaling used for this axis.
	/// </summary>
	internal enum CategoryType
	{
		/// <summary>
		/// Specifies Category scaling 
		/// </summary>
		CategoryScale,
		/// <summary>
		/// Specifies Auto scaling
		/// </summary>
		AutomaticScale,
		/// <summary>
		/// Specifies Time scaling
		/// </summary>
		TimeScale
	}
	/// <summary>
	/// Specifies the order in which pages are laid out.
	/// </summary>
	internal enum Order
	{
		/// <summary>
		/// Zero is the default, so pages run down and then across unless this is set.
		/// </summary>
		DownThenOver = 0,
		OverThenDown = 1
	}
}
namespace GrapeCity.SharpCells 
{

	/// <summary>
	/// Defines chart location
	/// </summary>
	internal enum ChartLocation
	{
		/// <summary>
		/// Puts the chart it's own separate sheet. 
		/// </summary>
		LocationAsNewSheet,
		/// <summary>
		/// Makes the chart able to be moved and sized like any other object.
		/// </summary>
		LocationAsObject,
		/// <summary>
		/// Lets ActiveChart choose between the other two locations
		/// </summary>
		LocationAutomatic
	}
}
namespace GrapeCity.SharpCells 
{
	/// <summary>
	/// Defines how point plotting on a chart is split between two plot areas.
	/// </summary>
	internal enum ChartSplitType
	{
		/// <summary>
		/// Splits data point in accordance with the value in the "SplitCustomMax" property
		/// </summary>
		SplitByCustomSplit,
		/// <summary>
		/// Splits last data points in accordance with the value in the "SplitCustomMax" property
		/// </summary>
		SplitByPercentValue,
		/// <summary>
		/// Splits last data points in accordance with the value in the "SplitCustomMax" property
		/// </summary>
		SplitByPosition,
		/// <summary>
		/// Splits last data points in accordance with the value in the "SplitCustomMax" property
		/// </summary>
		SplitByValue
	}
	/// <summary>
	/// Defines the style of error bars on a chart.
	/// </summary>
	internal enum ErrorBarInclude
	{
		/// <summary>
		/// Draw error bars in the positive and negative directions.
		/// </summary>
		Both,
		/// <summary>
		/// Do not draw error bars
		/// </summary>
		None,
		/// <summary>
		/// Draw error bars in the negative direction only.
		/// </summary>
		MinusValues,
		/// <summary>
		/// Draw error bars in the positive direction only.
		/// </summary>
		PlusValues
	}
	/// <summary>
	/// Defines the type of error bar on a chart.
	/// </summary>
	internal enum ErrorBarType
	{
		/// <summary>
		/// Error bars with custom limits.
		/// </summary>
		Custom,
		/// <summary>
		/// Error bars with a percentage limit.
		/// </summary>
		Percent,
		/// <summary>
		/// Error bars with standard error limits.
		/// </summary>
		StError,
		/// <summary>
		/// Error bars with fixed value limits.
		/// </summary>
		FixedValue,
		/// <summary>
		/// Error bars with standard deviation limits.
		/// </summary>
		StDev
	}
}
namespace GrapeCity.SharpCells 
{
	/// <summary>
	/// Defines the pattern of the legend on a chart.
	/// </summary>
	internal enum LegendPosition
	{
		/// <summary>
		/// Show at the bottom of the chart in a single row.
		/// </summary>
		Bottom,
		/// <summary>
		/// Show in the corner of the chart.
		/// </summary>
		Corner,
		/// <summary>
		/// Show at the top of the chart in a single row.
		/// </summary>
		Top,
		/// <summary>
		/// Show at the right side of the chart in a single column.
		/// </summary>
		Right,
		/// <summary>
		/// Show at the left side of the chart in a single column.
		/// </summary>
		Left
	}
	/// <summary>
	/// Defines the FormulaLabel values.
	/// </summary>
	internal enum FormulaLabel
	{
		None,
		ColumnLabels,
		MixedLabels,
		NoLabels,
		RowLabels,
	}
	/// <summary>
	/// Defines the position of a chart's data label.
	/// </summary>
	internal enum DataLabelPosition
	{
		/// <summary>
		/// Defines the Above option.
		/// </summary>
		Above = 0,
		/// <summary>
		/// Defines the BestFit option.
		/// </summary>
		BestFit = 1,
		/// <summary>
		/// Defines the Custom option.
		/// </summary>
		Custom = 2,
		/// <summary>
		/// Defines the InsideEnd option.
		/// </summary>
		InsideEnd = 3,
		/// <summary>
		/// Defines the Mixed value.
		/// </summary>
		Mixed = 4,
		/// <summary>
		/// Defines the Right option.
		/// </summary>
		Right = 5,
		/// <summary>
		/// Defines the Below option.
		/// </summary>
		Below = 6,
		/// <summary>
		/// Defines the Center option.
		/// </summary>
		Center = 7,
		/// <summary>
		/// Defines the InsideBase option.
		/// </summary>
		InsideBase = 8,
		/// <summary>
		/// Defines the Left option.
		/// </summary>
		Left = 9,
		/// <summary>
		/// Defines the OutsideEnd option.
		/// </summary>
		OutsideEnd = 10
	}
	/// <summary>
	/// Defines which data labels to show on a chart.
	/// </summary>
	internal enum DataLabelsType
	{
		/// <summary>
		/// Show bubble sizes will showing each data label.
		/// </summary>
		BubbleSizes,
		/// <summary >
		/// Show both label and percent values.
		/// </summary>
		LabelAndPercent,
		Percent,
		Label,
		None,
		Value,
	}
	/// <summary>
	/// Specifies the type of SmartArt diagram in a document.
	/// </summary>
	internal enum DiagramType
	{
		/// <summary>
		/// Cycle diagram.
		/// </summary>
		DiagramCycle = 0,
		/// <summary>
		/// Mixed diagram.
		/// </summary>
		DiagramMixed = 1,
		/// <summary>
		/// Organization charte.
		/// </summary>
		DiagramOrgChart = 2,
		/// <summary>
		/// Pyramid diagram.
		/// </summary>
		DiagramPyramid = 3,
		/// <summary>
		/// Radial diagram.
		/// </summary>
		DiagramRadial = 4,
		/// <summary>
		/// Target diagram.
		/// </summary>
		DiagramTarget = 5,
		/// <summary>
		/// Venn diagram.
		/// </summary>
		DiagramVenn = 6
	}
	/// <summary>
	/// Specifies editing type of a node in diagram.
	/// </summary>
	internal enum DiagramNodeType
	{
		/// <summary>
		/// Diagram node of the assistant type.
		/// </summary>
		DiagramAssistant = 0,
		/// <summary>
		/// Diagram node of the standard type.
		/// </summary>
		DiagramNode = 1
	}
}
namespace GrapeCity.SharpCells
{

	/// <summary>
	/// Specifies how chart element on top the drawing layer will be displayed
	/// </summary>
	internal enum DisplayDrawingObjects
	{
		/// <summary>
		/// Display as rectangle
		/// </summary>
		DisplayShapes,
		Placeholders,
		Hide
	}
}
namespace GrapeCity.SharpCells 
{
	/// <summary>
	/// Defines how points are connected on a chart.
	/// </summary>
	internal enum EditingType
	{
		/// <summary>
		/// Corner points are straight line 
		/// </summary>
		Auto,
		/// <summary>
		/// Portions of the line entering and leaving the point meet at a sharp point.
		/// </summary>
		Corner,
		/// <summary>
		/// Points are connected with a smooth curve.  Direction and length of the segments on both sides of a 
		/// curve are different.
		/// </summary>
		Smooth,
		/// <summary>
		/// Points are connected with a smooth curve.  Direction and length of the segments on both sides of a 
		/// curve are same.
		/// </summary>
		Symmetric
	}
	/// <summary>
	/// Specifies where the Cap for the line will not end.
	/// </summary>
	internal enum EndStyleCap
	{
		Cap = 0,
		NoCap = 1
	}
	/// <summary>
	/// Specifies whether error bar applies to the X or Y value of the chart.
	/// </summary>
	internal enum ErrorBarDirection
	{
		/// <summary>
		/// Error bar for the X value of a chart.
		/// </summary>
		X,
		/// <summary>
		/// Error bar for the Y value of a chart.
		/// </summary>
		Y
	}
}
namespace GrapeCity.CompoundDocument.Managed 
{
	/// <summary>
	/// These markers sit at the top of the 32-bit range, above any real sector number, so a chain
	/// walk can tell them apart from indices.
	/// </summary>
	internal enum Sector : uint
	{
		/// <summary>
		/// The final block of a block chain.
		/// </summary>
		Last = 0xFFFFFFFE,
		/// <summary>
		/// The sector is not used.
		/// </summary>
		Empty = 0xFFFFFFFF,
		/// <summary>
		/// The FAT.
		/// </summary>
		Fat = 0xFFFFFFFD,
		/// <summary>
		/// The DIFAT.
		/// </summary>
		Difat = 0xFFFFFFFC,
	}
	/// <summary>
	/// The byte value is written into each directory entry; Invalid marks an unused slot.
	/// </summary>
	internal enum EntryType : byte
	{
		Invalid = 0x00,
		Storage,
		Stream,
		LockBytes,
		Property,
		Root,
	}
	/// <summary>
	/// Colours of the directory red-black tree; Red is zero, so a zeroed entry reads as red.
	/// </summary>
	internal enum DirColor : byte
	{
		Black = 0x01,
		Red = 0x00
	}
}
namespace GrapeCity.SharpCells 
{

	internal enum ConnectorType
	{
		/// <summary>
		/// Connect 2 points by 2 segments. 
		/// </summary>
		Elbow,
		TypeMixed,
		/// <summary>
		/// Connect 2 points by 2 segments, junction will be curvy.
		/// </summary>
		Curve,
		/// <summary>
		/// Connect 2 points by 1 segment. 
		/// </summary>
		Straight
	}
}
namespace GrapeCity.SharpCells 
{
	/// <summary>
	/// Defines how charts fill an area.
	/// </summary>
	internal enum FillType
	{
		/// <summary>
		/// Fill area like background.
		/// </summary>
		Background,
		/// <summary>
		/// Fill area with a gradient.
		/// </summary>
		Gradient,
		/// <summary>
		/// Fill area with combination of above options.
		/// </summary>
		Mixed,
		/// <summary>
		/// Fill area with pattern.
		/// </summary>
		Patterned,
		/// <summary>
		/// Fill area with picture.
		/// </summary>
		Picture,
		/// <summary>
		/// Fill area with solid color.
		/// </summary>
		Solid,
		/// <summary>
		/// Fill area with texture.
		/// </summary>
		Textured
	}
	/// <summary>
	/// Defines the file format of a document.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum FileFormat
	{
		/// <summary>
		/// Members have no explicit numbers, so inserting one shifts all later values.
		/// </summary>
		Csv,
		CsvMSDos,
		CurrentPlatformText,
		Dif,
		Excel2FarEast,
		Excel4,
		AddIn,
		CsvMac,
		CsvWindows,
		Dbf2,
		Dbf3,
		Dbf4,
		Excel2,
		Excel3,
		Excel4Workbook,
		Excel5,
		Excel7,
		Excel9795,
		Html,
		IntlAddIn,
		IntlMacro,
		Sylk,
		Template,
		TextMac,
		TextMSDos,
		TextPrinter,
		TextWindows,
		UnicodeText,
		WebArchive,
		WJ2WD1,
		WJ3,
		WJ3FJ3,
		WK1,
		Wk1All,
		WK1Fmt,
		WK3,
		WK3FM3,
		WK4,
		WKS,
		WorkbookNormal,
		Works2FarEast,
		WQ1,
		XmlSpreadsheet
	}
	/// <summary>
	/// Specifies the fill color direction in a gradient.
	/// </summary>
	internal enum GradientStyle
	{
		/// <summary>
		/// Diagonal gradient from bottom left corner to top right.
		/// </summary>
		DiagonalDown,
		/// <summary>
		/// Diagonal gradient from top left corner to bottom right.
		/// </summary>
		DiagonalUp,
		/// <summary>
		/// Gradient from center of the object.
		/// </summary>
		FromCenter,
		/// <summary>
		/// Gradient originating from the corners.
		/// </summary>
		FromCorner,
		/// <summary>
		/// Gradient originating from title bar.
		/// </summary>
		FromTitle,
		/// <summary>
		/// Horizontal gradient.
		/// </summary>
		Horizontal,
		/// <summary>
		/// Gradient is specified as combination of the above options
		/// </summary>
		Mixed,
		/// <summary>
		/// Vertical gradient.
		/// </summary>
		Vertical
	}
	/// <summary>
	/// Defines the type of a chart's formatting condition.
	/// </summary>
	internal enum FormatConditionType
	{
		CellValue = 1,
		Expression = 2,
	}
	/// <summary>
	/// Specifies the formula control type of shared drawing object.
	/// </summary>
	internal enum FormControl
	{
		/// <summary>
		/// Button control.
		/// </summary>
		ButtonControl = 0,
		/// <summary>
		/// Checkbox control.
		/// </summary>
		CheckBox = 1,
		/// <summary>
		/// Dropdown control.
		/// </summary>
		DropDown = 2,
		/// <summary>
		/// Edit box control.
		/// </summary>
		EditBox = 3,
		/// <summary>
		/// Group box control.
		/// </summary>
		GroupBox = 4,
		/// <summary>
		/// Label control.
		/// </summary>
		Label = 5,
		/// <summary>
		/// List box control.
		/// </summary>
		ListBox = 6,
		/// <summary>
		/// Option button control.
		/// </summary>
		OptionButton = 7,
		/// <summary>
		/// Scrollbar control.
		/// </summary>
		ScrollBar = 8,
		/// <summary>
		/// Spinner control.
		/// </summary>
		Spinner = 9,
	}
}
namespace GrapeCity.SharpCells
{
	/// <summary>
	/// Specifies the parts of the object which will be filled.
	/// </summary>
	internal enum FillWith
	{
		/// <summary>
		/// Fill with all parts
		/// </summary>
		All,
		/// <summary>
		/// Fill the content of the parts
		/// </summary>
		Contents,
		/// <summary>
		/// Fill the format of the parts
		/// </summary>
		Formats,
	}
}
namespace GrapeCity.SharpCells
{
	/// <summary>
	/// Specifies a flip orientation
	/// </summary>
	internal enum FlipCmd
	{
		Horizontal = 0,
		Vertical = 1
	}
}
namespace GrapeCity.SharpCells
{
	/// <summary>
	/// Defines the PageBreak values.
	/// </summary>
	internal enum PageBreak
	{
		None,
		Automatic,
		Manual
	}
	/// <summary>
	/// Defines the PageBreakExtent values.
	/// </summary>
	internal enum PageBreakExtent
	{
		Full = 0,
		Partial = 1,
	}
}
namespace GrapeCity.SharpCells
{
	/// <summary>
	/// Indicates which objects will be selected.
	/// </summary>
	internal enum EnableSelection
	{
		/// <summary>
		/// Select nothing
		/// </summary>
		NoSelection,
		/// <summary>
		/// Select any object in the document.
		/// </summary>
		NoRestrictions,
		/// <summary>
		/// Only unlocked cells of the worksheet can be selected.
		/// </summary>
		UnlockedCells
	}
}
namespace GrapeCity.SharpCells
{
	/// <summary>
	/// Defines the error values of a cell.
	/// </summary>
	internal enum BoolErr
	{
		/// <summary>
		/// Numbers are the stored cell error codes, not a sequence; a new error needs its stored
		/// code.
		/// </summary>
		Null = 0,
		Div0 = 7,
		Value = 15,
		Ref = 23,
		Name = 29,
		Num = 36,
		NA = 42,
	}
	/// <summary>
	/// Defines the border indices of a range.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum BordersIndex
	{
		/// <summary>
		/// The first four numbers match BorderIndex, so an edge can be cast between the two enums.
		/// </summary>
		EdgeTop = 0,
		EdgeBottom = 1,
		EdgeLeft = 2,
		EdgeRight = 3,
		InsideHorizontal = 4,
		InsideVertical = 5,
		DiagonalDown = 6,
		DiagonalUp = 7,
		/// <summary>
		/// Count is the number of border slots, for sizing arrays; it is not a border.
		/// </summary>
		Count = 8,
	}
	/// <summary>
	/// Specifies where an item is placed in a collection.
	/// </summary>
	internal enum CollectionPlacement
	{
		Before = 0,
		After = 1,
	}
	/// <summary>
	/// Defines the value types of a document property.
	/// </summary>
	internal enum DocProperty
	{
		Boolean = 0,
		Date = 1,
		Float = 2,
		Number = 3,
		String = 4,
	}
	/// <summary>
	/// Defines the sets of workbook limits.
	/// </summary>
	internal enum Limits
	{
		XlsLimits = 0,
		XlsxLimits = 1,
	}
}
