/*
 * Implements part of a spreadsheet worksheet: it holds the sheet's state, forwards the chart
 * interface to an embedded chart, builds range objects, handles activation and circular-reference
 * lookup, and routes paste requests. Every chart member goes through OwnChart, which yields a
 * chart only when the sheet kind is Chart. On an ordinary sheet those members do nothing, and
 * their getters return fixed defaults. The Range builders turn indices, A1-style text or reference
 * arrays into range objects, checked against _rowCount and _columnCount, and return null when the
 * input is out of bounds. The paste entry points resolve a destination, falling back to the
 * selection or the active cell, and then call PasteRanges or PasteLink.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.API.Base1Index;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Printing;
using GrapeCity.Spreadsheet.UI;
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public partial class Worksheet : WorksheetBase, GrapeCity.Spreadsheet.Charts.IChart, ISheet, IOutline, IProtection, NamedObjectCollection<Worksheet, Workbook>.IItem, IAutoFilterOwner, ISortOwner, GrapeCity.CalcEngine.ICalcWorksheet, GrapeCity.CalcEngine.IReferenceSource, System.IComparable, GrapeCity.CalcEngine.IStructuredObject, System.IEquatable<GrapeCity.CalcEngine.IStructuredObject>, IWorksheet,
		GrapeCity.Spreadsheet.IO.Exchangeable.IExtensibleObject<Worksheet>, GrapeCity.Spreadsheet.IO.Exchangeable.IExtension<Worksheet>, IComments, ICommentsThreaded, IHyperlinks, IPanes
	{
		/// <summary>
		/// Range covering the whole sheet; the Cells property returns this same instance on every
		/// call.
		/// </summary>
		internal API.Range _cells;
		internal WorksheetStyles _styles;
		internal WorksheetOptions _options;
		internal GrapeCity.CalcEngine.DynamicArray<ExternalWorksheet> _externalWorksheets;
		internal const byte DYNAMIC_ARRAY_REQUIRES = 255;
		internal const byte DYNAMIC_ARRAY_EXISTS = 0;
		internal const byte DYNAMIC_ARRAY_NON_EXISTS = 1;
		const CellRenderOptions DefaultRenderOptions = CellRenderOptions.Default;
		/// <summary>
		/// Mask that combines every listed manipulation flag: recalculation, change notifications,
		/// the read-only throw, and the cell, merge, lock, row, column and sheet protection checks.
		/// </summary>
		const ManipulationOptions AllManipulationOptions = ManipulationOptions.RecalculateDependents | ManipulationOptions.NotifyChangingCurrentCell | ManipulationOptions.NotifyChangingSelection 
			| ManipulationOptions.ThrowOnReadOnlyCell | ManipulationOptions.Cells | ManipulationOptions.MergeCells | ManipulationOptions.LockedCells | ManipulationOptions.ProtectRows | ManipulationOptions.ProtectColumns | ManipulationOptions.ProtectWorksheet;

		/// <summary>
		/// Exclusive upper bound for row indices. Every Range builder below rejects non-negative
		/// row indices at or past this value.
		/// </summary>
		internal int _rowCount;
		/// <summary>
		/// Exclusive upper bound for column indices, used the same way as _rowCount. A negative
		/// column means whole rows.
		/// </summary>
		internal int _columnCount;
		internal WorksheetView _view;

		/// <summary>The formula engine of the sheet's workbook.</summary>
		internal FormulaEngine FormulaEngine => _workbook.FormulaEngine;
		internal WorksheetStyleStorage _styleStorage;
		internal DataValidations _dataValidations;
		internal Tables _listTables;
		internal WorksheetProtection _protection;
		internal ActionManager _actionManager;
		internal FormatConditions _formatConditions;
		internal WorksheetDrawing _drawing;
		/// <summary>
		/// Only the Chart value makes OwnChart, IChart.Shapes and IChart.Location act on an
		/// embedded chart.
		/// </summary>
		_WorksheetType worksheetKind;
		internal SheetVisibility _visible;
		internal Sort _sort;
		internal PageSetup _pageSetup;
		Behaviors behaviors;
		internal Color _tabColor;
		internal GrapeCity.Spreadsheet.PivotTables.PivotTableCollection _pivotTables;
		int cachedColumnIndex;
		int cachingDepth;
		ColumnData cachedColumnData;
		internal TagStorage _tagStorage;
		bool suspendRefresh;
		GrapeCity.Spreadsheet.IO.Exchangeable.ExtensionCollection<Worksheet> extensions;
		internal static Worksheet UndefinedWorksheet;
		bool displayPageBreaks;
		private WorksheetCustomProperties customProperties;
		private GrapeCity.Drawing.Image backgroundImageValue;
		private object tagValue;
		internal SubWorksheet _rowHeader;
		internal SubWorksheet _columnHeader;
		internal SubWorksheet _columnFooter;
		private CommentStorage comments;
		private System.EventHandler<CellClickEventArgs> cellClick;
		private System.EventHandler<SelectionChangeEventArgs> selectionChangeHandler;
		private System.EventHandler<BeforeDoubleClickEventArgs> beforeDoubleClick;
		internal CellMatrix<Hyperlink> _hyperlinks;
		internal Storages.MergedCellStorage _hyperlinkRanges;
		internal int _lastHyperlinkInsertedOrder;
		private SparklineStorage sparklines;

		/// <summary>
		/// On a chart sheet, the chart is read from the first shape of the drawing, cast to
		/// GraphicFrame and then to ChartObject. The sheet kind alone decides which branch runs, so
		/// a chart sheet must keep that frame at index 0. Any other kind of sheet yields null.
		/// </summary>
		private GrapeCity.Spreadsheet.Charts.IChart OwnChart
		{
			get
			{
				if (this.worksheetKind == _WorksheetType.Chart)
					return ((GrapeCity.Spreadsheet.Charts.ChartObject)((GrapeCity.Spreadsheet.Drawing.GraphicFrame)this._drawing._shapes._innerArray[0]).GraphicObject).Chart;
				return null;
			}
		}

		/// <summary>
		/// The add and remove accessors fetch the chart again on every call. On a non-chart sheet
		/// the handler is dropped silently; on a chart sheet it is attached to the embedded chart
		/// itself.
		/// </summary>
		event CancelEventHandler GrapeCity.Spreadsheet.Charts.IChart.BeforeRightClick
		{
			add
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.BeforeRightClick += value;
			}
			remove
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.BeforeRightClick -= value;
			}
		}

		event EventHandler<ChartElementSelectingEventArgs> GrapeCity.Spreadsheet.Charts.IChart.ElementSelecting
		{
			add
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.ElementSelecting += value;
			}
			remove
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.ElementSelecting -= value;
			}
		}

		event EventHandler<ChartElementSelectedEventArgs> GrapeCity.Spreadsheet.Charts.IChart.ElementSelected
		{
			add
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.ElementSelected += value;
			}
			remove
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.ElementSelected -= value;
			}
		}

		/// <summary>
		/// The null-conditional call turns each of these chart actions into a no-op on a non-chart
		/// sheet.
		/// </summary>
		void GrapeCity.Spreadsheet.Charts.IChart.ApplyDataLabels(GrapeCity.Spreadsheet.Charts.DataLabelVisibilities visibilities, string separator) => this.OwnChart?.ApplyDataLabels(visibilities, separator);

		void GrapeCity.Spreadsheet.Charts.IChart.ShowAxis(AxisType type, AxisGroup group) => this.OwnChart?.ShowAxis(type, group);

		void GrapeCity.Spreadsheet.Charts.IChart.ShowDataTable() => this.OwnChart?.ShowDataTable();

		void GrapeCity.Spreadsheet.Charts.IChart.ShowLegend() => this.OwnChart?.ShowLegend();

		void GrapeCity.Spreadsheet.Charts.IChart.ShowTitle() => this.OwnChart?.ShowTitle();

		GrapeCity.Spreadsheet.Charts.IFloor GrapeCity.Spreadsheet.Charts.IChart.Floor => this.OwnChart?.Floor;

		GrapeCity.Spreadsheet.Charts.IWalls GrapeCity.Spreadsheet.Charts.IChart.Walls => this.OwnChart?.Walls;

		GrapeCity.Spreadsheet.Charts.IWalls GrapeCity.Spreadsheet.Charts.IChart.BackWall => this.OwnChart?.BackWall;

		GrapeCity.Spreadsheet.Charts.IWalls GrapeCity.Spreadsheet.Charts.IChart.SideWall => this.OwnChart?.SideWall;

		GrapeCity.Spreadsheet.Charts.BarShape GrapeCity.Spreadsheet.Charts.IChart.BarShape
		{
			// OwnChart is evaluated twice here, re-reading the drawing each time. The value is
			// Unspecified when no chart exists.
			get => this.OwnChart == null ? GrapeCity.Spreadsheet.Charts.BarShape.Unspecified : this.OwnChart.BarShape;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.BarShape = value;
			}
		}

		GrapeCity.Spreadsheet.Charts.IAxes GrapeCity.Spreadsheet.Charts.IChart.Axes => this.OwnChart?.Axes;

		/// <summary>
		/// Position among sheets of the same type, found through IndexOfByType. The public Index
		/// below uses the position in the whole worksheet collection instead.
		/// </summary>
		int GrapeCity.Spreadsheet.Charts.IChart.Index => this._workbook._worksheets.IndexOfByType((Worksheet)this);

		/// <summary>
		/// Takes the same drawing path as OwnChart but returns the ChartObject itself as the shapes
		/// collection.
		/// </summary>
		GrapeCity.Spreadsheet.Drawing.IShapes GrapeCity.Spreadsheet.Charts.IChart.Shapes => this.worksheetKind != _WorksheetType.Chart ? (GrapeCity.Spreadsheet.Drawing.IShapes)null : (GrapeCity.Spreadsheet.Drawing.IShapes)(GrapeCity.Spreadsheet.Charts.ChartObject)((GrapeCity.Spreadsheet.Drawing.GraphicFrame)this._drawing._shapes._innerArray[0]).GraphicObject;

		/// <summary>
		/// Moves a chart sheet's chart to a new sheet name or into an existing sheet; the call has
		/// no effect on a non-chart sheet.
		/// </summary>
		void GrapeCity.Spreadsheet.Charts.IChart.Location(
		  GrapeCity.Spreadsheet.Charts.ChartLocation where,
		  string nameOfExistingSheetOrSheetObject)
		{
			if (this.worksheetKind != _WorksheetType.Chart)
				return;
			// True while the caller chose the location explicitly. It is cleared once Automatic
			// has been resolved from the name.
			bool flag = true;
			// Automatic plus a name picks the target by lookup. The sheet's own name does nothing,
			// an unknown name means NewSheet (a rename), and an existing sheet means Object.
			// Example: Automatic with the name of another existing sheet moves the chart into that
			// sheet.
			if (where == GrapeCity.Spreadsheet.Charts.ChartLocation.Automatic && !string.IsNullOrEmpty(nameOfExistingSheetOrSheetObject))
			{
				Worksheet existingSheet = this._workbook._worksheets[nameOfExistingSheetOrSheetObject];
				if (existingSheet == this)
					return;

				where = existingSheet == null ? GrapeCity.Spreadsheet.Charts.ChartLocation.NewSheet : GrapeCity.Spreadsheet.Charts.ChartLocation.Object;
				flag = false;
			}
			switch (where)
			{
				case GrapeCity.Spreadsheet.Charts.ChartLocation.NewSheet:
					Workbook workbook = this._workbook;
					// An explicit NewSheet with an empty or already used name stops here. Resolved
					// requests skip that test because their name is known to be free. In both
					// cases the rename must pass TrySetName before the sheet is selected,
					// replacing the current selection.
					if (flag && (string.IsNullOrEmpty(nameOfExistingSheetOrSheetObject) || workbook._worksheets[nameOfExistingSheetOrSheetObject] != null) || !this.TrySetName(nameOfExistingSheetOrSheetObject))
						break;
					workbook.Select(true, this);
					break;
				case GrapeCity.Spreadsheet.Charts.ChartLocation.Object:
					GrapeCity.Spreadsheet.Charts.ChartObject chart1 = this._drawing._chartObjects._innerArray[0];
					// A null result means the chart was not placed. A non-null result means it now
					// lives in the target sheet, so this chart sheet is deleted afterwards.
					if (chart1.Location(true, GrapeCity.Spreadsheet.Charts.ChartLocation.Object, nameOfExistingSheetOrSheetObject, flag) == null)
						break;
					this.Delete(true);
					break;
			}
		}

		/// <summary>
		/// The numeric chart properties below return 0 when there is no chart, and assignments are
		/// ignored.
		/// </summary>
		int GrapeCity.Spreadsheet.Charts.IChart.HeightPercent
		{
			get => this.OwnChart == null ? 0 : this.OwnChart.HeightPercent;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.HeightPercent = value;
			}
		}

		bool GrapeCity.Spreadsheet.Charts.IChart.AutoScaling
		{
			get => this.OwnChart != null && this.OwnChart.AutoScaling;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.AutoScaling = value;
			}
		}

		bool GrapeCity.Spreadsheet.Charts.IChart.RightAngleAxes
		{
			get => this.OwnChart != null && this.OwnChart.RightAngleAxes;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.RightAngleAxes = value;
			}
		}

		int GrapeCity.Spreadsheet.Charts.IChart.Perspective
		{
			get => this.OwnChart == null ? 0 : this.OwnChart.Perspective;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.Perspective = value;
			}
		}

		int GrapeCity.Spreadsheet.Charts.IChart.Rotation
		{
			get => this.OwnChart == null ? 0 : this.OwnChart.Rotation;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.Rotation = value;
			}
		}

		GrapeCity.Spreadsheet.Charts.ISeriesCollection GrapeCity.Spreadsheet.Charts.IChart.Series => this.OwnChart?.Series;

		GrapeCity.Spreadsheet.Charts.IChartGroups GrapeCity.Spreadsheet.Charts.IChart.ChartGroups => (GrapeCity.Spreadsheet.Charts.IChartGroups)this.OwnChart;

		GrapeCity.Spreadsheet.Charts.IDataTable GrapeCity.Spreadsheet.Charts.IChart.DataTable => this.OwnChart?.DataTable;

		GrapeCity.Spreadsheet.Charts.ILegend GrapeCity.Spreadsheet.Charts.IChart.Legend => this.OwnChart?.Legend;

		GrapeCity.Spreadsheet.Charts.IChartTitle GrapeCity.Spreadsheet.Charts.IChart.ChartTitle => this.OwnChart?.ChartTitle;

		int GrapeCity.Spreadsheet.Charts.IChart.ChartColor
		{
			get => this.OwnChart == null ? 0 : this.OwnChart.ChartColor;
			set
			{
			}
		}

		GrapeCity.Spreadsheet.Charts.BuiltInChartStyles GrapeCity.Spreadsheet.Charts.IChart.ChartStyle
		{
			get => this.OwnChart == null ? GrapeCity.Spreadsheet.Charts.BuiltInChartStyles.Unspecified : this.OwnChart.ChartStyle;
			set
			{
			}
		}

		GrapeCity.Spreadsheet.Charts.ChartType GrapeCity.Spreadsheet.Charts.IChart.ChartType
		{
			get => this.OwnChart == null ? GrapeCity.Spreadsheet.Charts.ChartType.Unspecified : this.OwnChart.ChartType;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.ChartType = value;
			}
		}

		int GrapeCity.Spreadsheet.Charts.IChart.DepthPercent
		{
			get => this.OwnChart == null ? 0 : this.OwnChart.DepthPercent;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.DepthPercent = value;
			}
		}

		int GrapeCity.Spreadsheet.Charts.IChart.GapDepth
		{
			get => this.OwnChart == null ? 0 : this.OwnChart.GapDepth;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.GapDepth = value;
			}
		}

		int GrapeCity.Spreadsheet.Charts.IChart.Elevation
		{
			get => this.OwnChart == null ? 0 : this.OwnChart.Elevation;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.Elevation = value;
			}
		}

		GrapeCity.Spreadsheet.Charts.RowCol GrapeCity.Spreadsheet.Charts.IChart.PlotBy
		{
			get => this.OwnChart == null ? GrapeCity.Spreadsheet.Charts.RowCol.Rows : this.OwnChart.PlotBy;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.PlotBy = value;
			}
		}

		GrapeCity.Spreadsheet.Charts.IChartArea GrapeCity.Spreadsheet.Charts.IChart.ChartArea => this.OwnChart?.ChartArea;

		GrapeCity.Spreadsheet.Charts.IPlotArea GrapeCity.Spreadsheet.Charts.IChart.PlotArea => this.OwnChart?.PlotArea;

		bool GrapeCity.Spreadsheet.Charts.IChart.PlotVisibleOnly
		{
			get => this.OwnChart != null && this.OwnChart.PlotVisibleOnly;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.PlotVisibleOnly = value;
			}
		}

		bool GrapeCity.Spreadsheet.Charts.IChart.DisplayValueNotAvailableAsBlank
		{
			get => this.OwnChart != null && this.OwnChart.DisplayValueNotAvailableAsBlank;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.DisplayValueNotAvailableAsBlank = value;
			}
		}

		DisplayBlanksAs GrapeCity.Spreadsheet.Charts.IChart.DisplayBlanksAs
		{
			get => this.OwnChart == null ? DisplayBlanksAs.NotPlotted : this.OwnChart.DisplayBlanksAs;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.DisplayBlanksAs = value;
			}
		}

		int GrapeCity.Spreadsheet.Charts.IChart.CategoryLabelLevel
		{
			get => this.OwnChart == null ? -3 : this.OwnChart.CategoryLabelLevel;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.CategoryLabelLevel = value;
			}
		}

		int GrapeCity.Spreadsheet.Charts.IChart.SeriesNameLevel
		{
			get => this.OwnChart == null ? -3 : this.OwnChart.SeriesNameLevel;
			set
			{
				GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
				if (chartInternal == null)
					return;
				chartInternal.SeriesNameLevel = value;
			}
		}

		bool GrapeCity.Spreadsheet.Charts.IChart.Protect(
		  ChartLocks locks,
		  string password)
		{
			// The enum cast keeps the numeric value, so each ChartLocks flag is read as the
			// WorksheetLocks flag with the same value, and protection goes through the worksheet
			// path.
			return ((GrapeCity.Spreadsheet.IWorksheet)this).Protect((WorksheetLocks)locks, password);
		}

		/// <summary>
		/// Returns false and leaves the name untouched when the workbook's name rules reject it;
		/// otherwise it updates the name in the worksheet collection.
		/// </summary>
		private bool TrySetName(string name)
		{
			Workbook workbook = this._workbook;
			if (!workbook._names.IsValidSheetName(name))
				return false;
			workbook._worksheets.UpdateName(name, (Worksheet)this);
			return true;
		}
		/// <summary>
		/// Virtual so that derived sheet types can supply a different default orientation.
		/// </summary>
		protected internal virtual PageOrientation GetOrientationDefault()
		{
			return PageOrientation.Portrait;
		}

		/// <summary>
		/// Converts a paper size to a drawing size at the given resolution, which defaults to 96
		/// dots per inch, by delegating to the UI helper.
		/// </summary>
		protected internal virtual GrapeCity.Drawing.Size GetPaperSize(
		  GrapeCity.Spreadsheet.Printing.PaperSize paperSize,
		  int dpi = 96)
		{
			return GrapeCity.Spreadsheet.UI.UIHelper.GetPaperSize(paperSize, dpi);
		}

		void GrapeCity.Spreadsheet.Charts.IChart.SetSourceData(IRange source, GrapeCity.Spreadsheet.Charts.RowCol? plotBy)
		{
		}

		void GrapeCity.Spreadsheet.Charts.IChart.SetSourceData(string source, GrapeCity.Spreadsheet.Charts.RowCol? plotBy)
		{
		}

		void GrapeCity.Spreadsheet.Charts.IChart.SetSourceData(WorksheetReference source, GrapeCity.Spreadsheet.Charts.RowCol? plotBy)
		{
		}

		/// <summary>
		/// Forwards to the embedded chart; on a non-chart sheet it does nothing.
		/// </summary>
		public void ApplyLayout(int layout, GrapeCity.Spreadsheet.Charts.ChartType chartType)
		{
			GrapeCity.Spreadsheet.Charts.IChart chartInternal = this.OwnChart;
			if (chartInternal == null)
				return;
			chartInternal.ApplyLayout(layout, chartType);
		}

		void GrapeCity.Spreadsheet.Charts.IChart.ClearToMatchStyle()
		{
		}

		public IRange Cells => this._cells;

		/// <summary>
		/// A row value of -1 marks whole columns. With _columnCount 10, the range spans columns 0
		/// to 9.
		/// </summary>
		public IRange Columns => (IRange)new ColumnsRange(this, -1, 0, -1, this._columnCount - 1);

		/// <summary>
		/// A column value of -1 marks whole rows, spanning rows 0 to _rowCount - 1.
		/// </summary>
		public IRange Rows => (IRange)new RowsRange(this, 0, -1, this._rowCount - 1, -1);

		IOutline IWorksheet.Outline => (IOutline)this;
		/// <summary>
		/// Parses the text with no offset, so references are taken as written.
		/// </summary>
		public IRange Range(string cell1, string cell2 = null) => this.Range(0, 0, cell1, cell2);

		/// <summary>
		/// A non-negative start row needs an end row in the range 0 to _rowCount - 1, and the same
		/// rule holds for columns; otherwise the result is null. Example: with _rowCount 100, the
		/// rows 5 to 100 give null and the rows 5 to 99 give a range. A negative start row skips
		/// the row check, which is how whole-column ranges are built.
		/// </summary>
		internal GrapeCity.Spreadsheet.API.Range Range(
		  int row,
		  int column,
		  int row2,
		  int column2,
		  bool notifyUI = true)
		{
			if (row >= 0 && (row2 < 0 || row2 >= this._rowCount) || column >= 0 && (column2 < 0 || column2 >= this._columnCount))
				return (GrapeCity.Spreadsheet.API.Range)null;
			return new GrapeCity.Spreadsheet.API.Range(this, row, column, row2, column2, notifyUI);
		}

		internal GrapeCity.Spreadsheet.API.Range Range(int row, int column, bool notifyUI = true)
		{
			// Only non-negative indices are checked. With _rowCount 100, row 100 gives null, while
			// row -1 passes and yields a whole-column reference.
			if (row >= 0 && (row < 0 || row >= this._rowCount) || column >= 0 && (column < 0 || column >= this._columnCount))
				return (GrapeCity.Spreadsheet.API.Range)null;
			return new GrapeCity.Spreadsheet.API.Range(this, row, column, notifyUI);
		}

		/// <summary>
		/// Parses cell1, and optionally cell2, against this sheet, shifts the result by row and
		/// column, and unions the two parts. If cell1 does not parse as a single reference, the
		/// text may instead be a comma-separated list, which becomes a MultiRange.
		/// </summary>
		internal IRange Range(
		  int row,
		  int column,
		  string cell1,
		  string cell2 = null)
		{
			if (string.IsNullOrEmpty(cell1))
				return (IRange)null;
			RangeReference r1;
			Worksheet sheet1;
			if (UIHelper.ParseRangeReference(this, 0, 0, cell1, true, true, out r1, out sheet1))
			{
				// A single-cell reference has an empty bottom-right corner, so it is made into a
				// one-cell range. If its row or column is negative, the result is null.
				if (r1._bottomRight.IsEmpty())
				{
					if (r1._topLeft._row < 0 || r1._topLeft._column < 0)
						return (IRange)null;
					r1._bottomRight = r1._topLeft;
				}
				// Shifts the reference by the caller's origin. Example: B2 with row 1 and column 0
				// ends up one row lower, at B3.
				r1.Offset(row, column);
				RangeReference r2;
				Worksheet sheet2;
				if (!string.IsNullOrEmpty(cell2) && UIHelper.ParseRangeReference(this, 0, 0, cell2, true, true, out r2, out sheet2))
				{
					// Both parts must name the same sheet, and cell2 may not be letter-only;
					// otherwise there is no combined range.
					if (sheet1 != sheet2 || r2.IsLetterOnly())
						return (IRange)null;
					if (r2._bottomRight.IsEmpty())
					{
						if (r2._topLeft._row < 0 || r2._topLeft._column < 0)
							return (IRange)null;
						r2._bottomRight = r2._topLeft;
					}
					r2.Offset(row, column);
					r1.Union(ref r2);
				}
				// A negative row means whole columns and a negative column means whole rows, so
				// only the other axis is checked. The checks use this sheet's counts even when the
				// text names another sheet, which is then the sheet the range is built on.
				if (r1.Row < 0)
				{
					if (r1.Column >= this._columnCount || r1.Column2 >= this._columnCount)
						return (IRange)null;
					return (IRange)new GrapeCity.Spreadsheet.API.Range(sheet1 ?? this, -1, r1.Column, -1, r1.Column2, true);
				}
				if (r1.Column < 0)
				{
					if (r1.Row >= this._rowCount || r1.Row2 >= this._rowCount)
						return (IRange)null;
					return (IRange)new GrapeCity.Spreadsheet.API.Range(sheet1 ?? this, r1.Row, -1, r1.Row2, -1, true);
				}
				if (r1.Column >= this._columnCount || r1.Column2 >= this._columnCount || r1.Row >= this._rowCount || r1.Row2 >= this._rowCount)
					return (IRange)null;
				return (IRange)new GrapeCity.Spreadsheet.API.Range(sheet1 ?? this, r1.Row, r1.Column, r1.Row2, r1.Column2, true);
			}
			// Only a lone cell1 can be read as a list. An unparsable cell1 with a cell2 gives
			// null.
			if (string.IsNullOrEmpty(cell2))
			{
				Reference[] sequenceReferences = OpenXmlHelper.ParseSequenceReferences(cell1, ',', true, false);
				if (sequenceReferences != null)
				{
					MultiRange multiRange = new MultiRange(this, sequenceReferences, row, column);
					if (!multiRange.IsInvalid)
						return (IRange)multiRange;
					return (IRange)null;
				}
			}
			return (IRange)null;
		}

		/// <summary>
		/// Null or empty input gives null, and one reference gives a plain Range. Several
		/// references give a MultiRange, whose entries can be null when a reference is out of
		/// bounds.
		/// </summary>
		public IRange Range(params Reference[] references)
		{
			if (references != null)
			{
				int length = references.Length;
				switch (length)
				{
					case 0:
						break;
					case 1:
						return (IRange)this.Range(ref references[0]);
					default:
						GrapeCity.Spreadsheet.API.Range[] ranges = new GrapeCity.Spreadsheet.API.Range[length];
						for (int index = 0; index < length; ++index)
							ranges[index] = this.Range(ref references[index]);
						return (IRange)new MultiRange(this, ranges);
				}
			}
			return (IRange)null;
		}

		/// <summary>
		/// Applies the same bounds rules as the text path: a negative row checks only the columns,
		/// a negative column checks only the rows, and otherwise all four indices are checked.
		/// </summary>
		internal GrapeCity.Spreadsheet.API.Range Range(ref Reference reference)
		{
			if (reference.Row < 0)
			{
				if (reference.Column >= this._columnCount || reference.Column2 >= this._columnCount)
					return (GrapeCity.Spreadsheet.API.Range)null;
			}
			else if (reference.Column < 0)
			{
				if (reference.Row >= this._rowCount || reference.Row2 >= this._rowCount)
					return (GrapeCity.Spreadsheet.API.Range)null;
			}
			else if (reference.Column >= this._columnCount || reference.Column2 >= this._columnCount || reference.Row >= this._rowCount || reference.Row2 >= this._rowCount)
				return (GrapeCity.Spreadsheet.API.Range)null;
			return new GrapeCity.Spreadsheet.API.Range(this, reference);
		}

		/// <summary>
		/// Position in the whole worksheet collection, counting every sheet type.
		/// </summary>
		public int Index => ((NamedObjectCollection<Worksheet, Workbook>)this._workbook._worksheets).IndexOf((Worksheet)this);

		int IWorksheet.Index => this._workbook._worksheets.IndexOfByType(this);

		public AutoFilter AutoFilter => this._layoutManager._autoFilter;

		/// <summary>
		/// Only switching off has an effect: false deletes an existing filter, and true is ignored
		/// because a filter is created elsewhere.
		/// </summary>
		public bool AutoFilterMode
		{
			get => this._layoutManager._autoFilter != null;
			set
			{
				if (value)
					return;
				LayoutManager layoutManager = this._layoutManager;
				if (layoutManager._autoFilter == null)
					return;
				layoutManager._autoFilter.Delete();
			}
		}

		IWorksheetStyles IWorksheet.Styles => (IWorksheetStyles)this._styles;

		IRange IWorksheet.CircularReference
		{
			get
			{
				// Pending expression ranges are processed first, so the circular-reference flags
				// read below are current.
				CalculationEngine calcEngine = this._workbookSet._calcEngine;
				calcEngine.ProcessUntouchedExpressionRanges(true, true, false);
				CircularCalcNode circularCalcNode = calcEngine._circularCalcNode;
				int expressionRangeIndex = circularCalcNode.HeadExpressionRangeIndex;
				// Index 0 ends the linked list of expression ranges, so an empty list skips the
				// search.
				if (expressionRangeIndex != 0)
				{
					ExpressionRange[] expressionRanges = calcEngine._expressionRanges;
					do
					{
						ExpressionRange expressionRange = expressionRanges[expressionRangeIndex];
						object worksheet = expressionRange.Container.GetWorksheet();
						if (worksheet == this)
						{
							ColumnData columnData = expressionRange.Container.ColumnData;
							int startRow = expressionRange._startRow;
							int endRow = expressionRange._endRow;
							// The data entry at startRow links row numbers to positions in the
							// formula heap. Example: ArrayIndex 40 and RowIndex 10 give an offset
							// of 30, so rows 12 to 14 are read at heap slots 42 to 44.
							ColumnData.DataEntry entry = columnData._dataBlock.Values[columnData.GetDataEntryRawIndex(startRow)];
							int offset = entry.ArrayIndex - (int)entry.RowIndex;
							int index = startRow + offset;
							int lastIndex = endRow + offset;
							FormulaData[] columnFormula = columnData._formulaDataHeap.Values;
							do
							{
								if ((columnFormula[index]._flags & FormulaData.FormulaDataFlags.CircularReference) != 0)
									return (IRange)new GrapeCity.Spreadsheet.API.Range(this, index - offset, columnData.ColumnIndex, true);
								index++;
							}
							while (index <= lastIndex);
						}
						expressionRangeIndex = expressionRange._nextIndex;
					}
					while (expressionRangeIndex != 0);
				}
				// Null when no formula on this sheet is flagged as circular.
				return (IRange)null;
			}
		}

		IRange IWorksheet.CircularReferences => (IRange)this._workbook.GetCircularReferences(this);
		/// <summary>
		/// Recalculates this sheet and then refreshes the UI with the general action category.
		/// </summary>
		void IWorksheet.Calculate()
		{
			this.CalculateInternal();
			this.RefreshUI(ActionCategory.General);
		}

		/// <summary>
		/// With no data validations on the sheet, nothing is circled and the counted form returns
		/// null.
		/// </summary>
		void IWorksheet.CircleInvalid() => this._dataValidations?.CircleInvalid();

		CellReference[] IWorksheet.CircleInvalid(int maxItems) => this._dataValidations?.CircleInvalid(maxItems);

		void IWorksheet.ClearCircles() => this._dataValidations?.ClearCircles();

		/// <summary>
		/// The public call raises the sheet-activate event; internal callers default to no event.
		/// </summary>
		public void Activate() => this.Activate(true);

		/// <summary>
		/// The sheet index is updated only when it differs from the active one, and the event fires
		/// only in that case.
		/// </summary>
		internal void Activate(bool fireEvent = false)
		{
			Workbook workbook = this._workbook;
			int num = ((NamedObjectCollection<Worksheet, Workbook>)workbook._worksheets).IndexOf(this);
			if (workbook.ActiveSheetIndex != num)
			{
				workbook.ActiveSheetIndex = num;
				// If this tab was not already selected, or every sheet was selected, all tab
				// selections are cleared so this sheet becomes the only one selected. Otherwise
				// the current group selection is kept.
				if (!this._view.TabSelected || workbook.SelectedSheets.Count == workbook._worksheets.Count)
				{
					WorksheetCollection worksheets = workbook._worksheets;
					int index = 0;
					for (int count = worksheets.Count; index < count; ++index)
						worksheets[index]._view.TabSelected = false;
				}
				if (fireEvent)
					workbook.OnSheetActivate(this);
			}
			// Runs in every case, so re-activating the active sheet still marks its tab as
			// selected.
			this._view.TabSelected = true;
		}

		/// <summary>
		/// An attached UI manager can veto activation through BeforeActivateSheet. After
		/// activation, the whole sheet is invalidated, marked by the -1 bounds, with the layout and
		/// show-active-sheet categories.
		/// </summary>
		void ISheet.Activate()
		{
			WorkbookSet workbookSet = this._workbookSet;
			bool flag = true;
			if (workbookSet._isUIManagerAttached)
				flag = workbookSet._uiManager.BeforeActivateSheet((ISheet)this);
			if (!flag)
				return;
			this.Activate();
			if (!workbookSet._isUIManagerAttached)
				return;
			workbookSet._uiManager.AfterActivateSheet((ISheet)this);
			workbookSet._uiManager.Invalidate((IWorksheet)this, -1, -1, -1, -1, ActionCategory.Layout | ActionCategory.ShowActiveSheet, null);
		}

		public void Select(bool replace) => this._workbook.Select(replace, this);

		/// <summary>
		/// Virtual paste step that turns a destination into references for PasteRanges. A
		/// RangeBase1 is unwrapped to its original range and matched again. A MultiRange
		/// contributes each sub-range, and a null destination means the active cell.
		/// </summary>
		protected virtual void PasteCore(IRange destination)
		{
			while (true)
			{
				switch (destination)
				{
					case MultiRange multiRange:
						int num = multiRange._ranges.Length;
						Reference[] referenceArray1 = new Reference[num];
						for (int index = 0; index < num; ++index)
							referenceArray1[index] = multiRange._ranges[index].GetAccessibleRangeRef();
						this.PasteRanges(referenceArray1);
						return;
					case GrapeCity.Spreadsheet.API.Range range:
						Reference[] referenceArray2 = new Reference[]
						{
				range.GetAccessibleRangeRef()
						};
						this.PasteRanges(referenceArray2);
						return;
					case RangeBase1 rangeBase1:
						destination = rangeBase1.OriginalRange;
						continue;
					// Any other non-null range type is not recognised, so nothing is pasted.
					default:
						if (destination != null)
							return;
						int row;
						int column;
						this._view.GetActiveCell(out row, out column);
						Reference[] references = new Reference[]
						{
				new Reference(row, column, row, column)
						};
						this.PasteRanges(references);
						return;
				}
			}
		}

		/// <summary>
		/// Works only in copy mode, not cut mode, and always takes the first copied range as the
		/// source.
		/// </summary>
		private void PasteCopiedRange(int row, int column, int row2, int column2, bool compact)
		{
			WorkbookSet workbookSet = this._workbookSet;
			if (CutCopyMode.Copy != workbookSet.CutCopyMode)
				return;
			WorksheetReference copyingRange = workbookSet.CopyingWorkbook.CopyingRanges[0];
			Reference range = copyingRange.Range;
			int toRowCount;
			int toColumnCount;
			// A single destination cell takes its size from the source; otherwise the
			// destination's own size is used. Example: a 3×2 source pasted at C5 fills 3 rows and
			// 2 columns, while C5:D10 fills 6 rows and 2 columns.
			if (row == row2 && column == column2)
			{
				toRowCount = range.RowCount;
				toColumnCount = range.ColumnCount;
			}
			else
			{
				toRowCount = row2 - row + 1;
				toColumnCount = column2 - column + 1;
			}

			this.PasteLink(copyingRange.WorksheetInternal, range.Row, range.Column, this, row, column, toRowCount, toColumnCount, range.IsOneCell(), compact);
		}

		void IWorksheet.Paste(IRange destination, bool compact)
		{
			// Compact paste needs a destination with exactly one area, or one selection when no
			// destination is given; in any other case nothing happens.
			if (compact)
			{
				if (destination != null)
				{
					if (destination.Areas.Count == 1)
					{
						this.PasteCopiedRange(destination.Row, destination.Column, destination.Row2, destination.Column2, true);
						return;
					}

				}
				else if (this._view.SelectionCount == 1)
				{
					Reference selection = this._view.GetSelection(0);
					this.PasteCopiedRange(selection.Row, selection.Column, selection.Row2, selection.Column2, true);
					return;
				}
			}
			else
			{
				if (destination == null)
				{
					// With no destination, the last selection of the active pane is used, or the
					// active cell when that pane has no selection.
					int selectionLength = this._view._selections[this._view._activePane]._selectionLength;
					if (selectionLength == 0)
					{
						int row;
						int column;
						this._view.GetActiveCell(out row, out column);
						destination = this.Cells[row, column];
					}
					else
					{
						Reference reference = this._view._selections[this._view._activePane]._sqref[selectionLength - 1];
						destination = this.Cells[reference.Row, reference.Column, reference.Row2, reference.Column2];
					}
				}
				this.PasteCore(destination);
			}
		}

		

		/// <summary>
		/// Text that does not parse becomes null, so the paste falls back to the selection or the
		/// active cell.
		/// </summary>
		void IWorksheet.Paste(string reference, bool compact) => ((IWorksheet)this).Paste(this.Range(0, 0, reference, null), compact);
	}
}
