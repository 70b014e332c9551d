/*
 * Routes mouse and drag-and-drop input on a grid-style list designer to its cells, which
 * GridViewModel finds from a point. OnDragOver checks each drop target and stores a DragDropInfo;
 * OnDragDrop then runs DropItemToCell. That method binds data to an existing text cell,
 * deserializes a library item, creates a new cell item, or moves or copies an existing report item
 * into the cell through AssignReportItemToCell. Mouse down and mouse move keep a rectangular
 * multi-cell selection anchored at _startCell that grows to cover spanning cells. Mouse move also
 * resizes the selected rows or columns while a header glyph is dragged.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Adorners.GridHeaderAdorner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Adorners;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid
{
	using CellRange = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models.CellRange;
	using Cell = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models.Cell;
	/// <summary>
	/// Attached to the grid's glyphs; mouse and drag events that land on a cell are either handled
	/// here or passed on to that cell's own control glyph behavior.
	/// </summary>
	internal class GridBehavior : DefaultControlBehavior
	{
		/// <summary>
		/// Gives cell hit-testing, cell assignment, row and column resizing, and access to the
		/// owning ListDesigner.
		/// </summary>
		private GridViewModel _viewModel;
		/// <summary>
		/// Anchor of the range selection: set by a left click without Shift, or by a Shift click
		/// when no anchor exists yet.
		/// </summary>
		private Cell _startCell;
		/// <summary>
		/// Cell under the pointer at the last mouse move, used to spot entry into a new cell and to
		/// send leave notifications; OnMouseLeave clears it.
		/// </summary>
		private Cell _lastCell;
		/// <summary>
		/// Selection taken at the end of the last left mouse down, used as the starting list for
		/// Shift-drag selection.
		/// </summary>
		private List<object> _prevSelectedCells;

		public GridBehavior(GridViewModel viewModel)
		{
			this._viewModel = viewModel;
		}

		public override void OnDragDrop(Glyph glyph, DragEventArgs e)
		{
			DragDropInfo dragDrop = DragDrop;
			// Goes to the base drop unless this is a tracked move drag whose data allows Move or
			// Copy.
			if (!dragDrop.Dragging || !TrackingInfo.TrackMove || e == null || e.Data == null || (e.AllowedEffect & (DragDropEffects.Move | DragDropEffects.Copy)) == 0)
			{
				base.OnDragDrop(glyph, e);
				return;
			}
			if (!(glyph is ListDesigner.ListBodyGlyph))
			{
				base.OnDragDrop(glyph, e);
				return;
			}
			// ProcessingMove stays set only for the length of the drop; the finally resets it even
			// if DropItemToCell throws.
			ProcessingMove = true;
			try
			{
				// Rebuilt from the drop event so that the location and effects read by
				// DropItemToCell belong to the final drop point.
				DragDrop = new DragDropInfo(this, glyph, e, false);
				DropItemToCell();
			}
			finally
			{
				ProcessingMove = false;
			}
			// Tracking and drag state are reset after the drop so the next drag starts empty.
			TrackingInfo = new MouseTrackingInfo();
			dragDrop = default(DragDropInfo);
			DragDrop = dragDrop;
		}

		public override void OnDragOver(Glyph glyph, DragEventArgs e)
		{
			if (e == null)
			{
				return;
			}
			// Any drag outside the list body, or one that is not move-tracked, is refused with no
			// effect.
			if (!TrackingInfo.TrackMove || !(glyph is ListDesigner.ListBodyGlyph) || e.Data == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			DragDropInfo newDragDrop = new DragDropInfo(this, glyph, e, false);
			Cell cell = _viewModel.GetCellFromPoint(newDragDrop.Location);
			// Refused when no cell is under the point, or when plain data (not glyphs) is dragged
			// and the container will not accept it.
			if (cell == null || newDragDrop.Glyphs == null && !newDragDrop.CanContainerAccept(true))
			{
				e.Effect = DragDropEffects.None;
				return;
			}
			ReportItemDesigner reportItemDesigner = cell.ReportItemDesigner;
			if (newDragDrop.Glyphs != null)
			{
				// A drag of several glyphs is accepted only over a cell whose designer is
				// composite; a single glyph can drop on any cell.
				if (!(reportItemDesigner is IReportItemCompositeDesigner) && newDragDrop.Glyphs.Count > 1)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
			}
			else if (newDragDrop.DataObjectNavigator != null && reportItemDesigner != null)
			{
				// Dragging data over a cell makes that cell's component the logical selection,
				// marking the target while the drag goes on.
				_viewModel.Designer.SelectionService.LogicalSelection = reportItemDesigner.Component;
			}
			// Stored so that DropItemToCell reads this target and effect when the drop happens.
			DragDrop = newDragDrop;
			e.Effect = DragDrop.Effects;
		}

		/// <summary>
		/// Does the drop. Each early return leaves the grid unchanged. Of the paths that change it,
		/// the data-binding and library paths return early, and only the item path ends by
		/// selecting the placed item.
		/// </summary>
		private void DropItemToCell()
		{
			DragDropInfo dragDrop = DragDrop;
			if (!dragDrop.Dragging)
			{
				return;
			}
			dragDrop = DragDrop;
			if (dragDrop.Effects == DragDropEffects.None)
			{
				return;
			}
			dragDrop = DragDrop;
			if (dragDrop.BehaviorService == null)
			{
				return;
			}
			dragDrop = DragDrop;
			// Only single-glyph drags go on; multi-glyph drops are ignored here.
			if (dragDrop.Glyphs != null)
			{
				dragDrop = DragDrop;
				if (dragDrop.Glyphs.Count != 1)
				{
					return;
				}
			}
			Cell cellFromPoint = _viewModel.GetCellFromPoint(DragDrop.Location);
			if (cellFromPoint == null)
			{
				return;
			}
			dragDrop = DragDrop;
			// Image data wins: data that suits an image is never also treated as report data.
			bool isImageData = Utils.IsDataSuitableForImage(dragDrop.DataObjectNavigator);
			dragDrop = DragDrop;
			bool isReportData = !isImageData && dragDrop.DataObjectNavigator != null && dragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData;
			// Report data dropped on an existing text cell binds to that cell and does not replace
			// its item.
			if (isReportData && cellFromPoint.ReportItemDesigner is TextItemDesigner)
			{
				bool bindingAdjusted = false;
				dragDrop = DragDrop;
				object droppedObject = dragDrop.DataObjectNavigator.GetObject();
				// For a Report or parameter collection, AdjustDataBinding is tried first;
				// AssignDataToCell runs only when it returns false.
				if (droppedObject is Report || droppedObject is ReportParameterCollection)
				{
					ReportItemDesigner item = cellFromPoint.ReportItemDesigner;
					dragDrop = DragDrop;
					bindingAdjusted = Utils.AdjustDataBinding(item, dragDrop.DataObjectNavigator);
				}
				if (!bindingAdjusted)
				{
					GridViewModel viewModel = _viewModel;
					dragDrop = DragDrop;
					viewModel.AssignDataToCell(dragDrop.DataObjectNavigator, cellFromPoint);
				}
				_viewModel.Designer.Focus();
				if (_viewModel.Designer.SelectionService != null)
				{
					_viewModel.Designer.SelectionService.SetSelectedComponents(new object[1]
					{
						cellFromPoint.ReportItem
					}, SelectionTypes.Replace);
				}
				return;
			}
			// From here a report item is gathered from one of three places: the dragged glyph's
			// component, a deserialized library item, or a newly created cell item.
			ReportItem reportItem = null;
			IDesignerHost host = _viewModel.Designer.Host;
			if (host == null)
			{
				return;
			}
			dragDrop = DragDrop;
			if (dragDrop.Glyphs != null)
			{
				object component = dragDrop.Glyphs[0].Component;
				reportItem = (component as ReportItem);
			}
			else
			{
				dragDrop = DragDrop;
				if (dragDrop.DataObjectNavigator != null && dragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem)
				{
					// The library path wraps its changes in a ComponentUpdate on the list
					// designer, disposed in the finally. It deserializes the item, renaming it
					// recursively against the report definition and host container, adds its
					// dependencies, and assigns it to the cell.
					ComponentUpdate componentUpdate = new ComponentUpdate(_viewModel.Designer.Component);
					try
					{
						dragDrop = DragDrop;
						PageReportItem pageReportItem = (PageReportItem)dragDrop.DataObjectNavigator.SerializedData;
						PageReport reportDefinition = Utils.GetReportDefinition(_viewModel.Designer.ReportItem);
						ReportItem libraryItem = pageReportItem.Data.Deserialize(host, delegate (ReportItem ri)
						{
							ReportsLibraryHelper.RenameRecursively(ri, reportDefinition, host.Container);
						});
						dragDrop = DragDrop;
						PageReportExtension.AddDependencies(reportDefinition, (PageReportItem)dragDrop.DataObjectNavigator.SerializedData, libraryItem);
						AssignReportItemToCell(libraryItem, cellFromPoint);
						// A remote library item gives its server Uri to a report that is not yet a
						// server report.
						if (pageReportItem.IsRemote && !reportDefinition.Report.IsServerReport())
						{
							reportDefinition.Report.SetReportServerUri(pageReportItem.ServerUri);
						}
					}
					finally
					{
						if (componentUpdate != null)
						{
							((IDisposable)componentUpdate).Dispose();
						}
					}
					_viewModel.Update(true);
					return;
				}
				dragDrop = DragDrop;
				// The ReportItem category creates an item of the dragged type; image data creates
				// an Image and report data a TextBox, and both get their data bound after
				// assignment.
				if (dragDrop.DataObjectNavigator != null && dragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportItem)
				{
					GridViewModel viewModel2 = _viewModel;
					dragDrop = DragDrop;
					reportItem = viewModel2.CreateCellItem(dragDrop.DataObjectNavigator.ObjectType, cellFromPoint);
				}
				else if (isImageData)
				{
					reportItem = _viewModel.CreateCellItem(typeof(GrapeCity.QuaveRen.PageReportModel.Image), cellFromPoint);
				}
				else if (isReportData)
				{
					reportItem = _viewModel.CreateCellItem(typeof(GrapeCity.QuaveRen.PageReportModel.TextBox), cellFromPoint);
				}
			}
			// An unknown category, or a glyph component that is not a ReportItem, leaves nothing
			// to place.
			if (reportItem == null)
			{
				return;
			}
			IReportItemCompositeDesigner reportItemCompositeDesigner = null;
			System.Drawing.Rectangle rectangle = default(System.Drawing.Rectangle);
			bool removedFromContainer = false;
			SerializedLocalizationResources serializedLocalizationResources = null;
			Dictionary<string, ReportItem> itemsMapForLocalizationResources = null;
			ReportItem targetItem;
			dragDrop = DragDrop;
			// Move path: the old bounds are grown by the selection frame size plus 2 pixels so
			// that invalidation also clears the frame. The item is taken from its container, or
			// from the page's parent when it sits on a Page. It aborts before any change if that
			// container has no composite designer.
			if (dragDrop.MoveOrCopy)
			{
				dragDrop = DragDrop;
				rectangle = dragDrop.Glyphs[0].Bounds;
				rectangle.Inflate(ControlBodyGlyph.SelectionFrameSize.Width + 2, ControlBodyGlyph.SelectionFrameSize.Height + 2);
				targetItem = reportItem;
				IReportComponentContainer container = (reportItem.Parent is Page) ? reportItem.Parent.Parent : reportItem.Parent;
				reportItemCompositeDesigner = (host.GetDesigner(container) as IReportItemCompositeDesigner);
				if (reportItemCompositeDesigner == null)
				{
					return;
				}
			}
			else
			{
				dragDrop = DragDrop;
				if (dragDrop.Glyphs != null)
				{
					// Copy path for a dragged glyph: a recursive copy is placed, so the source
					// stays where it is.
					if ((targetItem = Utils.CopyItemRecursively(reportItem)) == null)
					{
						return;
					}
				}
				else
				{
					targetItem = reportItem;
				}
			}
			// A ComponentUpdate is opened only for a sited item, since newly copied items may have
			// no site.
			ComponentUpdate componentUpdate2 = (targetItem.Site != null) ? new ComponentUpdate(targetItem) : null;
			try
			{
				dragDrop = DragDrop;
				if (dragDrop.MoveOrCopy)
				{
					// Localization resources are captured before the item leaves its container,
					// and are applied again only once the assignment succeeds.
					serializedLocalizationResources = Utils.GetSerializedLocalizationResources(reportItem);
					itemsMapForLocalizationResources = Utils.GetItemsMapForLocalizationResources(serializedLocalizationResources, targetItem);
					IReportItemContainerDesigner reportItemContainerDesigner = reportItemCompositeDesigner as IReportItemContainerDesigner;
					// Removes the item through the container's Designers collection when it has
					// one, and otherwise through Delete on the composite designer.
					if (reportItemContainerDesigner != null && reportItemContainerDesigner.Designers != null)
					{
						reportItemContainerDesigner.Designers.Remove(reportItem);
					}
					else
					{
						reportItemCompositeDesigner.Delete(reportItem);
					}
					removedFromContainer = true;
					_viewModel.Designer.BehaviorService.Invalidate(rectangle);
				}
				using (new ComponentUpdate(_viewModel.Designer.Component))
				{
					// If the assignment fails after a move, the removed item is destroyed
					// recursively so that nothing is left detached from every container.
					if (!AssignReportItemToCell(targetItem, cellFromPoint))
					{
						if (removedFromContainer)
						{
							Utils.DestroyRecursively(host, reportItem, null, true);
						}
						Trace.TraceError("Can't assign item {0} to cell", Convert.ToString(reportItem));
						return;
					}
					dragDrop = DragDrop;
					if (dragDrop.MoveOrCopy)
					{
						Utils.ApplyLocalizationResources(serializedLocalizationResources, targetItem, itemsMapForLocalizationResources);
					}
					// Runs only after a successful assignment, bringing the view model in line
					// with the changed grid.
					_viewModel.SyncWithGridModel();
				}
			}
			finally
			{
				if (componentUpdate2 != null)
				{
					((IDisposable)componentUpdate2).Dispose();
				}
			}
			// Image and text items created from data get that data bound once they are in the
			// cell.
			if (isImageData || isReportData)
			{
				GridViewModel viewModel3 = _viewModel;
				dragDrop = DragDrop;
				viewModel3.AssignDataToCell(dragDrop.DataObjectNavigator, cellFromPoint);
			}
			_viewModel.Invalidate();
			_viewModel.FixDesignerBounds();
			_viewModel.Designer.Focus();
			if (_viewModel.Designer.SelectionService != null)
			{
				_viewModel.Designer.SelectionService.SetSelectedComponents(new object[1]
				{
					targetItem
				}, SelectionTypes.Replace);
			}
		}

		/// <summary>
		/// The modifier tests use equality, so Shift+Ctrl counts as neither key. A plain left click
		/// re-anchors and selects the clicked cell's item. A Shift click selects the range from the
		/// anchor, replacing the selection. A Ctrl click re-anchors but keeps the selection.
		/// </summary>
		public override bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc)
		{
			bool shiftKey = (Control.ModifierKeys == Keys.Shift);
			bool controlKey = (Control.ModifierKeys == Keys.Control);
			Cell cellFromPoint = _viewModel.GetCellFromPoint(mouseLoc);
			if (button == MouseButtons.Left)
			{
				if (!shiftKey || _startCell == null)
				{
					_startCell = cellFromPoint;
				}
				if (shiftKey)
				{
					_viewModel.Designer.SelectionService.SetSelectedComponents(GetIntermediateCells(_startCell, cellFromPoint, new List<object>()), SelectionTypes.Replace);
				}
				if (!controlKey && !shiftKey)
				{
					Cell startCell = _startCell;
					if (startCell != null)
					{
						_viewModel.Designer.SelectionService.SetSelectedComponents(new object[1]
						{
							startCell.ReportItemDesigner.ReportItem
						});
					}
				}
				// The snapshot is taken after the selection above changes, so a later Shift-drag
				// extends the current selection.
				_prevSelectedCells = _viewModel.Designer.SelectionService.GetSelectedComponents().Cast<object>().ToList();
			}
			if (cellFromPoint != null)
			{
				ReportItemDesigner reportItemDesigner = cellFromPoint.ReportItemDesigner;
				ReportItemDesigner reportItemDesigner2 = reportItemDesigner;
				if (reportItemDesigner != null)
				{
					if (reportItemDesigner2.ControlGlyph != null)
					{
						if (reportItemDesigner2.ControlGlyph.Behavior != null)
						{
							// Clicks go on to the cell's own behavior, except for cells holding
							// nested grid, tablix or list designers, which fall through to the
							// base handler.
							if (!(reportItemDesigner2.ControlGlyph.ComponentDesigner is IGridUIAdapter) && !(reportItemDesigner2.ControlGlyph.ComponentDesigner is TablixDesigner) && !(reportItemDesigner2.ControlGlyph.ComponentDesigner is ListDesigner))
							{
								return reportItemDesigner2.ControlGlyph.Behavior.OnMouseDown(reportItemDesigner2.ControlGlyph, button, mouseLoc);
							}
						}
					}
				}
			}
			return base.OnMouseDown(g, button, mouseLoc);
		}

		public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLoc)
		{
			ICoreSelectionTrackService selectionService = _viewModel.Designer.SelectionService;
			Cell cellFromPoint = _viewModel.GetCellFromPoint(mouseLoc);
			// Cell logic runs only when the pointer enters a different cell; staying inside the
			// same cell skips straight to the resize check.
			if (cellFromPoint != null && cellFromPoint != _lastCell)
			{
				if (MouseButtons.Left == button && _startCell != null)
				{
					// A left drag selects the range from the anchor. With Shift, the range is
					// appended to the snapshot list itself, because GetIntermediateCells adds to
					// the list it is given.
					selectionService.SetSelectedComponents(GetIntermediateCells(_startCell, cellFromPoint, (Control.ModifierKeys == Keys.Shift && _prevSelectedCells != null) ? _prevSelectedCells : new List<object>()), SelectionTypes.Replace);
					_lastCell = cellFromPoint;
					return true;
				}
				// During a hover that is not a drag, the leave and enter notifications go only to
				// field-selector designers.
				if (_lastCell != null && _lastCell.ReportItemDesigner is IFieldSelectorDesigner)
				{
					_lastCell.ReportItemDesigner.ControlGlyph.Behavior.OnMouseLeave(glyph);
				}
				ReportItemDesigner reportItemDesigner = cellFromPoint.ReportItemDesigner;
				if (reportItemDesigner is IFieldSelectorDesigner)
				{
					reportItemDesigner.ControlGlyph.Behavior.OnMouseEnter(glyph);
				}
				_lastCell = cellFromPoint;
			}
			// Checked on every move, because resizing depends on size tracking and not on which
			// cell is under the pointer.
			if (ResizeColumnRow(glyph))
			{
				return true;
			}
			return base.OnMouseMove(glyph, button, mouseLoc);
		}

		public override bool OnMouseLeave(Glyph glyph)
		{
			// The field selector of the last hovered cell is hidden before every cell's control
			// glyph gets a leave notification.
			if (_lastCell != null && _lastCell.ReportItemDesigner is IFieldSelectorDesigner)
			{
				((IFieldSelectorDesigner)_lastCell.ReportItemDesigner).ShowFieldSelector = false;
			}
			_lastCell = null;
			foreach (Cell cell in _viewModel.Cells)
			{
				if (cell != null)
				{
					ReportItemDesigner reportItemDesigner = cell.ReportItemDesigner;
					if (reportItemDesigner != null)
					{
						if (reportItemDesigner.ControlGlyph != null)
						{
							reportItemDesigner.ControlGlyph.Behavior.OnMouseLeave(glyph);
						}
					}
				}
			}
			return base.OnMouseLeave(glyph);
		}

		/// <summary>
		/// Only while size tracking: a row header glyph resizes rows and a column header glyph
		/// resizes columns; any other glyph returns false.
		/// </summary>
		private bool ResizeColumnRow(Glyph glyph)
		{
			if (!TrackingInfo.TrackSize)
			{
				return false;
			}
			bool isRowsHeader = glyph is GridHeaderRowsGlyph;
			bool isColumnsHeader = glyph is GridHeaderColumnsGlyph;
			if (isRowsHeader)
			{
				return ResizeRow(glyph);
			}
			if (isColumnsHeader)
			{
				return ResizeColumn(glyph);
			}
			return false;
		}

		private bool ResizeRow(Glyph glyph)
		{
			if (!TrackingInfo.TrackSize || glyph == null || _viewModel.SelectedRows == null || _viewModel.SelectedRows.Count == 0)
			{
				return false;
			}
			ListDesigner listDesigner = _viewModel.Designer;
			ConversionService conversionService = Utils.GetService<ConversionService>(glyph.Component.Site, "Unable to retrieve ConversionService");
			IDesignSurfaceConstraintsService constraintsService = Utils.GetService<IDesignSurfaceConstraintsService>(glyph.Component.Site, "Unable to retrieve SizeMoveLayer");
			// Inside a parent grid with a stored LastResizeBounds, the height is measured against
			// the bounds of the previous move, so each move applies only its own increment.
			System.Drawing.Rectangle rectangle = (listDesigner.IsParentGrid && !_viewModel.LastResizeBounds.IsEmpty) ? _viewModel.LastResizeBounds : _viewModel.Glyph.ControlBounds;
			System.Drawing.Rectangle newBounds = TrackingInfo.GetNewBounds(_viewModel.Glyph, conversionService.ToDisplaySize(constraintsService.ConstrainedDelta));
			// A zero change still returns true, so the move counts as handled and the base handler
			// does not run.
			int sizeDelta = newBounds.Height - rectangle.Height;
			if (sizeDelta == 0)
			{
				return true;
			}
			Length minimalSizingIncrement = listDesigner.ReportDesigner.MinimalSizingIncrement;
			// The change is split evenly across the selected rows with integer division. For
			// example, growing from 100 to 131 pixels with 3 rows selected gives 31 / 3 = 10
			// pixels per row; the remainder is dropped. The per-row value is then turned into a
			// design length in the unit of the component height.
			int y = sizeDelta / _viewModel.SelectedRows.Count;
			Length delta = listDesigner.ConversionService.YToDesignLength(y, listDesigner.ComponentHeight.OriginalUnit);
			_viewModel.ResizeRows(delta, minimalSizingIncrement);
			if (listDesigner.IsParentGrid)
			{
				_viewModel.LastResizeBounds = newBounds;
			}
			return true;
		}

		private bool ResizeColumn(Glyph glyph)
		{
			if (!TrackingInfo.TrackSize || glyph == null || _viewModel.SelectedColumns == null || _viewModel.SelectedColumns.Count == 0)
			{
				return false;
			}
			ListDesigner listDesigner = _viewModel.Designer;
			ConversionService conversionService = Utils.GetService<ConversionService>(glyph.Component.Site, "Unable to retrieve ConversionService");
			IDesignSurfaceConstraintsService constraintsService = Utils.GetService<IDesignSurfaceConstraintsService>(glyph.Component.Site, "Unable to retrieve SizeMoveLayer");
			// Same reference-bounds rule as ResizeRow, applied to widths.
			System.Drawing.Rectangle rectangle = (listDesigner.IsParentGrid && !_viewModel.LastResizeBounds.IsEmpty) ? _viewModel.LastResizeBounds : _viewModel.Glyph.ControlBounds;
			System.Drawing.Rectangle newBounds = TrackingInfo.GetNewBounds(_viewModel.Glyph, conversionService.ToDisplaySize(constraintsService.ConstrainedDelta));
			int sizeDelta = newBounds.Width - rectangle.Width;
			if (sizeDelta == 0)
			{
				return true;
			}
			Length minimalSizingIncrement = listDesigner.ReportDesigner.MinimalSizingIncrement;
			// Split as in ResizeRow: for example, widening from 200 to 260 pixels across 4
			// selected columns gives 15 pixels per column, in the unit of the component width.
			int x = sizeDelta / _viewModel.SelectedColumns.Count;
			Length delta = listDesigner.ConversionService.XToDesignLength(x, listDesigner.ComponentWidth.OriginalUnit);
			_viewModel.ResizeColumns(delta, minimalSizingIncrement);
			if (listDesigner.IsParentGrid)
			{
				_viewModel.LastResizeBounds = newBounds;
			}
			return true;
		}

		/// <summary>
		/// Returns the same list it was given, with the report items of the range added. Start and
		/// end form a bounding range, and each cell that IsInRange accepts and whose item is not
		/// yet listed is added. A cell reaching past the range is added to rangeCells, and the loop
		/// runs again with the larger bounds.
		/// </summary>
		private List<object> GetIntermediateCells(Cell startCell, Cell endCell, List<object> selectedCells)
		{
			List<object> selection = selectedCells;
			if (startCell == null || endCell == null)
			{
				// A null anchor or end cell adds nothing and returns the list unchanged.
				return selection;
			}
			List<Cell> rangeCells = new List<Cell>
			{
				startCell,
				endCell
			};
			bool expanded = true;
			while (expanded)
			{
				CellRange selectionRange = new CellRange(rangeCells.Min((Cell cell) => cell.StartColumnIndex), rangeCells.Max((Cell cell) => cell.EndColumnIndex), rangeCells.Min((Cell cell) => cell.StartRowIndex), rangeCells.Max((Cell cell) => cell.EndRowIndex));
				expanded = false;
				// Items added in one pass are filtered out in later passes because selection and
				// selectedCells are the same list. The loop therefore ends after the first pass
				// that does not enlarge the range.
				foreach (Cell item in from cell in _viewModel.Cells
				where !selectedCells.Contains(cell.ReportItem)
				select cell into cell
				where selectionRange.IsInRange(cell)
				select cell)
				{
					selection.Add(item.ReportItem);
					if (item.EndRowIndex > selectionRange.EndRow || item.EndColumnIndex > selectionRange.EndColumn || item.StartColumnIndex < selectionRange.StartColumn || item.StartRowIndex < selectionRange.StartRow)
					{
						rangeCells.Add(item);
						expanded = true;
					}
				}
			}
			return selection;
		}

		/// <summary>
		/// Returns false, changing nothing, for a null cell, a cell with no designer, or a Line
		/// item.
		/// </summary>
		public bool AssignReportItemToCell(ReportItem item, Cell cell)
		{
			if (cell == null)
			{
				return false;
			}
			ReportItemDesigner reportItemDesigner = cell.ReportItemDesigner;
			if (reportItemDesigner == null)
			{
				return false;
			}
			if (item is Line)
			{
				Trace.TraceError("Can't assign line item to the grid cells");
				return false;
			}
			ListDesigner designer = _viewModel.Designer;
			// Both layout-changing events must pass: adding the new item and deleting the cell's
			// current item. Either veto aborts before any change.
			if (!designer.RaiseLayoutChanging(LayoutChangeType.ControlAdd, item.Name, item, null))
			{
				return false;
			}
			if (!designer.RaiseLayoutChanging(LayoutChangeType.ControlDelete, reportItemDesigner.ReportItem.Name, null, null))
			{
				return false;
			}
			// The outgoing item is deselected first, since it leaves the cell.
			if (designer.SelectionService.GetComponentSelected(reportItemDesigner.ReportItem))
			{
				designer.SelectionService.SetSelectedComponents(null);
			}
			if (!_viewModel.AssignReportItemToCell(item, cell))
			{
				Trace.TraceError("Can't assign item {0} to cell", Convert.ToString(item));
				return false;
			}
			// Read again because the assignment replaces the cell's designer; the earlier
			// reference points to the old item.
			reportItemDesigner = cell.ReportItemDesigner;
			designer.BehaviorService.AddToDefaultAdorner(reportItemDesigner);
			_viewModel.FixCellDesignerBounds(cell);
			reportItemDesigner.UpdateGrid();
			// The new cell glyph is sent behind the grid glyph, so the grid keeps getting
			// hit-testing ahead of the cell.
			designer.BehaviorService.SendGlyphToBack(reportItemDesigner.ControlGlyph, _viewModel.Glyph);
			// The layout-changed events are raised in the order delete then add, matching the
			// changing events above.
			designer.RaiseLayoutChanged(LayoutChangeType.ControlDelete);
			designer.RaiseLayoutChanged(LayoutChangeType.ControlAdd);
			designer.BehaviorService.Invalidate(_viewModel.GetCellBounds(cell));
			designer.SelectionService.SetSelectedComponents(new IComponent[1]
			{
				item
			}, SelectionTypes.Replace);
			return true;
		}

		/// <summary>
		/// Resizes the glyph's component inside a ComponentUpdate; it stops if the behavior refuses
		/// to move the glyph or the designer is not a ReportComponentDesigner.
		/// </summary>
		protected override void ResizeComponent(Glyph glyph)
		{
			if (((glyph != null) ? glyph.Component?.Site : null) == null)
			{
				return;
			}
			using (new ComponentUpdate(glyph.Component))
			{
				if ((glyph != null ? glyph.Behavior : null) != null && !glyph.Behavior.CanMoveGlyph(glyph))
				{
					return;
				}
				ReportComponentDesigner reportComponentDesigner;
				if (glyph == null || (reportComponentDesigner = (glyph.ComponentDesigner as ReportComponentDesigner)) == null)
				{
					return;
				}
				if (glyph.Component?.Site == null)
				{
					return;
				}
				// Left and top are recorded before synchronizing so that a fixed-size glyph can be
				// shifted by the same offset as its main component.
				Length componentLeft = reportComponentDesigner.ComponentLeft;
				Length componentTop = reportComponentDesigner.ComponentTop;
				IFixedSizeDesigner fixedSizeDesigner = reportComponentDesigner as IFixedSizeDesigner;
				FixedSizeGlyph fixedSizeGlyph = (fixedSizeDesigner != null) ? fixedSizeDesigner.FixedSizeGlyph : null;
				if (fixedSizeGlyph != null)
				{
					DesignPoint currentLocation = fixedSizeDesigner.CurrentLocation;
					fixedSizeGlyph.MainGlyphUpdateBeforeResize(currentLocation.Left - componentLeft, currentLocation.Top - componentTop);
				}
				UpdateParentDesigners();
				// List body glyphs synchronize through the ReportItemDesigner overload with false;
				// other designers use the default synchronization.
				if (glyph is ListDesigner.ListBodyGlyph)
				{
					((ReportItemDesigner)reportComponentDesigner).SynchronizeWithDesigner(false);
				}
				else
				{
					reportComponentDesigner.SynchronizeWithDesigner();
				}
				if (fixedSizeGlyph == null)
				{
					return;
				}
				fixedSizeGlyph.MainGlyphUpdate(reportComponentDesigner.ComponentLeft - componentLeft, reportComponentDesigner.ComponentTop - componentTop);
			}
		}

		/// <summary>
		/// Returns the control glyph of the cell at the point, or null when no cell or cell
		/// designer is there.
		/// </summary>
		internal Glyph GetControlGlyphFromPoint(System.Drawing.Point point)
		{
			Cell cellFromPoint = _viewModel.GetCellFromPoint(point);
			if (cellFromPoint == null)
			{
				return null;
			}
			ReportItemDesigner reportItemDesigner = cellFromPoint.ReportItemDesigner;
			if (reportItemDesigner == null)
			{
				return null;
			}
			return reportItemDesigner.ControlGlyph;
		}
	}
}
