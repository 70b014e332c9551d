using System;

namespace Infragistics.Documents.Excel
{
	/// <summary>The kind of change a <see cref="ChangeInfo"/> reports to the workbook.</summary>
	internal enum ExcelChangeAction
	{
		AddHyperlink,
		ApplyTableFilters,
		CellFormat,
		ChartFormat,
		ChartModify,
		ChartWallChange,
		ClearHyperlinks,
		ClearSortConditions,
		ClearTableFilters,
		ColumnFormat,
		Complex,
		ConditionalFormat,
		ConditionalFormatIconSet,
		CumulativeStyle,
		DeleteCells,
		DeleteComment,
		DeleteRows,
		DeleteWorksheetColumns,
		DisplayOptions,
		DocumentProperties,
		Filter,
		FormatCell,
		FormatConditionRegions,
		HideColumns,
		HideRows,
		InsertCells,
		InsertRows,
		InsertWorksheetColumns,
		ObjVisualFormat,
		ObjectAffectingRender,
		PrintOptions,
		PropertyHasNoLimits,
		RemoveHyperlink,
		SetSheetBackground,
		SetSheetProperty,
		SetWorksheetHyperlinkProperty,
		SheetAdd,
		SheetRemove,
		SparklineAdd,
		SparklineColor,
		SparklineDateRange,
		SparklineGroup,
		SparklineRemove,
		SparklineType,
		WindowOptions,
		WorkbookStyleCellFormat,
		Worksheet,
		WorksheetPropertyChange,
		WorksheetRegionAddress,
		Zoom,
	}

	/// <summary>What a protected sheet still lets the user do; a change names the ones it needs.</summary>
	[Flags]
	internal enum WorksheetPermissions
	{
		None = 0,
		EditObjects = 1,
		EditScenarios = 2,
		FormatCells = 4,
		FormatColumns = 8,
		InsertRows = 16,
		DeleteRows = 32,
		Filter = 64,
		DeleteColumns = 128,
	}

	/// <summary>The kind of a sheet.</summary>
	public enum SheetType
	{
		Worksheet,
		Chartsheet,
	}

	/// <summary>Whether a sheet's tab shows.</summary>
	public enum WorksheetVisibility
	{
		Visible,
		Hidden,
	}

	/// <summary>The units a column width is given in.</summary>
	public enum WorksheetColumnWidthUnit
	{
		Character256th,
		Character,
		CharacterPaddingExcluded,
		Pixel,
		Point,
		Twip,
	}

	/// <summary>A boolean setting that can also be left to its default.</summary>
	public enum ExcelDefaultableBoolean
	{
		Default,
		True,
		False,
	}

	/// <summary>Whether the data of a sort or filter region runs in rows or in columns.</summary>
	public enum WorksheetSortType
	{
		Rows,
		Columns,
	}

	/// <summary>The outcome of moving cells; each error names what the move would break.</summary>
	internal enum CellShiftResult
	{
		Success,
		ErrorLossOfData,
		ErrorLossOfObject,
		ErrorSplitBlockingValue,
		ErrorSplitFilterArea,
		ErrorSplitMergedRegion,
		ErrorSplitTable,
	}

	/// <summary>The direction cells move in.</summary>
	internal enum CellShiftType
	{
		VerticalShift,
		HorizontalShift,
		VerticalRotate,

		// Names the callers use for the same directions: a row insert or delete moves cells
		// vertically over whole rows, a column one horizontally over whole columns.
		Vertical = VerticalShift,
		ShiftRows = VerticalShift,
		Horizontal = HorizontalShift,
		Columns = HorizontalShift,
		Rotatevert = VerticalRotate,
	}

	/// <summary>Where the format of cells that a shift brings in comes from.</summary>
	internal enum CellShiftInitializeFormatType
	{
		UseDefaultFormat,
		FromShiftedCellsAdjacentToInsertRegion,
		FromStationaryCellsAdjacentToInsertRegion,
	}

	/// <summary>Why a shift took a cell off its worksheet.</summary>
	internal enum CellShiftDeleteReason
	{
		None,
		ShiftedOffWorksheetBottom,
		ShiftUpCoveredAddress,
	}

	/// <summary>Options for a cell format change.</summary>
	[Flags]
	internal enum CellFormatValueChangedOptions
	{
		DefaultBehavior = 0,
		PreventCellToMergedRegionSyncronization = 1,
	}
}

