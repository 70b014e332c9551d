/*
 * Handles mouse and drag-and-drop input for a table-style grid designer: range selection of cells,
 * columns and rows, interactive row and column resizing, and dropping components or data onto
 * cells. OnMouseDown records the anchors (_startCell, _startColumn, _startRow), the selection at
 * that moment and a snapshot of sizes. OnMouseMove reads those anchors to extend the selection, or
 * resizes while size tracking is active. OnMouseUp either commits the resize or restores the
 * snapshot. OnDragOver stores the drag state in DragDrop; OnDragDrop rebuilds it from the drop
 * arguments and hands off to DropItemToCell, which moves, copies, creates or binds the item for
 * the target cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Adorners;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Win.Internal;
using EmbeddedImage = GrapeCity.QuaveRen.PageReportModel.EmbeddedImage;
using IReportComponent = GrapeCity.QuaveRen.PageReportModel.IReportComponent;
using Page = GrapeCity.QuaveRen.PageReportModel.Page;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal class TxBehavior : DefaultControlBehavior
	{
		/// <summary>
		/// Row and column sizes captured on left mouse down, or lazily when a resize starts without
		/// one; restored in OnMouseUp when a resize ends with a non-left button.
		/// </summary>
		private TxSizesSnapshot _sizesSnapshot;

		/// <summary>
		/// Anchor cell of the current range selection; a Shift-click keeps it and extends the range
		/// from it.
		/// </summary>
		private TxCell _startCell;
		/// <summary>
		/// Cell last seen under the pointer. It stops the same cell being reprocessed on every move
		/// and is the target for OnFieldSelected.
		/// </summary>
		private TxCell _lastCell;

		/// <summary>
		/// Anchor and last-visited column of a header drag; together they define the column
		/// interval that gets selected.
		/// </summary>
		private TxColumn _startColumn;
		private TxColumn _lastColumn;
		
		/// <summary>
		/// Anchor and last-visited row of a header drag, handled the same way as the columns.
		/// </summary>
		private TxRow _startRow;
		private TxRow _lastRow;
		/// <summary>
		/// Selection captured at mouse down; a Shift-drag adds the new range to a copy of it. Set
		/// to null on mouse up.
		/// </summary>
		private List<object> _prevSelectedCells;

		public TxBehavior(TxViewModel viewModel)
		{
			ViewModel = viewModel;
			// Leaving the designer clears the anchors, so the next Shift-click starts a new range
			// instead of extending a stale one.
			viewModel.Designer.Leave += DesignerOnLeave;
		}
		private TxViewModel ViewModel { get; set; }
		/// <summary>
		/// Clears only the start anchors and FirstSelectedCell; the _last* fields keep their
		/// values.
		/// </summary>
		private void DesignerOnLeave(object sender, EventArgs eventArgs)
		{
			_startCell = null;
			ViewModel.FirstSelectedCell = _startCell;
			_startColumn = null;
			_startRow = null;
		}
		private static bool IsHeaderGlyph(Glyph glyph)
		{
			return glyph is TxHeaderAdorner.TxHeaderGlyph;
		}
		/// <summary>
		/// Grows the rectangle spanned by the two cells until no cell accepted by IsInRange extends
		/// past it, and appends each accepted cell's ReportItem to selectedCells. Example: start at
		/// column 0 row 0 and end at column 1 row 1 give columns 0–1, rows 0–1; an accepted merged
		/// cell spanning columns 1–2 is added and widens the next pass to columns 0–2. The loop
		/// ends because cells already in the list are skipped. If either cell is null, the list is
		/// returned unchanged.
		/// </summary>
		private List<object> GetIntermediateCells(TxCell startCell, TxCell endCell, List<object> selectedCells)
		{
			if (startCell == null)
			{
				return selectedCells;
			}
			if (endCell == null)
			{
				return selectedCells;
			}
			var cells = new List<TxCell> { startCell, endCell };
			var needRetry = true;
			while (needRetry)
			{
				var minCellRange = new CellRange(
					cells.Min(cell => cell.StartColumnIndex),
					cells.Max(cell => cell.EndColumnIndex),
					cells.Min(cell => cell.StartRowIndex),
					cells.Max(cell => cell.EndRowIndex)
				);
				needRetry = false;
				foreach (var cell in ViewModel.Cells.Where(cell => !selectedCells.Contains(cell.ReportItem)).Where(cell => minCellRange.IsInRange(cell)))
				{
					selectedCells.Add(cell.ReportItem);
					// A cell lying wholly inside the current range needs no further pass; only a
					// cell reaching outside it enlarges the range.
					if (cell.EndRowIndex <= minCellRange.EndRow && cell.EndColumnIndex <= minCellRange.EndColumn &&
						cell.StartColumnIndex >= minCellRange.StartColumn && cell.StartRowIndex >= minCellRange.StartRow)
					{
						continue;
					}
					cells.Add(cell);
					needRetry = true;
				}
			}
			return selectedCells;
		}
		/// <summary>
		/// Accepts the indices in either order; for example, 4 and 2 yield the descriptors at 2, 3
		/// and 4. Both indices must be valid for the descriptor list.
		/// </summary>
		private List<object> GetGridRowColumnsFromInterval(int startIndex, int endIndex, bool isColumn)
		{
			var list = new List<object>();
			var start = Math.Min(startIndex, endIndex);
			var end = Math.Max(startIndex, endIndex);
			for (var i = start; i <= end; i++)
			{
				list.Add(isColumn ? ViewModel.ColumnDescriptors[i] : (object)ViewModel.RowDescriptors[i]);
			}
			return list;
		}

		/// <summary>
		/// Unlike DesignerOnLeave, this also clears the last positions and leaves an empty,
		/// non-null previous selection.
		/// </summary>
		internal void ResetSelectionInfo()
		{
			_startCell = _lastCell = null;
			_startColumn = _lastColumn = null;
			_startRow = _lastRow = null;
			_prevSelectedCells = new List<object>();
		}

		public override bool OnMouseDown(Glyph g, MouseButtons button, Point mouseLoc)
		{
			// These are equality tests, so Shift+Ctrl together counts as neither Shift nor
			// Control.
			var isShift = Control.ModifierKeys == Keys.Shift;
			var isControl = Control.ModifierKeys == Keys.Control;
			var cell = ViewModel.GetCellFromPoint(mouseLoc);

			if (button == MouseButtons.Left)
			{
				var column = GetColumnFromHeaderGlyph(g, mouseLoc);
				var row = GetRowFromHeaderGlyph(g, mouseLoc);
				
				// Taken before anything else so a resize that starts from this press can be rolled
				// back on mouse up.
				_sizesSnapshot = ViewModel.GetSizesSnapshot();

				// A plain or Ctrl click moves the anchor; a Shift-click keeps the existing anchor
				// and sets it only when none exists.
				if (!isShift || _startCell == null)
				{
					_startCell = cell;
					ViewModel.FirstSelectedCell = _startCell;
				}

				// A Shift-click replaces the selection with the range from the anchor to the
				// clicked cell.
				if (isShift)
				{
					ViewModel.FirstSelectedCell = _startCell;
					ViewModel.Designer.SelectionService.SetSelectedComponents(
						GetIntermediateCells(_startCell, cell, new List<object>()), SelectionTypes.Replace);
				}

				// A plain click selects only the anchor cell's item; a Ctrl click leaves selection
				// to the handlers called below.
				if (!isControl && !isShift && _startCell != null)
				{
					ViewModel.FirstSelectedCell = _startCell;
					ViewModel.Designer.SelectionService.SetSelectedComponents(new[] { _startCell.ReportItemDesigner.ReportItem });
				}
				
				// When CanChangeStartColumnRow returns false the anchor becomes null rather than
				// keeping its old value; with no header hit, column or row is null as well.
				_startColumn = CanChangeStartColumnRow(_startColumn == null) ? column : null;
				_startRow = CanChangeStartColumnRow(_startRow == null) ? row : null;
				// Saved so that a later Shift-drag in OnMouseMove adds to the selection as it
				// stood after this click.
				_prevSelectedCells =
					ViewModel.Designer.SelectionService.GetSelectedComponents().Cast<object>().ToList();
			}
			// Nested tables, lists and excluded items go to the base behavior; any other cell item
			// gets the press through its own glyph behavior.
			var itemDesigner = cell?.ReportItemDesigner;
			if (itemDesigner != null && itemDesigner.ControlGlyph != null && itemDesigner.ControlGlyph.Behavior != null)
			{
				if (itemDesigner.ControlGlyph.ComponentDesigner is ExcludedComponentDesigner)
				{
					return base.OnMouseDown(g, button, mouseLoc);
				}
				if (itemDesigner.ControlGlyph.ComponentDesigner is TablixDesigner)
				{
					return base.OnMouseDown(g, button, mouseLoc);
				}
				if (itemDesigner.ControlGlyph.ComponentDesigner is ListDesigner)
				{
					return base.OnMouseDown(g, button, mouseLoc);
				}
				return itemDesigner.ControlGlyph.Behavior.OnMouseDown(itemDesigner.ControlGlyph, button, mouseLoc);
			}
			return base.OnMouseDown(g, button, mouseLoc);
		}
		/// <summary>
		/// With no Shift or Control it always allows the change. With either key it allows it only
		/// when no anchor exists yet and at most one component is selected.
		/// </summary>
		private bool CanChangeStartColumnRow(bool notDefined)
		{
			if (Control.ModifierKeys == Keys.Shift || Control.ModifierKeys == Keys.Control)
			{
				if (notDefined)
				{
					return ViewModel.Designer.SelectionService.SelectionCount <= 1;
				}
				return false;
			}
			return true;
		}
		/// <summary>
		/// Left-button release commits the tracked resize; any other button rolls sizes back to the
		/// snapshot. Tracking and LastResizeBounds are reset either way.
		/// </summary>
		public override bool OnMouseUp(Glyph glyph, MouseButtons button)
		{
			_prevSelectedCells = null;
			if (TrackingInfo.TrackSize)
			{
				ClearDraggedGlyphs(glyph);

				if (button == MouseButtons.Left)
					ResizeComponent(ViewModel.Glyph);
				else
					ViewModel.RestoreSizes(_sizesSnapshot);

				TrackingInfo = new MouseTrackingInfo();
				ViewModel.LastResizeBounds = Rectangle.Empty;
				return true;
			}
			return base.OnMouseUp(glyph, button);
		}

		/// <summary>
		/// Checks run in this order: cell range selection, field-selector hover, column or row
		/// interval, resize, then the base behavior. The first that handles the move returns true.
		/// </summary>
		public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLoc)
		{
			var service = ViewModel.Designer.SelectionService;
			var cell = ViewModel.GetCellFromPoint(mouseLoc);

			// Runs only when the pointer enters a different cell, not on every move inside the
			// same one.
			if (cell != null && cell != _lastCell)
			{
				// select intermediate cells
				if (MouseButtons.Left == button && _startCell != null)
				{
					ViewModel.FirstSelectedCell = _startCell;
					// With Shift held, the range is added to a fresh copy of the mouse-down
					// selection, so the saved list stays unchanged across moves.
					service.SetSelectedComponents(GetIntermediateCells(_startCell, cell,
																	(Control.ModifierKeys == Keys.Shift && _prevSelectedCells != null) ? new List<object>(_prevSelectedCells) : new List<object>()),
						SelectionTypes.Replace);
					_lastCell = cell;
					return true;
				}
				// activate field selector only if the mouse hover a cell
				if (_lastCell != null && _lastCell.ReportItemDesigner is IFieldSelectorDesigner)
				{
					_lastCell.ReportItemDesigner.ControlGlyph.Behavior.OnMouseLeave(glyph);
				}
				
				if (cell.ReportItemDesigner is IFieldSelectorDesigner)
				{
					cell.ReportItemDesigner.ControlGlyph.Behavior.OnMouseEnter(glyph);
				}
				
				_lastCell = cell;
			}
			if (MouseButtons.Left == button)
			{
				// The index check skips an anchor whose column is beyond the current column count.
				if (_startColumn != null && _startColumn.Index < ViewModel.Columns.Count)
				{
					// Over a cell the cell's column is used; otherwise the column comes from a
					// header hit test.
					var column = cell != null ? cell.Column : GetColumnFromHeaderGlyph(glyph, mouseLoc);
					if (column != null && column != _lastColumn)
					{
						service.SetSelectedComponents(
							GetGridRowColumnsFromInterval(_startColumn.Index, column.Index, true),
							SelectionTypes.Replace);
						_lastColumn = column;
						return true;
					}
				}
				// Same interval selection as for columns, applied to rows.
				if (_startRow != null && _startRow.Index < ViewModel.Rows.Count)
				{
					var row = cell != null ? cell.Row : GetRowFromHeaderGlyph(glyph, mouseLoc);
					if (row != null && row != _lastRow)
					{
						service.SetSelectedComponents(GetGridRowColumnsFromInterval(_startRow.Index, row.Index, false), SelectionTypes.Replace);
						_lastRow = row;
						return true;
					}
				}
			}
			if (ResizeColumnRow(glyph))
				return true;
			return base.OnMouseMove(glyph, button, mouseLoc);
		}

		/// <summary>
		/// Clearing the last positions makes the next move over any cell, column or row count as
		/// new. Every cell behavior also receives the leave.
		/// </summary>
		public override bool OnMouseLeave(Glyph glyph)
		{
			if (IsHeaderGlyph(glyph) && !ViewModel.IsInsertAdornerActive)
			{
				ViewModel.HideInsertAdorners();
			}
			if (_lastCell != null)
			{
				if (_lastCell.ReportItemDesigner is IFieldSelectorDesigner designer)
				{
					designer.ShowFieldSelector = false;
				}
			}
			_lastCell = null;
			_lastColumn = null;
			_lastRow = null;
			foreach (var cell in ViewModel.Cells)
			{
				cell?.ReportItemDesigner?.ControlGlyph?.Behavior.OnMouseLeave(glyph);
			}
			return base.OnMouseLeave(glyph);
		}

		/// <summary>
		/// Sets e.Effect to None unless a move is tracked, the glyph is a TxGlyph, data is present
		/// and a cell lies under the pointer. The accepted DragDropInfo is stored for OnDragDrop.
		/// </summary>
		public override void OnDragOver(Glyph glyph, DragEventArgs e)
		{
			if (e == null)
				return;

			if (!TrackingInfo.TrackMove)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			var dragDropData = glyph as TxGlyph;
			if (dragDropData == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			var dataObject = e.Data;
			if (dataObject == null)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			var info = new DragDropInfo(this, glyph, e, true);
			var cell = ViewModel.GetCellFromPoint(info.Location);

			if (cell == null || info.Glyphs == null && !info.CanContainerAccept(true))
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			var designer = cell.ReportItemDesigner;

			// allow only one component at a time unless the cell item can hold several
			if (info.Glyphs != null)
			{
				if (!(designer is IReportItemCompositeDesigner) && info.Glyphs.Count > 1)
				{
					e.Effect = DragDropEffects.None;
					return;
				}
			}
			else if(info.DataObjectNavigator != null)
			{
				if (designer != null)
				{
					ViewModel.Designer.SelectionService.LogicalSelection = designer.Component;
				}
			}

			DragDrop = info;

			e.Effect = DragDrop.Effects;
		}

		public override void OnDragLeave(Glyph glyph, EventArgs eventArgs)
		{
			base.OnDragLeave(glyph, eventArgs);
		}

		public override void OnDragDrop(Glyph glyph, DragEventArgs e)
		{
			// Needs an active drag with move tracking and a drop that allows Move or Copy;
			// otherwise the base behavior handles it.
			if (DragDrop.Dragging && TrackingInfo.TrackMove && e != null && e.Data != null && (e.AllowedEffect & (DragDropEffects.Move | DragDropEffects.Copy)) != 0)
				if (glyph is TxGlyph)
				{
					ProcessingMove = true;
					// ProcessingMove stays true only while the drop runs and is cleared in finally
					// even if DropItemToCell throws.
					try
					{
						DragDrop = new DragDropInfo(this, glyph, e, true);
						DropItemToCell();
					}
					finally
					{
						ProcessingMove = false;
					}

					// Reset after a drop that completes normally, so the next drag starts with
					// fresh state.
					TrackingInfo = new MouseTrackingInfo();
					DragDrop = new DragDropInfo();
				}
				else
					base.OnDragDrop(glyph, e);
			else
				base.OnDragDrop(glyph, e);
		}
		/// <summary>
		/// Hits on a resize area return null, so a resize drag never sets a column anchor.
		/// </summary>
		private TxColumn GetColumnFromHeaderGlyph(Glyph headerGlyph, Point mouseLoc)
		{
			if (headerGlyph is TxHeaderAdorner.TxHeaderColumnsGlyph glyphColumns)
			{
				var headerHitTestResult = glyphColumns.GetHitTestResult(mouseLoc);
				if (headerHitTestResult != null && headerHitTestResult.HitState != HeaderHitStates.Resize && headerHitTestResult.Index >= 0)
				{
					return ViewModel.Columns[headerHitTestResult.Index];
				}
			}
			return null;
		}

		private TxRow GetRowFromHeaderGlyph(Glyph headerGlyph, Point mouseLoc)
		{
			if (headerGlyph is TxHeaderAdorner.TxHeaderRowsGlyph glyphRows)
			{
				var headerHitTestResult = glyphRows.GetHitTestResult(mouseLoc);
				if (headerHitTestResult != null && headerHitTestResult.HitState != HeaderHitStates.Resize && headerHitTestResult.Index >= 0)
				{
					return ViewModel.Rows[headerHitTestResult.Index];
				}
			}
			return null;
		}

		/// <summary>
		/// Takes one of four paths: text data dropped on a text cell rebinds that cell; a library
		/// item is deserialized into the cell; a dragged glyph is moved or copied; otherwise a new
		/// item of the matching type is created. Each path ends by focusing the designer and
		/// selecting the result.
		/// </summary>
		private void DropItemToCell()
		{
			if (!DragDrop.Dragging || DragDrop.Effects == DragDropEffects.None || DragDrop.BehaviorService == null)
				return;

			if (DragDrop.Glyphs != null && DragDrop.Glyphs.Count != 1)
				return; // Dragging multiple components is not allowed

			var cell = ViewModel.GetCellFromPoint(DragDrop.Location);

			if (cell == null)
				return;	// No cell found at DragDrop.Location

			bool isDataSuitableForImage = DesignerHelpers.IsDataSuitableForImage(DragDrop.DataObjectNavigator);
			// Text-suitable means report data that is not image data and is not a lone
			// EmbeddedImage node.
			bool isSuitableForText = !isDataSuitableForImage
				&& DragDrop.DataObjectNavigator?.ObjectCategory == DataObjectNavigator.Category.ReportData
				&& (DragDrop.DataObjectNavigator.Nodes.Count != 1
					|| DragDrop.DataObjectNavigator.Nodes[0].ObjectType != typeof(EmbeddedImage));

			// An existing text cell is rebound in place rather than replaced.
			if (isSuitableForText && cell.ReportItemDesigner is TextItemDesigner textItemDesigner)
			{
				bool bindingUpdated = false;
				var dataObject = DragDrop.DataObjectNavigator.GetObject();
				// For a report or parameter collection, the existing binding is adjusted first;
				// AssignDataToCell runs only if that adjustment reports no change.
				if (dataObject is GrapeCity.QuaveRen.PageReportModel.Report || dataObject is GrapeCity.QuaveRen.PageReportModel.ReportParameterCollection)
				{
					bindingUpdated = DesignerHelpers.AdjustDataBinding(cell.ReportItemDesigner, DragDrop.DataObjectNavigator);
				}
				if (!bindingUpdated)
				{
					ViewModel.Designer.AssignDataToCell(DragDrop.DataObjectNavigator, cell);
				}
				ViewModel.Designer.Focus();

				if (ViewModel.Designer.SelectionService != null)
					ViewModel.Designer.SelectionService.SetSelectedComponents(new[] { cell.ReportItem }, SelectionTypes.Replace);

				return;
			}

			ReportItem reportItem = null;
			PageReport resPage = null;

			IDesignerHost designerHost = ViewModel.Designer.Host;

			if (designerHost == null)
				return;

			if (DragDrop.Glyphs != null)
			{
				reportItem = DragDrop.Glyphs[0].Component as ReportItem;
			}
			else
			{
				// Each deserialized item is renamed recursively against the target report and host
				// container, and its library dependencies are copied into the target report.
				if (DragDrop.DataObjectNavigator != null && DragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem)
				{
					using (new ComponentUpdate(ViewModel.Designer.Component))
					{
						var serializedReportItem = (LibraryReportItemData)DragDrop.DataObjectNavigator.SerializedData;
						var serializedData = serializedReportItem.Data;

						resPage = DesignerHelpers.GetReportDefinition(ViewModel.Designer.ReportItem);
						var newItem = serializedData.Deserialize(designerHost,
							ri => ReportItemRenamer.RenameRecursively(ri, resPage, designerHost.Container));

						// add all the dependencies from Library
						PageReportDependencyRenamer.AddDependencies(resPage, (LibraryReportItemData)DragDrop.DataObjectNavigator.SerializedData, newItem);

						ViewModel.AssignReportItemToCell(newItem, cell);

						// Sets the server URI only when the library item is remote and the target
						// report is not already a server report.
						if (serializedReportItem.IsRemote && !ReportServerHelper.IsServerReport(resPage.Report))
						{
							ReportServerHelper.SetReportServerUri(resPage.Report, serializedReportItem.ServerUri);
						}
					}
					ViewModel.Update(false, false);
					return;
				}
				else if (DragDrop.DataObjectNavigator != null && DragDrop.DataObjectNavigator.ObjectCategory == DataObjectNavigator.Category.ReportItem)
				{
					reportItem = ViewModel.CreateCellItem(DragDrop.DataObjectNavigator.ObjectType, cell);
				}
				else if (isDataSuitableForImage)
				{
					reportItem = ViewModel.CreateCellItem(typeof(GrapeCity.QuaveRen.PageReportModel.Image), cell);
				}
				else if (isSuitableForText)
				{
					reportItem = ViewModel.CreateCellItem(typeof(GrapeCity.QuaveRen.PageReportModel.TextBox), cell);
				}
			}

			if (reportItem == null)
				return;

			IReportItemCompositeDesigner containerDesigner = null;
			Rectangle glyphRect = default;
			var itemMoved = false;
			SerializedLocalizationResources serializedLocalizationResources = null;
			Dictionary<string, ReportItem> idToItemMap = null;

			ReportItem newReportItem;

			// For a move or copy, the existing item is reused and its current container must
			// expose an IReportItemCompositeDesigner, or the drop is abandoned.
			if (DragDrop.MoveOrCopy)
			{
				glyphRect = DragDrop.Glyphs[0].Bounds;
				// Grows the rectangle past the selection frame so the invalidation below repaints
				// the frame left at the old position.
				glyphRect.Inflate(ControlBodyGlyph.SelectionFrameSize.Width + 2, ControlBodyGlyph.SelectionFrameSize.Height + 2);

				newReportItem = reportItem;

				// Items placed on a Page belong to the page's parent, so that parent's designer is
				// the container to remove from.
				var component = reportItem.Parent is Page
									? ((IReportComponent)reportItem.Parent).Parent
									: reportItem.Parent;

				containerDesigner = designerHost.GetDesigner((System.ComponentModel.IComponent)component) as IReportItemCompositeDesigner;
				if (containerDesigner == null)
					return;
			}
			else
			{
				if (DragDrop.Glyphs != null)
				{
					// A plain glyph drag, without MoveOrCopy, drops a recursive copy and leaves
					// the original where it is.
					if ((newReportItem = DesignerHelpers.CopyItemRecursively(reportItem)) == null)
						return;
				}
				else
				{
					newReportItem = reportItem;
				}
			}

			// ComponentUpdate is used only for a sited item; a null resource in using is allowed
			// and skipped.
			using (newReportItem.Site != null ? new ComponentUpdate(newReportItem) : null)
			{
				if (DragDrop.MoveOrCopy)
				{
					// Localization resources are captured before the item leaves its container and
					// reapplied after it is assigned to the cell.
					serializedLocalizationResources = DesignerHelpers.GetSerializedLocalizationResources(reportItem);
					idToItemMap = DesignerHelpers.GetItemsMapForLocalizationResources(serializedLocalizationResources, newReportItem);

					if (containerDesigner is IReportItemContainerDesigner containerDesigner2
						&& containerDesigner2.Designers != null)
					{
						containerDesigner2.Designers.Remove(reportItem);
					}
					else
					{
						containerDesigner.Delete(reportItem);
					}
					itemMoved = true;
					ViewModel.Designer.BehaviorService.Invalidate(glyphRect);
				}

				using (new ComponentUpdate(ViewModel.Designer.Component))
				{
					if (!ViewModel.AssignReportItemToCell(newReportItem, cell))
					{
						// If the cell refuses the item after it was removed from its old
						// container, the removed item is destroyed.
						if (itemMoved)
						{
							DesignerHelpers.DestroyRecursively(designerHost, reportItem, null, true);
						}
						return;
					}

					if (DragDrop.MoveOrCopy)
					{
						DesignerHelpers.ApplyLocalizationResources(serializedLocalizationResources, newReportItem, idToItemMap);
					}
				}
			}

			// Newly created image or text items are then bound to the dropped data.
			if (isDataSuitableForImage || isSuitableForText)
			{
				ViewModel.Designer.AssignDataToCell(this.DragDrop.DataObjectNavigator, cell);
			}
			ViewModel.Designer.Focus();

			if (ViewModel.Designer.SelectionService != null)
				ViewModel.Designer.SelectionService.SetSelectedComponents(new[] { newReportItem }, SelectionTypes.Replace);
		}

		/// <summary>
		/// Assigns the selected field to _lastCell, the cell last under the pointer. It falls back
		/// to the base behavior when the glyph has no site, the clipboard service is missing, or
		/// the assignment fails.
		/// </summary>
		public override bool OnFieldSelected(Glyph glyph, IDataObject data)
		{
			if (glyph.Component == null || glyph.Component.Site == null)
				return base.OnFieldSelected(glyph, data);

			var dataObjectService = glyph.Component.Site.GetService(typeof(ClipboardDataObjectService)) as ClipboardDataObjectService;
			if (dataObjectService == null)
				return base.OnFieldSelected(glyph, data);

			var navigator = dataObjectService.GetDataObjectNavigator(data);
			if (!ViewModel.Designer.AssignDataToCell(navigator, _lastCell))
				return base.OnFieldSelected(glyph, data);

			return true;
		}

		public new void UpdateParentDesigners()
		{
			base.UpdateParentDesigners();
		}

		/// <summary>
		/// Takes the size snapshot lazily when a header resize starts without one, so a cancelled
		/// resize can still be undone.
		/// </summary>
		private bool ResizeColumnRow(Glyph glyph)
		{
			if (!TrackingInfo.TrackSize)
				return false;

			var isRowsGlyph = glyph is TxHeaderAdorner.TxHeaderRowsGlyph;
			var isColumnsGlyph = glyph is TxHeaderAdorner.TxHeaderColumnsGlyph;

			if ((isColumnsGlyph || isRowsGlyph) && _sizesSnapshot == null)
				_sizesSnapshot = ViewModel.GetSizesSnapshot();

			if (isRowsGlyph)
				return ResizeRow(glyph);
			if (isColumnsGlyph)
				return ResizeColumn(glyph);
			return false;
		}

		/// <summary>
		/// Splits the height change evenly across the selected rows using integer division. For
		/// example, a 10-pixel change over 3 rows gives 3 per row, and the remainder of 1 is
		/// dropped. When IsParentGrid is set, the change is measured from the last applied bounds
		/// instead of ControlBounds.
		/// </summary>
		private bool ResizeRow(Glyph glyph)
		{
			if (!TrackingInfo.TrackSize || glyph == null || ViewModel.SelectedRows == null || ViewModel.SelectedRows.Count == 0)
				return false;

			var conversionService = DesignerHelpers.GetService<ConversionService>(glyph.Component.Site, "Unable to retrieve ConversionService");
			var moveResultService = DesignerHelpers.GetService<IMoveResultService>(glyph.Component.Site, "Unable to retrieve SizeMoveLayer");

			var previousBounds = ViewModel.IsParentGrid && !ViewModel.LastResizeBounds.IsEmpty
				? ViewModel.LastResizeBounds
				: ViewModel.Glyph.ControlBounds;
			var newBounds = TrackingInfo.GetNewBounds(ViewModel.Glyph, conversionService.ToDisplaySize(moveResultService.ConstrainedDelta));

			var heightDelta = newBounds.Height - previousBounds.Height;
			// A zero change still returns true, so the move counts as handled and does not reach
			// the base behavior.
			if (heightDelta == 0)
				return true;

			var designer = ViewModel.Designer;
			var minimalIncrement = designer.ReportDesigner.MinimalSizingIncrement;
			var deltaPerRow = heightDelta / ViewModel.SelectedRows.Count;
			var lengthPerRow = ViewModel.ConversionService.YToDesignLength(deltaPerRow, designer.ComponentHeight.OriginalUnit);
			ViewModel.ResizeRows(lengthPerRow, minimalIncrement);

			if (ViewModel.IsParentGrid)
				ViewModel.LastResizeBounds = newBounds;

			return true;
		}

		/// <summary>
		/// Same approach as ResizeRow, applied to widths: the change is divided among the selected
		/// columns and converted with the designer's original width unit.
		/// </summary>
		private bool ResizeColumn(Glyph glyph)
		{
			if (!TrackingInfo.TrackSize || glyph == null || ViewModel.SelectedColumns == null || ViewModel.SelectedColumns.Count == 0)
				return false;

			var conversionService = DesignerHelpers.GetService<ConversionService>(glyph.Component.Site, "Unable to retrieve ConversionService");
			var moveResultService = DesignerHelpers.GetService<IMoveResultService>(glyph.Component.Site, "Unable to retrieve SizeMoveLayer");

			var previousBounds = ViewModel.IsParentGrid && !ViewModel.LastResizeBounds.IsEmpty
				? ViewModel.LastResizeBounds
				: ViewModel.Glyph.ControlBounds;
			var newBounds = TrackingInfo.GetNewBounds(ViewModel.Glyph, conversionService.ToDisplaySize(moveResultService.ConstrainedDelta));

			var widthDelta = newBounds.Width - previousBounds.Width;
			if (widthDelta == 0)
				return true;

			var designer = ViewModel.Designer;
			var minimalIncrement = designer.ReportDesigner.MinimalSizingIncrement;
			var deltaPerColumn = widthDelta / ViewModel.SelectedColumns.Count;
			var lengthPerColumn = ViewModel.ConversionService.XToDesignLength(deltaPerColumn, designer.ComponentWidth.OriginalUnit);
			ViewModel.ResizeColumns(lengthPerColumn, minimalIncrement);

			if (ViewModel.IsParentGrid)
				ViewModel.LastResizeBounds = newBounds;

			return true;
		}

		/// <summary>
		/// Wraps the base resize, FinishResize, size sync and refresh in one ComponentUpdate so
		/// they are applied to the component together.
		/// </summary>
		protected override void ResizeComponent(Glyph glyph)
		{
			if (glyph?.Component?.Site == null)
				return;

			using (new ComponentUpdate(glyph.Component))
			{
				var designer = ViewModel.Designer;
				base.ResizeComponent(glyph);
				ViewModel.FinishResize(new DesignSize(designer.ComponentWidth, designer.ComponentHeight));
				designer.SyncSizesWithViewModel();
				ViewModel.Update(false, false);
			}
		}

		/// <summary>
		/// Returns the control glyph of the cell's item at the point, or null when no cell or glyph
		/// is there.
		/// </summary>
		internal Glyph GetControlGlyphFromPoint(Point point)
		{
			var cell = ViewModel.GetCellFromPoint(point);
			return cell?.ReportItemDesigner?.ControlGlyph;
		}

		/// <summary>
		/// Disables the inherited size and move handling for a TxGlyph whose designer has
		/// IsParentGrid set.
		/// </summary>
		protected override bool DisableSizeMoveCapabilities(Glyph glyph, ReportComponentDesigner designer)
		{
			return glyph is TxGlyph && designer.IsParentGrid;
		}
	}
}
