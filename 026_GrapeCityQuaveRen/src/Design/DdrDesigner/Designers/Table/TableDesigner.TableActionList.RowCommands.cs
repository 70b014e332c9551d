/*
 * Runs the row, group and cell commands of the table designer's action list. Each handler tagged
 * with UICommand reads the grid selection through the designer's IGridUIAdapter view, or takes
 * explicit indexes from paramsIn, and edits the report model's rows, groups or cells. It then
 * calls InitializeColumnsAndRows to rebuild the designer's flattened tableRows view and resets
 * gridUI. Grid row indexes only match the model again after that rebuild, so they must not be
 * reused across an edit. Deletion, merge and group-toggle handlers bracket their edits with
 * StartTransaction and EndTransaction. The status methods named in the attributes enable commands
 * from selection counts.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel.Design;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using DesignerActionList = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList;
using Font = System.Drawing.Font;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Drawing;
using SizeF = System.Drawing.SizeF;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
	using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;
	/// <summary>
	/// Designer for Table
	/// </summary>
	public sealed partial class TableDesigner : ReportItemDesigner, IReportItemCompositeDesigner, IGridUIAdapter, IComponentUpdateProvider, IFixedSizeDesigner, IWizardProvider
	{
		internal sealed partial class TableActionList : FormatActionList
		{
			/// <summary>
			/// Enables distribute-columns only when at least two columns are selected; with a
			/// single column there is nothing to even out.
			/// </summary>
			CommandState UpdateDistributeColumnsStatus(int cookie)
			{
				return new CommandState(GetSelectedColumns().Count > 1, false);
			}

			/// <summary>
			/// Takes a snapshot of the grid selection before DistributeRowsEvenly changes the rows,
			/// then reapplies it through RestoreSelection. This keeps the user's row, column and
			/// cell selection after the redistribution.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4161, nameof(UpdateDistributeRowsStatus))]
			CommandStatus OnDistributeRowsEvenly(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (designer == null || designer.ReportItem == null)
				{
					return CommandStatus.CreateExecutionError("Unknown error");
				}

				var selectedRows = GetSelectedRows();
				// An empty row selection is logged and treated as a no-op, returning NoError
				// rather than an execution error.
				if (selectedRows.Count == 0)
				{
					Trace.TraceError("Invalid column selection");
					return CommandStatus.NoError;
				}


				var selection = ((IGridUIAdapter)this.designer).GetSelection();

				designer.DistributeRowsEvenly(selectedRows);
				RestoreSelection(selection);
				return CommandStatus.NoError;
			}

			/// <summary>
			/// Enabled only when more than one row is selected, mirroring the column status check.
			/// </summary>
			CommandState UpdateDistributeRowsStatus(int cookie)
			{
				return new CommandState(GetSelectedRows().Count > 1, false);
			}

			/// <summary>
			/// Turns a GridSelection back into designer components: row and column indexes go
			/// through GetComponentForRow and GetComponentForColumn, and cells through their
			/// designers' components. All three kinds are combined into one Replace selection. The
			/// method does nothing without a selection service, and the current selection is left
			/// unchanged if the snapshot held nothing.
			/// </summary>
			void RestoreSelection(GridSelection selection)
			{
				if (designer.SelectionService == null)
				{
					return;
				}

				IGridUIAdapter grid = designer;
				var list = new List<object>();
				if (selection.HasSelectedRows)
				{
					list.AddRange(selection.Rows.Select(x => grid.GetComponentForRow(x)));
				}

				if (selection.HasSelectedColumns)
				{
					list.AddRange(selection.Columns.Select(x => grid.GetComponentForColumn(x)));
				}

				if (selection.HasSelectedCells)
				{
					list.AddRange(selection.Cells.Select(x => x.Designer.Component));
				}

				if (list.Count > 0)
				{
					designer.SelectionService.SetSelectedComponents(list, SelectionTypes.Replace);
				}
			}

			/// <summary>
			/// Maps selected grid row indexes to model TableRow objects through designer.tableRows;
			/// for example, selected rows [1, 3] yield tableRows[1].Row and tableRows[3].Row. It
			/// returns an empty read-only list when nothing is selected or there are more indexes
			/// than rows.
			/// </summary>
			ReadOnlyCollection<PageReportModel.TableRow> GetSelectedRows()
			{
				var rowIndexes = ((IGridUIAdapter)designer).GetSelection().Rows;
				if (rowIndexes == null || rowIndexes.Length == 0 || rowIndexes.Length > designer.tableRows.Length)
				{
					Trace.TraceError("Invalid column selection");
					return Enumerable.Empty<PageReportModel.TableRow>().ToList().AsReadOnly();
				}

				return rowIndexes.Select(x => designer.tableRows[x].Row).ToList().AsReadOnly();
			}

			/// <summary>
			/// Column counterpart of GetSelectedRows; it indexes ReportItem.TableColumns directly
			/// because columns have no flattened designer view.
			/// </summary>
			ReadOnlyCollection<PageReportModel.TableColumn> GetSelectedColumns()
			{
				var columnIndexes = ((IGridUIAdapter)designer).GetSelection().Columns;
				if (columnIndexes == null || columnIndexes.Length == 0 || columnIndexes.Length > designer.ReportItem.TableColumns.Count)
				{
					Trace.TraceError("Invalid column selection");
					return Enumerable.Empty<PageReportModel.TableColumn>().ToList().AsReadOnly();
				}

				return columnIndexes.Select(x => designer.ReportItem.TableColumns[x]).ToList().AsReadOnly();
			}

			/// <summary>
			/// Both insert-row commands delegate to InsertRow, where false means above and true
			/// means below, and turn a false result into an execution error.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 278)]
			CommandStatus OnInsertRowAbove(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				return InsertRow(false)
					? CommandStatus.NoError
					: CommandStatus.CreateExecutionError("Unknown error");
			}

			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 279)]
			CommandStatus OnInsertRowBelow(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				return InsertRow(true)
					? CommandStatus.NoError
					: CommandStatus.CreateExecutionError("Unknown error");
			}

			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 280, nameof(UpdateDeleteRowsStatus))]
			CommandStatus OnDeleteRows(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (designer == null || designer.ReportItem == null)
				{
					return CommandStatus.NoError;
				}

				// Callers may pass explicit grid row indexes as an int[]; a missing or empty array
				// falls back to the current grid selection.
				var rowIndexes = paramsIn as int[];
				if (rowIndexes == null || rowIndexes.Length == 0)
				{
					rowIndexes = ((IGridUIAdapter)designer).GetSelection().Rows;
				}

				// Rejects deleting every row, so at least one row stays. For example, with three
				// rows in the grid, a selection of three indexes is refused.
				if (rowIndexes == null ||
					rowIndexes.Length == 0 ||
					rowIndexes.Length >= designer.tableRows.Length)
				{
					Trace.TraceError("Invalid row selection");
					return CommandStatus.NoError;
				}

				designer.StartTransaction();

				try
				{
					var isParentGrid = designer.IsParentGrid;
					Length totalHeight = designer.DesignerCultureService.ZeroLength;
					int displaceRowIndex = -1;
					// Walks the indexes from last to first. tableRows is not rebuilt inside the
					// loop, so every index still refers to the original layout. displaceRowIndex
					// keeps the first index visited, which is the last entry of rowIndexes.
					for (var i = rowIndexes.Length - 1; i >= 0; i--)
					{
						if (displaceRowIndex < 0)
						{
							displaceRowIndex = rowIndexes[i];
						}
						var row = designer.tableRows[rowIndexes[i]].Row;
						// Rows with no parent collection are skipped and add nothing to the
						// removed height.
						var rows = GetParentRowCollection(row);
						if (rows != null)
						{
							var rowIndex = rows.IndexOf(row);
							// The matrix lays the section's cells out by row and column. The code
							// treats a null slot as covered by a cell that spans in from an
							// earlier row or column.
							var matrix = Designers.Table.TableDesigner.GetMatrix(rows, table.TableColumns.Count);
							for (int col = 0; col < table.TableColumns.Count; col++)
							{
								TableCell cell = matrix[rowIndex, col];
								int row2 = rowIndex;
								if (cell == null)
								{
									// Walks upward to the cell whose RowSpan covers this slot.
									// Example: a cell in row 0 with RowSpan 3, when row 1 is
									// deleted, is found at row 0 and its RowSpan drops to 2.
									for (; row2 != 0 && matrix[row2, col] == null; row2--)
									{
									}
									cell = matrix[row2, col];
								}

								if (cell.RowSpan > 1)
								{
									cell.RowSpan--;

									// If the spanning cell starts in the row being removed, it
									// would be lost with that row, so it moves into the next row.
									// It is inserted before the next non-null cell to its right,
									// or appended if there is none, so TableCells keeps column
									// order. Example: with the spanning cell at column 1 and the
									// next row holding cells at columns 0 and 2, it is inserted
									// before the column-2 cell.
									if (row2 == rowIndex)
									{
										//move to next row
										PageReportModel.TableRow nextRow = rows[row2 + 1];
										int col2 = col;
										for (; col2 != table.TableColumns.Count && matrix[row2 + 1, col2] == null; col2++)
										{
										}

										if (col2 == table.TableColumns.Count)
										{
											nextRow.TableCells.Add(cell);
										}
										else
										{
											TableCell neighbor = matrix[row2 + 1, col2];
											int neighborIndex = nextRow.TableCells.IndexOf(neighbor);
											nextRow.TableCells.Insert(neighborIndex, cell);
										}
									}
								}

								// Skips the columns covered by this cell's ColSpan. For example, a
								// ColSpan of 3 at column 0 makes the next iteration start at
								// column 3.
								col += cell.ColSpan - 1;
							}

							// The removed height is summed so the grid can be shrunk by exactly
							// that amount after the rebuild.
							totalHeight += row.Height;
							rows.Remove(row);
							designer.DestroyRowCells(row);
						}
					}

					// Rebuilds tableRows only after every removal; indexes into the new layout are
					// valid from here on.
					designer.InitializeColumnsAndRows(false, isParentGrid);
					// Selects the row just above the last-visited deleted row, clamped to the new
					// bounds. Example: deleting [2, 4] from six rows gives displaceRowIndex 4,
					// then 3, which is valid among the four remaining rows.
					if (--displaceRowIndex < 0)
					{
						displaceRowIndex = 0;
					}

					if (displaceRowIndex >= designer.tableRows.Length)
					{
						displaceRowIndex = designer.tableRows.Length - 1;
					}

					designer.gridUI.Reset(true);
					if (designer.SelectionService != null)
					{
						designer.SelectionService.SetSelectedComponents(new object[] { ((IGridUIAdapter)designer).GetComponentForRow(displaceRowIndex) }, SelectionTypes.Replace);
					}

					// isParentGrid is read before the deletions. Only a table that is not inside a
					// parent grid shrinks its grid by the negative total height.
					if (!isParentGrid)
					{
						designer.gridUI.AdjustHeight(designer.DesignerCultureService.ZeroLength - totalHeight);
					}
				}
				finally
				{
					designer.EndTransaction();
				}

				return CommandStatus.NoError;
			}

			/// <summary>
			/// Insert new group after target row
			/// </summary>
			/// <param name="paramsIn">if int[], the first item is the index at which the group is inserted</param>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 290)]
			CommandStatus OnInsertGroup(ICollection paramsIn, out ICollection paramsOut)
			{
				// if null - invoked from smart panel else can be used as consumer API.
				bool updateComponent = paramsIn == null || (!(paramsIn is int[]) || ((int[])paramsIn).Length == 0);
				// The smart panel is shown only when paramsIn is null. Any non-int[] or empty
				// int[] still uses the selection but skips the panel.
				bool showSmartPanel = paramsIn == null;

				paramsOut = null;
				if (designer == null || designer.ReportItem == null || designer.tableRows == null)
				{
					return CommandStatus.CreateExecutionError("Unknown error");
				}

				int currentRowIndex = -1;
				int groupIndex = -1;
				if (updateComponent)
				{
					GridSelection selection = ((IGridUIAdapter)this.designer).GetSelection();
					if (selection.Rows == null || selection.Rows.Length == 0 || designer.tableRows.Length < selection.Rows[0])
					{
						return CommandStatus.CreateExecutionError("Unknown error");
					}

					//show panel and use selection section as insert place
					currentRowIndex = selection.Rows[0];
					var currentRow = designer.tableRows[currentRowIndex];
					// A details row appends the new group as the innermost group. A table header
					// or footer row (GroupNumber 0) inserts it as the outermost group. For other
					// rows, the 1-based GroupNumber is used as the model index, which places the
					// new group right after the row's own group. Example: a row of group 2 (model
					// index 1) inserts at index 2.
					if (currentRow.TableSection == TableSection.Details)
					{
						groupIndex = table.TableGroups.Count;
					}
					else
					{
						if (currentRow.GroupNumber == 0 && (currentRow.TableSection == TableSection.Header || currentRow.TableSection == TableSection.Footer))
						{
							groupIndex = 0;
						}
						else
						{
							groupIndex = designer.tableRows[currentRowIndex].GroupNumber;
						}
					}

					if (groupIndex < 0)
					{
						groupIndex = 0;
					}
				}
				else
				{
					// Explicit callers supply the model group index as the first int.
					groupIndex = ((int[])paramsIn)[0];
				}

				if (groupIndex < 0)
				{
					groupIndex = 0;
				}

				if (updateComponent)
				{
					// Avoid endless recursion.
					designer.StartComponentUpdate();
				}
				try
				{
					Length totalHeight;

					// A new group gets a default name plus one default header row and one default
					// footer row. totalHeight sums both rows so the grid grows by that amount.
					var group = new TableGroup();
					group.Grouping.Name = designer.GetDefaultTableGroupName();

					var row = designer.InitializeDefaultRow();
					totalHeight = row.Height;
					group.Header = new Header();
					group.Header.TableRows.Add(row);

					row = designer.InitializeDefaultRow();
					totalHeight += row.Height;
					group.Footer = new Footer();
					group.Footer.TableRows.Add(row);

					//add in model
					if (groupIndex >= designer.ReportItem.TableGroups.Count)
					{
						groupIndex = designer.ReportItem.TableGroups.Add(group);
					}
					else
					{
						designer.ReportItem.TableGroups.Insert(groupIndex, group);
					}

					designer.InitializeColumnsAndRows(false, false);
					designer.gridUI.Reset(true);
					// currentRowIndex stays -1 on the explicit-index path, so row 0 is selected in
					// that case.
					designer.SelectionService.SetSelectedComponents(new object[] { ((IGridUIAdapter)designer).GetComponentForRow(currentRowIndex >= 0 ? currentRowIndex : 0) }, SelectionTypes.Replace);
					designer.gridUI.AdjustHeight(totalHeight);

					// Opens the smart panel on the TableGroups page with the new group
					// preselected. Details is created first if it is missing. The target is reset
					// to HomePage so later openings start at home.
					if (showSmartPanel)
					{
						designer.SmartPanelTarget = SmartPanelPage.TableGroups;
						designer.SelectedGroupIndex = groupIndex;

						if (designer.ReportItem.Details == null)
						{
							designer.ReportItem.Details = new Details();
						}

						DesignerActionUIService service = null;
						if (Component != null && Component.Site != null)
						{
							service = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
						}

						service.ShowUI(Component);
						designer.SmartPanelTarget = SmartPanelPage.HomePage;
					}
				}
				finally
				{
					if (updateComponent)
					{
						designer.EndComponentUpdate();
					}
				}

				return CommandStatus.NoError;
			}

			/// <summary>
			/// Converts grid row indexes to zero-based model group indexes. Rows with GroupNumber 0
			/// and indexes outside tableRows are skipped, and duplicates are removed. Example: rows
			/// whose GroupNumbers are 2, 2, 0 and 1 give [1, 0].
			/// </summary>
			internal static int[] GetDeleteGroupIndexes(
				TableRow[] tableRows,
				int[] selectedRowIndexes)
			{
				var selectedGroupIndexes = new List<int>();
				foreach (var rowIndex in selectedRowIndexes)
				{
					if (rowIndex >= 0 && // TC100007 - Crash Report when you try to delete a group or subgroup deleting rows from the invalid place - [162760826].rdlx
						rowIndex < tableRows.Length &&
						tableRows[rowIndex].GroupNumber != 0)
					{
						selectedGroupIndexes.Add(tableRows[rowIndex].GroupNumber - 1);
					}
				}

				return selectedGroupIndexes.Distinct().ToArray();
			}

			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 292, nameof(UpdateDeleteGroupsStatus))]
			CommandStatus OnDeleteGroups(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (designer == null || designer.ReportItem == null)
				{
					return CommandStatus.NoError;
				}

				// When HasDefaultCollection is false and the table has at most one group, the
				// command is rejected.
				if (!designer.ReportItem.HasDefaultCollection() && designer.ReportItem.TableGroups.Count <= 1)
				{
					return CommandStatus.CreateExecutionError("Invalid call to DeleteGroups");
				}

				GridSelection selection = ((IGridUIAdapter)this.designer).GetSelection();
				if (selection.Rows == null || selection.Rows.Length == 0)
				{
					return CommandStatus.CreateExecutionError("Invalid selection");
				}

				// Explicit group indexes in paramsIn take precedence over those derived from the
				// selection, although a non-empty row selection is still required above.
				var groupIndexes = paramsIn != null && paramsIn.Count > 0
					? paramsIn.Cast<int>().ToArray()
					: GetDeleteGroupIndexes(designer.tableRows, selection.Rows);

				designer.StartTransaction();
				designer.DeleteGroups(groupIndexes);
				designer.EndTransaction();
				return CommandStatus.NoError;
			}

			/// <summary>
			/// Expects paramsIn to be a one-element int[] holding the model group index. An index
			/// past the last group, or a null group, returns without changes.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 61457)]
			CommandStatus OnToggleTableGroupHeaderInclude(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (designer == null || designer.ReportItem == null)
				{
					return CommandStatus.NoError;
				}

				if (paramsIn == null || paramsIn.Count != 1)
				{
					return CommandStatus.NoError;
				}

				var groupIndex = ((int[])paramsIn)[0];
				if (designer.ReportItem.TableGroups.Count - 1 < groupIndex)
				{
					return CommandStatus.NoError;
				}

				var group = designer.ReportItem.TableGroups[groupIndex];
				if (group == null)
				{
					return CommandStatus.NoError;
				}

				designer.StartTransaction();
				try
				{
					Length height = designer.DesignerCultureService.ZeroLength;
					// Toggles the header: existing rows are destroyed and cleared, and their
					// heights are summed as a negative amount. Otherwise one default row is added,
					// with its height as a positive amount.
					if (group.Header.TableRows.Count > 0)
					{
						foreach (var r in group.Header.TableRows)
						{
							height -= r.Height;
							designer.DestroyRowCells(r);
						}

						group.Header.TableRows.Clear();
					}
					else
					{
						var r = designer.InitializeDefaultRow();
						height = r.Height;
						group.Header.TableRows.Add(r);
					}

					// The grid is rebuilt and reset before AdjustHeight, so it grows or shrinks by
					// the toggled height against the new layout.
					designer.InitializeColumnsAndRows(false, false);
					designer.gridUI.Reset(true);
					designer.gridUI.AdjustHeight(height);
				}
				finally
				{
					designer.EndTransaction();
				}

				return CommandStatus.NoError;
			}

			/// <summary>
			/// Footer counterpart of the header toggle, with the same parameter rules and height
			/// bookkeeping applied to group.Footer.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 61458)]
			CommandStatus OnToggleTableGroupFooterInclude(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (designer == null || designer.ReportItem == null)
				{
					return CommandStatus.NoError;
				}

				if (paramsIn == null || paramsIn.Count != 1)
				{
					return CommandStatus.NoError;
				}

				var groupIndex = ((int[])paramsIn)[0];
				if (designer.ReportItem.TableGroups.Count - 1 < groupIndex)
				{
					return CommandStatus.NoError;
				}

				var group = designer.ReportItem.TableGroups[groupIndex];
				if (group == null)
				{
					return CommandStatus.NoError;
				}

				designer.StartTransaction();
				try
				{
					Length height = designer.DesignerCultureService.ZeroLength;
					if (group.Footer.TableRows.Count > 0)
					{
						foreach (var r in group.Footer.TableRows)
						{
							height -= r.Height;
							designer.DestroyRowCells(r);
						}

						group.Footer.TableRows.Clear();
					}
					else
					{
						var r = designer.InitializeDefaultRow();
						height = r.Height;
						group.Footer.TableRows.Add(r);
					}

					designer.InitializeColumnsAndRows(false, false);
					designer.gridUI.Reset(true);
					designer.gridUI.AdjustHeight(height);
				}
				finally
				{
					designer.EndTransaction();
				}

				return CommandStatus.NoError;
			}

			/// <summary>
			/// Opens the smart panel for the group of the first selected row. GroupNumber 0 selects
			/// the DetailGroup page; any other value selects the TableGroups page with the
			/// zero-based index GroupNumber - 1.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 291, nameof(UpdateEditGroupStatus))]
			CommandStatus OnEditGroup(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (designer == null || designer.ReportItem == null)
				{
					return CommandStatus.NoError;
				}

				GridSelection selection = ((IGridUIAdapter)this.designer).GetSelection();
				if (selection.Rows == null || selection.Rows.Length == 0)
				{
					return CommandStatus.CreateExecutionError("Invalid selection");
				}

				var rowIndex = selection.Rows[0];
				int groupIndex = designer.tableRows[rowIndex].GroupNumber;
				if (groupIndex == 0)
				{
					designer.SmartPanelTarget = SmartPanelPage.DetailGroup;
				}
				else
				{
					//apply selected page
					designer.SmartPanelTarget = SmartPanelPage.TableGroups;
					designer.SelectedGroupIndex = groupIndex - 1;
				}

				// Details is created if missing before the panel is shown, as the other
				// smart-panel commands also do.
				if (designer.ReportItem.Details == null)
				{
					designer.ReportItem.Details = new Details();
				}

				//show
				DesignerActionUIService service = null;
				if (Component != null && Component.Site != null)
				{
					service = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
				}
				service.ShowUI(Component);
				// The target is reset to HomePage after the panel has been shown, so the page
				// choice applies to this invocation only.
				designer.SmartPanelTarget = SmartPanelPage.HomePage;
				return CommandStatus.NoError;
			}

			/// <summary>
			/// The table header, footer and details commands each pass their section's row
			/// collection to ResetCollectionRows.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 281, nameof(UpdateTableHeaderStatus))]
			CommandStatus OnTableHeader(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				ResetCollectionRows(designer.ReportItem.Header.TableRows);
				return CommandStatus.NoError;
			}

			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 289, nameof(UpdateTableFooterStatus))]
			CommandStatus OnTableFooter(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				ResetCollectionRows(designer.ReportItem.Footer.TableRows);
				return CommandStatus.NoError;
			}

			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 288, nameof(UpdateTableDetailsStatus))]
			CommandStatus OnTableDetails(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				// Details is created if missing so there is a row collection to pass. If it still
				// has no rows afterwards, it is set back to null so no empty Details stays in the
				// model.
				if (designer.ReportItem.Details == null)
				{
					designer.ReportItem.Details = new Details();
				}

				ResetCollectionRows(designer.ReportItem.Details.TableRows);

				if (designer.ReportItem.Details != null && designer.ReportItem.Details.TableRows.Count == 0)
				{
					designer.ReportItem.Details = null;
				}

				return CommandStatus.NoError;
			}

			/// <summary>
			/// Returns the model rows for an inclusive range of grid indexes; for example, (0, 2)
			/// returns three rows.
			/// </summary>
			List<PageReportModel.TableRow> GetRows(int startRow, int endRow)
			{
				var rows = new List<PageReportModel.TableRow>();
				for (var i = startRow; i <= endRow; i++)
				{
					PageReportModel.TableRow row = designer.tableRows[i].Row;
					rows.Add(row);
				}

				return rows;
			}

			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 296, nameof(UpdateMergeCellsStatus))]
			CommandStatus OnMergeCells(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				GridSelection selection = ((IGridUIAdapter)this.designer).GetSelection();

				// Groups the selected cells by section and group number, so one merge never
				// crosses a section. Each group is merged separately.
				var cellsByTableSection = selection.Cells.GroupBy(c =>
				{
					var row = designer.tableRows[c.FirstRow];
					return new { TableSection = row.TableSection, Group = row.GroupNumber };
				});

				var result = new List<ReportItem>();
				designer.StartTransaction();
				try
				{
					foreach (var cells in cellsByTableSection)
					{
						var range = new CellRange(cells.ToList());
						// The matrix is built from grid rows 0 through EndRow, so its row indexes
						// line up with grid row indexes. The top-left cell of the range survives
						// the merge.
						TableCell[,] matrix = GetMatrix(GetRows(0, range.EndRow), table.TableColumns.Count);
						TableCell mergedCell = matrix[range.StartRow, range.StartColumn];

						for (int r = range.StartRow; r <= range.EndRow; r++)
						{
							var row = designer.tableRows[r].Row;
							// Every other cell in the range has its first report item destroyed
							// and is removed from its row. Columns are walked from right to left.
							for (int c = range.EndColumn; c >= range.StartColumn; c--)
							{
								var cell = matrix[r, c];
								if (cell != null && !ReferenceEquals(mergedCell, cell))
								{
									if (cell.ReportItems != null && cell.ReportItems.Count > 0)
									{
										Utils.DestroyRecursively(designer.GetDesignerHost(), cell.ReportItems[0]);
									}
									row.TableCells.Remove(cell);
								}
							}
						}

						// The surviving cell's spans are set to cover the range. Example: rows 1–2
						// and columns 0–2 give RowSpan 2 and ColSpan 3.
						mergedCell.RowSpan = range.EndRow - range.StartRow + 1;
						mergedCell.ColSpan = range.EndColumn - range.StartColumn + 1;
						// The merged cell's first report item is collected so all merged cells can
						// be selected together after the rebuild.
						result.Add(mergedCell.ReportItems[0]);
					}

					designer.InitializeColumnsAndRows(false, false);
					designer.gridUI.Reset(true);

					if (result.Count > 0)
					{
						designer.SelectionService.SetSelectedComponents(result, SelectionTypes.Replace);
					}
					else
					{
						designer.SelectionService.SetSelectedComponents(null);
					}

					// Repaints the table glyph's area so the merged layout shows at once.
					designer.BehaviorService.Invalidate(designer.ControlGlyph.Bounds);
				}
				finally
				{
					designer.EndTransaction();
				}

				return CommandStatus.NoError;
			}

			/// <summary>
			/// Three command IDs share this handler. PeekExecutionContext supplies the CommandID
			/// that triggered it, which decides the page to open.
			/// </summary>
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397)]
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 61463)]
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 28)]
			CommandStatus OnInvokeSmartPanels(ICollection paramsIn, out ICollection paramsOut)
			{
				var cmdId = PeekExecutionContext() as CommandID;
				paramsOut = null;
				if (designer == null || designer.ReportItem == null)
				{
					return CommandStatus.NoError;
				}

				// IDs 397 and 28 open the home page and 61463 opens the filters page; the target
				// is reset to HomePage afterwards.
				if (cmdId.ID == 397 ||
				    cmdId.ID == 28)
				{
					designer.SmartPanelTarget = SmartPanelPage.HomePage;
				}
				else if (cmdId.ID == 61463)
				{
					designer.SmartPanelTarget = SmartPanelPage.Filters;
				}

				if (designer.ReportItem.Details == null)
				{
					designer.ReportItem.Details = new Details();
				}

				if (Component != null && Component.Site != null)
				{
					//show
					var service = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
					service.ShowUI(Component);
				}

				designer.SmartPanelTarget = SmartPanelPage.HomePage;
				return CommandStatus.NoError;
			}

			/// <summary>
			/// Rebuilds the designer's rows and columns from the model and resets the grid without
			/// changing the model.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 61462)]
			CommandStatus OnUpdateTable(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				designer.InitializeColumnsAndRows(false, false);
				designer.gridUI.Reset(false);
				return CommandStatus.NoError;
			}
		}
	}
}
