/*
 * Keeps a grid model of a tablix for the designer. Update flattens the body, the column and row
 * hierarchies and the corner into one list of columns, rows and spanned cells, and records group
 * spans for the header adorners. The model mirrors the designer selection into selected cells,
 * columns, rows and members, and shows or hides the header, insert and decoration adorners to
 * match. It also sizes columns and rows while keeping each one at or above the minimum its cells
 * need. PerformTablixOperation runs an edit as one undoable update, rolls back refused or
 * oversized results, and rebuilds the model. Handlers attached in the constructor and removed in
 * Dispose keep the model in step with size, control and selection changes.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using Action = System.Action;


#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;
	/// <summary>
	/// Owns the adorners and the coordinate model for one TablixDesigner; Dispose must run to
	/// unhook its event handlers and remove its glyphs.
	/// </summary>
	internal class TxViewModel : IDisposable
	{
		/// <summary>
		/// Set once Dispose has run, so a second call does nothing.
		/// </summary>
		private bool _isDisposed;

		private TxGlyph _glyph;

		public TxGlyph Glyph
		{
			get
			{
				// The glyph is built on first read and added to the default adorner at the same
				// moment, so any caller that reads Glyph, including Update and ReDraw, also makes
				// it visible.
				if (_glyph == null)
				{
					_glyph = new TxGlyph(this);
					Designer.BehaviorService.AddToDefaultAdorner(_glyph);
				}
				return _glyph;
			}
		}

		public TablixDesigner Designer { get; private set; }

		public TxBehavior Behavior { get; private set; }

		public ConversionService ConversionService => Designer.ConversionService;

		private CoreNotificationService _notificationService;

		public CoreNotificationService NotificationService
		{
			get
			{
				// Resolved once from the component's site and then cached; while the designer or
				// its component is missing, the getter returns null and tries again on the next
				// read.
				if (_notificationService == null)
				{
					if (Designer == null || Designer.Component == null)
					{
						return null;
					}

					_notificationService = Designer.Component.Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
				}
				return _notificationService;
			}
		}

		public bool IsFplReport => Utils.IsFplReport(Designer.Component);

		public bool IsParentGrid => Designer.IsParentGrid;

		public bool IsInsertAdornerActive { get; set; }

		private TxHeaderAdorner HeaderAdorner { get; set; }

		private TxInsertColumnAdorner InsertColumnAdorner { get; set; }

		private TxInsertRowAdorner InsertRowAdorner { get; set; }

		private TxDecorationAdorner DecorationAdorner { get; set; }

		/// <summary>
		/// Behavior and the empty lists are in place before the adorners are created with this
		/// model, and the event handlers are attached last. The selection callback is only wired
		/// when the site offers a notification service.
		/// </summary>
		public TxViewModel(TablixDesigner designer)
		{
			Designer = designer;
			Behavior = new TxBehavior(this);

			Initialize();

			HeaderAdorner = new TxHeaderAdorner(this);
			InsertColumnAdorner = new TxInsertColumnAdorner(this);
			InsertRowAdorner = new TxInsertRowAdorner(this);
			DecorationAdorner = new TxDecorationAdorner(this);

			Designer.ControlRemoved += DesignerControlRemovedHandler;
			Designer.ControlAdded += DesignerControlAddedHandler;
			Designer.SizeChanged += DesignerSizeChangedHandler;

			if (NotificationService != null)
			{
				NotificationService.SelectionChanged += SelectionChangedCallback;
			}
		}

		/// <summary>
		/// Runs an edit on the tablix as one undoable unit. IsTablixOperationInProgress stays
		/// raised meanwhile, so selection callbacks skip UpdateSelection and Resize returns at once
		/// while the model is stale. The model is rebuilt through Update, with keepMainAdorners
		/// passed on, only when the edit completes and passes the size check.
		/// </summary>
		public void PerformTablixOperation(Action tablixOperation, bool keepMainAdorners = false)
		{
			var result = false;
			IsTablixOperationInProgress = true;
			using (var undoUpdate = new ComponentUpdate(Designer.Component))
			{
				var compChangeSrvc = Designer.Host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

				// The starting size is captured before the edit so that a tablix hosted in a grid
				// can be compared against its own former extent.
				var startMatrixWidth = Designer.ComponentWidth;
				var startMatrixHeight = Designer.ComponentHeight;

				var uiService = (IUIService)Designer.Host.GetService(typeof(IUIService));
				try
				{
					// The edit runs first. The designer is then synchronized with the component,
					// and a component-changed notification is sent so that the change reaches undo
					// and property views.
					tablixOperation();
					Designer.SynchronizeWithComponent();
					if (compChangeSrvc != null)
					{
						compChangeSrvc.OnComponentChanged(Designer.Component, null, null, null);
					}
					result = true;
				}
				catch (ActionNotConfirmedException)
				{
					// A declined confirmation reverts everything done inside the update and leaves
					// result false, so no rebuild follows.
					undoUpdate.Rollback();
				}


				var maxParentSize = Designer.MaximalSize;
				if (result && uiService != null)
				{
					// For a free-standing tablix the limit is the designer's maximal size. Inside
					// a grid, any growth past the starting width or height counts as oversized: a
					// 3in by 1in tablix that becomes 3.5in wide is rolled back.
					bool matrixOversized;
					if (!Designer.IsParentGrid)
					{
						matrixOversized = Designer.ComponentWidth > maxParentSize.Width || Designer.ComponentHeight > maxParentSize.Height;
					}
					else
					{
						matrixOversized = Designer.ComponentWidth > startMatrixWidth || Designer.ComponentHeight > startMatrixHeight;
					}

					// An oversized result is undone and a message is shown. This check only runs
					// when a UI service is available.
					if (matrixOversized)
					{
						undoUpdate.Rollback();
						result = false;
						uiService.ShowMessage(TablixResources.TablixOperationRollbackMessage, TablixResources.TablixOperationCaption, MessageBoxButtons.OK);
					}
				}
			}

			IsTablixOperationInProgress = false;

			if (result)
			{
				Update(keepMainAdorners);
			}
		}

		/// <summary>
		/// Removes every adorner this model owns; it runs before each rebuild and whenever nothing
		/// is selected.
		/// </summary>
		private void HideAllAdorners()
		{
			HideHeaderAdorner(true);
			HideDecorationAdorner();
			HideInsertAdorners();
			HideDevAdorner();
		}

		/// <summary>
		/// Adds the header adorner at the head of the collection when it is absent. When it is
		/// already present, each header strip is repainted only if something is selected now or was
		/// highlighted before, so clearing a selection also erases the old highlight.
		/// </summary>
		private void ShowHeaderAdorner()
		{
			if (!Designer.BehaviorService.Adorners.Contains(HeaderAdorner.Adorner))
			{
				Designer.BehaviorService.Adorners.Insert(0, HeaderAdorner.Adorner);
				Invalidate();
			}
			else
			{
				if (SelectedColumns.Any() || HeaderAdorner.ColumnsGlyph.HasSelectedColumns)
				{
					Designer.BehaviorService.Invalidate(HeaderAdorner.ColumnsGlyph.Bounds);
					Invalidate();
				}
				if (SelectedRows.Any() || HeaderAdorner.RowsGlyph.HasSelectedRows)
				{
					Designer.BehaviorService.Invalidate(HeaderAdorner.RowsGlyph.Bounds);
					Invalidate();
				}
			}
		}

		/// <summary>
		/// invalidateGrid lets a caller remove the adorner without a full repaint.
		/// </summary>
		private void HideHeaderAdorner(bool invalidateGrid)
		{
			if (!Designer.BehaviorService.Adorners.Contains(HeaderAdorner.Adorner))
			{
				return;
			}
			Designer.BehaviorService.Adorners.Remove(HeaderAdorner.Adorner);
			if (invalidateGrid)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Both insert adorners are removed first, so at most one insertion marker is shown and it
		/// always uses the latest index.
		/// </summary>
		public void ShowInsertColumnAdorner(int index)
		{
			HideInsertAdorners();

			if (Designer.BehaviorService.Adorners.Contains(InsertColumnAdorner.Adorner))
			{
				return;
			}

			InsertColumnAdorner.Position = index;

			Designer.BehaviorService.Adorners.Insert(0, InsertColumnAdorner.Adorner);
			Invalidate();
		}

		/// <summary>
		/// Row counterpart of ShowInsertColumnAdorner, with the same one-marker rule.
		/// </summary>
		public void ShowInsertRowAdorner(int index)
		{
			HideInsertAdorners();

			if (Designer.BehaviorService.Adorners.Contains(InsertRowAdorner.Adorner))
			{
				return;
			}

			InsertRowAdorner.Position = index;

			Designer.BehaviorService.Adorners.Insert(0, InsertRowAdorner.Adorner);
			Invalidate();
		}

		/// <summary>
		/// Repaints only when at least one insert adorner was actually removed.
		/// </summary>
		public void HideInsertAdorners()
		{
			var hideAdorners = false;
			if (Designer.BehaviorService.Adorners.Contains(InsertColumnAdorner.Adorner))
			{
				Designer.BehaviorService.Adorners.Remove(InsertColumnAdorner.Adorner);
				hideAdorners = true;
			}

			if (Designer.BehaviorService.Adorners.Contains(InsertRowAdorner.Adorner))
			{
				Designer.BehaviorService.Adorners.Remove(InsertRowAdorner.Adorner);
				hideAdorners = true;
			}

			if (hideAdorners)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Showing an adorner that is already shown, or hiding one that is absent, does nothing and
		/// triggers no repaint.
		/// </summary>
		public void ShowDecorationAdorner()
		{
			if (Designer.BehaviorService.Adorners.Contains(DecorationAdorner.Adorner))
			{
				return;
			}

			Designer.BehaviorService.Adorners.Insert(0, DecorationAdorner.Adorner);
			Invalidate();
		}

		public void HideDecorationAdorner()
		{
			if (!Designer.BehaviorService.Adorners.Contains(DecorationAdorner.Adorner))
			{
				return;
			}

			Designer.BehaviorService.Adorners.Remove(DecorationAdorner.Adorner);
			Invalidate();
		}

		public void ShowDevAdorner(int col, int row)
		{
		}

		public void HideDevAdorner()
		{
		}

		/// <summary>
		/// Sums the display widths of columns from through to, both ends included. An index out of
		/// range, or from greater than to, gives 0, and GetCellBounds relies on this: for a cell in
		/// column 0 it asks for 0..-1 and gets an x offset of 0. A negative total is traced and
		/// clamped to 0.
		/// </summary>
		public int GetColumnIntervalWidth(int from, int to)
		{
			if (from < 0 || from >= Columns.Count || from > to || to < 0 || to >= Columns.Count)
			{
				return 0;
			}

			var result = 0;
			for (int i = from; i <= to; i++)
			{
				result += ConversionService.HorizontalLengthToDisplayUnits(Columns[i].Width);
			}

			if (result >= 0)
			{
				return result;
			}

			Trace.TraceWarning("Adjusting calculated cell width");
			return 0;
		}

		/// <summary>
		/// Uses the same range rules as GetColumnIntervalWidth but sums report lengths, starting
		/// from the culture's zero length. CreateCellItem uses the result to size new items to a
		/// cell's span.
		/// </summary>
		public Length GetColumnIntervalLength(int from, int to)
		{
			if (from < 0 || from >= Columns.Count || from > to || to < 0 || to >= Columns.Count)
			{
				return Designer.DesignerCultureService.ZeroLength;
			}

			var result = Designer.DesignerCultureService.ZeroLength;
			for (int i = from; i <= to; i++)
			{
				result += Columns[i].Width;
			}

			if (result >= Length.Zero)
			{
				return result;
			}

			Trace.TraceWarning("Adjusting calculated cell width");
			return Designer.DesignerCultureService.ZeroLength;
		}

		/// <summary>
		/// Row counterpart of GetColumnIntervalWidth, converting heights with the vertical display
		/// conversion.
		/// </summary>
		public int GetRowIntervalHeight(int from, int to)
		{
			if (from < 0 || from >= Rows.Count || from > to || to < 0 || to >= Rows.Count)
			{
				return 0;
			}

			var result = 0;
			for (int i = from; i <= to; i++)
			{
				result += ConversionService.VerticalLengthToDisplayUnits(Rows[i].Height);
			}

			if (result >= 0)
			{
				return result;
			}

			Trace.TraceWarning("Adjusting calculated cell height");
			return 0;
		}

		/// <summary>
		/// Row counterpart of GetColumnIntervalLength.
		/// </summary>
		public Length GetRowIntervalLength(int from, int to)
		{
			if (from < 0 || from >= Rows.Count || from > to || to < 0 || to >= Rows.Count)
			{
				return Designer.DesignerCultureService.ZeroLength;
			}

			var result = Designer.DesignerCultureService.ZeroLength;
			for (int i = from; i <= to; i++)
			{
				result += Rows[i].Height;
			}

			if (result >= Length.Zero)
			{
				return result;
			}

			Trace.TraceWarning("Adjusting calculated cell height");
			return Designer.DesignerCultureService.ZeroLength;
		}

		/// <summary>
		/// After Update, Columns holds the row-header columns followed by the body columns, and
		/// Rows holds the column-header rows followed by the body rows; each Index matches its list
		/// position. Cells holds body, header and corner cells with their spans. EmptyCells holds
		/// placeholders for hierarchy members that have neither a header nor a group.
		/// </summary>
		public List<TxColumn> Columns { get; private set; }
		public List<TxRow> Rows { get; private set; }
		public List<TxCell> Cells { get; private set; }
		public List<TxCell> EmptyCells { get; private set; }
		/// <summary>
		/// BodyRange covers the body area in final grid coordinates and lists only body cells.
		/// </summary>
		public CellRange BodyRange { get; private set; }

		/// <summary>
		/// Descriptor components stand for whole rows and columns in the selection service. Unlike
		/// the other lists they survive Reset, and UpdateRowColumnDescriptors resizes them, so
		/// their identity and their selection carry over across rebuilds.
		/// </summary>
		public List<TablixColumnDescriptor> ColumnDescriptors { get; private set; }
		public List<TablixRowDescriptor> RowDescriptors { get; private set; }

		/// <summary>
		/// Gets the column groups. The column group <see cref="TxGroup.Level"> level </see> is <b> row </b> index
		/// </summary>
		public List<TxGroup> ColGroups { get; private set; }

		/// <summary>
		/// Gets the row groups. The row group <see cref="TxGroup.Level"> level </see> is <b> column </b> index
		/// </summary>
		public List<TxGroup> RowGroups { get; private set; }

		/// <summary>
		/// Creates the collections once; later rebuilds empty them through Reset instead of
		/// replacing them.
		/// </summary>
		private void Initialize()
		{
			Columns = new List<TxColumn>();
			Rows = new List<TxRow>();
			Cells = new List<TxCell>();
			EmptyCells = new List<TxCell>();
			ColumnDescriptors = new List<TablixColumnDescriptor>();
			RowDescriptors = new List<TablixRowDescriptor>();
			ColGroups = new List<TxGroup>();
			RowGroups = new List<TxGroup>();
		}

		public CellRange SelectedCells { get; private set; }
		public TxSelectionHelper SelectionHelper { get; private set; }

		/// <summary>
		/// While true, selection callbacks do not rebuild the selection and Resize returns at once.
		/// </summary>
		public bool IsTablixOperationInProgress { get; set; }

		private TxCell _firstSelectedCell;

		/// <summary>
		/// Setting this recomputes the whole selection, and UpdateSelection then puts this cell
		/// first in SelectedCells.
		/// </summary>
		public TxCell FirstSelectedCell
		{
			get
			{
				return _firstSelectedCell;
			}

			set
			{
				_firstSelectedCell = value;
				UpdateSelection();
			}
		}

		private List<TxColumn> _selectedColumns;

		/// <summary>
		/// Until ResetSelection or UpdateSelection has run, these getters return a new empty list
		/// on each read, so items added to that list are not kept.
		/// </summary>
		public List<TxColumn> SelectedColumns => _selectedColumns ?? new List<TxColumn>();

		private List<TxRow> _selectedRows;

		public List<TxRow> SelectedRows => _selectedRows ?? new List<TxRow>();

		private List<TablixMember> _selectedMembers;

		public List<TablixMember> SelectedMembers => _selectedMembers ?? new List<TablixMember>();

		/// <summary>
		/// Reset to Rectangle.Empty whenever the designer's size changes.
		/// </summary>
		public Rectangle LastResizeBounds { get; set; }

		/// <summary>
		/// While true, designer size changes are ignored entirely.
		/// </summary>
		public bool InitSize { get; set; }

		/// <summary>
		/// While true, Resize does nothing.
		/// </summary>
		public bool IsComponentChanging { get; set; }

		/// <summary>
		/// Empties all selection state; a range of -1 on every side marks that no cells are
		/// selected.
		/// </summary>
		private void ResetSelection()
		{
			_selectedColumns = new List<TxColumn>();
			_selectedRows = new List<TxRow>();
			_selectedMembers = new List<TablixMember>();
			SelectedCells = new CellRange(-1, -1, -1, -1) { Cells = new List<TxCell>() };
			SelectionHelper = new TxSelectionHelper(this);
		}

		/// <summary>
		/// Rebuilds the selection from the selection service. Cells whose report item is selected
		/// come first, then cells implied by selected member designers. The range then bounds all
		/// collected cells, and selected columns, rows and members are read from the descriptors
		/// and groups. Any selection shows the header and decoration adorners and drops the insert
		/// markers; an empty one resets the behavior's selection info and hides every adorner.
		/// </summary>
		private void UpdateSelection()
		{
			var selectedCells = new List<TxCell>();

			foreach (var cell in Cells.Where(cell => cell != null && cell.ReportItem != null)
				.Where(cell => Designer.SelectionService.GetComponentSelected(cell.ReportItem)))
			{
				if (cell == FirstSelectedCell)
				{
					selectedCells.Insert(0, cell); // first selected cell should be first in a list
				}
				else
				{
					selectedCells.Add(cell);
				}
			}

			// A selected member maps to cells by its shape. A group without a header selects its
			// whole span on its level. A member with neither group nor header selects the real
			// cell at its placeholder's position. A member with a header selects its own header
			// cell.
			var selectedMembers = Designer.SelectionService.GetSelectedComponents().OfType<TxMemberDesigner>();
			foreach (var memberDesigner in selectedMembers)
			{
				if (memberDesigner.Component.Grouping != null && memberDesigner.Component.TablixHeader == null)
				{
					GetCellsForEmptyGrouping(memberDesigner.Component, selectedCells);
				}
				else if (memberDesigner.Component.Grouping == null && memberDesigner.Component.TablixHeader == null)
				{
					TxCell emptyCell = EmptyCells.FirstOrDefault(ec => ec.Member.Component == memberDesigner.Component);
					if (emptyCell != null)
					{
						TxCell cell = Cells.FirstOrDefault(c => c.Column == emptyCell.Column && c.Row == emptyCell.Row && !selectedCells.Contains(c));
						if (cell != null)
						{
							selectedCells.Add(cell);
						}
					}
				}
				else
				{
					GetCellsForStatic(memberDesigner.Component, selectedCells);
				}
			}

			// start and end collect the lowest and highest row index, and top and bottom the
			// lowest and highest column index; the constructor takes the column pair first.
			// Example: cells at row 2 column 1 and at row 3 column 4 give columns 1..4 and rows
			// 2..3.
			var start = int.MaxValue;
			var top = int.MaxValue;
			var end = -1;
			var bottom = -1;

			foreach (var cell in selectedCells)
			{
				start = cell.Row.Index < start ? cell.Row.Index : start;
				top = cell.Column.Index < top ? cell.Column.Index : top;
				end = cell.Row.Index > end ? cell.Row.Index : end;
				bottom = cell.Column.Index > bottom ? cell.Column.Index : bottom;
			}

			SelectedCells = selectedCells.Count > 0 ? new CellRange(top, bottom, start, end) { Cells = selectedCells } : new CellRange(-1, -1, -1, -1) { Cells = selectedCells };
			// Indexing descriptors by column and row index needs one descriptor per column and
			// row; Update calls UpdateRowColumnDescriptors before this method to provide them.
			_selectedColumns = Columns.Where(column => Designer.SelectionService.GetComponentSelected(ColumnDescriptors[column.Index])).ToList();
			_selectedRows = Rows.Where(row => Designer.SelectionService.GetComponentSelected(RowDescriptors[row.Index])).ToList();
			_selectedMembers = RowGroups.Concat(ColGroups).Select(g => g.Member).Where(m => Designer.SelectionService.GetComponentSelected(m)).Select(m => m.Component).ToList();
			SelectionHelper = new TxSelectionHelper(this);

			if (SelectedCells.Cells.Any() || SelectedColumns.Any() || SelectedRows.Any())
			{
				ShowHeaderAdorner();
				ShowDecorationAdorner();
				HideInsertAdorners();
			}
			else
			{
				Behavior.ResetSelectionInfo();
				HideAllAdorners();
			}
		}

		private FixedSizeGlyph _fixedSizeGlyph;

		/// <summary>
		/// Created on first read and kept so that Dispose can remove it.
		/// </summary>
		internal FixedSizeGlyph FixedSizeGlyph => _fixedSizeGlyph ?? (_fixedSizeGlyph = new FixedSizeGlyph(Designer.BehaviorService, Designer, FixedSizeGlyphBehavior.AdjustWidthAndHeight));

		/// <summary>
		/// Acts only when IsFplReport is true. The fixed-size glyph is shown while the tablix is
		/// the one and only selected component and removed otherwise, and a full repaint follows
		/// either way.
		/// </summary>
		private void UpdateFixedSizeGlyphVisibility()
		{
			if (!IsFplReport)
			{
				return;
			}

			if (Designer.IsComponentSelected && Designer.SelectionService.SelectionCount == 1)
			{
				Designer.BehaviorService.AddToDefaultAdorner(FixedSizeGlyph);
			}
			else
			{
				Designer.BehaviorService.RemoveGlyph(FixedSizeGlyph);
			}

			Designer.BehaviorService.Invalidate();
		}

		/// <summary>
		/// Concatenates matching cells column by column in argument order. A column listed twice
		/// yields its cells twice, and the result is evaluated lazily against the Cells list as it
		/// is when enumerated.
		/// </summary>
		public IEnumerable<TxCell> GetCellsForColumns(List<TxColumn> columns)
		{
			return columns.Aggregate(Enumerable.Empty<TxCell>(),
				(current, column) => current.Concat(Cells.Where(cell => cell.Column == column)));
		}

		public IEnumerable<TxCell> GetCellsForRows(List<TxRow> rows)
		{
			return rows.Aggregate(Enumerable.Empty<TxCell>(),
				(current, row) => current.Concat(Cells.Where(cell => cell.Row == row)));
		}

		/// <summary>
		/// Same pattern over the placeholder cells in EmptyCells.
		/// </summary>
		public IEnumerable<TxCell> GetEmptyCellsForColumns(List<TxColumn> columns)
		{
			return columns.Aggregate(Enumerable.Empty<TxCell>(),
				(current, column) => current.Concat(EmptyCells.Where(cell => cell.Column == column)));
		}

		public IEnumerable<TxCell> GetEmptyCellsForRows(List<TxRow> rows)
		{
			return rows.Aggregate(Enumerable.Empty<TxCell>(),
				(current, row) => current.Concat(EmptyCells.Where(cell => cell.Row == row)));
		}

		/// <summary>
		/// Adds the first cell owned by the member that is not already collected.
		/// </summary>
		public void GetCellsForStatic(TablixMember member, List<TxCell> selectedCells)
		{
			var cell = Cells.FirstOrDefault(c => c.Member != null && c.Member.Component == member && !selectedCells.Contains(c));
			if (cell != null)
			{
				selectedCells.Add(cell);
			}
		}

		/// <summary>
		/// Column groups are searched first. For a column group, the cells taken lie on the group's
		/// level row across its column span; for a row group, on its level column across its row
		/// span. Cells already collected are skipped.
		/// </summary>
		public void GetCellsForEmptyGrouping(TablixMember member, List<TxCell> selectedCells)
		{
			var colGroup = ColGroups.FirstOrDefault(cg => cg.Group.Component == member.Grouping);
			if (colGroup != null)
			{
				selectedCells.AddRange(Cells.Where(c => c.Row.Index == colGroup.Level && c.Column.Index >= colGroup.Start && c.Column.Index <= colGroup.End && !selectedCells.Contains(c)));
				return;
			}

			var rowGroup = RowGroups.FirstOrDefault(cg => cg.Group.Component == member.Grouping);
			if (rowGroup != null)
			{
				selectedCells.AddRange(Cells.Where(c => c.Column.Index == rowGroup.Level && c.Row.Index >= rowGroup.Start && c.Row.Index <= rowGroup.End && !selectedCells.Contains(c)));
			}
		}

		/// <summary>
		/// Callback for <see cref="CoreNotificationService.SelectionChanged"/> event to track changes in selected components.
		/// </summary>
		private void SelectionChangedCallback(object sender, EventArgs e)
		{
			// When the tablix itself is selected, any cell item that is also selected becomes the
			// sole selection and the selected range is cleared, so the tablix and its cells do not
			// stay selected together.
			var selectionService = Designer.SelectionService;
			if (selectionService.GetComponentSelected(Designer.ReportItem))
			{
				foreach (var cell in Cells)
				{
					if (selectionService.GetComponentSelected(cell.ReportItem))
					{
						selectionService.SetSelectedComponents(new[] { cell.ReportItem });
					}
				}
				SelectedCells = new CellRange(new List<TxCell>());
			}

			if (!IsTablixOperationInProgress)
			{
				UpdateSelection();
			}
			// Glyph visibility is updated even while an operation is in progress.
			UpdateFixedSizeGlyphVisibility();
		}

		/// <summary>
		/// Builds an operation context from the current selection. The chosen column group and row
		/// group are, among the groups whose span fully contains the selection, the ones with the
		/// highest level, that is, the innermost enclosing groups. Every group the selection
		/// touches is passed along as well.
		/// </summary>
		public TablixOperationContext CreateContext()
		{
			var columnGroup = ColGroups
				.Where(group => SelectedCells.IsSubsetOfColumns(group.Start, group.End, group.Level))
				.OrderByDescending(group => group.Level)
				.FirstOrDefault();

			var rowGroup = RowGroups
				.Where(group => SelectedCells.IsSubsetOfRows(group.Start, group.End, group.Level))
				.OrderByDescending(group => group.Level)
				.FirstOrDefault();

			var intersectColGroups = ColGroups.Where(group => SelectedCells.IsIntersectColumns(group.Start, group.End, group.Level));
			var intersectRowGroups = RowGroups.Where(group => SelectedCells.IsIntersectRows(group.Start, group.End, group.Level));

			return new TablixOperationContext(this, columnGroup, rowGroup, intersectColGroups, intersectRowGroups, SelectedColumns, SelectedRows, SelectedCells.Cells, SelectedMembers);
		}

		/// <summary>
		/// Makes the same group choice for an explicit cell list. No whole columns or rows are
		/// passed, but the currently selected members are.
		/// </summary>
		public TablixOperationContext CreateContext(List<TxCell> selectedCells)
		{
			var selectedRange = new CellRange(selectedCells);

			var columnGroup = ColGroups
				.Where(group => selectedRange.IsSubsetOfColumns(group.Start, group.End, group.Level))
				.OrderByDescending(group => group.Level)
				.FirstOrDefault();

			var rowGroup = RowGroups
				.Where(group => selectedRange.IsSubsetOfRows(group.Start, group.End, group.Level))
				.OrderByDescending(group => group.Level)
				.FirstOrDefault();

			var intersectColGroups = ColGroups.Where(group => selectedRange.IsIntersectColumns(group.Start, group.End, group.Level));
			var intersectRowGroups = RowGroups.Where(group => selectedRange.IsIntersectRows(group.Start, group.End, group.Level));

			return new TablixOperationContext(this, columnGroup, rowGroup, intersectColGroups, intersectRowGroups, Enumerable.Empty<TxColumn>(), Enumerable.Empty<TxRow>(), selectedRange.Cells, SelectedMembers);
		}

		/// <summary>
		/// Rebuilds the model from the designer. Adorners and selection are dropped and the lists
		/// cleared first; an empty body stops here and leaves the model empty. Otherwise the steps
		/// run in a fixed order: conversion fills the lists, cell items are sited, descriptors are
		/// matched to the new counts, and only then is the selection recomputed, since it indexes
		/// the descriptors.
		/// </summary>
		public void Update(bool keepMainAdorners = false, bool isInitialization = false)
		{
			var innerModel = Designer.InternalDesigner;

			HideAllAdorners();
			ResetSelection();
			Reset();

			if (innerModel.Body.BodyColumns.Count == 0 || innerModel.Body.BodyRows.Count == 0)
			{
				return;
			}

			ConvertTablix();

			InitCellDesigners();

			UpdateRowColumnDescriptors();

			UpdateSelection();
			Glyph.Update(true);
			if (keepMainAdorners)
			{
				ShowHeaderAdorner();
				ShowDecorationAdorner();
			}
		}

		/// <summary>
		/// The order is required. The column header shifts body rows down, the row header then
		/// shifts body columns and column group spans right, and the corner indexes the header rows
		/// and columns that both steps inserted at the front.
		/// </summary>
		internal void ConvertTablix()
		{
			ConvertBody();
			ConvertColumnHeader();
			ConvertRowHeader();
			ConvertCorner();
		}

		/// <summary>
		/// Adds one column and one row per body column and row, with widths and heights from the
		/// tablix body, indexed from 0 before the headers shift them. Each body cell with contents
		/// becomes a cell with its own spans, and the column cursor advances by its ColSpan.
		/// </summary>
		private void ConvertBody()
		{
			var innerModel = Designer.InternalDesigner;
			var tablix = (GrapeCity.QuaveRen.PageReportModel.Tablix)Designer.Component;

			for (int c = 0; c < innerModel.Body.BodyColumns.Count; c++)
			{
				Columns.Add(new TxColumn
				{
					Index = c,
					Width = tablix.TablixBody.TablixColumns[c].Width
				});
			}

			for (int r = 0; r < innerModel.Body.BodyRows.Count; r++)
			{
				Rows.Add(new TxRow
				{
					Index = r,
					Height = tablix.TablixBody.TablixRows[r].Height
				});
			}

			BodyRange = new CellRange(0, innerModel.Body.BodyColumns.Count - 1, 0, innerModel.Body.BodyRows.Count - 1) { Cells = new List<TxCell>() };

			var ir = 0;

			foreach (var row in innerModel.Body.BodyRows)
			{
				var ic = 0;
				foreach (var bodyCell in row.Cells)
				{
					if (bodyCell.CellContents != null)
					{
						TxCell txCell = new TxCell(Columns[ic], Rows[ir], Designer.Host) { RowSpan = bodyCell.CellContents.RowSpan, ColSpan = bodyCell.CellContents.ColSpan, BodyCell = bodyCell, Area = Areas.Body };
						var cell = bodyCell.CellContents.Component;
						if (cell.ReportItem == null)
						{
							return;
						}

						txCell.Contents = cell;
						Cells.Add(txCell);
						BodyRange.Cells.Add(txCell);
						ic += bodyCell.CellContents.ColSpan;
					}
				}
				ir++;
			}
		}

		/// <summary>
		/// Turns the header start offsets found in all member trees into levels. Example: a member
		/// with a 0.25in header whose child has a 0.25in header gives offsets 0 and 0.25 and a
		/// depth of 0.5, so the levels are 0, 0.25 and 0.5; two header rows of 0.25in are inserted
		/// on top, and body rows shift down by 2.
		/// </summary>
		private void ConvertColumnHeader()
		{
			var innerModel = Designer.InternalDesigner;

			var start = Designer.DesignerCultureService.ZeroLength;
			var maxDepth = Designer.DesignerCultureService.ZeroLength;
			var distances = new HashSet<Length>();
			foreach (var member in innerModel.ColumnHierarchy.Members)
			{
				var depth = CollectDistances(member.Component, start, start, distances);
				if (depth > maxDepth)
				{
					maxDepth = depth;
				}
			}

			// Keys are level indexes in ascending offset order. The added last entry is the
			// deepest header end, so each pair of consecutive entries bounds one header row.
			var levels = distances.OrderBy(d => d).Select((d, i) => new { Index = i, Distance = d }).ToDictionary(a => a.Index, a => a.Distance);
			levels.Add(levels.Count, maxDepth);

			// shift body cell groups wrt added level
			BodyRange.StartRow += levels.Count - 1;
			BodyRange.EndRow += levels.Count - 1;

			foreach (var row in Rows)
			{
				row.Index += levels.Count - 1;
			}

			// Inserting from the last level down at position 0 leaves the header rows in level
			// order with indexes 0..n-1.
			for (int i = levels.Count - 2; i >= 0; --i)
			{
				var row = new TxRow { Index = i, Height = levels[i + 1] - levels[i] };
				Rows.Insert(0, row);
			}

			// hp is the column where the next top-level member starts, and each call returns the
			// number of leaf columns that member covers. These positions are still body-relative;
			// ConvertRowHeader shifts the resulting groups later.
			var hp = 0;
			var vp = Designer.DesignerCultureService.ZeroLength;
			foreach (var member in innerModel.ColumnHierarchy.Members)
			{
				hp += EnumerateCells(member, hp, 0, 0, start: vp, levels: levels, parentGroup: null);
			}
		}

		/// <summary>
		/// Mirror of ConvertColumnHeader for the row hierarchy, inserting header columns on the
		/// left. Column groups built earlier get their spans shifted as well, because their Start
		/// and End are plain indexes, whereas cells hold column objects whose Index is updated
		/// directly.
		/// </summary>
		private void ConvertRowHeader()
		{
			var innerModel = Designer.InternalDesigner;

			var start = Designer.DesignerCultureService.ZeroLength;
			var maxDepth = Designer.DesignerCultureService.ZeroLength;
			var distances = new HashSet<Length>();
			foreach (var member in innerModel.RowHierarchy.Members)
			{
				var depth = CollectDistances(member.Component, start, start, distances);
				if (depth > maxDepth)
				{
					maxDepth = depth;
				}
			}

			var levels = distances.OrderBy(d => d).Select((d, i) => new { Index = i, Distance = d }).ToDictionary(a => a.Index, a => a.Distance);
			levels.Add(levels.Count, maxDepth);

			// shift body cell groups wrt added level
			BodyRange.StartColumn += levels.Count - 1;
			BodyRange.EndColumn += levels.Count - 1;

			foreach (var column in Columns)
			{
				column.Index += levels.Count - 1;
			}

			foreach (var group in ColGroups)
			{
				group.Start += levels.Count - 1;
				group.End += levels.Count - 1;
			}

			for (int i = levels.Count - 2; i >= 0; --i)
			{
				var column = new TxColumn { Index = i, Width = levels[i + 1] - levels[i] };
				Columns.Insert(0, column);
			}

			// Row members start below the column-header rows, so vp begins at the number of header
			// rows and row group spans are already final indexes.
			var vp = Rows.Count - innerModel.Body.BodyRows.Count;
			var hp = Designer.DesignerCultureService.ZeroLength;
			foreach (var member in innerModel.RowHierarchy.Members)
			{
				vp += EnumerateCells(member, vp, 0, 0, start: hp, levels: levels, parentGroup: null, isRowHeader: true);
			}
		}

		/// <summary>
		/// Corner cells sit in the top-left block where header rows meet header columns, so their
		/// row and column positions index the front of Rows and Columns directly.
		/// </summary>
		private void ConvertCorner()
		{
			var innerModel = Designer.InternalDesigner;
			if (innerModel.Corner.CornerRows.Count == 0)
			{
				return;
			}

			for (var r = 0; r < innerModel.Corner.CornerRows.Count; r++)
			{
				for (var c = 0; c < innerModel.Corner.CornerRows[r].CornerCells.Count; c++)
				{
					TxCornerCellDesigner cell = innerModel.Corner.CornerRows[r].CornerCells[c];
					if (cell.CellContents != null)
					{
						TxCell txCell = new TxCell(Columns[c], Rows[r], Designer.Host) { RowSpan = cell.CellContents.RowSpan, ColSpan = cell.CellContents.ColSpan, CornerCell = cell, Area = Areas.Corner };
						var componentDesigner = cell.CellContents.Component;
						if (componentDesigner.ReportItem == null)
						{
							return;
						}

						txCell.Contents = componentDesigner;
						Cells.Add(txCell);
					}
				}
			}
		}

		/// <summary>
		/// Clears the grid and group lists but leaves the descriptor lists and BodyRange untouched.
		/// </summary>
		internal void Reset()
		{
			EmptyCells.Clear();
			Cells.Clear();
			Columns.Clear();
			Rows.Clear();
			ColGroups.Clear();
			RowGroups.Clear();
		}

		/// <summary>
		/// Walks a member tree and records the offset at which each header starts, treating offsets
		/// within AlmostEquals of each other as one. currentStart accumulates header sizes down the
		/// tree; start is the zero base, which is also what a member without a header adds. Returns
		/// the deepest header end below the member. Example: a 0.25in header with a 0.5in child
		/// header records 0 and 0.25 and returns 0.75.
		/// </summary>
		internal static Length CollectDistances(TablixMember member, Length start, Length currentStart, HashSet<Length> distances)
		{
			if (member.TablixHeader != null && !distances.Any(d => TreeOperations.AlmostEquals(d, currentStart)))
			{
				distances.Add(currentStart);
			}

			var depth = member.TablixHeader != null ? currentStart + member.TablixHeader.Size : start;
			foreach (var mbr in member.TablixMembers)
			{
				var memberDepth = CollectDistances(mbr, start, currentStart + (member.TablixHeader != null ? member.TablixHeader.Size : start), distances);
				if (memberDepth > depth)
				{
					depth = memberDepth;
				}
			}
			return depth;
		}

		/// <summary>
		/// Maps an offset to its level index; an offset that matches no level gives 0.
		/// </summary>
		private static int GetLevel(Length start, Dictionary<int, Length> levels)
		{
			return levels.Where(level => TreeOperations.AlmostEquals(level.Value, start))
				.Select(level => level.Key).FirstOrDefault();
		}

		/// <summary>
		/// Places one hierarchy member and its descendants. hp is the leaf position along the
		/// hierarchy, and vp is the level index across it. Returns the leaves covered: 1 for a
		/// leaf, otherwise the sum over its children. A member with a header spans the levels its
		/// header size crosses and moves its children to the level after that span; children of a
		/// member without a header stay on its level.
		/// </summary>
		private int EnumerateCells(TxMemberDesigner member, int hp, int vp, int depth, Length start, Dictionary<int, Length> levels, TxGroup parentGroup, bool isRowHeader = false)
		{
			TxGroup group = null;
			// A grouped member records a group at the current level. Depth counts the enclosing
			// groups, so nested groups get 0, 1, 2 and so on; the group's span is set after its
			// children are visited.
			if (member.Group != null)
			{
				group = new TxGroup
				{
					Member = member,
					Group = member.Group,
					Level = vp,
					Depth = depth
				};
				depth++;
			}

			var tablixMember = member.Component;

			var current = hp;
			// Example: with levels at 0, 0.25 and 0.5, a 0.5in header starting at 0 gives an hSpan
			// of 2 - 0 = 2 levels.
			var hSpan = tablixMember.TablixHeader != null ? GetLevel(start + tablixMember.TablixHeader.Size, levels) - GetLevel(start, levels) : 1;
			var vSpan = tablixMember.TablixMembers.Any() ? 0 : 1;

			foreach (var child in member.ChildMembers)
			{
				vSpan += tablixMember.TablixHeader != null ?
					EnumerateCells(child, current + vSpan, vp + hSpan, depth, start + tablixMember.TablixHeader.Size, levels, group ?? parentGroup, isRowHeader) :
					EnumerateCells(child, current + vSpan, vp, depth, start, levels, group ?? parentGroup, isRowHeader);
			}

			// Example: a group starting at leaf 3 whose children cover 4 leaves spans 3..6.
			if (group != null)
			{
				group.Start = hp;
				group.End = hp + vSpan - 1;
				if (isRowHeader)
				{
					RowGroups.Add(group);
				}
				else
				{
					ColGroups.Add(group);
				}
			}

			// Row and column are swapped between the two hierarchies, so the same walk serves
			// both.
			var row = isRowHeader ? Rows[hp] : Rows[vp];
			var column = isRowHeader ? Columns[vp] : Columns[hp];

			// A member without a header gets no drawn cell; an ungrouped one is kept as a
			// placeholder so that it can still be selected.
			if (tablixMember.TablixHeader == null)
			{
				if (member.Group == null)
				{
					EmptyCells.Add(new TxCell(column, row, Designer.Host) { RowSpan = 1, ColSpan = 1, Member = member, Area = isRowHeader ? Areas.RowHierarchy : Areas.ColumnHierarchy });
				}
				return vSpan;
			}

			// For column headers the levels become rows and the leaves columns; for row headers it
			// is the other way round.
			var txCell = new TxCell(column, row, Designer.Host) { RowSpan = isRowHeader ? vSpan : hSpan, ColSpan = isRowHeader ? hSpan : vSpan, Member = member, Area = isRowHeader ? Areas.RowHierarchy : Areas.ColumnHierarchy };

			var cell = tablixMember.TablixHeader.CellContents.ReportItem;
			txCell.Contents = tablixMember.TablixHeader.CellContents;
			Cells.Add(txCell);

			return vSpan;
		}

		/// <summary>
		/// Makes each cell item a child of the tablix, sites it in the designer host, and passes
		/// its designer to SetAdditionalProperties.
		/// </summary>
		private void InitCellDesigners()
		{
			foreach (var txCell in Cells)
			{
				if (txCell.Contents == null || txCell.Contents.ReportItem == null)
				{
					return;
				}

				var designerHost = Designer.Host;
				if (designerHost == null)
				{
					return;
				}

				txCell.Contents.ReportItem.Parent = (GrapeCity.QuaveRen.PageReportModel.Tablix)Designer.Component;
				Utils.SiteReportComponent(designerHost, txCell.Contents.ReportItem);
				var itemDesigner = designerHost.GetDesigner(txCell.Contents.ReportItem) as ReportItemDesigner;

				if (itemDesigner == null)
				{
					return;
				}

				SetAdditionalProperties(txCell, itemDesigner);
			}
		}

		/// <summary>
		/// Text boxes in body cells get the body cell's AutoMerge descriptor as a shadow property
		/// on their designer.
		/// </summary>
		private static void SetAdditionalProperties(TxCell txCell, ReportItemDesigner itemDesigner)
		{
			if (txCell.BodyCell != null && txCell.ReportItem is TextBox)
			{
				var propertyDescriptor = txCell.BodyCell.AutoMergeProperty;
				itemDesigner.ShadowProperties[propertyDescriptor.Name] = propertyDescriptor;
			}
		}

		/// <summary>
		/// Matches the descriptor counts to Rows and Columns. Each missing descriptor is created as
		/// a host component and inserted at the index of a descriptor flagged KeepSelected, if
		/// there is one, or appended otherwise. Any surplus is removed from the front. Example: 5
		/// rows with 3 descriptors creates 2. Finally each index is set to its list position and
		/// every KeepSelected flag is cleared.
		/// </summary>
		private void UpdateRowColumnDescriptors()
		{
			var addCount = Rows.Count - RowDescriptors.Count;
			var removeCount = Columns.Count - ColumnDescriptors.Count;

			if (addCount > 0)
			{
				for (; addCount > 0; addCount--)
				{
					var component = Designer.Host.CreateComponent(typeof(TablixRowDescriptor)) as TablixRowDescriptor;
					component.Initialize(this);
					var selected = RowDescriptors.FirstOrDefault(r => r.KeepSelected);
					if (selected != null)
					{
						RowDescriptors.Insert(selected.Index, component);
					}
					else
					{
						RowDescriptors.Add(component);
					}
				}
			}
			else if (addCount < 0)
			{
				RowDescriptors.RemoveRange(0, Math.Abs(addCount));
			}

			if (removeCount > 0)
			{
				for (; removeCount > 0; removeCount--)
				{
					var component = Designer.Host.CreateComponent(typeof(TablixColumnDescriptor)) as TablixColumnDescriptor;
					component.Initialize(this);
					var selected = ColumnDescriptors.FirstOrDefault(r => r.KeepSelected);
					if (selected != null)
					{
						ColumnDescriptors.Insert(selected.Index, component);
					}
					else
					{
						ColumnDescriptors.Add(component);
					}
				}
			}
			else if (removeCount < 0)
			{
				ColumnDescriptors.RemoveRange(0, Math.Abs(removeCount)); // remove count is always negative
			}

			for (int i = 0; i < RowDescriptors.Count; i++)
			{
				RowDescriptors[i].Index = i;
				if (RowDescriptors[i].KeepSelected)
				{
					RowDescriptors[i].KeepSelected = false;
				}
			}

			for (int i = 0; i < ColumnDescriptors.Count; i++)
			{
				ColumnDescriptors[i].Index = i;
				if (ColumnDescriptors[i].KeepSelected)
				{
					ColumnDescriptors[i].KeepSelected = false;
				}
			}
		}

		/// <summary>
		/// Copies the display size, widths and heights; RestoreSizes needs a snapshot taken over
		/// the same number of columns and rows.
		/// </summary>
		public TxSizesSnapshot GetSizesSnapshot()
		{
			return new TxSizesSnapshot
			{
				DisplaySize = Designer.Size,
				ColumnWidths = Columns.Select(col => col.Width).ToList(),
				RowHeights = Rows.Select(row => row.Height).ToList()
			};
		}

		/// <summary>
		/// Restores the display size, then each width and height, then repaints; the snapshot lists
		/// must be at least as long as Columns and Rows.
		/// </summary>
		public void RestoreSizes(TxSizesSnapshot snapshot)
		{
			Designer.Size = snapshot.DisplaySize;

			for (int c = 0; c < Columns.Count; c++)
			{
				Columns[c].Width = snapshot.ColumnWidths[c];
			}

			for (int r = 0; r < Rows.Count; r++)
			{
				Rows[r].Height = snapshot.RowHeights[r];
			}

			ReDraw();
		}

		/// <summary>
		/// Snaps sizes to the report designer's minimal sizing increment, while the public Resize
		/// overload scales without snapping.
		/// </summary>
		public void FinishResize(DesignSize size)
		{
			Resize(size, Designer.ReportDesigner.MinimalSizingIncrement);
		}

		public void Resize(DesignSize size)
		{
			Resize(size, Length.Zero);
		}

		/// <summary>
		/// Spreads a new total size over the columns and rows, and does nothing while an operation
		/// or component change is under way. Columns change only when there are several of them and
		/// the difference is at least half a display unit; a single column takes the width
		/// directly, clamped to its minimum. Rows follow the same rules on their own.
		/// </summary>
		private void Resize(DesignSize size, Length minIncrement)
		{
			if (IsTablixOperationInProgress || IsComponentChanging)
			{
				return;
			}

			#region Resize columns if needed

			// Totals are taken before any change, and the correction loop below reuses prevWidth.
			var prevWidth = Columns.Select(c => c.Width).Aggregate(Designer.DesignerCultureService.ZeroLength, (c, w) => c + w);
			var prevHeight = Rows.Select(r => r.Height).Aggregate(Designer.DesignerCultureService.ZeroLength, (c, h) => c + h);

			if (Columns.Count > 1 && Math.Abs(Designer.ConversionService.ToDisplayWidth(prevWidth - size.Width)) >= .5)
			{
				var minWidth = Columns.Select(c => GetMinWidth(c)).Aggregate(Designer.DesignerCultureService.ZeroLength, (c, w) => c + w);
				Func<TxColumn, Length> resizeColumn;
				// There are three cases. A zero-width grid is split evenly. A grid already
				// narrower than its minimums grows each column from its minimum by the scale
				// factor, never below that minimum. Otherwise each width is scaled: two 1in
				// columns resized to 3in scale by 1.5 to 1.5in each.
				if (Utils.ApproxEquals(prevWidth, Length.Zero))
				{
					var width = Length.Multiply(size.Width, 1f / Columns.Count);
					resizeColumn = c =>
					{
						var min = GetMinWidth(c);
						return width < min ? min : width;
					};
				}
				else if (Utils.ApproxLess(prevWidth, minWidth))
				{
					var scaleWidth = size.Width.ToTwips() / prevWidth.ToTwips();
					resizeColumn = c => Length.Multiply(GetMinWidth(c), Math.Max(1, scaleWidth));
				}
				else
				{
					var scaleWidth = size.Width.ToTwips() / prevWidth.ToTwips();
					resizeColumn = c =>
					{
						var width = c.Width;
						var newWidth = Length.Multiply(width, scaleWidth);
						// With a positive increment, a scaled width is floored to a whole multiple
						// of the increment unless that multiple is 0. Example: 1.3in with a 0.25in
						// increment becomes 1.25in.
						if (Utils.ApproxGreater(minIncrement, Length.Zero))
						{
							var newMultiple = (int)Math.Floor(newWidth.ToTwips() / minIncrement.ToTwips());
							if (newMultiple > 0)
								newWidth = Length.FromTwips(minIncrement.ToTwips() * newMultiple, width.OriginalUnit);
						}
						var min = GetMinWidth(c);
						return newWidth < min ? min : newWidth;
					};
				}

				foreach (var column in Columns)
				{
					var newWidth = resizeColumn(column);
					column.Width = newWidth;
				}
				// Scaling and snapping leave a rounding gap. The loop adjusts one column per pass
				// until the total matches, the total reaches the combined minimum, or the attempts
				// run out: about the gap in increments plus one, or twice the column count when
				// there is no increment.
				var allowedAttempts = 0;
				var maxAllowedAttempts = Utils.ApproxGreater(minIncrement, Length.Zero) ? (size.Width - prevWidth).ToTwips() / minIncrement.ToTwips() + 1 : Columns.Count * 2;

				while (true)
				{
					prevWidth = Columns.Select(c => c.Width).Aggregate(Designer.DesignerCultureService.ZeroLength, (c, w) => c + w);
					var deltaWidth = size.Width - prevWidth;
					if (Utils.ApproxLessOrEquals(prevWidth, minWidth) || Utils.ApproxEquals(deltaWidth, Length.Zero))
					{
						break;
					}
					// When the columns are too wide, one column is chosen through a predicate that
					// tracks a running maximum of width above minimum. The cut is capped at that
					// amount, so the chosen column does not drop below its minimum.
					if (Utils.ApproxLess(deltaWidth, Length.Zero))
					{
						deltaWidth = Length.Multiply(deltaWidth, -1);
						var maxDeltaWidth = Columns[0].Width - GetMinWidth(Columns[0]);
						var widthColumn = Columns.Last(c =>
						{
							var deltaW = c.Width - GetMinWidth(c);
							var inc = Utils.ApproxGreaterOrEquals(deltaW, maxDeltaWidth);
							if (inc)
							{
								maxDeltaWidth = deltaW;
							}
							return inc;
						});

						if (Utils.ApproxGreater(minIncrement, Length.Zero) && Utils.ApproxGreaterOrEquals(deltaWidth, minIncrement))
						{
							widthColumn.Width -= maxDeltaWidth > minIncrement ? minIncrement : maxDeltaWidth;
						}
						else
						{
							widthColumn.Width -= maxDeltaWidth > deltaWidth ? deltaWidth : maxDeltaWidth;
						}
					}
					else
					{
						// When the columns are too narrow, one column is chosen through a
						// predicate that tracks a running minimum width, and it receives the
						// increment or the whole remaining gap.
						var maxWidth = prevWidth;
						var widthColumn = Columns.Last(c =>
						{
							var inc = Utils.ApproxLessOrEquals(c.Width, maxWidth);
							if (inc)
							{
								maxWidth = c.Width;
							}
							return inc;
						});

						if (Utils.ApproxGreater(minIncrement, Length.Zero) && Utils.ApproxGreaterOrEquals(deltaWidth, minIncrement))
						{
							widthColumn.Width += minIncrement;
						}
						else
						{
							widthColumn.Width += deltaWidth;
						}
					}
					if (allowedAttempts++ >= maxAllowedAttempts)
					{
						break;
					}
				}
			}
			else if (Columns.Count == 1)
			{
				var minWidth = GetMinWidth(Columns[0]);
				Columns[0].Width = size.Width < minWidth ? minWidth : size.Width;
			}

			#endregion

			#region Resize rows if needed

			// Rows use the same three cases, snapping and correction loop as columns, applied to
			// heights and row minimums.
			if (Rows.Count > 1 && Math.Abs(Designer.ConversionService.ToDisplayHeight(prevHeight - size.Height)) >= .5)
			{
				var minHeight = Rows.Select(r => GetMinHeight(r)).Aggregate(Designer.DesignerCultureService.ZeroLength, (c, h) => c + h);
				Func<TxRow, Length> resizeRow;
				if (Utils.ApproxEquals(prevHeight, Length.Zero))
				{
					var height = Length.Multiply(size.Height, 1f / Rows.Count);
					resizeRow = r =>
					{
						var min = GetMinHeight(r);
						return height < min ? min : height;
					};
				}
				else if (Utils.ApproxLess(prevHeight, minHeight))
				{
					var scaleHeight = size.Height.ToTwips() / prevHeight.ToTwips();
					resizeRow = r => Length.Multiply(GetMinHeight(r), Math.Max(1, scaleHeight));
				}
				else
				{
					var scaleHeight = size.Height.ToTwips() / prevHeight.ToTwips();
					resizeRow = r =>
					{
						var height = r.Height;
						var newHeight = Length.Multiply(height, scaleHeight);
						if (Utils.ApproxGreater(minIncrement, Length.Zero))
						{
							var newMultiple = (int)Math.Floor(newHeight.ToTwips() / minIncrement.ToTwips());
							if (newMultiple > 0)
								newHeight = Length.FromTwips(minIncrement.ToTwips() * newMultiple, height.OriginalUnit);
						}
						var min = GetMinHeight(r);
						return newHeight < min ? min : newHeight;
					};
				}

				foreach (var row in Rows)
				{
					var newHeight = resizeRow(row);
					row.Height = newHeight;
				}
				int allowedAttempts = 0;
				var maxAllowedAttempts = Utils.ApproxGreater(minIncrement, Length.Zero) ? (size.Height - prevHeight).ToTwips() / minIncrement.ToTwips() + 1 : Rows.Count * 2;

				while (true)
				{
					prevHeight = Rows.Select(r => r.Height).Aggregate(Designer.DesignerCultureService.ZeroLength, (c, w) => c + w);
					var deltaHeight = size.Height - prevHeight;
					if (Utils.ApproxLessOrEquals(prevHeight, minHeight) || Utils.ApproxEquals(deltaHeight, Length.Zero))
					{
						break;
					}
					if (Utils.ApproxLess(deltaHeight, Length.Zero))
					{
						deltaHeight = Length.Multiply(deltaHeight, -1);
						var maxDeltaHeight = Rows[0].Height - GetMinHeight(Rows[0]);
						var heightRow = Rows.Last(r =>
						{
							var deltaH = r.Height - GetMinHeight(r);
							var inc = Utils.ApproxGreaterOrEquals(deltaH, maxDeltaHeight);
							if (inc)
							{
								maxDeltaHeight = deltaH;
							}
							return inc;
						});
						if (Utils.ApproxGreater(minIncrement, Length.Zero) && Utils.ApproxGreaterOrEquals(deltaHeight, minIncrement))
						{
							heightRow.Height -= maxDeltaHeight > minIncrement ? minIncrement : maxDeltaHeight;
						}
						else
						{
							heightRow.Height -= maxDeltaHeight > deltaHeight ? deltaHeight : maxDeltaHeight;
						}
					}
					else
					{
						var maxHeight = prevHeight;
						var heightRow = Rows.Last(r =>
						{
							var inc = Utils.ApproxLessOrEquals(r.Height, maxHeight);
							if (inc)
							{
								maxHeight = r.Height;
							}
							return inc;
						});

						if (Utils.ApproxGreater(minIncrement, Length.Zero) && Utils.ApproxGreaterOrEquals(deltaHeight, minIncrement))
						{
							heightRow.Height += minIncrement;
						}
						else
						{
							heightRow.Height += deltaHeight;
						}
					}
					if (allowedAttempts++ >= maxAllowedAttempts)
					{
						break;
					}
				}
			}
			else if (Rows.Count == 1)
			{
				var minHeight = GetMinHeight(Rows[0]);
				Rows[0].Height = size.Height < minHeight ? minHeight : size.Height;
			}
			#endregion
		}

		/// <summary>
		/// Both sizing checks ask the tablix glyph's behavior whether the glyph can be moved.
		/// </summary>
		internal bool CanSizeColumn(TxColumn column)
		{
			return Glyph != null && Glyph.Behavior != null && Glyph.Behavior.CanMoveGlyph(Glyph);
		}

		internal bool CanSizeRow(TxRow row)
		{
			return Glyph != null && Glyph.Behavior != null && Glyph.Behavior.CanMoveGlyph(Glyph);
		}

		/// <summary>
		/// Resizes the rows.
		/// </summary>
		/// <param name="heightIncrease">The height increase.</param>
		/// <param name="minRowSize">The minimum row size.</param>
		public void ResizeRows(Length heightIncrease, Length minRowSize)
		{
			// The threshold is the larger of the given minimum and the grid's minimum cell height.
			var threshold = minRowSize > Designer.DesignerCultureService.GridUIMinCellSize.Height ? minRowSize : Designer.DesignerCultureService.GridUIMinCellSize.Height;

			// Inside a grid the total height stays fixed: selected rows change and the rows after
			// the last selected row absorb the difference. Nothing happens when no row is selected
			// or the last row is selected, since no row follows it.
			if (IsParentGrid)
			{
				var currentIndex = SelectedRows.Any() ? SelectedRows.Max(row => row.Index) : -1;
				if (currentIndex == -1 || currentIndex == Rows.Count - 1)
				{
					return;
				}

				var increase = heightIncrease.ToTwips();

				// When shrinking, each selected row goes down by the amount or to its minimum, and
				// the freed height is shared equally among the later rows. Example: three 1in rows
				// with row 0 at -0.25in leave row 0 at 0.75in, and rows 1 and 2 each gain 0.125in.
				if (increase < 0)
				{
					var roundingShift = Designer.DesignerCultureService.ZeroLength;

					foreach (var row in SelectedRows)
					{
						var newSize = row.Height + heightIncrease;
						var minSize = GetMinHeight(row, threshold);
						if (newSize < minSize)
						{
							roundingShift += (row.Height - minSize);
							row.Height = minSize;
						}
						else
						{
							roundingShift -= heightIncrease;
							row.Height = newSize;
						}
					}

					var deltaRows = Rows.Where(row => row.Index > currentIndex).ToList();
					var deltaHeight = Length.FromTwips(roundingShift.ToTwips() / deltaRows.Count, heightIncrease.OriginalUnit);
					foreach (var row in deltaRows)
					{
						row.Height += deltaHeight;
					}
				}
				else
				{
					// Growing is allowed only if the later rows together have that much height
					// above the threshold. Selected rows then grow, and later rows give up height
					// in order, each down to its minimum, until the increase is used. Example:
					// three 1in rows with row 0 at +0.5in leave row 1 at 0.5in.
					var rowsAfterSelected = Rows.Where(row => row.Index > currentIndex).ToList();
					if (!rowsAfterSelected.Any())
					{
						return;
					}

					if (rowsAfterSelected.Aggregate(Designer.DesignerCultureService.ZeroLength, (current, row) => Length.Add(row.Height - threshold, current)).ToTwips() < increase)
					{
						return;
					}

					foreach (var row in SelectedRows)
					{
						row.Height += heightIncrease;
					}

					foreach (var row in rowsAfterSelected)
					{
						if (increase <= 0)
						{
							break;
						}
						var minSize = GetMinHeight(row, threshold);
						var diffSize = (row.Height - minSize).ToTwips();
						if (diffSize >= increase)
						{
							row.Height -= Length.FromTwips(increase, heightIncrease.OriginalUnit);
							increase = 0;
						}
						else
						{
							row.Height -= Length.FromTwips(diffSize, heightIncrease.OriginalUnit);
							increase -= diffSize;
						}
					}
				}

				if (SelectionHelper != null)
					SelectionHelper.UpdateMatrix(this);
				ReDraw();

				return;
			}

			// Outside a grid only the selected rows change, clamped to their minimums, and the
			// designer size is set to the new total height.
			foreach (var row in SelectedRows)
			{
				var newSize = row.Height + heightIncrease;
				var minSize = GetMinHeight(row, threshold);
				row.Height = newSize < minSize ? minSize : newSize;
			}

			Designer.Size = Designer.ConversionService.ToDisplaySize(Designer.ComponentWidth, Rows.Aggregate(Designer.DesignerCultureService.ZeroLength, (current, row) => Length.Add(row.Height, current)));
		}

		/// <summary>
		/// Gets the minimum width of the column.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <returns>The minimum width of the column.</returns>
		public Length GetMinWidth(TxColumn column)
		{
			return GetMinWidth(column, Designer.DesignerCultureService.GridUIMinCellSize.Width);
		}

		/// <summary>
		/// The minimum is the largest need among cells that start in this column, and never less
		/// than the grid minimum or minWidth. A spanning cell needs its item's minimal width minus
		/// the widths of the other columns it spans. Example: an item needing 2in that spans this
		/// column and a 0.5in column requires 1.5in here.
		/// </summary>
		public Length GetMinWidth(TxColumn column, Length minWidth)
		{
			Length maxWidth = Designer.DesignerCultureService.GridUIMinCellSize.Width;
			foreach (var cell in Cells)
			{
				if (cell != null && cell.ReportItemDesigner != null && cell.Column == column)
				{
					var width = cell.ReportItemDesigner.MinimalSize.Width;
					for (var i = 1; i < cell.ColSpan; i++)
					{
						width -= Columns[column.Index + i].Width;
					}
					if (maxWidth < width)
					{
						maxWidth = width;
					}
				}
			}

			return (maxWidth < minWidth) ? minWidth : maxWidth;
		}

		/// <summary>
		/// Gets the minimum height of the row.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <returns>The minimum height of the row.</returns>
		public Length GetMinHeight(TxRow row)
		{
			return GetMinHeight(row, Designer.DesignerCultureService.GridUIMinCellSize.Height);
		}

		/// <summary>
		/// Row counterpart of GetMinWidth, subtracting the heights of the other rows a cell spans.
		/// </summary>
		public Length GetMinHeight(TxRow row, Length minHeight)
		{
			Length maxHeight = Designer.DesignerCultureService.GridUIMinCellSize.Height;
			foreach (var cell in Cells)
			{
				if (cell != null && cell.ReportItemDesigner != null && cell.Row == row)
				{
					var height = cell.ReportItemDesigner.MinimalSize.Height;
					for (int i = 1; i < cell.RowSpan; i++)
					{
						height -= Rows[row.Index + i].Height;
					}
					if (maxHeight < height)
					{
						maxHeight = height;
					}
				}
			}

			return (maxHeight < minHeight) ? minHeight : maxHeight;
		}

		/// <summary>
		/// Resizes the specified row.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="heightIncrease">The height increase.</param>
		/// <param name="minRowSize">The minimum row size.</param>
		public void ResizeRow(TxRow row, Length heightIncrease, Length minRowSize)
		{
			// Changes one row, clamped to the larger of the given and grid minimums; the designer
			// size is not updated here.
			var threshold = minRowSize > Designer.DesignerCultureService.GridUIMinCellSize.Height ? minRowSize : Designer.DesignerCultureService.GridUIMinCellSize.Height;
			var newMinSize = GetMinHeight(row, threshold);

			var newSize = row.Height + heightIncrease;
			row.Height = newSize < newMinSize ? newMinSize : newSize;
		}

		/// <summary>
		/// Resizes the columns.
		/// </summary>
		/// <param name="widthIncrease">The width increase.</param>
		/// <param name="minColumnSize">The minimum column size.</param>
		public void ResizeColumns(Length widthIncrease, Length minColumnSize)
		{
			// Column counterpart of ResizeRows: inside a grid the later columns absorb the change
			// so the total width is kept; outside a grid the designer width follows the new sum.
			var threshold = minColumnSize > Designer.DesignerCultureService.GridUIMinCellSize.Width ? minColumnSize : Designer.DesignerCultureService.GridUIMinCellSize.Width;

			if (IsParentGrid)
			{
				var currentIndex = SelectedColumns.Any() ? SelectedColumns.Max(row => row.Index) : -1;
				if (currentIndex == -1 || currentIndex == Columns.Count - 1)
				{
					return;
				}

				var increase = widthIncrease.ToTwips();

				if (increase < 0)
				{
					var roundingShift = Designer.DesignerCultureService.ZeroLength;
					foreach (var column in SelectedColumns)
					{
						var newSize = column.Width + widthIncrease;
						var minSize = GetMinWidth(column, threshold);
						if (newSize < minSize)
						{
							roundingShift += (column.Width - minSize);
							column.Width = minSize;
						}
						else
						{
							roundingShift -= widthIncrease;
							column.Width = newSize;
						}
					}

					var deltaColumns = Columns.Where(col => col.Index > currentIndex).ToList();
					var deltaWidth = Length.FromTwips(roundingShift.ToTwips() / deltaColumns.Count, widthIncrease.OriginalUnit);
					foreach (var column in deltaColumns)
					{
						column.Width += deltaWidth;
					}
				}
				else
				{
					var colsAfterSelected = Columns.Where(col => col.Index > currentIndex).ToList();
					if (!colsAfterSelected.Any())
					{
						return;
					}

					if (colsAfterSelected.Aggregate(Designer.DesignerCultureService.ZeroLength, (current, col) => Length.Add(col.Width - threshold, current)).ToTwips() < increase)
					{
						return;
					}

					foreach (var column in SelectedColumns)
					{
						column.Width += widthIncrease;
					}

					foreach (var column in colsAfterSelected)
					{
						if (increase <= 0)
						{
							break;
						}
						var minSize = GetMinWidth(column, threshold);
						var diffSize = (column.Width - minSize).ToTwips();
						if (diffSize >= increase)
						{
							column.Width -= Length.FromTwips(increase, widthIncrease.OriginalUnit);
							increase = 0;
						}
						else
						{
							column.Width -= Length.FromTwips(diffSize, widthIncrease.OriginalUnit);
							increase -= diffSize;
						}
					}
				}

				if (SelectionHelper != null)
					SelectionHelper.UpdateMatrix(this);
				ReDraw();

				return;
			}

			foreach (var column in SelectedColumns)
			{
				var newSize = column.Width + widthIncrease;
				var minSize = GetMinWidth(column, threshold);
				column.Width = newSize < minSize ? minSize : newSize;
			}

			Designer.Size = Designer.ConversionService.ToDisplaySize(Columns.Aggregate(Designer.DesignerCultureService.ZeroLength, (current, column) => Length.Add(column.Width, current)), Designer.ComponentHeight);
		}

		/// <summary>
		/// Resizes the specified column.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <param name="widthIncrease">The width increase.</param>
		/// <param name="minColumnSize">The minimum column size.</param>
		public void ResizeColumn(TxColumn column, Length widthIncrease, Length minColumnSize)
		{
			// Changes one column, clamped like ResizeRow; the designer size is left as it is.
			var threshold = minColumnSize > Designer.DesignerCultureService.GridUIMinCellSize.Width ? minColumnSize : Designer.DesignerCultureService.GridUIMinCellSize.Width;
			var newMinSize = GetMinWidth(column, threshold);

			var newSize = column.Width + widthIncrease;
			column.Width = newSize < newMinSize ? newMinSize : newSize;
		}

		/// <summary>
		/// Ignored while InitSize is set. A free tablix converts the designer's display size to
		/// lengths in the item's units, rescales without snapping and realigns the cell designers;
		/// during undo it skips that step. Inside a grid the tablix takes its parent cell's size
		/// and rescales with the sizing increment. Every path that gets past InitSize then
		/// refreshes the selection matrix and repaints.
		/// </summary>
		private void DesignerSizeChangedHandler(object sender, EventArgs e)
		{
			if (InitSize)
			{
				return;
			}

			LastResizeBounds = Rectangle.Empty;

			if (!IsParentGrid && !Designer.UndoService.UndoInProgress)
			{
				Resize(new DesignSize(Length.FromTwips(ConversionService.XToDesignTwips(Designer.Width), Designer.ReportItem.Width.OriginalUnit), Length.FromTwips(ConversionService.YToDesignTwips(Designer.Height), Designer.ReportItem.Height.OriginalUnit)));
				foreach (var cell in Cells)
				{
					Designer.FixCellDesignerBounds(cell);
				}
			}
			else if (IsParentGrid)
			{
				Length parentHeight, parentWidth;
				Designer.GetParentCellSize(out parentWidth, out parentHeight);
				Designer.ReportItem.Width = parentWidth;
				Designer.ReportItem.Height = parentHeight;
				FinishResize(new DesignSize(parentWidth, parentHeight));
				Designer.FixDesignerBounds();
			}

			if (SelectionHelper != null)
				SelectionHelper.UpdateMatrix(this);
			ReDraw();
		}

		/// <summary>
		/// Evens out the selected sizable rows while keeping their total height. Each row starts at
		/// its minimum, and grid-minimum steps go to whichever row is currently smallest, for
		/// ceil(spare / step) steps. The last step may overshoot: a positive leftover goes to the
		/// smallest row and a negative one to the row with the smallest minimum. Example: 5760
		/// twips over two rows with a 360 minimum and a 360 step takes 14 steps and ends at 2880
		/// each.
		/// </summary>
		public void DistributeRowsEvenly()
		{
			var rows = SelectedRows.Where(CanSizeRow).ToList();
			if (rows.Count <= 1)
				return;

			using (new ComponentUpdate(Designer.Component))
			{
				var sumHeights = rows.Sum(x => x.Height.ToTwips());

				var minHeights = rows.Select(x => GetMinHeight(x)).ToList();
				var currHeights = new List<Length>(minHeights); // copy
				var remains = sumHeights - currHeights.Sum(x => x.ToTwips());

				var minHeightRow = Designer.DesignerCultureService.GridUIMinCellSize.Height;
				var roundingSteps = (int)Math.Ceiling(remains / (float)minHeightRow.ToTwips());
				for (int i = 0; i < roundingSteps; ++i)
				{
					var minIndex = currHeights.IndexOf(currHeights.Min());
					currHeights[minIndex] += Length.FromTwips(minHeightRow.ToTwips(), currHeights[minIndex].OriginalUnit);
				}

				// remains rounding
				var remainHeight = sumHeights - currHeights.Sum(x => x.ToTwips());
				if (remainHeight != 0)
				{
					var indexToChange = remainHeight > 0 ? currHeights.IndexOf(currHeights.Min()) : minHeights.IndexOf(minHeights.Min());
					currHeights[indexToChange] += Length.FromTwips(remainHeight, currHeights[indexToChange].OriginalUnit);
				}

				for (int i = 0; i < rows.Count; i++)
					rows[i].Height = currHeights[i];

				Designer.SyncSizesWithViewModel();
			}
		}

		/// <summary>
		/// Column counterpart of DistributeRowsEvenly, using widths and column minimums.
		/// </summary>
		public void DistributeColumnsEvenly()
		{
			var columns = SelectedColumns.Where(CanSizeColumn).ToList();
			if (columns.Count <= 1)
				return;

			using (new ComponentUpdate(Designer.Component))
			{
				var sumWidths = columns.Sum(x => x.Width.ToTwips());

				var minWidths = columns.Select(x => GetMinWidth(x)).ToList();
				var currWidths = new List<Length>(minWidths); // copy
				var remains = sumWidths - currWidths.Sum(x => x.ToTwips());

				var minWidthCol = Designer.DesignerCultureService.GridUIMinCellSize.Width;
				var roundingSteps = (int)Math.Ceiling(remains / (float)minWidthCol.ToTwips());
				for (int i = 0; i < roundingSteps; ++i)
				{
					var minIndex = currWidths.IndexOf(currWidths.Min());
					currWidths[minIndex] += Length.FromTwips(minWidthCol.ToTwips(), currWidths[minIndex].OriginalUnit);
				}

				// remains rounding
				var remainWidth = sumWidths - currWidths.Sum(x => x.ToTwips());
				if (remainWidth != 0)
				{
					var indexToChange = remainWidth > 0 ? currWidths.IndexOf(currWidths.Min()) : minWidths.IndexOf(minWidths.Min());
					currWidths[indexToChange] += Length.FromTwips(remainWidth, currWidths[indexToChange].OriginalUnit);
				}

				for (int i = 0; i < columns.Count; i++)
					columns[i].Width = currWidths[i];

				Designer.SyncSizesWithViewModel();
			}
		}

		/// <summary>
		/// Replaces the item in a cell. It fails for a null cell, a cell without a designer, or a
		/// line item, or when a layout-changing notification for the add or the delete is refused.
		/// The old item is deselected before the swap. Afterwards the new designer joins the
		/// default adorner behind the tablix glyph, layout-changed events fire for delete and then
		/// add, the cell is repainted and the new item is selected.
		/// </summary>
		public bool AssignReportItemToCell(ReportItem item, TxCell cell)
		{
			if (cell == null)
			{
				return false;
			}

			var itemDesigner = cell.ReportItemDesigner;
			if (itemDesigner == null)
			{
				return false;
			}

			if (item is Line)
			{
				Trace.TraceError("Can't assign line item to the grid cells");
				return false;
			}

			if (!Designer.RaiseLayoutChanging(LayoutChangeType.ControlAdd, item.Name, item))
			{
				return false;
			}
			if (!Designer.RaiseLayoutChanging(LayoutChangeType.ControlDelete, itemDesigner.ReportItem.Name))
			{
				return false;
			}

			if (Designer.SelectionService.GetComponentSelected(itemDesigner.ReportItem))
			{
				Designer.SelectionService.SetSelectedComponents(null);
			}


			if (!Designer.AssignReportItemToCell(item, cell))
			{
				Trace.TraceError("Can't assign item {0} to cell", Convert.ToString(item));
				return false;
			}

			// Read again because the assignment gives the cell a new designer.
			itemDesigner = cell.ReportItemDesigner;
			Designer.BehaviorService.AddToDefaultAdorner(itemDesigner);
			Designer.FixCellDesignerBounds(cell);
			itemDesigner.UpdateGrid();
			Designer.BehaviorService.SendGlyphToBack(itemDesigner.ControlGlyph, Glyph);
			Designer.RaiseLayoutChanged(LayoutChangeType.ControlDelete);
			Designer.RaiseLayoutChanged(LayoutChangeType.ControlAdd);
			Designer.BehaviorService.Invalidate(GetCellBounds(cell));
			Designer.SelectionService.SetSelectedComponents(new IComponent[] { item }, SelectionTypes.Replace);

			return true;
		}

		/// <summary>
		/// Returns bounds in display units relative to the tablix. x and y sum the columns and rows
		/// before the cell, and width and height sum those it spans; a null cell gives an empty
		/// rectangle. Example: a cell at column 2 with ColSpan 2 starts after columns 0..1 and
		/// covers columns 2..3.
		/// </summary>
		public Rectangle GetCellBounds(TxCell cell)
		{
			return new Rectangle(cell == null ? 0 : GetColumnIntervalWidth(0, cell.Column.Index - 1), cell == null ? 0 : GetRowIntervalHeight(0, cell.Row.Index - 1), cell == null ? 0 : GetColumnIntervalWidth(cell.Column.Index, cell.Column.Index + cell.ColSpan - 1), cell == null ? 0 : GetRowIntervalHeight(cell.Row.Index, cell.Row.Index + cell.RowSpan - 1));
		}

		/// <summary>
		/// Hit-tests the control glyph bounds of each cell's item; the first match in list order
		/// wins.
		/// </summary>
		public TxCell GetCellFromPoint(Point point)
		{
			return Cells.FirstOrDefault(cell => cell != null && cell.ReportItemDesigner != null && cell.ReportItemDesigner.ControlGlyph != null && cell.ReportItemDesigner.ControlGlyph.Bounds.Contains(point));
		}

		public TxCell GetCellForGlyph(Glyph glyph)
		{
			return glyph.ComponentDesigner != null ? Cells.FirstOrDefault(cell => cell.ReportItemDesigner != null && glyph.ComponentDesigner == cell.ReportItemDesigner) : null;
		}

		/// <summary>
		/// Creates an item at the origin, sized to the cell's span or, when cell is null, to the
		/// designer's preferred size, then applies the designer's defaults. Text boxes in body
		/// cells also get the AutoMerge shadow property. Returns null when the host, the item or
		/// its designer cannot be obtained.
		/// </summary>
		public ReportItem CreateCellItem(Type type, TxCell cell)
		{
			var designerHost = Designer.Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost == null)
			{
				return null;
			}

			var item = Utils.CreateReportItem(designerHost, type);
			if (item == null)
			{
				return null;
			}

			item.Left = Designer.DesignerCultureService.ZeroLength;
			item.Top = Designer.DesignerCultureService.ZeroLength;

			var designer = designerHost.GetDesigner(item) as ReportItemDesigner;
			if (designer == null)
			{
				return null;
			}

			DesignSize size = cell != null ? new DesignSize(GetColumnIntervalLength(cell.StartColumnIndex, cell.EndColumnIndex), GetRowIntervalLength(cell.StartRowIndex, cell.EndRowIndex)) : designer.GetPreferableComponentSize();
			item.Width = size.Width;
			item.Height = size.Height;

			designer.InitializeComponentDefaults();

			if (cell != null && cell.BodyCell != null && type == typeof(TextBox))
			{
				var autoMergeDescriptor = cell.BodyCell.AutoMergeProperty;
				if (autoMergeDescriptor != null)
				{
					designer.ShadowProperties[autoMergeDescriptor.Name] = autoMergeDescriptor;
				}
			}
			return item;
		}

		/// <summary>
		/// ReDraw refreshes the tablix glyph layout and then repaints, while Invalidate only
		/// repaints.
		/// </summary>
		private void ReDraw()
		{
			Glyph.Update();
			Invalidate();
		}

		private void Invalidate()
		{
			Designer.BehaviorService.Invalidate();
		}

		public Length DefaultCellWidth => Designer.DesignerCultureService.MatrixCellDefaultWidth;
		public Length DefaultCellHeight => Designer.DesignerCultureService.MatrixCellDefaultHeight;

		/// <summary>
		/// The header strip sizes grow with group nesting but never go below the adorner's
		/// minimums.
		/// </summary>
		public int GetHeaderHeight()
		{
			return Math.Max(CalcHeaderGroupsTreeSize(ColGroups), TxHeaderAdorner.MinHeaderHeight);
		}

		public int GetHeaderWidth()
		{
			return Math.Max(CalcHeaderGroupsTreeSize(RowGroups), TxHeaderAdorner.MinHeaderWidth);
		}

		public int GetHeaderGroupsTop()
		{
			return GetHeaderGroupsStartPos(CalcHeaderGroupsTreeSize(ColGroups), TxHeaderAdorner.MinHeaderHeight);
		}

		public int GetHeaderGroupsLeft()
		{
			return GetHeaderGroupsStartPos(CalcHeaderGroupsTreeSize(RowGroups), TxHeaderAdorner.MinHeaderWidth);
		}

		/// <summary>
		/// Each nesting level takes 3 units, plus a fixed 4. Example: groups at depths 0 and 1 give
		/// 2 levels and 2 * 3 + 4 = 10; no groups gives 0.
		/// </summary>
		private int CalcHeaderGroupsTreeSize(IEnumerable<TxGroup> groups)
		{
			IList<TxGroup> groupsList = groups as IList<TxGroup> ?? groups.ToList();
			if (groups == null || !groupsList.Any())
				return 0;

			var groupsTreeRows = groupsList.Max(x => x.Depth) + 1;
			return groupsTreeRows * 3 + 4;
		}

		/// <summary>
		/// A tree smaller than the minimum strip is centred in it, and a 2-unit margin is added.
		/// Example: a tree of 10 in a minimum of 16 starts at 3 + 2 = 5.
		/// </summary>
		private int GetHeaderGroupsStartPos(int groupsTreeSize, int minSize)
		{
			return (groupsTreeSize < minSize ? (minSize - groupsTreeSize) / 2 : 0) + 2;
		}

		/// <summary>
		/// Builds a name from the tablix name, either "ColumnGroup"/"RowGroup" or the given label,
		/// and a number. The number goes up until no group of that kind already uses the name;
		/// nameExist is true once the name is free. Numbering starts at the group count without a
		/// label and at 1 with one. Example: tablix T with two row groups tries T_RowGroup2 first.
		/// </summary>
		public string GenerateGroupName(bool isColumnGroup = false, string labelGroup = null)
		{
			var i = 1;
			if (string.IsNullOrEmpty(labelGroup))
			{
				i = isColumnGroup ? ColGroups.Count : RowGroups.Count;
			}
			var nameExist = false;
			var groupName = "";
			while (!nameExist)
			{
				var tablix = (GrapeCity.QuaveRen.PageReportModel.Tablix)Designer.Component;
				if (string.IsNullOrEmpty(labelGroup))
				{
					groupName = $"{tablix.Name}_{(isColumnGroup ? "Column" : "Row")}Group{i}";
				}
				else
				{
					groupName = $"{tablix.Name}_{labelGroup}{i}";
				}
				nameExist = isColumnGroup ? ColGroups.All(group => group.Member.Component.Grouping.Name != groupName) : RowGroups.All(group => group.Member.Component.Grouping.Name != groupName);
				i++;
			}

			return groupName;
		}

		/// <summary>
		/// Reports item designers added as child controls to the notification service.
		/// </summary>
		private void DesignerControlAddedHandler(object sender, ControlEventArgs e)
		{
			var reportItemDesigner = e.Control as ReportItemDesigner;
			if (reportItemDesigner == null)
			{
				return;
			}

			NotificationService.OnComponentAdded(Designer, reportItemDesigner.ReportItem);
		}

		/// <summary>
		/// Detaches a removed item designer from the default adorner so that its glyph no longer
		/// paints.
		/// </summary>
		private void DesignerControlRemovedHandler(object sender, ControlEventArgs e)
		{
			var reportItemDesigner = e.Control as ReportItemDesigner;
			if (reportItemDesigner == null)
			{
				return;
			}

			reportItemDesigner.BehaviorService.RemoveFromDefaultAdorner(reportItemDesigner);
		}

		/// <summary>
		/// Undoes the constructor's wiring, hides the adorners and removes the glyphs, and runs
		/// only once.
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed)
				return;

			HideAllAdorners();
			Designer.ControlRemoved -= DesignerControlRemovedHandler;
			Designer.ControlAdded -= DesignerControlAddedHandler;
			Designer.SizeChanged -= DesignerSizeChangedHandler;

			if (NotificationService != null)
			{
				NotificationService.SelectionChanged -= SelectionChangedCallback;
			}

			Designer.BehaviorService.RemoveGlyph(_glyph);

			if (_fixedSizeGlyph != null)
				Designer.BehaviorService.RemoveGlyph(_fixedSizeGlyph);

			_isDisposed = true;
		}
	}
}
