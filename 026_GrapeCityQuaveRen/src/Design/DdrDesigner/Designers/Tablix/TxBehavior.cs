/*
 * Handles the mouse, drag-and-drop and resize interaction for a tablix grid surface, and works
 * through a TxViewModel that supplies cells, rows, columns, sizes and the owning designer. A left
 * press records anchor cells, columns and rows and a size snapshot, and each mouse move then grows
 * a selection from those anchors. A move can also pass field-selector enter and leave to cell
 * designers, or apply a header resize, and mouse up either commits that resize or restores the
 * snapshot. Drag-over checks whether the cell under the pointer accepts what is dragged, and the
 * drop then binds data, inserts a library item, creates a new item, or moves or copies an existing
 * one into that cell. The anchor fields are shared by all handlers and are cleared when the
 * designer loses focus or ResetSelectionInfo runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using Image = GrapeCity.QuaveRen.PageReportModel.Image;
using Ctx = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners.TxHeaderAdorner.TxHeaderColumnsGlyph;
using Rtx = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners.TxHeaderAdorner.TxHeaderRowsGlyph;
using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;
using Control = System.Windows.Forms.Control;
using Trace = System.Diagnostics.Trace;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	/// <summary>
	/// Cell-level clicks are forwarded to the designer of the cell under the pointer where that
	/// designer allows it; everything else falls back to the default control behavior.
	/// </summary>
	internal class TxBehavior : DefaultControlBehavior
	{
		private TxViewModel ViewModel { get; set; }
		/// <summary>
		/// Column and row sizes captured at a left press, or on the first resize move over a header
		/// when still null; a non-left mouse up gives them back to RestoreSizes.
		/// </summary>
		private TxSizesSnapshot _sizesSnapshot;

		public TxBehavior(TxViewModel viewModel)
		{
			ViewModel = viewModel;
			// Subscribing to Leave lets the designer clear the selection anchors whenever it loses
			// focus.
			viewModel.Designer.Leave += DesignerOnLeave;
		}

		private void DesignerOnLeave(object sender, EventArgs eventArgs)
		{
			// With the anchors gone, a later Shift-click starts a new block instead of extending
			// one from before the focus loss; the _last* fields are left as they are.
			_startCell = null;
			ViewModel.FirstSelectedCell = _startCell;
			_startColumn = null;
			_startRow = null;
		}

		private static bool IsHeaderGlyph(Glyph glyph)
		{
			return glyph is TxHeaderAdorner.TxHeaderGlyph;
		}

		#region Seleccion Behavior
		/// <summary>
		/// The _start* fields hold the anchors chosen at mouse down, and the _last* fields hold
		/// whatever a drag last reached, so repeated move events over the same cell, column or row
		/// do not rebuild the selection.
		/// </summary>
		private TxCell _startCell;
		private TxCell _lastCell;
		private TxColumn _startColumn;
		private TxColumn _lastColumn;
		private TxRow _startRow;
		private TxRow _lastRow;

		/// <summary>
		/// Selection as it stood after the last left press; a Shift-drag adds its block to a copy
		/// of it, and mouse up sets it to null.
		/// </summary>
		private List<object> _prevSelectedCells;

		/// <summary>
		/// Takes the bounding range of the two cells and adds each unselected cell that the range
		/// accepts, and it widens the range whenever such a cell overhangs it, repeating until a
		/// pass adds no overhang. Example: with anchors at (col 0, row 0) and (col 1, row 1), a
		/// merged cell spanning rows 1–2 causes a second pass over rows 0–2. The list that was
		/// passed in is returned.
		/// </summary>
		private List<object> GetIntermediateCells(TxCell startCell, TxCell endCell, List<object> selectedCells)
		{
			// The alias means cells added in one pass fail the Contains filter in the next, so
			// they are not added twice and the loop can end.
			List<object> selected = selectedCells;

			if (startCell == null || endCell == null)
			{
				return selected;
			}

			var addresses = new List<TxCell> { startCell, endCell };

			bool continueProcessing = true;

			while (continueProcessing)
			{
				// The range spans the smallest start index and the largest end index over every
				// cell collected so far, the two anchors included.
				var range = new CellRange(addresses.Min(cell => cell.StartColumnIndex), addresses.Max(cell => cell.EndColumnIndex), addresses.Min(cell => cell.StartRowIndex), addresses.Max(cell => cell.EndRowIndex));

				continueProcessing = false;
				foreach (TxCell cell in ViewModel.Cells.Where(cell => { return !selectedCells.Contains(cell.ReportItem); }).Where(range.IsInRange))
				{
					selected.Add(cell.ReportItem);

					// A cell that lies wholly inside the range needs nothing more; one that
					// overhangs it, such as a merged cell, joins addresses so the next pass widens
					// the range.
					if (cell.EndRowIndex <= range.EndRow && cell.EndColumnIndex <= range.EndColumn &&
						cell.StartColumnIndex >= range.StartColumn && cell.StartRowIndex >= range.StartRow)
					{
						continue;
					}

					addresses.Add(cell);
					continueProcessing = true;
				}
			}
			return selected;
		}

		/// <summary>
		/// Returns descriptors for every index between the two bounds inclusive, in either order;
		/// for example, 4 and 2 give descriptors 2, 3 and 4. Both indexes must be valid for the
		/// descriptor list.
		/// </summary>
		private List<object> GetGridRowColumnsFromInterval(int startIndex, int endIndex, bool isColumn)
		{
			var components = new List<object>();
			int sIndex = Math.Min(startIndex, endIndex), eIndex = Math.Max(startIndex, endIndex);
			for (int i = sIndex; i <= eIndex; i++)
				components.Add(isColumn ? (object)ViewModel.ColumnDescriptors[i] : ViewModel.RowDescriptors[i]);
			return components;
		}

		/// <summary>
		/// Clears every anchor and last-reached marker and starts an empty previous-selection list.
		/// </summary>
		internal void ResetSelectionInfo()
		{
			_startCell = _lastCell = null;
			_startColumn = _lastColumn = null;
			_startRow = _lastRow = null;
			_prevSelectedCells = new List<object>();
		}

		public override bool OnMouseDown(Glyph g, System.Windows.Forms.MouseButtons button, Point mouseLoc)
		{
			// The modifiers are compared with ==, so Shift or Control counts only when pressed
			// alone.
			bool selectionMode = Control.ModifierKeys == Keys.Shift;
			bool multiMode = Control.ModifierKeys == Keys.Control;
			var cell = ViewModel.GetCellFromPoint(mouseLoc);

			if (button == MouseButtons.Left)
			{
				var selTablixColumn = GetColumnFromHeaderGlyph(g, mouseLoc);
				var selTablixRow = GetRowFromHeaderGlyph(g, mouseLoc);
				_sizesSnapshot = ViewModel.GetSizesSnapshot();

				// The anchor moves on a plain or Control click, or when none exists yet; a
				// Shift-click keeps the earlier anchor so the block grows from it.
				if (!selectionMode || _startCell == null)
				{
					_startCell = cell;
					ViewModel.FirstSelectedCell = _startCell;
				}


				if (selectionMode)
				{
					ViewModel.FirstSelectedCell = _startCell;
					// A Shift-click replaces the whole selection with the block between the anchor
					// and the clicked cell, built from an empty list.
					ViewModel.Designer.SelectionService.SetSelectedComponents(GetIntermediateCells(_startCell, cell, new List<object>()), SelectionTypes.Replace);

				}
				// Mark the starting selected cell as the designer who receives the focus
				// so the DesignerSite does not returns the TablixTextView as the SelectedComponent and the
				// ParentPropertyGrid can get the appropriate cell properties instead.
				if (!multiMode && !selectionMode && _startCell != null)
				{
					ViewModel.FirstSelectedCell = _startCell;
					ViewModel.Designer.SelectionService.SetSelectedComponents(new[] { _startCell.ReportItemDesigner.ReportItem });
				}

				// When neither Shift nor Control is held, or when the anchor is unset and at most
				// one component is selected, the anchor becomes the header column under the
				// pointer (null if there is none); otherwise it is cleared.
				_startColumn = CanChangeStartColumnRow(_startColumn == null) ? selTablixColumn : null;
				_startRow = CanChangeStartColumnRow(_startRow == null) ? selTablixRow : null;
				// Stores the selection that results from this press so that OnMouseMove can add a
				// Shift-drag block to it.
				_prevSelectedCells = ViewModel.Designer.SelectionService.GetSelectedComponents().Cast<object>().ToList();
			}

			if (cell != null)
			{
				ReportItemDesigner designer = cell.ReportItemDesigner;
				// Nested grid, tablix and list designers do not get the press; for them it goes to
				// the base behavior of this tablix.
				if (designer != null &&
					designer.ControlGlyph != null &&
					designer.ControlGlyph.Behavior != null &&
					!(designer.ControlGlyph.ComponentDesigner is IGridUIAdapter) &&
					!(designer.ControlGlyph.ComponentDesigner is TablixDesigner) &&
					!(designer.ControlGlyph.ComponentDesigner is ListDesigner))
				{
					return designer.ControlGlyph.Behavior.OnMouseDown(designer.ControlGlyph, button, mouseLoc);
				}
			}

			return base.OnMouseDown(g, button, mouseLoc);
		}

		/// <summary>
		/// True when neither Shift nor Control is held alone, or when the anchor is unset and at
		/// most one component is selected.
		/// </summary>
		private bool CanChangeStartColumnRow(bool notDefined)
		{
			return (Control.ModifierKeys != Keys.Shift && Control.ModifierKeys != Keys.Control) || (notDefined && ViewModel.Designer.SelectionService.SelectionCount <= 1);
		}

		/// <summary>
		/// While size tracking is active, a left release commits the resize through ResizeComponent
		/// and any other button restores the snapshot; the tracking state and LastResizeBounds are
		/// then reset so the next resize measures from ControlBounds.
		/// </summary>
		public override bool OnMouseUp(Glyph glyph, System.Windows.Forms.MouseButtons button)
		{
			_prevSelectedCells = null;
			if (TrackingInfo.TrackSize)
			{
				ClearDraggedGlyphs(glyph);
				if (button == MouseButtons.Left)
				{
					ResizeComponent(ViewModel.Glyph);
				}
				else
				{
					ViewModel.RestoreSizes(_sizesSnapshot);
				}
			}
			else
			{
				return base.OnMouseUp(glyph, button);
			}
			TrackingInfo = new MouseTrackingInfo();
			ViewModel.LastResizeBounds = Rectangle.Empty;
			return true;
		}

		/// <summary>
		/// The order of precedence is: a cell-block drag selection, then field-selector hover, then
		/// header column or row drag selection, then resizing, then the base behavior.
		/// </summary>
		public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLoc)
		{
			var selectionService = ViewModel.Designer.SelectionService;
			var cell = ViewModel.GetCellFromPoint(mouseLoc);

			if (cell != null && cell != _lastCell)
			{
				if (MouseButtons.Left == button &&
					_startCell != null)
				{
					ViewModel.FirstSelectedCell = _startCell;
					// Without Shift, or when there is no stored selection, the block replaces
					// everything; with Shift it is added to a fresh copy of the press-time
					// selection, so the stored list stays unchanged across moves.
					selectionService.SetSelectedComponents(GetIntermediateCells(_startCell, cell,
						(Control.ModifierKeys != Keys.Shift || _prevSelectedCells == null)
							? new List<object>()
							: new List<object>(_prevSelectedCells)), SelectionTypes.Replace);
					_lastCell = cell;
					return true;
				}
				// Hovering over a new cell sends mouse-leave to the field-selector designer of the
				// previous cell and mouse-enter to that of the new one.
				if (_lastCell != null)
				{
					ReportItemDesigner items = _lastCell.ReportItemDesigner;
					if (items is IFieldSelectorDesigner)
					{
						items.ControlGlyph.Behavior.OnMouseLeave(glyph);
					}
				}
				ReportItemDesigner designer = cell.ReportItemDesigner;

				if (designer is IFieldSelectorDesigner)
				{
					designer.ControlGlyph.Behavior.OnMouseEnter(glyph);
				}
				_lastCell = cell;
			}

			if (button == MouseButtons.Left)
			{
				// Header selection runs only while the anchor index is still below the current
				// column count.
				if (_startColumn != null && _startColumn.Index < ViewModel.Columns.Count)
				{
					// Over a cell, that cell's column is used; otherwise the column header hit
					// test supplies it, which gives null in the resize zone.
					var col = cell != null ? cell.Column : GetColumnFromHeaderGlyph(glyph, mouseLoc);
					if (col != null && col != _lastColumn)
					{
						selectionService.SetSelectedComponents(GetGridRowColumnsFromInterval(_startColumn.Index, col.Index, true), SelectionTypes.Replace);
						_lastColumn = col;
						return true;
					}
				}
				if (_startRow != null && _startRow.Index < ViewModel.Rows.Count)
				{
					var row = cell != null ? cell.Row : GetRowFromHeaderGlyph(glyph, mouseLoc);
					if (row != null && row != _lastRow)
					{
						selectionService.SetSelectedComponents(GetGridRowColumnsFromInterval(_startRow.Index, row.Index, false), SelectionTypes.Replace);
						_lastRow = row;
						return true;
					}
				}

			}

			// Reached only when no selection branch returned; it applies any header resize in
			// progress.
			if (ResizeColumnRow(glyph))
			{
				return true;
			}

			return base.OnMouseMove(glyph, button, mouseLoc);
		}

		public override bool OnMouseLeave(Glyph glyph)
		{
			// Insert adorners are hidden on leaving a header glyph unless an insert adorner is
			// currently active.
			if (IsHeaderGlyph(glyph) && !ViewModel.IsInsertAdornerActive)
			{
				ViewModel.HideInsertAdorners();
			}

			if (_lastCell != null)
			{
				var fs = _lastCell.ReportItemDesigner as IFieldSelectorDesigner;
				if (fs != null) fs.ShowFieldSelector = false;
			}

			_lastCell = null;
			_lastColumn = null;
			_lastRow = null;

			// Each cell's control glyph behavior gets the leave as well, so no cell keeps hover
			// state.
			foreach (var cell in ViewModel.Cells)
			{
				if (cell == null) continue;
				ReportItemDesigner designer = cell.ReportItemDesigner;
				if (designer != null && designer.ControlGlyph != null)
				{
					designer.ControlGlyph.Behavior.OnMouseLeave(glyph);
				}
			}

			return base.OnMouseLeave(glyph);
		}
		#endregion


		#region DragBehavior
		public override void OnDragOver(Glyph glyph, DragEventArgs e)
		{
			if (e == null)
			{
				return;
			}

			// Drags are considered only during move tracking, over the tablix glyph, and with data
			// attached.
			if (!TrackingInfo.TrackMove || !(glyph is TxGlyph) || e.Data == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			var dragDrop = new DragDropInfo(this, glyph, e, true);

			TxCell targetCell = ViewModel.GetCellFromPoint(dragDrop.Location);
			// An item drag (no data object) is not checked against the container here; a
			// data-object drag must be accepted by the container.
			if (targetCell == null || (dragDrop.Glyphs == null && !dragDrop.CanContainerAccept(true)))
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			var designer = targetCell.ReportItemDesigner;

			if (dragDrop.Glyphs != null)
			{
				// Several glyphs can be dropped only into a cell whose designer is composite.
				if (!(designer is IReportItemCompositeDesigner) && dragDrop.Glyphs.Count > 1)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
			}
			else if (dragDrop.DataObjectNavigator != null && designer != null)
			{
				// For a data-object drag, the cell under the pointer becomes the logical
				// selection.
				ViewModel.Designer.SelectionService.LogicalSelection = designer.Component;
			}

			// The stored DragDrop is what OnDragDrop checks before it accepts the drop.
			DragDrop = dragDrop;
			e.Effect = DragDrop.Effects;
		}

		public override void OnDragLeave(Glyph glyph, EventArgs eventArgs)
		{
			base.OnDragLeave(glyph, eventArgs);
		}

		public override void OnDragDrop(Glyph glyph, DragEventArgs e)
		{
			var dragDrop = DragDrop;
			// A drop is handled here only when a drag is in progress, move tracking is on, data is
			// present and Copy or Move is allowed; otherwise the base behavior handles it.
			if (!dragDrop.Dragging ||
				!TrackingInfo.TrackMove ||
				e == null ||
				e.Data == null ||
				(e.AllowedEffect & (DragDropEffects.Copy | DragDropEffects.Move)) == DragDropEffects.None)
			{
				base.OnDragDrop(glyph, e);
				return;
			}

			if (!(glyph is TxGlyph))
			{
				base.OnDragDrop(glyph, e);
				return;
			}

			// The try/finally clears ProcessingMove even if the drop throws.
			ProcessingMove = true;
			try
			{
				// Rebuilt from the drop event so that Location and the effects match the drop
				// point, not the last drag-over.
				DragDrop = new DragDropInfo(this, glyph, e, true);
				// do the drop
				DropItemToCell();
			}
			finally
			{
				ProcessingMove = false;
			}

			TrackingInfo = new MouseTrackingInfo();
			DragDrop = new DragDropInfo();
		}

		/// <summary>
		/// Returns the column under the point only for the column header glyph, outside its resize
		/// zone and with a non-negative hit index; otherwise null.
		/// </summary>
		private TxColumn GetColumnFromHeaderGlyph(Glyph headerGlyph, Point mouseLoc)
		{
			var cGlyph = headerGlyph as Ctx;
			var ht = cGlyph?.GetHitTestResult(mouseLoc);
			return (ht != null && ht.HitState != HeaderHitStates.Resize && ht.Index >= 0) ? ViewModel.Columns[ht.Index] : null;
		}

		private TxRow GetRowFromHeaderGlyph(Glyph headerGlyph, Point mouseLoc)
		{
			var rGlyph = headerGlyph as Rtx;
			var ht = rGlyph?.GetHitTestResult(mouseLoc);
			return (ht != null && ht.HitState != HeaderHitStates.Resize && ht.Index >= 0) ? ViewModel.Rows[ht.Index] : null;
		}

		/// <summary>
		/// Only one glyph can be dropped, and it must land on a cell. A text cell receiving report
		/// or image data is re-bound in place; in every other case an item is obtained and then
		/// moved, copied or inserted into the cell.
		/// </summary>
		private void DropItemToCell()
		{
			var dragDrop = DragDrop;
			if (!dragDrop.Dragging ||
				dragDrop.Effects == DragDropEffects.None ||
				dragDrop.BehaviorService == null)
			{
				return;
			}

			if (dragDrop.Glyphs != null && dragDrop.Glyphs.Count != 1)
			{
				return;
			}

			var targetCell = ViewModel.GetCellFromPoint(dragDrop.Location);
			if (targetCell == null)
			{
				return;
			}

			var dataObjectNavigator = dragDrop.DataObjectNavigator;

			var isImageData = Utils.IsDataSuitableForImage(dataObjectNavigator);
			// Image-suitable data and report-data objects both count as text data for a text-item
			// cell.
			var cellIsText = isImageData || (dataObjectNavigator != null && dataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportData);
			if (cellIsText && targetCell.ReportItemDesigner is TextItemDesigner)
			{
				bool adjusted = false;

				// For a report or a parameter collection, AdjustDataBinding is tried first, and
				// AssignDataToCell runs only if it reports no adjustment.
				if (dragDrop.DataObjectNavigator.GetObject() is Report || dragDrop.DataObjectNavigator.GetObject() is ReportParameterCollection)
				{
					adjusted = Utils.AdjustDataBinding(targetCell.ReportItemDesigner, dragDrop.DataObjectNavigator);
				}

				if (!adjusted)
				{
					ViewModel.Designer.AssignDataToCell(dragDrop.DataObjectNavigator, targetCell);
				}

				// focus this designer
				ViewModel.Designer.Focus();

				// select the component
				if (ViewModel.Designer.SelectionService != null)
				{
					ViewModel.Designer.SelectionService.SetSelectedComponents(new[] { targetCell.ReportItem }, SelectionTypes.Replace);
				}
				return;
			}

			ReportItem reportItemTemplate = null;

			var host = ViewModel.Designer.Host;
			if (host == null)
			{
				return;
			}

			if (dragDrop.Glyphs != null)
			{
				reportItemTemplate = dragDrop.Glyphs[0].Component as ReportItem;
			}
			else if (dragDrop.DataObjectNavigator != null &&
				dragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem)
			{
				// A library item is deserialized with recursive renaming against the parent
				// report's container, its dependencies are recorded and it goes straight into the
				// cell, so the move/copy path below is skipped.
				using (new ComponentUpdate(ViewModel.Designer.Component))
				{
					var pageReportItem = (PageReportItem)dragDrop.DataObjectNavigator.SerializedData;
					var serializedReportItem = pageReportItem.Data;
					var parentPageReport = Utils.GetReportDefinition(ViewModel.Designer.ReportItem);
					var reportItem = serializedReportItem.Deserialize(host, ri => ReportsLibraryHelper.RenameRecursively(ri, parentPageReport, host.Container));
					parentPageReport.AddDependencies(pageReportItem, reportItem);
					ViewModel.AssignReportItemToCell(reportItem, targetCell);
					// A remote library item dropped into a report that is not a server report
					// passes its server URI on to that report.
					if (pageReportItem.IsRemote && !parentPageReport.Report.IsServerReport())
					{
						parentPageReport.Report.SetReportServerUri(pageReportItem.ServerUri);
					}
				}
				ViewModel.Update(false, false);
				return;
			}
			else if (dragDrop.DataObjectNavigator != null &&
				dragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportItem)
			{
				reportItemTemplate = ViewModel.CreateCellItem(dragDrop.DataObjectNavigator.ObjectType, targetCell);
			}
			else if (isImageData)
			{
				reportItemTemplate = ViewModel.CreateCellItem(typeof(Image), targetCell);
			}
			else if (cellIsText)
			{
				reportItemTemplate = ViewModel.CreateCellItem(typeof(TextBox), targetCell);
			}

			if (reportItemTemplate == null)
			{
				return;
			}

			IReportItemCompositeDesigner sourceContainerDesigner = null;
			Rectangle sourceBounds = new Rectangle();
			bool updateRequired = false;
			SerializedLocalizationResources locResources = null;
			Dictionary<string, ReportItem> componentMap = null;

			ReportItem itemToMove;
			// MoveOrCopy marks a move of an existing glyph within the tablix; the source bounds
			// are inflated by the selection frame plus 2 pixels so that the invalidation below
			// also repaints the frame.
			if (dragDrop.MoveOrCopy)
			{
				//it's gonna be a move inside tablix
				sourceBounds = dragDrop.Glyphs[0].Bounds;
				sourceBounds.Inflate(ControlBodyGlyph.SelectionFrameSize.Width + 2,
					ControlBodyGlyph.SelectionFrameSize.Height + 2);
				itemToMove = reportItemTemplate;
				// When the item's parent is a Page, the page's own parent is taken as the source
				// container.
				var sourceContainer = reportItemTemplate.Parent is Page
					? reportItemTemplate.Parent.Parent
					: reportItemTemplate.Parent;

				sourceContainerDesigner = host.GetDesigner((IComponent)sourceContainer) as IReportItemCompositeDesigner;

				if (sourceContainerDesigner == null)
				{
					return;
				}
			}
			else
			{
				if (dragDrop.Glyphs != null)
				{
					// A dragged glyph that is not being moved is copied recursively; items built
					// from a data object are used directly.
					itemToMove = Utils.CopyItemRecursively(reportItemTemplate);
					if (itemToMove == null)
					{
						return;
					}
				}
				else
				{
					itemToMove = reportItemTemplate;
				}
			}

			// Only a sited item is wrapped in ComponentUpdate; a using on null is legal in C# and
			// disposes nothing.
			using (itemToMove.Site != null ? new ComponentUpdate(itemToMove) : null)
			{
				if (dragDrop.MoveOrCopy)  //it's gonna be a move inside tablix
				{
					//localization resource for the single clone item (probably composite)
					locResources = Utils.GetSerializedLocalizationResources(reportItemTemplate);
					componentMap = Utils.GetItemsMapForLocalizationResources(locResources, itemToMove);

					// remember for later
					var container = sourceContainerDesigner as IReportItemContainerDesigner;
					if (container != null && container.Designers != null)
					{
						// A container designer that exposes Designers just drops the entry; any
						// other composite designer is asked to Delete the item.
						container.Designers.Remove(reportItemTemplate);
					}
					else
					{
						sourceContainerDesigner.Delete(reportItemTemplate);
					}

					updateRequired = true;

					ViewModel.Designer.BehaviorService.Invalidate(sourceBounds);
				}

				// finally insert it into the target cell (composite controls subdesigners are created here)
				using (new ComponentUpdate(ViewModel.Designer.Component))
				{
					if (!ViewModel.AssignReportItemToCell(itemToMove, targetCell))
					{
						// If a move fails to land, the item already removed from its source is
						// destroyed recursively; a failed copy or insert is only traced.
						if (updateRequired)
						{
							Utils.DestroyRecursively(host, reportItemTemplate);
						}
						Trace.TraceError("Can't assign item {0} to cell", Convert.ToString(reportItemTemplate));
						return;
					}
					if (dragDrop.MoveOrCopy)
					{
						Utils.ApplyLocalizationResources(locResources, itemToMove, componentMap);
					}
				}
			}

			// A new Image or TextBox created for dragged data is bound to that data once it is in
			// the cell.
			if (isImageData || cellIsText)
			{
				ViewModel.Designer.AssignDataToCell(dragDrop.DataObjectNavigator, targetCell);
			}

			// focus this designer
			ViewModel.Designer.Focus();

			// select the component
			if (ViewModel.Designer.SelectionService != null)
			{
				ViewModel.Designer.SelectionService.SetSelectedComponents(new[] { itemToMove }, SelectionTypes.Replace);
			}
		}

		/// <summary>
		/// Gets a navigator for the data through the site's IDataObjectService and assigns it to
		/// the last hovered cell; the base behavior is used when there is no site, no service, or
		/// the assignment returns false.
		/// </summary>
		public override bool OnFieldSelected(Glyph glyph, IDataObject data)
		{
			if (glyph.Component == null || glyph.Component.Site == null)
			{
				return base.OnFieldSelected(glyph, data);
			}

			var dataObjectService =
				glyph.Component.Site.GetService(typeof(IDataObjectService)) as IDataObjectService;
			if (dataObjectService == null)
			{
				return base.OnFieldSelected(glyph, data);
			}

			var dataObjectNavigator = dataObjectService.GetDataObjectNavigator(data);

			return ViewModel.Designer.AssignDataToCell(dataObjectNavigator, _lastCell) || base.OnFieldSelected(glyph, data);
		}

		/// <summary>
		/// Makes the base method publicly callable on this behavior.
		/// </summary>
		public void UpdateParentDesigners()
		{
			base.UpdateParentDesigners();
		}
		#endregion


		#region Resize

		/// <summary>
		/// process resize of column/row
		/// </summary>
		private bool ResizeColumnRow(Glyph glyph)
		{
			if (!TrackingInfo.TrackSize)
				return false;
			// A row header glyph takes priority over a column header glyph; any other glyph gives
			// false.
			bool isRow = glyph is Rtx;
			bool isCol = glyph is Ctx;
			if ((isCol || isRow) && _sizesSnapshot == null)
				_sizesSnapshot = ViewModel.GetSizesSnapshot();
			if (isRow)
				return ResizeRow(glyph);
			return isCol && ResizeColumn(glyph);

		}

		/// <summary>
		/// process resize of row
		/// </summary>
		private bool ResizeRow(Glyph glyph)
		{
			if (!TrackingInfo.TrackSize ||
				 glyph == null ||
				 ViewModel.SelectedRows == null ||
				 ViewModel.SelectedRows.Count == 0)
				return false; // Now it's possible to select column/row without resize

			var cs = Utils.GetService<ConversionService>(glyph.Component.Site, "Unable to retrieve ConversionService");
			var sm = Utils.GetService<IDesignSurfaceConstraintsService>(glyph.Component.Site, "Unable to retrieve SizeMoveLayer");
			// For a parent-grid tablix the bounds from the previous move step are used, so each
			// step applies only its own increment; otherwise the change is measured from
			// ControlBounds.
			var oldBounds = ViewModel.IsParentGrid && !ViewModel.LastResizeBounds.IsEmpty
				? ViewModel.LastResizeBounds
				: ViewModel.Glyph.ControlBounds;
			var newBounds = TrackingInfo.GetNewBounds(ViewModel.Glyph, cs.ToDisplaySize(sm.ConstrainedDelta));

			var diff = newBounds.Height - oldBounds.Height;
			if (diff == 0)
				return true; // Nothing to resize comeback alter
			var designer = ViewModel.Designer;
			Length hMSI = designer.ReportDesigner.MinimalSizingIncrement;
			// The pixel change is split evenly over the selected rows; for example, 12 pixels over
			// 3 rows gives 4 pixels each.
			var dhdiff = diff / ViewModel.SelectedRows.Count;
			// Converts the per-row pixel change into a Length in the component height's original
			// unit; ResizeRows also receives the minimal sizing increment.
			Length dh = ViewModel.ConversionService.YToDesignLength(dhdiff, designer.ComponentHeight.OriginalUnit);
			ViewModel.ResizeRows(dh, hMSI);
			if (ViewModel.IsParentGrid)
				ViewModel.LastResizeBounds = newBounds;
			return true;
		}

		/// <summary>
		/// process resize of column
		/// </summary>
		private bool ResizeColumn(Glyph glyph)
		{
			if (!TrackingInfo.TrackSize ||
				glyph == null ||
				ViewModel.SelectedColumns == null ||
				ViewModel.SelectedColumns.Count == 0)
				return false; // Now it's possible to select column/row without resize

			var cs = Utils.GetService<ConversionService>(glyph.Component.Site, "Unable to retrieve ConversionService");
			var sm = Utils.GetService<IDesignSurfaceConstraintsService>(glyph.Component.Site, "Unable to retrieve SizeMoveLayer");
			// Same baseline rule as for rows: the last step's bounds for a parent grid,
			// ControlBounds otherwise.
			var oldBounds = ViewModel.IsParentGrid && !ViewModel.LastResizeBounds.IsEmpty
				? ViewModel.LastResizeBounds
				: ViewModel.Glyph.ControlBounds;
			var newBounds = TrackingInfo.GetNewBounds(ViewModel.Glyph, cs.ToDisplaySize(sm.ConstrainedDelta));

			var diff = newBounds.Width - oldBounds.Width;
			if (diff == 0)
				return true; // Nothing to resize comeback alter
			var designer = ViewModel.Designer;
			Length wMSI = designer.ReportDesigner.MinimalSizingIncrement;
			// The width change is split evenly over the selected columns, the same way as rows.
			var dwdiff = diff / ViewModel.SelectedColumns.Count;
			Length dw = ViewModel.ConversionService.XToDesignLength(dwdiff, designer.ComponentWidth.OriginalUnit);
			ViewModel.ResizeColumns(dw, wMSI);
			if (ViewModel.IsParentGrid)
				ViewModel.LastResizeBounds = newBounds;
			return true;
		}

		protected override void ResizeComponent(Glyph glyph)
		{
			if (glyph == null ||
				glyph.Component == null ||
				glyph.Component.Site == null)
				return;
			// Within one ComponentUpdate the base resize runs first, then the view model receives
			// the new size, the designer syncs its sizes from it and the view refreshes.
			using (new ComponentUpdate(glyph.Component))
			{
				var d = ViewModel.Designer;
				base.ResizeComponent(glyph);
				ViewModel.FinishResize(new DesignSize(d.ComponentWidth, d.ComponentHeight));
				d.SyncSizesWithViewModel();
				ViewModel.Update(false, false);
			}
		}
		
		#endregion

		/// <summary>
		/// Returns the control glyph of the designer of the cell under the point, or null when
		/// there is no cell or no designer.
		/// </summary>
		internal Glyph GetControlGlyphFromPoint(Point point)
		{
			TxCell cell = ViewModel.GetCellFromPoint(point);
			if (cell == null)
			{
				return null;
			}

			var designer = cell.ReportItemDesigner;
			if (designer == null)
			{
				return null;
			}

			return designer.ControlGlyph;
		}

		/// <summary>
		/// Size/move capabilities are disabled only for the tablix glyph of a designer that is a
		/// parent grid.
		/// </summary>
		protected override bool DisableSizeMoveCapabilities(Glyph glyph, ReportComponentDesigner designer)
		{
			return glyph is TxGlyph && designer.IsParentGrid;
		}
	}
}
