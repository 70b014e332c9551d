/*
 * Keeps the view state of one worksheet: display flags packed into one short, the top-left scroll
 * cell, zoom values, split and freeze positions, and four selections, one per pane. Every
 * selection and active-cell call works only on the selection of the current pane, _activePane. Any
 * change to a split or freeze runs UpdateActivePane to pick a new pane and then MovePane to carry
 * the live selection into that pane's slot. The explicit IWorksheetView and ISheetView members
 * wrap the public members and add repaint and UI-manager notifications. Create must run before any
 * selection call, because the constructor leaves _selections unallocated.
 */
using System;
using System.Linq;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// The type stays public but is hidden from editor completion lists.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class WorksheetView : IWorksheetView, ISheetView
	{
		#region For Workbook constructor
		/// <summary>
		/// These are distinct powers of two, so they combine with | into _attributes and are tested
		/// with &amp;. All of them together total 16383, which still fits in the short field.
		/// </summary>
		internal const int WINDOW_PROTECTION = 1;
		internal const int SHOW_FORMULAS = 2;
		internal const int SHOW_GRIDLINES = 4;
		internal const int SHOW_ROWCOL_HEADERS = 8;
		internal const int SHOW_ZEROS = 16;
		internal const int RIGHT_TO_LEFT = 32;
		internal const int TAB_SELECTED = 64;
		internal const int SHOW_RULER = 128;
		internal const int SHOW_OUTLINE_SYMBOLS = 256;
		internal const int DEFAULT_GRID_COLOR = 512;
		internal const int SHOW_WHITESPACE = 1024;
		internal const int SPLIT = 2048;
		internal const int FREEZE_PANES = 4096;
		internal const int ZOOM_TO_FIT = 8192;
		/// <summary>
		/// This is the flag set a new view starts with. IsEmpty compares _attributes against it, so
		/// a view with any other flag combination counts as non-empty.
		/// </summary>
		const int DefaultAttributes =
			SHOW_GRIDLINES |
			SHOW_ROWCOL_HEADERS |
			SHOW_ZEROS |
			SHOW_RULER |
			SHOW_OUTLINE_SYMBOLS |
			DEFAULT_GRID_COLOR |
			SHOW_WHITESPACE;
		/// <summary>
		/// These are pane indices into _selections. TopLeft (3) is both the default pane and the
		/// upper bound used by the Create loop and by the import range check.
		/// </summary>
		internal const int TopLeft = 3;
		internal const int TopRight = 1;
		internal const int BottomLeft = 2;
		internal const int BottomRight = 0;
		#endregion
		#region internal fields
		/// <summary> The type of window: Chart View, Normal View, Page Layout, Page Break Preview </summary>
		internal SheetViewType _viewType;
		/// <summary> The selections for each pane: 0: BottomRight, 1: TopRight, 2: BottomLeft, 3: TopLeft </summary>
		internal Selection[] _selections;
		/// <summary> The Row number of the split </summary>
		internal int _splitRow;
		/// <summary> The Column number of the split </summary>
		internal int _splitColumn;
		/// <summary> The position of the horizontal split in points </summary>
		internal double _splitHorizontal;
		/// <summary> The position of the vertical split in points </summary>
		internal double _splitVertical;
		/// <summary>
		/// The owning sheet supplies row and column counts, the layout manager, the workbook and
		/// the UI notifications used throughout the class.
		/// </summary>
		private Worksheet _worksheet;
		#endregion
		#region view state
		/// <summary>
		/// Index 0..3 into _selections. Every selection query and edit reads or writes only this
		/// slot.
		/// </summary>
		internal int _activePane;
		/// <summary>
		/// The gridline color index. The constructor sets it to the value of TAB_SELECTED, and
		/// IsEmpty treats that value as the default.
		/// </summary>
		internal int _colorId;
		/// <summary>
		/// Row of the top-left visible cell, exposed with _left through TopLeftCell. It is reset to
		/// 0 when rows are removed past it or when a freeze split covers it.
		/// </summary>
		internal int _top;
		internal int _left;
		/// <summary>
		/// First row of the scrollable pane. It is pushed down to _splitRow while panes are frozen
		/// and reset to 0 when neither split nor freeze is on.
		/// </summary>
		internal int _paneTop;
		internal int _paneLeft;
		/// <summary>
		/// Zoom percentage. The public setters accept only 10..400, but the import routine stores
		/// any value it reads.
		/// </summary>
		internal int _zoomScale;
		internal int _zoomScaleNormal;
		internal int _zoomScaleSheetLayoutView;
		internal int _zoomScalePageLayoutView;
		internal int _workbookViewId;
		/// <summary>
		/// Top scroll offset, zeroed when a frozen row split is set. _leftOffSetX is zeroed the
		/// same way for columns.
		/// </summary>
		internal int _topOffSetY;
		internal int _leftOffSetX;
		internal int _paneTopY;
		internal int _paneLeftX;
		/// <summary>
		/// Holds the flag constants above. Because the field is a short, every setter casts the int
		/// result of | or &amp; back to short.
		/// </summary>
		internal short _attributes;
		#endregion

		//==========================================================
		//
		//  Constructors
		//
		//==========================================================

		internal WorksheetView(Worksheet worksheet)
		{
			// These defaults match the baseline IsEmpty checks, so a new view counts as empty
			// until something changes.
			_colorId = TAB_SELECTED;
			_attributes = DefaultAttributes;
			_zoomScale = 100;
			_paneTop = _paneLeft = 0;

			// The constructor does not allocate _selections: Create fills all four slots, and
			// Clone copies them.
			_activePane = TopLeft;

			_worksheet = worksheet;
		}

		/// <summary>
		/// Builds a view with four empty pane selections and turns on zoom-to-fit for chart sheets.
		/// It also installs the view as worksheet._view, replacing whatever view the sheet held
		/// before.
		/// </summary>
		public static WorksheetView Create(Worksheet worksheet)
		{
			WorksheetView worksheetView = new WorksheetView(worksheet);

			Selection[] selections = new Selection[4];
			// The loop runs i = 0..3 (TopLeft is 3), so every pane slot starts as
			// Selection.EmptyInternal.
			for (int i = 0; i <= TopLeft; i++)
			{
				selections[i] = Selection.EmptyInternal;
			}
			worksheetView._selections = selections;

			if (worksheet.Type == _WorksheetType.Chart)
			{
				worksheetView.ZoomToFit = true;
			}

			worksheet._view = worksheetView;
			return worksheetView;
		}

		//==========================================================
		//
		//  Methods
		//
		//==========================================================

		internal void AddSelection(ref Reference range, bool notifyUI, bool fireEvent = false)
		{
			// Unpacks the reference corners into the int overload, passing both flags through
			// unchanged.
			this.AddSelection(range.Row, range.Column, range.Row2, range.Column2, notifyUI, fireEvent);
		}

		/// <summary>
		/// In modern-control mode the corners are trimmed in place to the accessible range first,
		/// so the stored range, the repaint and the event all see the trimmed coordinates. The
		/// order is store, then repaint, then fire the event.
		/// </summary>
		public void AddSelection(int row, int column, int row2, int column2, bool notifyUI = false, bool fireEvent = false)
		{
			if (this._worksheet._workbook.CompatibleFeatures.IsModernControl)
				this._worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

			this._selections[this._activePane].AddSelection(row, column, row2, column2);

			if (notifyUI)
				this.NotifyUISelection(row, column, row2, column2);

			if (fireEvent)
				this._worksheet.FireSelectionChange();
		}

		/// <summary>
		/// Does nothing at all, not even a notification, when the requested cell is already the
		/// active cell of the active pane.
		/// </summary>
		public void SetActiveCell(int row, int column, bool notifyUI = false, bool fireEvent = false)
		{
			var worksheet = this._worksheet;

			this.GetActiveCell(out int oldRow, out int oldColumn);

			if (oldRow != row || oldColumn != column)
			{
				var workbookSet = worksheet._workbookSet;

				this._selections[this._activePane].SetActiveCell(row, column);

				// The UI manager hears about the new active cell only when an event is requested
				// and a manager is attached.
				if (fireEvent && workbookSet._isUIManagerAttached)
					workbookSet._uiManager.OnActiveCellChanged(worksheet, row, column);

				// Repaints only when this sheet is the workbook's active sheet. Other sheets just
				// record the new cell.
				if (notifyUI && worksheet == worksheet._workbook.ActiveSheet)
				{
					if (oldRow < 0) // 選択範囲がなかった場合
					{
						this.NotifyUISelection(row, column, row, column);
						return;
					}

					// The swaps leave oldRow and oldColumn holding the smaller coordinates and row
					// and column the larger ones. From here on the variables serve only as repaint
					// bounds.
					if (row < oldRow)
						GrapeCity.CalcEngine.Utils.Swap(ref row, ref oldRow);

					if (column < oldColumn)
						GrapeCity.CalcEngine.Utils.Swap(ref column, ref oldColumn);

					// Nearby moves repaint one rectangle. For example, old (2,2) and new (4,5)
					// differ by 2 rows and 3 columns, so rows 2..4 and columns 2..5 are repainted
					// at once. Old (0,0) and new (10,1) differ by 10 rows, so only the two corner
					// cells (10,1) and (0,0) are repainted.
					if (row - oldRow <= 3 && column - oldColumn <= 3)
						this.NotifyUISelection(oldRow, oldColumn, row, column);
					else
					{
						this.NotifyUISelection(row, column, row, column);
						this.NotifyUISelection(oldRow, oldColumn, oldRow, oldColumn);
					}
				}
			}
		}

		public void ClearActiveCell()
		{
			var selections = this._selections;
			// Clears only the active cell of the current pane's selection. The ranges and the
			// other panes are left as they are.
			selections[this._activePane].ClearActiveCell();
		}

		public Boolean IsWholeRow(ref GrapeCity.CalcEngine.RangeReference range)
		{
			// A range counts as a whole row if it is flagged that way or spans every column. With
			// 100 columns, Column 0 and Column2 99 give true.
			return range.IsWholeRow || range.Column == 0 && range.Column2 == this._worksheet._columnCount - 1;
		}

		public Boolean IsWholeColumn(ref GrapeCity.CalcEngine.RangeReference range)
		{
			return range.IsWholeColumn || range.Row == 0 && range.Row2 == this._worksheet._rowCount - 1;
		}

		internal Boolean IsWholeRow(ref Reference range)
		{
			// Besides a full column span, a Column of -1 also marks a whole-row reference.
			return range.Column == 0 && range.Column2 == this._worksheet._columnCount - 1 || range.Column == -1;
		}

		internal Boolean IsWholeColumn(ref Reference range)
		{
			// Besides a full row span, a Row of -1 also marks a whole-column reference.
			return range.Row == 0 && range.Row2 == this._worksheet._rowCount - 1 || range.Row == -1;
		}

		public Boolean ModifySelection(int row, int column, int row2, int column2, int selectionIndex, bool notifyUI = false, bool fireEvent = false)
		{
			// The old range is captured before the change so that both the old and the new area
			// get repainted. A negative index reads the last range.
			var oldRange = this.GetSelection(selectionIndex);

			if (this._worksheet._workbook.CompatibleFeatures.IsModernControl)
				this._worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);

			var modified = this._selections[this._activePane].ModifySelection(row, column, row2, column2, selectionIndex);

			// The event fires only when Selection reports a real change. The repaint below runs
			// whenever notifyUI is set, whether or not anything changed.
			if (fireEvent && modified)
				this._worksheet.FireSelectionChange();

			if (notifyUI)
			{
				this.NotifyUISelection(oldRange.Row, oldRange.Column, oldRange.Row2, oldRange.Column2);
				this.NotifyUISelection(row, column, row2, column2);
			}

			return modified;
		}

		public bool Deselect(int anchorRow, int anchorColumn, int row, int column, int row2, int column2, bool notifyUI = false)
		{
			// When nothing is deselected, the method returns false with no repaint.
			if (this._selections[this._activePane].Deselect(this._worksheet, anchorRow, anchorColumn, row, column, row2, column2))
			{
				if (notifyUI)
				{
					var selections = this._selections[this._activePane];
					// Once the last range is removed, the selection collapses back to the active
					// cell, or to the merged area around it, through FocusToSingleCell.
					if (selections._selectionLength == 0)
						this.FocusToSingleCell(selections._activeRow, selections._activeColumn);

					this.NotifyUISelection(row, column, row2, column2);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Each pane's selection adjusts itself to the new row count first. Then the scroll rows
		/// are pulled back to 0 if they now lie past the end.
		/// </summary>
		public void ProcessWorksheetRemoveRows()
		{
			var selections = this._selections;
			for (int i = 0; i < selections.Length; i++)
				this._selections[i].ProcessWorksheetRemoveRows(this._worksheet);
			var rowCount = this._worksheet._rowCount;
			if (this._top >= rowCount)
			{
				// On a data-bound sheet the reset happens only when the data source allows adding
				// rows with a new-row position. For example, if rowCount drops to 50 while _top is
				// 60, _top becomes 0 unless the sheet is bound without add-new.
				if (!this._worksheet.IsBindingData() || this._worksheet.DataManager.DataAllowAddNew && this._worksheet.DataManager.NewRowPosition != NewRowPosition.None)
					this._top = 0;
			}
			if (this._paneTop >= rowCount)
			{
				if (!this._worksheet.IsBindingData() || this._worksheet.DataManager.DataAllowAddNew && this._worksheet.DataManager.NewRowPosition != NewRowPosition.None)
					this._paneTop = 0;
			}
		}

		/// <summary>
		/// Works like the row version, except that column resets have no data-binding condition.
		/// </summary>
		public void ProcessWorksheetRemoveColumns()
		{
			var selections = this._selections;
			for (int i = 0; i < selections.Length; i++)
				selections[i].ProcessWorksheetRemoveColumns(this._worksheet);
			var columnCount = this._worksheet._columnCount;
			if (this._left >= columnCount)
				this._left = 0;
			if (this._paneLeft >= columnCount)
				this._paneLeft = 0;
		}

		/// <summary>
		/// Copies the view state onto a new view for targetWorksheet. Each pane selection is
		/// cloned, so later edits to either view do not touch the other. Unlike Create, this does
		/// not install the copy as targetWorksheet._view.
		/// </summary>
		internal WorksheetView Clone(Worksheet targetWorksheet)
		{
			var worksheetView = new WorksheetView(targetWorksheet);

			if (this._selections != null)
				worksheetView._selections = this.CloneSelections();

			worksheetView._activePane = this._activePane;
			worksheetView._colorId = this._colorId;
			worksheetView._top = this._top;
			worksheetView._left = this._left;
			worksheetView._paneTop = this._paneTop;
			worksheetView._paneLeft = this._paneLeft;
			worksheetView._zoomScale = this._zoomScale;
			worksheetView._zoomScaleNormal = this._zoomScaleNormal;
			worksheetView._zoomScaleSheetLayoutView = this._zoomScaleSheetLayoutView;
			worksheetView._zoomScalePageLayoutView = this._zoomScalePageLayoutView;
			worksheetView._workbookViewId = this._workbookViewId;
			worksheetView._attributes = this._attributes;
			worksheetView._viewType = this._viewType;

			worksheetView.ZoomToFit = ZoomToFit;
			worksheetView._splitRow = this._splitRow;
			worksheetView._splitColumn = this._splitColumn;
			worksheetView._splitHorizontal = this._splitHorizontal;
			worksheetView._splitVertical = this._splitVertical;

			return worksheetView;
		}

		/// <summary>
		/// Returns an array of the same length with every slot cloned one by one.
		/// </summary>
		internal Selection[] CloneSelections()
		{
			var selections = this._selections;
			var length = selections.Length;
			var target = new Selection[length];
			for (int i = 0; i < length; i++)
			{
				target[i] = selections[i].Clone();
			}
			return target;
		}

		//「コピー＆貼り付け」処理において、参照範囲を整形する。
		//実際のデータ処理の際は、Referenceに格納されている値を処理しているため、必要に応じて整形を行う。
		public void CopySelectionTo(WorksheetView targetWorksheetView)
		{
			// Only the active pane is copied: the target's active-pane slot is replaced by a clone
			// of this view's active-pane selection, and the clone then adjusts itself to the
			// target sheet.
			var targetWorksheet = targetWorksheetView._worksheet;

			targetWorksheetView._selections[targetWorksheetView._activePane] = this._selections[this._activePane].Clone();
			targetWorksheetView._selections[targetWorksheetView._activePane].ProcessAfterCopySelection(targetWorksheet);
		}

		/// <summary>
		/// Reads the active cell from the active pane only. A negative row means no active cell, as
		/// the check in SetActiveCell shows.
		/// </summary>
		public void GetActiveCell(out int activeRow, out int activeColumn)
		{
			int activePane = this._activePane;
			activeRow = this._selections[activePane]._activeRow;
			activeColumn = this._selections[activePane]._activeColumn;
		}

		#region view attributes
		/// <summary>
		/// Gets and sets whether panes are frozen. If false and Split property
		/// is false, then synchronized scrolling mode is on.
		/// </summary>
		public bool FreezePanes
		{
			get { return ((this._attributes & WorksheetView.FREEZE_PANES) != 0); }
			set
			{
				// The early return means that pane moves and offset resets happen only on a real
				// on/off change.
				if (!((value != this.FreezePanes)))
					return;

				// The current pane is saved before the flag flips, so MovePane can carry the
				// selection out of the old slot.
				int activePane = this._activePane;

				if (value)
					this._attributes = ((short)(this._attributes | WorksheetView.FREEZE_PANES));
				else
					this._attributes = ((short)(this._attributes & ~WorksheetView.FREEZE_PANES));

				// toUpper is true here, so after a plain split with both positions set, the pane
				// moves to BottomRight.
				this.UpdateActivePane(true);
				this.MovePane(activePane, this._activePane);

				if (value)
				{
					// Freezing zeroes the offsets of pane 0 and keeps the scrollable pane from
					// starting above the split. For example, with splitRow 5 and _paneTop 2,
					// _paneTop becomes 5.
					this._worksheet.LayoutManager.SetPaneOffsetX(0, 0);
					this._worksheet.LayoutManager.SetPaneOffsetY(0, 0);

					int splitRow = this._splitRow;
					if (splitRow > 0 && this._paneTop < splitRow)
						this._paneTop = splitRow;
					int splitColumn = this._splitColumn;
					if (splitColumn > 0 && this._paneLeft < splitColumn)
						this._paneLeft = splitColumn;
				}
				else
				{
					// Unfreezing puts the scrollable pane back at the first row and column.
					this._paneLeft = this._paneTop = 0;
				}
			}
		}

		bool IWorksheetView.FreezePanes
		{
			get => this.FreezePanes;
			set
			{
				// SyncScrollInfo(true) runs before the change and SyncScrollInfo(false) runs after
				// it, so the change happens between the two calls. A View notification follows
				// only when the value actually changed.
				if (this.FreezePanes != value)
				{
					this._worksheet.SyncScrollInfo(true);

					this.FreezePanes = value;
					this._worksheet.SyncScrollInfo(false);

					this._worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.View, true);
				}
			}
		}

		public bool Split
		{
			get { return ((this._attributes & WorksheetView.SPLIT) != 0); }
			set
			{
				// Follows the same pane bookkeeping as FreezePanes, but without touching offsets
				// or pane origins.
				if (!((value != this.Split)))
					return;

				int activePane = this._activePane;

				if (value)
					this._attributes = ((short)(this._attributes | WorksheetView.SPLIT));
				else
					this._attributes = ((short)(this._attributes & ~WorksheetView.SPLIT));

				this.UpdateActivePane(true);
				this.MovePane(activePane, this._activePane);
			}
		}

		public bool DefaultGridlineColor
		{
			get { return ((this._attributes & WorksheetView.DEFAULT_GRID_COLOR) != 0); }
			set
			{
				// Toggles the flag only. The interface wrapper is where repaint notification
				// happens.
				if (value)
					this._attributes = ((short)(this._attributes | WorksheetView.DEFAULT_GRID_COLOR));
				else
					this._attributes = ((short)(this._attributes & ~WorksheetView.DEFAULT_GRID_COLOR));
			}
		}

		public bool RightToLeft
		{
			get { return ((this._attributes & WorksheetView.RIGHT_TO_LEFT) != 0); }
			set
			{
				if (value)
					this._attributes = ((short)(this._attributes | WorksheetView.RIGHT_TO_LEFT));
				else
					this._attributes = ((short)(this._attributes & ~WorksheetView.RIGHT_TO_LEFT));
			}
		}

		bool IWorksheetView.DisplayFormulas
		{
			get => this.DisplayFormulas;
			set
			{
				// Nothing happens unless the value really changes.
				if (value != this.DisplayFormulas)
				{
					var drawing = this._worksheet.Drawing;
					// targetPicture is non-null only when a picture is being cropped at the
					// moment. Cropping is stopped before the switch and restarted on the same
					// picture after the repaint.
					var targetPicture =
					(
						null != drawing.ShapeEditingData &&
						ShapeEditingData.ShapeEditingType.CroppingPicture == drawing.ShapeEditingData.EditingType
					) ? drawing.ShapeEditingData.TargetPicture : null;

					if (targetPicture != null)
						drawing.StopCropping(false);

					this.DisplayFormulas = value;
					// A full-range painting change (-1 for all corners) goes to the calc engine,
					// because every cell may now show different text.
					this._worksheet.NotifyPaintingChange2CalcEngine(-1, -1, -1, -1, true);
					if (this._worksheet.IsDrawingObjectAvailable())
						this._worksheet.Drawing.InvalidatePaintingRectangle(true);

					if (targetPicture != null)
						drawing.StartCropping(targetPicture, false);

					this._worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.Layout | ActionCategory.View, true);
				}
			}
		}

		public bool DisplayFormulas
		{
			get { return ((this._attributes & WorksheetView.SHOW_FORMULAS) != 0); }
			set
			{
				if (value)
					this._attributes = ((short)(this._attributes | WorksheetView.SHOW_FORMULAS));
				else
					this._attributes = ((short)(this._attributes & ~WorksheetView.SHOW_FORMULAS));
			}
		}

		public bool ZoomToFit
		{
			get { return ((this._attributes & WorksheetView.ZOOM_TO_FIT) != 0); }
			set
			{
				if (value)
					this._attributes = ((short)(this._attributes | WorksheetView.ZOOM_TO_FIT));
				else
					this._attributes = ((short)(this._attributes & ~WorksheetView.ZOOM_TO_FIT));
			}
		}

		bool ISheetView.ZoomToFit
		{
			get => this.ZoomToFit;
			set
			{
				// Only chart sheets react. On other sheet types the assignment is ignored without
				// notice.
				if (value != this.ZoomToFit && this._worksheet.Type == _WorksheetType.Chart)
				{
					this.ZoomToFit = value;
					if (this._worksheet.IsDrawingObjectAvailable())
						this._worksheet.Drawing.InvalidatePaintingRectangle(true);

					// Zero is the zoom value SetZoom also passes for zoom-to-fit.
					this._worksheet.OnZoomScaleChanged(0);
					this._worksheet.NotifyUIManager(ActionCategory.Layout | ActionCategory.View);
				}
			}
		}

		/// <summary>
		/// Returns at once when both the scale and the fit flag already match. Otherwise both are
		/// stored, and repaints run only if notifyUI is set.
		/// </summary>
		internal void SetZoom(int zoomScale, bool zoomToFit, bool notifyUI)
		{
			if (zoomToFit == this.ZoomToFit && zoomScale == this._zoomScale)
				return;

			this._zoomScale = zoomScale;
			this.ZoomToFit = zoomToFit;

			if (notifyUI)
			{
				// A scale of 150 becomes 1.5f, while zoom-to-fit sends 0 instead of a factor.
				float zoom = zoomToFit ? 0 : zoomScale / 100f;
				this._worksheet.OnZoomScaleChanged(zoom);

				if (this._worksheet.IsDrawingObjectAvailable())
					this._worksheet.Drawing.InvalidatePaintingRectangle(true);

				this._worksheet.NotifyPaintingChange2CalcEngine(-1, -1, -1, -1, true);
				this._worksheet.NotifyUIManager(ActionCategory.Layout | ActionCategory.View);
			}
		}

		public bool DisplayGridlines
		{
			get { return ((this._attributes & WorksheetView.SHOW_GRIDLINES) != 0); }
			set
			{
				if (value)
					this._attributes = ((short)(this._attributes | WorksheetView.SHOW_GRIDLINES));
				else
					this._attributes = ((short)(this._attributes & ~WorksheetView.SHOW_GRIDLINES));
			}
		}

		public bool DisplayOutline
		{
			get { return ((this._attributes & WorksheetView.SHOW_OUTLINE_SYMBOLS) != 0); }
			set
			{
				if (value)
					this._attributes = ((short)(this._attributes | WorksheetView.SHOW_OUTLINE_SYMBOLS));
				else
					this._attributes = ((short)(this._attributes & ~WorksheetView.SHOW_OUTLINE_SYMBOLS));
			}
		}

		public bool DisplayHeadings
		{
			get { return ((this._attributes & WorksheetView.SHOW_ROWCOL_HEADERS) != 0); }
			set
			{
				if (value)
				{
					this._attributes = ((short)(this._attributes | WorksheetView.SHOW_ROWCOL_HEADERS));
					// Only _columnHeader is null-checked, and both header sheets are shown or
					// hidden together.
					if (this._worksheet._columnHeader != null)
					{
						this._worksheet._columnHeader.Visible = true;
						this._worksheet._rowHeader.Visible = true;
					}
				}
				else
				{
					this._attributes = ((short)(this._attributes & ~WorksheetView.SHOW_ROWCOL_HEADERS));
					if (this._worksheet._columnHeader != null)
					{
						this._worksheet._columnHeader.Visible = false;
						this._worksheet._rowHeader.Visible = false;
					}
				}
			}
		}

		public bool DisplayRuler
		{
			get { return ((this._attributes & WorksheetView.SHOW_RULER) != 0); }
			set
			{
				if (value)
					this._attributes = ((short)(this._attributes | WorksheetView.SHOW_RULER));
				else
					this._attributes = ((short)(this._attributes & ~WorksheetView.SHOW_RULER));
			}
		}

		public bool IsSelectSingleCell()
		{
			// No ranges counts as a single cell, and two or more ranges never do.
			switch (this.SelectionCount)
			{
				case 0:
					return true;
				case 1:
					var range = this.GetSelection(0);
					if (range.Row == range.Row2 && range.Column == range.Column2)
					{
						// 1セルの場合
						return true;
					}
					// 対象範囲内にマルチセルが1つだけしか含まれていない場合
					return this._worksheet._layoutManager.FindMergedCell(range.Row, range.Column, out var mergedRange) && range.IsOverlapped(ref mergedRange);
				default:
					return false;
			}
		}

		public void MoveActiveCell(int direction, bool detectTable = false, bool isShownInvalidCells = false, bool notifyUI = true,
			bool fireEvent = false)
		{
			var activeCellIndex = this.ActiveCellIndex;
			var range = this.GetSelection(activeCellIndex);

			// Asks for the next position inside the current range. The helper may also hand back a
			// command to run instead.
			var nextCell = UIHelper.GetNextActiveCellPositionInRange(this._worksheet, ref range, this.SelectionCount, direction, out var command,
				detectTable, isShownInvalidCells, notifyUI);

			if (command != null)
			{
				if (command is TableActionsCommand tableEditCommand)
				{
					this.GetActiveCell(out int row, out int column);
					var table = this._worksheet.Tables[tableEditCommand.TableName];
					// A table command runs through the command manager. If it succeeds, the move
					// is complete and the method returns. If it fails but supplies an active cell,
					// that cell replaces the target.
					var result = this._worksheet._workbookSet._commandManager.Execute(tableEditCommand, this._worksheet._workbook, true); // CommandManagerに戻す

					if (result.Success) return;
					if (!result.ActiveCell.IsEmpty()) nextCell = result.ActiveCell;
				}
			}

			if (!nextCell.IsEmpty())
			{
				var row = nextCell.Row;
				var column = nextCell.Column;
				// When table detection is on, or the target lies outside a non-empty range, the
				// selection is reset to the single target cell or its merged area. Otherwise the
				// active cell moves inside the existing range and the range is kept.
				if (detectTable || (!range.IsEmpty() && !range.Contains(row, column))) //テーブルへの侵入の場合、選択範囲は一旦解除する
				{
					this.ClearSelections(false);
					this.SetActiveCell(nextCell.Row, nextCell.Column, false, false);
					// A merged target selects the whole merged area, anchored at its top-left
					// corner.
					if (this._worksheet.LayoutManager.FindMergedCell(row, column, out var mergedRange))
					{
						row = mergedRange.Row;
						column = mergedRange.Column;
						this.AddSelection(row, column, mergedRange.Row2, mergedRange.Column2, notifyUI, fireEvent);
					}
					else
						this.AddSelection(row, column, row, column, notifyUI, fireEvent);
				}
				else
					this.SetActiveCell(nextCell.Row, nextCell.Column, true, fireEvent);
			}
		}

		// XLではテーブルに関わる処理を行っているため必要
		// cf.MovePageDown, MovePageLeft, MovePageRight, MovePageUpの既定の処理もあるが動作が少し異なるので実装する。 
		// (MovePageDown, MovePageUpを行うとを選択セルがフォーカスされないのでここで実装する。)
		public void MoveOneCell(Direction direction, out Commands.Command command, bool notifyUI = true, bool fireEvent = false, bool isUIAction = false)
		{
			// Unlike MoveActiveCell, this always collapses the selection to one cell or one merged
			// area at the target.
			var nextCell = UIHelper.GetNextActiveCellPosition(this._worksheet, true, out command, direction, isUIAction);

			if (command != null)
			{
				if (command is TableActionsCommand tableCommand)
				{
					var result = this._worksheet._workbookSet._commandManager.Execute(tableCommand, this._worksheet._workbook, true); // CommandManagerに戻す				
					// The command result's active cell replaces the target even when it is empty,
					// and an empty target means no move happens.
					nextCell = result.ActiveCell;
				}
			}

			if (!nextCell.IsEmpty())
			{
				var row = nextCell.Row;
				var column = nextCell.Column;
				this.ClearSelections(notifyUI);
				this.SetActiveCell(nextCell.Row, nextCell.Column, false, fireEvent);
				int row2, column2;
				if (this._worksheet.LayoutManager.FindMergedCell(row, column, out var mergedRange))
				{
					row = mergedRange.Row;
					column = mergedRange.Column;
					row2 = mergedRange.Row2;
					column2 = mergedRange.Column2;
				}
				else
				{
					row2 = row;
					column2 = column;
				}
				// The range is added without its own notification. One Invalidate with the
				// Selection and FormulaBar categories follows instead.
				this.AddSelection(row, column, row2, column2);
				if (notifyUI)
				{
					var workbookSet = this._worksheet._workbookSet;
					if (workbookSet._isUIManagerAttached)
						workbookSet._uiManager.Invalidate(this._worksheet, row, column, row2, column2,
							ActionCategory.Selection | ActionCategory.FormulaBar);
				}
			}
		}
		public bool DisplayWhitespace
		{
			get { return ((this._attributes & WorksheetView.SHOW_WHITESPACE) != 0); }
			set
			{
				if (value)
					this._attributes = ((short)(this._attributes | WorksheetView.SHOW_WHITESPACE));
				else
					this._attributes = ((short)(this._attributes & ~WorksheetView.SHOW_WHITESPACE));
			}
		}

		public bool DisplayZeros
		{
			get { return ((this._attributes & WorksheetView.SHOW_ZEROS) != 0); }
			set
			{
				if (value)
					this._attributes = ((short)(this._attributes | WorksheetView.SHOW_ZEROS));
				else
					this._attributes = ((short)(this._attributes & ~WorksheetView.SHOW_ZEROS));
			}
		}

		public bool TabSelected
		{
			get { return ((this._attributes & WorksheetView.TAB_SELECTED) != 0); }
			// Goes through SetTabSelected with the active-sheet check, so clearing the flag on the
			// workbook's active sheet has no effect.
			set { SetTabSelected(value, true); }
		}

		internal void SetTabSelected(bool value, bool checkActiveSheet)
		{
			if (value)
			{
				this._attributes = ((short)(this._attributes | WorksheetView.TAB_SELECTED));
				return;
			}

			// Setting the flag always works. Clearing it is refused for the active sheet unless
			// checkActiveSheet is false.
			if (false == checkActiveSheet || this._worksheet.Workbook.ActiveSheet != this._worksheet)
				this._attributes = ((short)(this._attributes & ~WorksheetView.TAB_SELECTED));
		}

		public bool WindowProtection
		{
			get { return ((this._attributes & WorksheetView.WINDOW_PROTECTION) != 0); }
			set
			{
				if (value)
					this._attributes = ((short)(this._attributes | WorksheetView.WINDOW_PROTECTION));
				else
					this._attributes = ((short)(this._attributes & ~WorksheetView.WINDOW_PROTECTION));
			}
		}

		#endregion view attributes

		public CellReference TopLeftCell
		{
			get { return new CellReference(this._top, this._left); }
			set
			{
				this._top = value.Row;
				this._left = value.Column;
			}
		}

		public SheetViewType Type
		{
			get { return this._viewType; }
			set { this._viewType = value; }
		}

		public int GridlineColorIndex
		{
			get { return this._colorId; }
			set
			{
				// Values outside 0..64 (64 is the TAB_SELECTED value) are ignored without notice.
				if (value >= 0 && value <= WorksheetView.TAB_SELECTED)
					this._colorId = value;
			}
		}

		public int ZoomScale
		{
			get { return this._zoomScale; }
			set
			{
				// Values outside 10..400 are ignored. For example, going from 100 to 150 with fit
				// off runs SetZoom(150, false, true), which stores the value and sends the
				// repaints.
				if (10 <= value && value <= 400)
				{
					if (ZoomToFit || this._zoomScale != value)
					{
						this.SetZoomScale(value);
					}
					// ZoomToFit is cleared after any in-range assignment, even when the scale
					// itself does not change.
					this.ZoomToFit = false;
				}
			}
		}

		public void SetZoomScale(int value)
		{
			// Keeps the current fit flag and always asks SetZoom to notify.
			this.SetZoom(value, ZoomToFit, true);
		}

		public int ZoomScaleNormal
		{
			get { return this._zoomScaleNormal; }
			set
			{
				// Out-of-range values are ignored, and no repaint happens here.
				if (10 <= value && value <= 400)
					this._zoomScaleNormal = value;
			}
		}

		public int ZoomScalePageLayoutView
		{
			get { return this._zoomScalePageLayoutView; }
			set
			{
				if (10 <= value && value <= 400)
				{
					this._zoomScalePageLayoutView = value;
				}
			}
		}

		public int ZoomScalePageBreakPreview
		{
			get { return this._zoomScaleSheetLayoutView; }
			set
			{
				if (10 <= value && value <= 400)
				{
					this._zoomScaleSheetLayoutView = value;
				}
			}
		}

		private void UpdateActivePane(bool toUpper = false)
		{
			// When neither split nor freeze is on, the else branch forces TopLeft and resets the
			// pane origins.
			if ((this._attributes & (WorksheetView.SPLIT | WorksheetView.FREEZE_PANES)) != 0)
			{
				if (this.FreezePanes)
				{
					int activeRow, activeColumn;
					this.GetActiveCell(out activeRow, out activeColumn);

					int splitRow = this._splitRow;
					int splitColumn = this._splitColumn;
					// The pane comes from the active cell's position relative to the split. For
					// example, with splitRow 3, splitColumn 2 and active cell (5,1), the row is at
					// or past the split but the column is not, so the result is BottomLeft (2).
					if (splitRow != 0 && splitRow <= activeRow)
					{
						if (splitColumn != 0 && splitColumn <= activeColumn)
						{
							this._activePane = WorksheetView.BottomRight;
						}
						else
							this._activePane = WorksheetView.BottomLeft;
					}
					else if (splitColumn != 0 && splitColumn <= activeColumn)
						this._activePane = WorksheetView.TopRight;
					else
						this._activePane = WorksheetView.TopLeft;

					if (splitRow > 0 && this._paneTop < splitRow)
						this._paneTop = splitRow;
					if (splitColumn > 0 && this._paneLeft < splitColumn)
						this._paneLeft = splitColumn;
				}
				else if (this._splitVertical != 0) // vertical split
				{
					// With both split positions set, the pane jumps to BottomRight only when
					// toUpper is set. Otherwise the current pane is kept.
					if (this._splitHorizontal != 0)     // vertical and horizontal split
					{
						if (toUpper)
							this._activePane = WorksheetView.BottomRight;
					}
					else
					{
						// With only _splitVertical set, right-hand panes fold into the matching
						// left-hand ones.
						if (this._activePane == WorksheetView.TopRight)	 // from upper right to upper left
							this._activePane = WorksheetView.TopLeft;
						else if (this._activePane == WorksheetView.BottomRight) // from lower right to lower left
							this._activePane = WorksheetView.BottomLeft;
					}
				}
				else if (this._splitHorizontal != 0) // horizontal split
				{
					// With only _splitHorizontal set, toUpper or a BottomRight pane leads to
					// TopRight, and BottomLeft folds to TopLeft.
					if ((toUpper) || (this._activePane == WorksheetView.BottomRight)) // from lower right to upper right
					{
						this._activePane = WorksheetView.TopRight;
					}
					else if (this._activePane == WorksheetView.BottomLeft) // from lower left to upper left
						this._activePane = WorksheetView.TopLeft;
				}
				else
				{
					this._activePane = WorksheetView.TopLeft;
				}
			}
			else
			{
				this._activePane = WorksheetView.TopLeft;
				this._paneTop = this._paneLeft = 0;
			}
		}

		public int SplitRow
		{
			get => this._splitRow;
			set
			{
				// Equal values are ignored. Otherwise the pinned rows in the layout are cleared,
				// the pane is recomputed, and the selection moves with it.
				if (value != this._splitRow)
				{
					int activePane = this._activePane;
					this.SetSplitRow(value);

					if (this.FreezePanes && value > 0)
						this._topOffSetY = 0;

					this._worksheet.LayoutManager._rowAxis.ClearPinned(0, int.MaxValue - 1, true);
					this.UpdateActivePane();
					this.MovePane(activePane, this._activePane);
				}
			}
		}

		internal void SetSplitRow(int value, bool import = false)
		{
			// A nonzero split row turns on FREEZE_PANES directly, without going through the
			// FreezePanes setter. A zero row clears the flag only when the column split is also
			// zero.
			if ((this._splitRow = value) != 0)
			{
				this._attributes |= WorksheetView.FREEZE_PANES;
				// The top scroll row is reset if it would sit inside the frozen area.
				if (this._top >= value)
					this._top = 0;
			}
			else if (this._splitColumn == 0)
				this._attributes &= (~WorksheetView.FREEZE_PANES);
			// During import, _paneTop keeps the value read from the file instead of snapping to
			// the split row.
			if (!import)
				this._paneTop = value;
		}

		int IWorksheetView.SplitRow
		{
			get => this.SplitRow;
			set
			{
				// When panes are not frozen, the row count is turned into a point distance and
				// stored through SplitVertical.
				if (!this.FreezePanes)
				{
					if (value > 0)
					{
						var lm = this._worksheet._layoutManager;
						int paneRow = lm.GetPaneRow(0);
						// The visible heights of `value` rows are summed at scale 1.0, starting at
						// pane 0's first row. For example, paneRow 10 and value 3 sum rows 10..12.
						double splitHorizontal = lm._rowAxis.GetVisibleTotalSize(paneRow, paneRow + value - 1, 1.0);
						var subWorksheet = this._worksheet._columnHeader;
						// When headings are shown, the column-header sheet's rows are added, so
						// the distance is measured from the top of the control.
						if (subWorksheet != null && subWorksheet.Visible && this._worksheet._view.DisplayHeadings)
						{
							var headerCount = subWorksheet.RowCount;
							if (headerCount > 0)
								splitHorizontal += subWorksheet._layoutManager._rowAxis.GetVisibleTotalSize(0, headerCount - 1, 1.0);
						}
						// _splitRow is written directly because the SplitRow setter would turn on
						// freezing through SetSplitRow.
						this._splitRow = value;
						this.SplitVertical = splitHorizontal;
					}
					else
					{
						this._splitRow = 0;
						this.SplitVertical = 0;
					}
				}
				else
				{
					// Frozen bounds depend on the mode. With RowCount 100, a value of 100 is
					// rejected in modern-control mode but accepted otherwise.
					if (this._worksheet._workbook.CompatibleFeatures.IsModernControl)
					{
						if (value >= this._worksheet.RowCount)
							return;
					}
					else
					{
						if (value > this._worksheet.RowCount)
							return;
					}
					this.SplitRow = value;
					this._worksheet.OnSplitChanged(value, -1, true);
				}
				this._worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.View, true);
			}
		}


		// パネを切り替え、古いパネを無効化
		private void MovePane(int oldIndex, int newIndex)
		{
			if (newIndex != oldIndex)
			{
				Selection[] selections = this._selections;
				selections[newIndex] = selections[oldIndex];
				selections[oldIndex] = Selection.EmptyInternal;
			}
		}

		public int SplitColumn
		{
			get => this._splitColumn;
			set
			{
				// Equal values are ignored. Otherwise the steps mirror SplitRow on the column
				// axis, clearing the pinned columns and zeroing _leftOffSetX when frozen.
				if (value != this._splitColumn)
				{
					int activePane = this._activePane;
					this.SetSplitColumn(value);

					if (this.FreezePanes && value > 0)
						this._leftOffSetX = 0;

					this._worksheet.LayoutManager._columnAxis.ClearPinned(0, int.MaxValue - 1, true);
					this.UpdateActivePane();
					this.MovePane(activePane, this._activePane);
				}
			}
		}

		internal void SetSplitColumn(int value, bool import = false)
		{
			// A nonzero split column turns on FREEZE_PANES and resets _left if it falls inside the
			// frozen area. A zero column clears the flag only when _splitRow is also zero.
			if ((this._splitColumn = value) != 0)
			{
				this._attributes |= WorksheetView.FREEZE_PANES;
				if (this._left >= value)
					this._left = 0;
			}
			else if (this._splitRow == 0)
				this._attributes &= (~WorksheetView.FREEZE_PANES);
			if (!import)
				this._paneLeft = value;
		}

		int IWorksheetView.SplitColumn
		{
			get => this.SplitColumn;
			set
			{
				// Unfrozen column splits sum the visible column widths, plus the row-header width
				// when headings are shown, and store the total through SplitHorizontal.
				if (!this.FreezePanes)
				{
					if (value > 0)
					{
						var lm = this._worksheet._layoutManager;
						int paneColumn = lm.GetPaneColumn(0);
						double splitVertical = lm._columnAxis.GetVisibleTotalSize(paneColumn, paneColumn + value - 1, 1.0);
						var subWorksheet = this._worksheet._rowHeader;
						if (subWorksheet != null && subWorksheet.Visible && this._worksheet._view.DisplayHeadings)
						{
							var headerCount = subWorksheet.ColumnCount;
							if (headerCount > 0)
								splitVertical += subWorksheet._layoutManager._columnAxis.GetVisibleTotalSize(0, headerCount - 1, 1.0);
						}
						// Written directly for the same reason as _splitRow: the SplitColumn
						// setter would turn on freezing.
						this._splitColumn = value;
						this.SplitHorizontal = splitVertical;
					}
					else
					{
						this._splitColumn = 0;
						this.SplitHorizontal = 0;
					}
				}
				else
				{
					// The same bound rule as for rows: modern-control mode requires value <
					// ColumnCount, and otherwise value ≤ ColumnCount is allowed.
					if (this._worksheet._workbook.CompatibleFeatures.IsModernControl)
					{
						if (value >= this._worksheet.ColumnCount)
							return;
					}
					else
					{
						if (value > this._worksheet.ColumnCount)
							return;
					}
					this.SplitColumn = value;
					this._worksheet.OnSplitChanged(-1, value, true);
				}
				this._worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.View, true);
			}
		}

		public double SplitHorizontal
		{
			get => this._splitHorizontal;
			set
			{
				if (this._splitHorizontal != value)
				{
					int activePane = this._activePane;

					// Any nonzero position turns on SPLIT. Zero clears it only when _splitVertical
					// is zero too.
					if ((this._splitHorizontal = value) != 0)
						this._attributes |= WorksheetView.SPLIT;
					else if (this._splitVertical == 0)
						this._attributes &= (~WorksheetView.SPLIT);

					this.UpdateActivePane();
					this.MovePane(activePane, this._activePane);
				}
			}
		}

		double IWorksheetView.SplitVertical
		{
			get => this.SplitVertical;
			set
			{
				// These interface setters pass straight through and then send a View notification,
				// even when the value did not change.
				this.SplitVertical = value;
				this._worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.View, true);
			}
		}

		double IWorksheetView.SplitHorizontal
		{
			get => this.SplitHorizontal;
			set
			{
				this.SplitHorizontal = value;
				this._worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.View, true);
			}
		}

		bool IWorksheetView.DisplayHeadings
		{
			get => this.DisplayHeadings;
			set
			{
				this.DisplayHeadings = value;
				this._worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.View, true);
			}
		}

		bool IWorksheetView.DisplayZeros
		{
			get => this.DisplayZeros;
			set
			{
				this.DisplayZeros = value;
				// Zero display reports the Layout category, while the other display toggles here
				// report View.
				this._worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.Layout, true);
			}
		}

		bool IWorksheetView.Split
		{
			get => this.Split;
			set
			{
				this.Split = value;
				this._worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.View, true);
			}
		}

		public double SplitVertical
		{
			get => this._splitVertical;
			set
			{
				if (this._splitVertical != value)
				{
					int activePane = this._activePane;

					// Mirrors SplitHorizontal: SPLIT stays on while either position is nonzero.
					if ((this._splitVertical = value) != 0)
						this._attributes |= WorksheetView.SPLIT;
					else if (this._splitHorizontal == 0)
						this._attributes &= (~WorksheetView.SPLIT);

					this.UpdateActivePane();
					this.MovePane(activePane, this._activePane);
				}
			}
		}

		public bool IsBelongToSelection(int row, int column)
		{
			ref Selection selection = ref this._selections[this._activePane];
			Reference[] sqref = selection._sqref;
			// Only the first _selectionLength entries of _sqref are live, so the loops stop there.
			int count = selection._selectionLength;
			// A row of -1 is a column-header hit. It matches a range that spans rows 0..rowCount-1
			// and covers that column. A header hit with a negative column as well returns false.
			if (row == -1)
			{
				if (column >= 0)
				{
					int num = this._worksheet._rowCount - 1;
					for (int i = 0; i < count; i++)
					{
						Reference range = sqref[i];
						if (range.Row == 0 && range.Row2 == num && range.Column <= column && range.Column2 >= column)
							return true;
					}
				}
			}
			else if (column == -1)
			{
				// A column of -1 is a row-header hit. It matches a range that spans every column
				// and covers that row.
				int num2 = this._worksheet._columnCount - 1;
				for (int j = 0; j < count; j++)
				{
					Reference range2 = sqref[j];
					if (range2.Column == 0 && range2.Column2 == num2 && range2.Row <= row && range2.Row2 >= row)
						return true;
				}
			}
			else
			{
				for (int k = 0; k < count; k++)
				{
					if (sqref[k].Contains(row, column))
						return true;
				}
			}
			return false;
		}

		public void ClearSelections(bool notifyUI = false)
		{
			this._selections[this._activePane].ClearSelections();
			// Repaints the whole sheet, rows 0..rowCount-1 and columns 0..columnCount-1, rather
			// than just the ranges that were cleared.
			if (notifyUI)
				this.NotifyUISelection(0, 0, this._worksheet._rowCount - 1, this._worksheet._columnCount - 1);
		}

		public Reference[] GetSelections(bool requireAccessibleRefs = false)
		{
			ref var selection = ref this._selections[this._activePane];

			// With requireAccessibleRefs, each range is trimmed to the sheet's accessible area
			// before it goes into the new array.
			if ( requireAccessibleRefs)
			{
				var result = new Reference[selection._selectionLength];
				for (int i = 0; i < result.Length; i++)
				{
					var range = selection._sqref[i];

					this._worksheet.RefineAccessibleRangeReference(ref range);
					result[i] = range;
				}
				return result;
			}

			// Without trimming, the first _selectionLength entries are copied into a new array.
			return GrapeCity.CalcEngine.ArrayHelper.Clone(selection._sqref, 0, selection._selectionLength);
		}

		internal Reference[] GetExecuteCommandSelections(bool requireAccessibleRefs)
		{
			var ret = this.GetSelections(requireAccessibleRefs);

			// When there are no ranges, the active cell stands in as a one-cell range, so commands
			// always get at least one target.
			if (ret == null || ret.Length == 0)
			{
				this.GetActiveCell(out var row, out var col);
				ret = new[] { new Reference(row, col) };
			}

			return ret;
		}

		public Reference GetSelection(int index)
		{
			ref Selection selection = ref this._selections[this._activePane];
			// A negative index means the last range. With 3 ranges, -1 reads index 2.
			return selection.GetSelection(
				(index < 0) ? this._selections[this._activePane]._selectionLength - 1 : index);
		}

		internal void SetSelection(int index, int row, int column, int row2, int column2)
		{
			this._selections[this._activePane].SetSelection(index, row, column, row2, column2);
		}

		internal void InsertSelection(int index, int row, int column, int row2, int column2)
		{
			this._selections[this._activePane].Insert(index, row, column, row2, column2);
		}

		internal Boolean IsEmpty()
		{
			// True only when the flags, gridline color, zoom, workbook view id, top-left cell,
			// pane and view type all match their defaults and every pane selection is empty. Split
			// positions and the other zoom values are not checked.
			if (
				this._attributes == WorksheetView.DefaultAttributes &&
				this._colorId == WorksheetView.TAB_SELECTED &&
				this._zoomScale == 100 &&
				this._workbookViewId == 0 &&
				this._top == 0 &&
				this._left == 0 &&
				this._activePane == WorksheetView.TopLeft &&
				this._viewType == SheetViewType.Normal
			) {
				var selections = this._selections;
				for (int i = 0; i < selections.Length; i++)
				{
					if (!selections[i].IsEmpty())
						return false;
				}
				return true;
			}
			return false;
		}

		bool IWorksheetView.DisplayGridlines
		{
			get => this.DisplayGridlines;
			set
			{
				if (this.DisplayGridlines != value)
				{
					this.DisplayGridlines = value;
					this._worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.View, true);
				}
			}
		}

		int IWorksheetView.GridlineColorIndex
		{
			// The index is exposed shifted down by 8: a stored 10 reads as 2, and stored values
			// below 8 are returned unchanged.
			get => this.GridlineColorIndex switch
			{
				>= 8 =>
				this.GridlineColorIndex - 8,
				var index => index
			};
			set
			{
				// Adds 8 before storing. Any value above 56 lands past 64 and is dropped by the
				// GridlineColorIndex range check.
				this.GridlineColorIndex = value + 8;
				this._worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.GridLines, true);
			}
		}

		bool IWorksheetView.DefaultGridlineColor
		{
			get => this.DefaultGridlineColor;
			set
			{
				if (value != this.DefaultGridlineColor)
				{
					this.DefaultGridlineColor = value;
					this._worksheet.NotifyUIManager(-1, -1, -1, -1, ActionCategory.GridLines, true);
				}
			}
		}

		// activeRow, activeColumn が セル結合の中身の時、
		// selectionを活性セル単一からセルマージ範囲に変更する
		internal void FocusToSingleCell(int activeRow, int activeColumn)
		{
			int row2 = activeRow;
			int column2 = activeColumn;

			var lm = this._worksheet._layoutManager;
			if (lm.IsMergedCellAvailable() && lm.FindMergedCell(activeRow, activeColumn, out var mergedRange))
			{
				activeRow = mergedRange.Row;
				activeColumn = mergedRange.Column;
				row2 = mergedRange.Row2;
				column2 = mergedRange.Column2;
			}

			// The order is clear, add the merged or single range, then set the active cell. None
			// of these steps sends a notification.
			this.ClearSelections(false);
			this.AddSelection(activeRow, activeColumn, row2, column2, false, false);
			this.SetActiveCell(activeRow, activeColumn);
		}

		public int ActiveCellIndex
		{
			// Index of the range in the active pane that holds the active cell.
			get { return _selections[_activePane]._activeCellIndex; }
			set
			{
				_selections[_activePane]._activeCellIndex = value;
			}
		}

		// 現在処置対象としている範囲
		public Reference ActiveSelection
		{
			get
			{
				// A negative index, or one past the end of the backing array, gives
				// Reference.Empty.
				var index = this.ActiveCellIndex;
				if (index >= 0)
				{
					var sqrefs = _selections[_activePane]._sqref;
					if (index < sqrefs.Length)
						return sqrefs[index];
				}
				return Reference.Empty;
			}
		}

		public int SelectionCount
		{
			// Number of live ranges in the active pane, which is also the bound every loop over
			// _sqref uses.
			get { return _selections[_activePane]._selectionLength; }
		}

		public void RemoveAt(int index)
		{
			_selections[_activePane].RemoveAt(index);
		}

		public void NotifyUISelection(int row, int column, int row2, int column2)
		{
			var workingSheet = this._worksheet;
			var workbookSet = workingSheet._workbookSet;
			// Does nothing when no UI manager is attached to the workbook set.
			if (workbookSet._isUIManagerAttached)
			{
				workbookSet._uiManager.Invalidate(workingSheet, row, column, row2, column2, ActionCategory.Selection);
			}
		}

		internal void ImportBiff12(IO.Biff12.Biff12RecordVisitor record)
		{
			// Only the low eleven flag bits, 1 through 1024, come from this word. SPLIT,
			// FREEZE_PANES and ZOOM_TO_FIT are not read here.
			var flags = record.ReadUInt16();
			this.WindowProtection = (flags & 1 /* 0x0001 */) != 0;
			this.DisplayFormulas = (flags & 2 /* 0x0002 */) != 0;
			this.DisplayGridlines = (flags & 4 /* 0x0004 */) != 0;
			this.DisplayHeadings = (flags & 8 /* 0x0008 */) != 0;
			this.DisplayZeros = (flags & 16 /* 0x0010 */) != 0;
			this.RightToLeft = (flags & 32 /* 0x0020 */) != 0;
			// This goes through the TabSelected property, so a clear bit does not unselect the
			// workbook's active sheet.
			this.TabSelected = (flags & 64 /* 0x0040 */) != 0;
			this.DisplayRuler = (flags & 128 /* 0x0080 */) != 0;
			this.DisplayOutline = (flags & 256 /* 0x0100 */) != 0;
			this.DefaultGridlineColor = (flags & 512 /* 0x0200 */) != 0;
			this.DisplayWhitespace = (flags & 1024 /* 0x0400 */) != 0;
			// The fields are read in record order: view type (the low byte of an Int32), top row,
			// left column, a color byte plus three skipped bytes, four zoom words and the workbook
			// view id.
			this._viewType = (SheetViewType)(byte)record.ReadInt32();
			this._top = record.ReadInt32();
			this._left = record.ReadInt32();
			this._colorId = record.ReadByte();
			record.Skip(3);
			this._zoomScale = record.ReadUInt16();
			this._zoomScaleNormal = record.ReadUInt16();
			this._zoomScaleSheetLayoutView = record.ReadUInt16();
			this._zoomScalePageLayoutView = record.ReadUInt16();
			this._workbookViewId = record.ReadInt32();
		}

		/// <summary>
		/// Reads the pane record. It relies on _top and _left from ImportBiff12 and on the
		/// selections allocated by Create, because the setters below move pane selections.
		/// </summary>
		internal void ImportBiff12_Pane(IO.Biff12.Biff12RecordVisitor record)
		{
			double xSplit = record.ReadXNum();
			this._splitHorizontal = xSplit;
			double ySplit = record.ReadXNum();
			this._splitVertical = ySplit;
			this._paneTop = record.ReadInt32();
			this._paneLeft = record.ReadInt32();
			int activePane = record.ReadInt32();
			// An active-pane value outside 0..3 falls back to TopLeft.
			this._activePane = (activePane >= WorksheetView.BottomRight && activePane <= WorksheetView.TopLeft) ? activePane : WorksheetView.TopLeft;
			byte pflags = record.ReadByte();
			// The FreezePanes and Split setters run UpdateActivePane and MovePane, so _activePane
			// may differ from the value just read.
			this.FreezePanes = (pflags & 1) != 0;
			// Split is turned on when bit 2 of the flags is clear.
			this.Split = (pflags & 2) == 0;
			if (xSplit != 0 || ySplit != 0)
			{
				if (this.FreezePanes)
				{
					// Frozen splits are read as row and column counts relative to the top-left
					// cell. For example, _top 4 with ySplit 2 gives SplitRow 6.
					this.SplitRow = ((int)ySplit) + this._top;

					this.SplitColumn = ((int)xSplit) + this._left;

					return;
				}
				// The raw positions are stored again after the flag setters have run.
				this._splitHorizontal = xSplit;
				this._splitVertical = ySplit;
			}
		}
		#region IWorksheetView

		public void Reset()
		{
			// Create installs a fresh default view as the worksheet's view. This instance is left
			// as it was and is no longer attached.
			WorksheetView.Create(this._worksheet);
		}

		void IWorksheetView.AddSelection(int row, int column, int row2, int column2)
		{
			// Interface calls always repaint but do not fire a selection event.
			AddSelection(row, column, row2, column2, true);
		}

		void IWorksheetView.ClearSelections()
		{
			ClearSelections(true);
		}

		bool IWorksheetView.Deselect(int anchorRow, int anchorColumn, int row, int column)
		{
			// The anchor doubles as the first corner, so the range removed runs from the anchor to
			// (row, column). The selection event fires even when nothing was removed.
			var ret = this.Deselect(anchorRow, anchorColumn, anchorRow, anchorColumn, row, column, true);
			this._worksheet.FireSelectionChange();

			return ret;
		}

		void IWorksheetView.ModifySelection(int row, int column, int row2, int column2)
		{
			// Always edits range 0, and both repaints and fires the event.
			ModifySelection(row, column, row2, column2, 0, true, true);
		}

		void IWorksheetView.SetActiveCell(int row, int column)
		{
			// Interface callers always get both the repaint and the active-cell event.
			this.SetActiveCell(row, column, true, true);
		}

		#endregion
	}
}