namespace Infragistics.Documents.Excel
{
	/// <summary>A pane of a worksheet window split or frozen into up to four panes.</summary>
	public enum PaneLocation
	{
		BottomRight = 0,
		TopRight = 1,
		BottomLeft = 2,
		TopLeft = 3,
	}
}

namespace Infragistics.Documents.Excel
{
	/// <summary>What a formula is for, which decides how it is parsed and stored.</summary>
	internal enum FormulaType
	{
		Array, DataTable, Shared, ArrayFormula, ConditionalFormatFormula, Excel97RGCE, ExternalName, ExternalNamedReferenceFormula, Formula, Name, NamedRef, NamedReferenceFormula, NonArrayFormula, Normal, R1C1, Reference, SharedFormula, StandardNamed
	}

	/// <summary>How the objects (shapes, charts, pictures) of a workbook show.</summary>
	public enum ObjectDisplayStyle { ShowAll, ShowPlaceholders, HideAll }

	/// <summary>The orientation of the printed page; Default leaves it to the printer.</summary>
	public enum Orientation { Default, Portrait, Landscape }

	/// <summary>Where the page numbers of a printed worksheet start.</summary>
	public enum PageNumbering { Automatic, UseStartPageNumber }

	/// <summary>The paper sizes; the numbers are those the file formats store.</summary>
	public enum PaperSize
	{
		Undefined = 0,
		Letter = 1, LetterSmall = 2, Tabloid = 3, Ledger = 4, Legal = 5, Statement = 6, Executive = 7,
		A3 = 8, A4 = 9, A4Small = 10, A5 = 11, B4 = 12, B5 = 13, Folio = 14, Quarto = 15,
		Size10x14 = 16, Size11x17 = 17, Note = 18,
		Envelope9 = 19, Envelope10 = 20, Envelope11 = 21, Envelope12 = 22, Envelope14 = 23,
		CSheet = 24, DSheet = 25, ESheet = 26,
		EnvelopeDL = 27, EnvelopeC5 = 28, EnvelopeC3 = 29, EnvelopeC4 = 30, EnvelopeC6 = 31, EnvelopeC65 = 32,
		EnvelopeB4 = 33, EnvelopeB5 = 34, EnvelopeB6 = 35, EnvelopeItaly = 36, EnvelopeMonarch = 37, EnvelopePersonal = 38,
		FanfoldUS = 39, FanfoldStdGerman = 40, FanfoldLegalGerman = 41,
	}

	/// <summary>How cells with errors print.</summary>
	public enum PrintErrors { PrintAsDisplayed, DontPrint, PrintAsDashes, PrintAsNA }

	/// <summary>Whether and where cell comments print.</summary>
	public enum PrintNotes { DontPrint, PrintAsDisplayed, PrintAtEndOfSheet }

	/// <summary>The scroll bars of the workbook window.</summary>
	public enum ScrollBars { None, Horizontal, Vertical, Both }

	/// <summary>
	/// The chart groups of a combo chart: chart types that can share one group, such as a line
	/// with or without markers.
	/// </summary>
	public enum SeriesChartTypeGroup
	{
		Area, AreaStacked, AreaStacked100, BarClustered, BarOfPie, BarStacked, BarStacked100, ColClustered, ColStacked,
		ColStacked100, Doughnut, Line, LineStacked, LineStacked100, Pie, PieOfPie, Radar, RadarFilled, ScatterSmooth,
		ScatterStraight, Unsupported,
	}
	/// <summary>Which diagonal lines a cell's border draws.</summary>
	public enum DiagonalBorders { Default, None, DiagonalUp, DiagonalDown, All }

	/// <summary>Whether text is raised or lowered as superscript or subscript.</summary>
	public enum FontSuperscriptSubscriptStyle { Default, None, Superscript, Subscript }

	/// <summary>How a cell's text lines up across the cell.</summary>
	public enum HorizontalCellAlignment { Default, General, Left, Center, Right, Fill, Justify, CenterAcrossSelection, Distributed }

	/// <summary>How a cell's text lines up from top to bottom of the cell.</summary>
	public enum VerticalCellAlignment { Default, Top, Center, Bottom, Justify, Distributed }
}
