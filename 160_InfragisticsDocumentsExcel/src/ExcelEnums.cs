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
