/*
 * Runs the table designer's cell, row and column commands. It splits merged cells, works out
 * whether merge, group, delete and clipboard commands are enabled, draws borders around a selected
 * shape, inserts columns and rows, toggles a section's rows, and pastes one copied report item
 * into a cell. Edits run between designer.StartTransaction and EndTransaction. After changing the
 * model, they call InitializeColumnsAndRows and gridUI.Reset, in that order, before selecting by
 * grid index, because designer.tableRows and the grid components are rebuilt from the model. The
 * insert commands pass a size check to EndTransaction and show a message when the check fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.BorderStyles;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
	public sealed partial class TableDesigner : ReportItemDesigner, IReportItemCompositeDesigner, IDesigner, IDisposable, IGridUIAdapter, IComponentUpdateProvider, IFixedSizeDesigner, IWizardProvider
	{
		internal sealed partial class TableActionList : FormatActionList
		{
			/// <summary>
			/// Splits every selected cell that spans more than one row or column, then selects the
			/// report items of the resulting cells. It returns NoError without changes when there
			/// is no designer, no report item or no selected cell.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 297)]
			private CommandStatus OnSplitCells(System.Collections.ICollection paramsIn, out System.Collections.ICollection paramsOut)
			{
				paramsOut = null;
				if (designer == null || designer.ReportItem == null)
				{
					return CommandStatus.NoError;
				}

				var selection = ((IGridUIAdapter)designer).GetSelection();
				if (selection.Cells == null || selection.Cells.Length == 0)
				{
					return CommandStatus.NoError;
				}

				// The finally block ends the transaction even if a split throws partway through.
				designer.StartTransaction();
				try
				{
					List<ReportItem> newSelection = new();
					for (int i = 0; i < selection.Cells.Length; i++)
					{
						if (selection.Cells[i].FirstColumn != selection.Cells[i].LastColumn || selection.Cells[i].FirstRow != selection.Cells[i].LastRow)
						{
							SplitCell(selection.Cells[i], newSelection);
						}
					}

					// SplitCell rewrote TableCells in the model, so the row and column lists must
					// be rebuilt before the grid is reset and before new selection is made.
					designer.InitializeColumnsAndRows(false, false);

					// Selection is cleared before the grid reset and then replaced with the new
					// items; if no cell was split it stays empty.
					designer.SelectionService.SetSelectedComponents(null);
					designer.gridUI.Reset(true);
					if (newSelection.Count > 0)
					{
						designer.SelectionService.SetSelectedComponents(newSelection, SelectionTypes.Replace);
					}
					else
					{
						designer.SelectionService.SetSelectedComponents(null);
					}

					designer.BehaviorService.Invalidate(designer.ControlGlyph.Bounds);
				}
				finally
				{
					designer.EndTransaction();
				}

				return CommandStatus.NoError;
			}

			/// <summary>
			/// Merge is enabled only when cells are selected, no unselected cell has a selected
			/// nested grid, and each group of selected cells sharing a table section and group
			/// number has more than one cell and passes CellRange.CheckShape. For example, two
			/// header cells plus two detail cells form two groups of two; one header cell plus two
			/// detail cells leaves a one-cell group and disables merge.
			/// </summary>
			private CommandState UpdateMergeCellsStatus(int cookie)
			{
				bool hasChildTableContent = false;
				var selection = ((IGridUIAdapter)designer).GetSelection();

				// Looks for an unselected cell whose nested grid holds selection; finding one
				// disables merging.
				foreach (Cell c in designer.cells)
				{
					if (selection.IsCellSelected(c))
					{
						continue;
					}

					if (!GridUI.TestSubGridsHaveSelection(c))
					{
						continue;
					}

					hasChildTableContent = true;
					break;
				}

				return new CommandState(
					selection.Cells != null && selection.Cells.Length > 0 &&
					selection.Cells
						.GroupBy(c =>
						{
							// A cell is grouped by the row at its FirstRow, so a cell spanning
							// several rows counts only in its top row's section and group.
							var row = designer.tableRows[c.FirstRow];
							return new { row.TableSection, row.GroupNumber };
						})
						.All(c =>
						{
							var cells = c.ToList();
							var cellRange = new CellRange(cells);
							return cells.Count > 1 && cellRange.CheckShape();
						}) && !hasChildTableContent,
					false);
			}

			private CommandState UpdateTableHeaderStatus(int cookie)
			{
				return new CommandState(designer.ReportItem.Header.TableRows.Count > 0);
			}

			private CommandState UpdateTableFooterStatus(int cookie)
			{
				return new CommandState(designer.ReportItem.Footer.TableRows.Count > 0);
			}

			/// <summary>
			/// Details may be null, in which case the state is false.
			/// </summary>
			private CommandState UpdateTableDetailsStatus(int cookie)
			{
				if (designer.ReportItem.Details != null && designer.ReportItem.Details.TableRows.Count > 0)
				{
					return new CommandState(true);
				}
				return new CommandState(false);
			}

			/// <summary>
			/// Edit Group is enabled only when every selected row has a nonzero GroupNumber or lies
			/// in the Details section. A single header row with GroupNumber 0 disables it.
			/// </summary>
			private CommandState UpdateEditGroupStatus(int cookie)
			{
				var selection = ((IGridUIAdapter)designer).GetSelection();
				if (selection.Rows == null || selection.Rows.Length == 0 || designer.tableRows == null)
				{
					return new CommandState(false, false);
				}

				for (int i = 0; i < selection.Rows.Length; i++)
				{
					int rowIndex = selection.Rows[i];
					if (designer.tableRows[rowIndex].GroupNumber == 0 && designer.tableRows[rowIndex].TableSection != TableSection.Details)
					{
						return new CommandState(false, false);
					}
				}

				return new CommandState(true, false);
			}

			/// <summary>
			/// Delete Groups needs selected rows and rejects any row with GroupNumber 0.
			/// </summary>
			private CommandState UpdateDeleteGroupsStatus(int cookie)
			{
				var selection = ((IGridUIAdapter)designer).GetSelection();
				if (selection.Rows == null || selection.Rows.Length == 0 || designer.tableRows == null)
				{
					return new CommandState(false, false);
				}

				// Without a default collection, at least two table groups must exist for the
				// command to be enabled.
				if (!designer.ReportItem.HasDefaultCollection() && designer.ReportItem.TableGroups.Count <= 1)
				{
					return new CommandState(false, false);
				}

				for (int i = 0; i < selection.Rows.Length; i++)
				{
					int rowIndex = selection.Rows[i];
					if (designer.tableRows[rowIndex].GroupNumber == 0)
					{
						return new CommandState(false, false);
					}
				}

				return new CommandState(true, false);
			}

			/// <summary>
			/// Enabled only when some, but not all, columns are selected, so at least one column
			/// remains. With 3 columns, selecting all 3 disables it.
			/// </summary>
			private CommandState UpdateDeleteColumnStatus(int cookie)
			{
				var selection = ((IGridUIAdapter)designer).GetSelection();
				return new CommandState(selection.Columns != null && selection.Columns.Length > 0
					&& selection.Columns.Length < designer.ReportItem.TableColumns.Count, false);
			}

			/// <summary>
			/// Same rule for rows: at least one row must stay unselected.
			/// </summary>
			private CommandState UpdateDeleteRowsStatus(int cookie)
			{
				var selection = ((IGridUIAdapter)designer).GetSelection();
				return new CommandState(selection.Rows != null && selection.Rows.Length > 0
					&& designer.tableRows != null && selection.Rows.Length < designer.tableRows.Length, false);
			}

			/// <summary>
			/// The second state flag is true when the primary selection is anything other than the
			/// table itself.
			/// </summary>
			private CommandState UpdateDeleteStatus(int cookie)
			{
				bool isSelectionOverOneItem = designer.SelectionService.PrimarySelection != table;
				return new CommandState(true, isSelectionOverOneItem, false);
			}

			/// <summary>
			/// Copy and cut are enabled when at least one cell is selected.
			/// </summary>
			private CommandState UpdateCopyCutStatus(int cookie)
			{
				bool enable = false;
				var selection = ((IGridUIAdapter)designer).GetSelection();
				if (selection.Cells != null && selection.Cells.Length > 0)
				{
					enable = true;
				}

				return new CommandState(true, enable, false);
			}

			/// <summary>
			/// Paste is enabled only for exactly one selected cell while the clipboard holds a
			/// report-item data object whose serialized collection has exactly one item.
			/// </summary>
			private CommandState UpdatePasteStatus(int cookie)
			{
				bool enable = false;
				var selection = ((IGridUIAdapter)designer).GetSelection();
				if (selection.Cells != null && selection.Cells.Length == 1
					&& DataObjectService != null
					&& DataObjectService.CheckDataObjectCategory(Clipboard.GetDataObject(), DataObjectNavigator.Category.ReportItem))
				{
					var navigator = Clipboard.GetDataObject().GetData(typeof(SerializedReportItemCollection)) as SerializedReportItemCollection;
					if (navigator != null && navigator.Count == 1)
					{
						enable = true;
					}
				}

				return new CommandState(true, enable, false);
			}

			/// <summary>
			/// Outlines the selected shape within one section. Each TableCell is mapped to its grid
			/// column, and each cell inside the shape gets borders on the edges that face outside
			/// it. startRowIndex turns section-relative row i into a grid row. It returns without
			/// changes for null rows, a null shape or an empty section.
			/// </summary>
			private static void ApplyBorderStyles(TableRowCollection rows, SelectionShape selectionShape, int startRowIndex, BorderStyleElements borderStyles, string borderWidth)
			{
				if (rows == null)
				{
					return;
				}

				if (selectionShape == null)
				{
					return;
				}

				if (rows.Count == 0)
				{
					return;
				}

				PropertyDescriptor styleDescriptor = TypeDescriptor.GetProperties(typeof(ReportItem))["Style"];
				// The grid width is taken as the ColSpan total of the section's first row.
				int columnCount = rows[0].TableCells.Sum(c => c.ColSpan);
				TableCell[,] matrix = GetMatrix(rows, columnCount);

				for (int i = 0; i < rows.Count; i++)
				{
					var row = rows[i];
					// TableCells holds one entry per cell, not per grid column, so a merged cell
					// takes up several columns. offsetCol adds up the extra columns covered so far,
					// including columns covered by cells spanning down from earlier rows, to turn
					// j into a grid column. For example, with cells of ColSpan 2 and 1, the second
					// cell sits in grid column 2.
					int offsetCol = 0;
					for (int j = 0; j < row.TableCells.Count; j++)
					{
						var cell = row.TableCells[j];
						// Grid positions covered by a cell from a row above hold null in the
						// matrix, so the loop steps past them until it reaches this cell's own
						// position.
						while (matrix[i, j + offsetCol] != cell)
						{
							offsetCol++;
						}
						if (selectionShape.ContainsCell(startRowIndex + i, j + offsetCol))
						{
							var borderFlags = CalculateBorderFlags(
								selectionShape,
								startRowIndex + i,
								j + offsetCol,
								cell.ColSpan,
								startRowIndex,
								startRowIndex + rows.Count - 1);

							ApplyStylesToCell(cell, borderFlags, borderStyles, borderWidth, styleDescriptor);
						}

						// Skips the remaining grid columns of this cell's own span, so the next
						// cell is checked at the right column.
						offsetCol += (cell.ColSpan - 1);
					}
				}
			}

			/// <summary>
			/// An edge gets a border when the grid position just outside it is not in the shape.
			/// Left checks column - 1 and right checks column + colspan. Top and bottom need every
			/// spanned column above or below to be selected; otherwise they get a border. Example:
			/// a cell at row 2, column 1, colspan 2, with only (1,1) selected above, gives topCount
			/// 1, not 2, so it gets Top.
			/// </summary>
			private static BorderFlags CalculateBorderFlags(SelectionShape selectionShape, int cellRow, int cellColumn, int colspan, int topSectionRow, int bottomSectionRow)
			{
				var borderFlags = BorderFlags.None;

				if (!selectionShape.ContainsCell(cellRow, cellColumn - 1))
				{
					borderFlags |= BorderFlags.Left;
				}

				if (!selectionShape.ContainsCell(cellRow, cellColumn + colspan))
				{
					borderFlags |= BorderFlags.Right;
				}

				int topCount = 0;
				int bottomCount = 0;
				for (int h = 0; h < colspan; h++)
				{
					if (selectionShape.ContainsCell(cellRow - 1, cellColumn + h))
					{
						topCount++;
					}

					if (selectionShape.ContainsCell(cellRow + 1, cellColumn + h))
					{
						bottomCount++;
					}
				}

				if (topCount != colspan)
				{
					borderFlags |= BorderFlags.Top;
				}

				if (bottomCount != colspan)
				{
					borderFlags |= BorderFlags.Bottom;
				}

				// The section's first and last rows always get top and bottom borders, so a
				// selection crossing sections is outlined separately in each section.
				if (cellRow == topSectionRow)
				{
					borderFlags |= BorderFlags.Top;
				}

				if (cellRow == bottomSectionRow)
				{
					borderFlags |= BorderFlags.Bottom;
				}

				return borderFlags;
			}

			/// <summary>
			/// Does nothing for BorderFlags.None. Otherwise it clones the Style of the cell's first
			/// report item, sets style, color and width on each flagged edge, and assigns the new
			/// Style through the property descriptor. The current Style object is left as is and
			/// replaced as a whole.
			/// </summary>
			private static void ApplyStylesToCell(TableCell cell, BorderFlags borderFlags, BorderStyleElements borderStyles, string borderWidth, PropertyDescriptor descriptor)
			{
				if (borderFlags == BorderFlags.None)
				{
					return;
				}

				var style = Utils.Clone(cell.ReportItems[0].Style) as Style;

				if ((borderFlags & BorderFlags.Top) == BorderFlags.Top)
				{
					style.BorderStyle.Top = ExpressionInfo.FromString(borderStyles.Style);
					style.BorderColor.Top = ExpressionInfo.FromString(borderStyles.Color);
					style.BorderWidth.Top = ExpressionInfo.FromString(borderWidth);
				}
				if ((borderFlags & BorderFlags.Bottom) == BorderFlags.Bottom)
				{
					style.BorderStyle.Bottom = ExpressionInfo.FromString(borderStyles.Style);
					style.BorderColor.Bottom = ExpressionInfo.FromString(borderStyles.Color);
					style.BorderWidth.Bottom = ExpressionInfo.FromString(borderWidth);
				}
				if ((borderFlags & BorderFlags.Left) == BorderFlags.Left)
				{
					style.BorderStyle.Left = ExpressionInfo.FromString(borderStyles.Style);
					style.BorderColor.Left = ExpressionInfo.FromString(borderStyles.Color);
					style.BorderWidth.Left = ExpressionInfo.FromString(borderWidth);
				}
				if ((borderFlags & BorderFlags.Right) == BorderFlags.Right)
				{
					style.BorderStyle.Right = ExpressionInfo.FromString(borderStyles.Style);
					style.BorderColor.Right = ExpressionInfo.FromString(borderStyles.Color);
					style.BorderWidth.Right = ExpressionInfo.FromString(borderWidth);
				}

				descriptor.SetValue(cell.ReportItems[0], style);
			}

			/// <summary>
			/// Builds a matrix of rows 0 to LastRow and resets the merged cell at the range's
			/// top-left to 1x1. It puts a clone of that cell in every other position of the range,
			/// then rebuilds TableCells for each affected row from the matrix. For a 2x2 cell at
			/// rows 3-4, columns 1-2, the original stays at (3,1) and clones fill (3,2), (4,1) and
			/// (4,2).
			/// </summary>
			private void SplitCell(Cell cell, ICollection<ReportItem> newSelection)
			{
				// Starting at row 0 makes matrix row indexes equal to grid row indexes, so
				// cell.FirstRow indexes both.
				TableCell[,] matrix = GetMatrix(GetRows(0, cell.LastRow), table.TableColumns.Count);

				PageReportModel.TableRow parentRow = designer.tableRows[cell.FirstRow].Row;

				TableCell firstCell = matrix[cell.FirstRow, cell.FirstColumn];
				firstCell.ColSpan = 1;
				firstCell.RowSpan = 1;

				newSelection.Add(firstCell.ReportItems[0]);
				for (int i = cell.FirstRow; i <= cell.LastRow; i++)
				{
					PageReportModel.TableRow row = designer.tableRows[i].Row;
					for (int j = cell.FirstColumn; j <= cell.LastColumn; j++)
					{
						// Skips the origin position, which keeps the original cell.
						if ((row == parentRow) && (j == cell.FirstColumn))
						{
							continue;
						}
						TableCell clone = designer.CloneCell(firstCell);

						// Only clones holding exactly one report item are added to the new
						// selection.
						if (clone.ReportItems.Count == 1)
						{
							newSelection.Add(clone.ReportItems[0]);
						}
						matrix[i, j] = clone;
					}
				}

				for (int i = cell.FirstRow; i <= cell.LastRow; i++)
				{
					PageReportModel.TableRow row = designer.tableRows[i].Row;
					// Each row is refilled in column order from non-null matrix entries. Positions
					// covered by another cell's span are null and are left out, so cells outside
					// the range keep one entry each.
					row.TableCells.Clear();
					for (int j = 0; j < table.TableColumns.Count; j++)
					{
						TableCell cell1 = matrix[i, j];
						if (cell1 != null)
						{
							row.TableCells.Add(cell1);
						}
					}
				}
			}

			/// <summary>
			/// Inserts count columns beside the primary selected column, each with its width, then
			/// selects the first inserted one. Inserting right advances the index each time, so new
			/// columns follow in order. Inserting left reuses the index, so each new column goes in
			/// front of the previous one. It returns false when there is no designer or report
			/// item, when count is zero or less, or when no column is selected; that last return
			/// happens inside the try, so the transaction is still ended.
			/// </summary>
			private bool InsertColumns(bool insertRight, int count)
			{
				if ((designer == null) || (designer.ReportItem == null))
				{
					return false;
				}

				if (count <= 0)
				{
					return false;
				}

				IUIService service = (IUIService)designer.GetDesignerHost().GetService(typeof(IUIService));

				designer.StartTransaction();
				try
				{
					// In a grid parent the table width is kept as it is; otherwise each insert
					// widens the table by the copied column width through AdjustWidth.
					bool preserveWidth = designer.IsParentGrid;

					TableColumn selectedColumnItem = designer.SelectionService.PrimarySelection as TableColumn;
					if (selectedColumnItem == null)
						return false;

					int selectedColumn = selectedColumnItem.Index;
					if (selectedColumn < 0)
						selectedColumn = 0;

					PageReportModel.TableColumn column1 = null;
					for (int i = 0; i < count; i++)
					{
						if (insertRight)
						{
							selectedColumn++;
						}
						PageReportModel.TableColumn component = new PageReportModel.TableColumn();
						if (i == 0)
						{
							column1 = component;
						}
						component.Width = selectedColumnItem.Width;
						designer.InsertColumn(selectedColumn, component);
						designer.InitializeColumnsAndRows(preserveWidth, false);
						designer.gridUI.Reset(true);
						if (!preserveWidth)
						{
							designer.gridUI.AdjustWidth(selectedColumnItem.Width);
						}
					}
					selectedColumn = designer.FindColumn(column1);
					if (selectedColumn >= 0)
					{
						designer.SelectionService.SetSelectedComponents(new object[]
						{
							((IGridUIAdapter)designer).GetComponentForColumn(selectedColumn)
						}, SelectionTypes.Replace);
					}
				}
				finally
				{
					// The finished width must not exceed MaximalSize, and inside a grid parent
					// must also be at least MinimalSize. The result goes to EndTransaction, and
					// the message is shown when the check fails.
					bool widthPreserved = designer.IsParentGrid
						? designer.MaximalSize.Width >= designer.ComponentWidth && designer.MinimalSize.Width <= designer.ComponentWidth
						: designer.MaximalSize.Width >= designer.ComponentWidth;

					designer.EndTransaction(widthPreserved);

					if (!widthPreserved && service is not null)
					{
						service.ShowMessage(CommonResources.TableOperationRollbackMessage, CommonResources.TableOperationCaption, MessageBoxButtons.OK);
					}
				}

				return true;
			}

			/// <summary>
			/// Inserts a row above or below the selected row in that row's own section collection,
			/// copying the selected row's height, and selects it. It returns false when there is no
			/// designer, no selected row, or the row's parent is neither Details nor a header or
			/// footer.
			/// </summary>
			private bool InsertRow(bool insertBelow)
			{
				if ((designer == null) || (designer.ReportItem == null))
				{
					return false;
				}
				TableRow selectedRow = designer.SelectionService.PrimarySelection as TableRow;

				if (selectedRow == null || selectedRow.Row == null)
				{
					return false;
				}

				IUIService service = (IUIService)designer.GetDesignerHost().GetService(typeof(IUIService));

				designer.StartTransaction();
				try
				{
					bool preserveHeight = designer.IsParentGrid;
					TableRowCollection rows = GetParentRowCollection(selectedRow.Row);
					if (rows == null)
					{
						return false;
					}
					int tIndex = rows.IndexOf(selectedRow.Row);
					if (insertBelow)
					{
						tIndex++;
					}

					int maxColumnSpan = table.TableColumns.Count;

					// At the start or end of the collection, no cell can span across the insertion
					// point, so spans only need fixing for inserts between rows.
					if (tIndex != 0 && tIndex != rows.Count)
					{
						// A row with fewer entries than columns has positions covered by cells
						// from above. Example: with 3 columns and a cell at row 0 with RowSpan 2
						// in column 0, inserting at 1 finds matrix[1,0] null, walks up to row 0
						// and raises that RowSpan to 3.
						if (rows[tIndex].TableCells.Count != table.TableColumns.Count)
						{
							TableCell[,] matrix = GetMatrix(rows, table.TableColumns.Count);
							for (int i = 0; i < table.TableColumns.Count; i++)
							{
								TableCell cellAbove = matrix[tIndex, i];
								if (cellAbove == null)
								{
									int rowIndex = tIndex;
									while (matrix[rowIndex, i] == null)
									{
										rowIndex--;
									}
									cellAbove = matrix[rowIndex, i];
									cellAbove.RowSpan++;
								}
								// Jumps past the columns spanned by the cell just handled, whether
								// it was found directly or above.
								i += cellAbove.ColSpan - 1;
							}

							// The new row is sized to the ColSpan total of the row it is inserted
							// in front of, not to the full column count.
							maxColumnSpan = rows[tIndex].TableCells.Sum(c => c.ColSpan);
						}
					}

					PageReportModel.TableRow newRow = designer.InitializeDefaultRow(maxColumnSpan);
					newRow.Height = selectedRow.Height;

					rows.Insert(tIndex, newRow);
					designer.InitializeColumnsAndRows(false, preserveHeight);
					designer.gridUI.Reset(true);
					tIndex = designer.FindRow(newRow);
					if (tIndex >= 0)
					{
						designer.SelectionService.SetSelectedComponents(new object[]
						{
							((IGridUIAdapter)designer).GetComponentForRow(tIndex)
						}, SelectionTypes.Replace);
					}
					if (!preserveHeight)
					{
						designer.gridUI.AdjustHeight(selectedRow.Height);
					}
				}
				finally
				{
					// Same size check as InsertColumns, applied to height.
					bool heightPreserved = designer.IsParentGrid
						? designer.MaximalSize.Height >= designer.ComponentHeight && designer.MinimalSize.Height <= designer.ComponentHeight
						: designer.MaximalSize.Height >= designer.ComponentHeight;

					designer.EndTransaction(heightPreserved);

					if (!heightPreserved && service is not null)
					{
						service.ShowMessage(CommonResources.TableOperationRollbackMessage, CommonResources.TableOperationCaption, MessageBoxButtons.OK);
					}
				}

				return true;
			}

			/// <summary>
			/// Returns the row list of the row's Details or header/footer parent, or null for any
			/// other parent or a null row.
			/// </summary>
			private static TableRowCollection GetParentRowCollection(PageReportModel.TableRow row)
			{
				if (row == null)
				{
					return null;
				}

				if (row.Parent is Details details)
				{
					return details.TableRows;
				}
				if (row.Parent is HeaderFooter headerFooter)
				{
					return headerFooter.TableRows;
				}

				return null;
			}

			/// <summary>
			/// Toggles a section inside a transaction: an empty collection gets one default row,
			/// and a non-empty one has all its rows removed.
			/// </summary>
			private void ResetCollectionRows(TableRowCollection rows)
			{
				if ((designer == null) || (designer.ReportItem == null))
				{
					return;
				}

				if (rows == null)
				{
					return;
				}


				designer.StartTransaction();
				try
				{
					if (rows.Count == 0)
					{
						AddRowToCollection(rows, designer.IsParentGrid);
					}
					else
					{
						RemoveRowsFromCollection(rows, designer.IsParentGrid);
					}
				}
				finally
				{
					designer.EndTransaction();
				}
			}

			/// <summary>
			/// Appends a default row, rebuilds the grid and selects the new row. Outside a grid
			/// parent, it grows the table by the row's height.
			/// </summary>
			private void AddRowToCollection(TableRowCollection rows, bool preserveHeight)
			{
				if (rows == null)
				{
					return;
				}


				PageReportModel.TableRow newRow = designer.InitializeDefaultRow();
				rows.Add(newRow);

				designer.InitializeColumnsAndRows(false, preserveHeight);
				designer.gridUI.Reset(true);
				int newRowIndex = designer.FindRow(newRow);

				if (newRowIndex >= 0)
				{
					designer.SelectionService.SetSelectedComponents(new object[]
					{
						((IGridUIAdapter)designer).GetComponentForRow(newRowIndex)
					}, SelectionTypes.Replace);
				}

				if (!preserveHeight)
				{
					designer.gridUI.AdjustHeight(newRow.Height);
				}
			}

			/// <summary>
			/// Removes every row of the collection, unless the table has no groups and does not
			/// have multiple default collections. Rows are removed from last to first and their
			/// cells destroyed. The heights are summed, and the row now at the first removed row's
			/// index is selected.
			/// </summary>
			private void RemoveRowsFromCollection(TableRowCollection rows, bool preserveHeight)
			{
				if (rows == null || rows.Count == 0)
				{
					return;
				}

				if (designer.ReportItem.TableGroups.Count == 0 && !designer.ReportItem.HasMultipleDefaultCollections())
				{
					return;
				}

				Length removedHeight = designer.DesignerCultureService.ZeroLength;

				int selectedRowIndex = designer.FindRow(rows[0]);

				// Removing from the end keeps earlier indexes valid while the collection shrinks.
				for (int i = rows.Count - 1; i >= 0; --i)
				{
					PageReportModel.TableRow row = rows[i];
					removedHeight += row.Height;
					rows.Remove(row);

					designer.DestroyRowCells(row);
				}
				designer.InitializeColumnsAndRows(false, preserveHeight);
				// If the removed rows were at the end, the selection moves to the new last row.
				if (selectedRowIndex >= designer.tableRows.Length)
				{
					selectedRowIndex = designer.tableRows.Length - 1;
				}

				designer.gridUI.Reset(true);
				designer.SelectionService.SetSelectedComponents(new object[]
				{
					((IGridUIAdapter)designer).GetComponentForRow(selectedRowIndex)
				}, SelectionTypes.Replace);

				if (!preserveHeight)
				{
					// Shrinks by the total removed; for rows of 0.25in and 0.5in this passes
					// -0.75in.
					designer.gridUI.AdjustHeight(designer.DesignerCultureService.ZeroLength - removedHeight);
				}
			}
			/// <summary>
			/// Pastes the single copied report item into the cell at toCell's top-left. The
			/// existing item is destroyed first, and the new item is placed at zero offset with its
			/// designer added. Returns true only when the new item has a ReportItemDesigner whose
			/// minimal size fits the parent cell. Returns false when no TableCell starts at that
			/// position or the clipboard does not hold exactly one serialized report item.
			/// </summary>
			private bool DeserializeClipboard(Cell toCell)
			{
				TableCell[,] tempMatrix = TableDesigner.GetMatrix(designer.tableRows.Select(r => r.Row).ToList(), table.TableColumns.Count);
				TableCell target = tempMatrix[toCell.FirstRow, toCell.FirstColumn];
				if (target == null)
				{
					return false;
				}

				if (DataObjectService != null && DataObjectService.CheckDataObjectCategory(Clipboard.GetDataObject(), DataObjectNavigator.Category.ReportItem))
				{
					var navigator = DataObjectService.GetDataObjectNavigator(Clipboard.GetDataObject());
					if (navigator is DataObjectNavigator dataObjectNavigator && dataObjectNavigator.ObjectType == typeof(SerializedReportItemCollection)
						&& dataObjectNavigator.SerializedData is SerializedReportItemCollection sCollection && sCollection.Count == 1)
					{
						IDesignerHost host = designer.GetDesignerHost();

						Utils.DestroyRecursively(host, toCell.Designer.Component as ReportItem, null, true);
						target.ReportItems.Clear();

						bool addedSite = false;
						// The TableCell is given the table's site only for deserialization and is
						// unsited again afterwards if it had none.
						if (target.Site == null)
						{
							target.Site = designer.ReportItem.Site;
							addedSite = true;
						}

						ReportItem newItem = sCollection[0].Deserialize(target, designer);

						var result = false;
						if (newItem != null)
						{
							if (host.GetDesigner(newItem) as ReportItemDesigner is { } itemDesigner)
							{
								newItem.Top = newItem.Left = designer.DesignerCultureService.ZeroLength;

								toCell.Designer = itemDesigner;
								designer.Controls.Add(itemDesigner);

								PageReportModel.Length parentWidth, parentHeight;
								itemDesigner.GetParentCellSize(out parentWidth, out parentHeight);
								DesignSize itemMinimalSize = itemDesigner.MinimalSize;
								// The paste counts as successful only if the item's minimal width
								// and height both fit within the cell.
								result = itemMinimalSize.Width <= parentWidth && itemMinimalSize.Height <= parentHeight;
							}
						}

						if (addedSite)
						{
							target.Site = null;
						}

						return result;
					}
				}

				return false;
			}

			private sealed partial class SortedCellsSelection
			{
				private readonly TableDesigner designer;
				private int[] rows;
				private int[] columns;
			}
		}
	}
}
