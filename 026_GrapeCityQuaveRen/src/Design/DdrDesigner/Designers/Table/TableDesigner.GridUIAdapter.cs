/*
 * Links a report table's model to the designer's editing grid. Header, details, group and footer
 * rows are flattened into one row list. Each row is registered as a designer component, and its
 * cells are placed by column through a span-aware matrix. The grid reads this state for row header
 * images, cell lookup and keyboard navigation, and it is also used to place children and check
 * overlaps. A nested action list runs table commands (borders, delete, clipboard, column insert,
 * delete and distribute) inside designer transactions, resetting the grid and reselecting
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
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
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using Ddr = GrapeCity.QuaveRen.Design.Resources.Ddr;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
	public sealed partial class TableDesigner : ReportItemDesigner, IReportItemCompositeDesigner, IGridUIAdapter, IComponentUpdateProvider, IFixedSizeDesigner, IWizardProvider
	{
		#region IGridUIAdapter Members

		/// <summary>
		/// Picks the row header icon for a flattened row index. Rows with GroupNumber 0 get the
		/// table details, header or footer icon. Other group header rows get the group header icon
		/// with the group number as text. Every remaining row gets the group footer icon with the
		/// number.
		/// </summary>
		RowHeaderImage IGridUIAdapter.GetRowHeaderImage(int row)
		{
			// Indexes outside the built row array, or before it is built, get an empty image
			// instead of throwing.
			if (tableRows == null || row >= tableRows.Length)
				return RowHeaderImage.Empty;
			if (row < 0)
				return RowHeaderImage.Empty;

			// Group number 0 marks rows that belong to the table itself, not to a group. A group-0
			// row whose section matches none of the three below falls through to the group code.
			if (tableRows[row].GroupNumber == 0)
			{
				if (tableRows[row].TableSection == TableSection.Details)
					return new RowHeaderImage(
						Ddr.Resources.MakeTransparent(CommonResources.tableDetails));
				if (tableRows[row].TableSection == TableSection.Header)
					return new RowHeaderImage(
						Ddr.Resources.MakeTransparent(CommonResources.tableHeader));
				if (tableRows[row].TableSection == TableSection.Footer)
					return new RowHeaderImage(
						Ddr.Resources.MakeTransparent(CommonResources.tableFooter));
			}
			// Numbers below 9 are drawn under the header icon; 9 and above go to the top-left
			// corner. For example, group 3 shows "3" below and group 12 shows "12" top-left.
			// Invariant culture keeps the digits the same in every locale.
			if (tableRows[row].TableSection == TableSection.Header)
				return new RowHeaderImage(
					Ddr.Resources.MakeTransparent(CommonResources.groupHeader),
					tableRows[row].GroupNumber < 9
						? RowHeaderImage.CombineTextPosition.BelowImage
						: RowHeaderImage.CombineTextPosition.TopLeft,
					Convert.ToString(tableRows[row].GroupNumber, CultureInfo.InvariantCulture));
			// Mirrors the header case but places small numbers above the image.
			return new RowHeaderImage(
				Ddr.Resources.MakeTransparent(CommonResources.groupFooter),
				tableRows[row].GroupNumber < 9
					? RowHeaderImage.CombineTextPosition.AboveImage
					: RowHeaderImage.CombineTextPosition.TopLeft,
				Convert.ToString(tableRows[row].GroupNumber, CultureInfo.InvariantCulture));
		}

		CellCollection IGridUIAdapter.Cells
		{
			get
			{
				// The cell collection is built lazily on first access.
				if (cells == null)
					InitializeGridAdapter();
				return cells;
			}
		}

		/// <summary>
		/// Handles arrow keys while the table grid has focus. Cell selections are passed to the
		/// grid UI. A selected row moves with Up/Down or enters its first cell with Right. A
		/// selected column moves with Left/Right or enters its first cell with Down. Returns false
		/// only when nothing is selected or there is no selection service.
		/// </summary>
		bool IGridUIAdapter.MoveSelection(KeyEventArgs e)
		{
			if (SelectionService == null)
			{
				Trace.TraceError("IGridUIAdapter.MoveSelection: Selection service is not availbable");
				return false;
			}

			var selection = ((IGridUIAdapter) this).GetSelection();
			if (selection.Cells != null && selection.Cells.Length > 0)
			{
				return gridUI.MoveCellSelection(selection.Cells[0], e);
			}
			if (selection.Rows != null && selection.Rows.Length > 0)
			{
				if (e.KeyCode == Keys.Up)
				{
					// Moves are clamped at the ends: Up on row 0 reselects row 0, and Down on the
					// last row reselects that row.
					var row = selection.Rows[0] > 0
						? tableRows[selection.Rows[0] - 1]
						: tableRows[selection.Rows[0]];
					SelectionService.SetSelectedComponents(new IComponent[] {row}, SelectionTypes.Replace);
				}
				else if (e.KeyCode == Keys.Down)
				{
					var row = selection.Rows[0] < tableRows.Length - 1
						? tableRows[selection.Rows[0] + 1]
						: tableRows[selection.Rows[0]];
					SelectionService.SetSelectedComponents(new IComponent[] {row}, SelectionTypes.Replace);
				}
				else if (e.KeyCode == Keys.Right)
				{
					var firstRowCell = GetFirstRowCell(selection.Rows[0]);
					if (firstRowCell != null && firstRowCell.Designer != null)
					{
						SelectionService.SetSelectedComponents(new IComponent[] {firstRowCell.Designer.Component},
							SelectionTypes.Replace);
					}
				}
				// True marks the key as handled even for keys that change nothing, such as Left on
				// a row.
				return true;
			}
			if (selection.Columns != null && selection.Columns.Length > 0)
			{
				if (e.KeyCode == Keys.Left)
				{
					var column = selection.Columns[0] > 0
						? tableColumns[selection.Columns[0] - 1]
						: tableColumns[selection.Columns[0]];
					SelectionService.SetSelectedComponents(new IComponent[] {column}, SelectionTypes.Replace);
				}
				else if (e.KeyCode == Keys.Right)
				{
					var column = selection.Columns[0] < tableColumns.Length - 1
						? tableColumns[selection.Columns[0] + 1]
						: tableColumns[selection.Columns[0]];
					SelectionService.SetSelectedComponents(new IComponent[] {column}, SelectionTypes.Replace);
				}
				else if (e.KeyCode == Keys.Down)
				{
					var firstColumnCell = GetFirstColumnCell(selection.Columns[0]);
					if (firstColumnCell != null && firstColumnCell.Designer != null)
					{
						SelectionService.SetSelectedComponents(new IComponent[] {firstColumnCell.Designer.Component},
							SelectionTypes.Replace);
					}
				}
				return true;
			}

			return false;
		}

		#endregion

		/// <summary>
		/// Appends one section's model rows to the flattened grid. Each row gets its cells
		/// registered at the current global row index and a new TableRow designer component. Calls
		/// must come in display order, because the index continues from the heights already
		/// recorded.
		/// </summary>
		private void InitRowsAndCells(IList<PageReportModel.TableRow> rows, TableSection section, Grouping grouping,
			int groupNumber)
		{
			// Does nothing if the model list is missing or the grid state has not been set up yet.
			if (rows == null)
				return;
			if (_rowHeights == null || cells == null)
				return;

			// True when at least one row in the section has a cell. When no row has any, every row
			// is filled with one default cell per column.
			bool allRowsAreEmpty = rows.Any(row => row.TableCells.Any());

			// The matrix is computed before defaults are added, so for rows that get default cells
			// it holds only nulls and the second loop adds nothing.
			var matrix = GetMatrix(rows, ReportItem.TableColumns.Count);

			foreach (var orderedRow in rows.AsIndexed())
			{
				var row = orderedRow.Item;
				if (!allRowsAreEmpty)
				{
					for (var j = 0; j < ReportItem.TableColumns.Count; ++j)
					{
						var cell = CreateDefaultCell(null);
						row.TableCells.Add(cell);
						cells.Add(cell, _rowHeights.Count, j);
					}
				}

				for (var j = 0; j < ReportItem.TableColumns.Count; ++j)
				{
					var cell = matrix[orderedRow.Index, j];
					if (cell != null)
						cells.Add(cell, _rowHeights.Count, j);
				}

				// The global index is the number of heights recorded so far. Adding the height
				// last is what advances it to the next row.
				var rowIndex = _rowHeights.Count;
				// Created through the designer host so the row is a sited designer component that
				// can be selected.
				tableRows[rowIndex] = GetDesignerHost().CreateComponent(typeof(TableRow)) as TableRow;
				tableRows[rowIndex].Initialize(this, row, section, grouping, groupNumber, rowIndex);

				_rowHeights.Add(row.Height);
			}
		}

		/// <summary>
		/// Maps each model cell to the column where it starts, skipping columns covered by row
		/// spans from rows above. matrix[c] counts the rows a vertical span still holds, and
		/// spanMatrix[c] is that span's width.
		/// </summary>
		private static TableCell[,] GetMatrix(IList<PageReportModel.TableRow> rows, int colCount)
		{
			// For example, 3 columns where row 0 is A (RowSpan 2), B, C and row 1 is D, E. A sets
			// matrix[0]=2, so in row 1 column 0 is skipped (the counter drops to 1) and D lands at
			// [1,1], E at [1,2]. [1,0] stays null.
			var result = new TableCell[rows.Count, colCount];
			var matrix = new int[colCount];
			var spanMatrix = new int[colCount];
			for (var i = 0; i < rows.Count; ++i)
			{
				var row = rows[i];
				int count = row.TableCells.Count;
				int colIndex = 0;
				// Cells beyond the column count are ignored.
				if (count > colCount)
					count = colCount;
				for (var j = 0; j < count; ++j)
				{
					var cell = row.TableCells[j];
					// A counter of 1 means the column is free again; higher values mean it is
					// still covered. The cursor jumps by the covering span's width.
					while (matrix[colIndex] > 1)
					{
						matrix[colIndex]--;
						colIndex += spanMatrix[colIndex];
					}
					if (cell.RowSpan > 1)
					{
						spanMatrix[colIndex] = cell.ColSpan;
						matrix[colIndex] = cell.RowSpan;
					}
					result[i, colIndex] = cell;
					colIndex += cell.ColSpan;
				}
				if (colIndex != colCount)
				{
					//if some cell has greater width and after it some cells spanned
					//the count of the row's cells can smaller then it should be
					//then we should decrease counts in the matrix
					for (int j = colIndex; j < matrix.Length; ++j)
						--matrix[j];
				}
			}
			return result;
		}

		/// <summary>
		/// Adds the cell position to the container offset. Column widths before the child's first
		/// column and row heights before its first row are summed in twips. For example, a child in
		/// column 2 after columns of 1in and 2in gets x = 1440 + 2880 = 4320 twips.
		/// </summary>
		internal override SizeF GetReportOffsetForChild(ReportComponent child)
		{
			var containerOffset = base.GetReportOffsetForChild(child);
			var reportItem = child as ReportItem;

			// Falls back to the container offset for non-items, an unbuilt grid, or a cell that
			// cannot be located or whose indexes are out of range.
			if (reportItem == null)
				return containerOffset;
			if (cells == null || tableColumns == null || tableRows == null)
				return containerOffset;
			var cell = cells.GetCell(reportItem);
			if (cell == null || tableColumns.Length <= cell.FirstColumn || tableRows.Length <= cell.FirstRow)
				return containerOffset;

			var x = tableColumns.Take(cell.FirstColumn).Aggregate(0f,
				(current, column) => current + column.Width.ToTwips());
			var y = tableRows.Take(cell.FirstRow).Aggregate(0f,
				(current, row) => current + row.Height.ToTwips());

			return new SizeF(containerOffset.Width + x, containerOffset.Height + y);
		}

		protected override bool IsApplicable(string propertyName)
		{
			// When IsParentGrid is true, size, location and fixed-size properties are reported as
			// not applicable.
			if (IsParentGrid && (propertyName == "ComponentSize" || propertyName == "ComponentLocation" || propertyName == "FixedSize"))
			{
				return false;
			}

			return base.IsApplicable(propertyName);
		}

		/// <summary>
		/// Reports overlap if the item overlaps the header, details, any group header or footer, or
		/// the footer. The first hit returns true.
		/// </summary>
		protected internal override bool IsItemOverlapped(ReportItem reportItem)
		{
			if (reportItem == null)
				return false;
			if (ReportComponentDesigner.AreComponentsOverlapped(ReportItem.Header, reportItem))
				return true;
			if (ReportComponentDesigner.AreComponentsOverlapped(ReportItem.Details, reportItem))
				return true;
			if (ReportItem.TableGroups != null)
			{
				foreach (var group in ReportItem.TableGroups)
				{
					if (ReportComponentDesigner.AreComponentsOverlapped(group.Header, reportItem))
						return true;
					if (ReportComponentDesigner.AreComponentsOverlapped(group.Footer, reportItem))
						return true;
				}
			}
			return ReportComponentDesigner.AreComponentsOverlapped(ReportItem.Footer, reportItem);
		}

		internal sealed partial class TableActionList : FormatActionList
		{
			private readonly PageReportModel.Table table;
			private readonly TableDesigner designer;
			private IDataObjectService dataObjectService;

			/// <summary>
			/// Throws when the designer has no table model, because every command reads it.
			/// </summary>
			public TableActionList(TableDesigner designer)
				: base(designer.Component)
			{
				this.designer = designer;
				this.table = designer.ReportItem;
				if (table == null)
					throw new ArgumentException("designer");
			}

			/// <summary>
			/// Adds the Appearance and Data headers, then one item per designer property that
			/// applies to Table. Properties declared on TableDesigner are bound to the designer and
			/// others to the table model; command items follow.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				DesignerActionItemCollection actionItems = new DesignerActionItemCollection();
				actionItems.Add(new DesignerActionHeaderItem("Appearance"));
				actionItems.Add(new DesignerActionHeaderItem("Data"));
				foreach (PropertyDescriptor pd in designer.ShadowProperties.PropertyDescriptors)
				{
					if (IsDesignerProperty(pd, typeof(PageReportModel.Table)))
						actionItems.Add(new DesignerActionPropertyItem(pd,
							pd.ComponentType == typeof(TableDesigner) ? (IComponent)designer : table));
				}
				InferCommandItems(this, actionItems);
				return actionItems;
			}

			IDataObjectService DataObjectService
			{
				get
				{
					// Cached after the first successful lookup. A null result is looked up again
					// on the next access.
					return dataObjectService ?? (dataObjectService
						= GetService(typeof(IDataObjectService)) as IDataObjectService);
				}
			}

			/// <summary>
			/// Applies a border style to the selected part of the table. Expects exactly two
			/// parameters: an int and a BorderStyleElements. All edits run in one designer
			/// transaction that is cancelled on any exception.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 271)]
			private CommandStatus OnOutsideBorderStyles(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				//prepare parameters
				var prms = new object[2];
				if (paramsIn == null || paramsIn.Count != 2)
					return CommandStatus.CreateExecutionError("Invalid parameters");

				paramsIn.CopyTo(prms, 0);
				//check types of parameters
				if (!(prms[0] is int) || !(prms[1] is BorderStyleElements))
					return CommandStatus.CreateExecutionError("Invalid parameters");

				var host = GetService(typeof(IDesignerHost)) as IDesignerHost;
				DesignerTransaction transaction = null;
				if (host != null) transaction = host.CreateTransaction();

				var borderStyle = (BorderStyleElements) prms[1];
				var widthValue =
					ValidateWidth(borderStyle.Width
						);

				SelectionShape selection;
				IGridUIAdapter adapter = designer;
				GridSelection g = adapter.GetSelection();
				// An empty selection is treated as the whole grid, using the current row and
				// column counts.
				if ((g.Columns.Length == 0) && (g.Rows.Length == 0) && g.Cells.Length == 0)
					selection = SelectionShape.CreateSelectionShape(adapter.RowHeights.Count, adapter.ColumnWidths.Count);
				else
					selection = SelectionShape.CreateSelectionShape(designer);
				try
				{
					var tableItem = designer.ReportItem;
					int index = 0;
					var _ = designer;
					// index is the flattened row offset of the section being styled, so each
					// section maps onto the grid's row numbering. For example, with one header row
					// and two groups of one header row each, details start at index 3.
					ApplyBorderStyles(tableItem.Header.TableRows, selection, index, borderStyle, widthValue);
					index += tableItem.Header.TableRows.Count;
					foreach (var group in tableItem.TableGroups)
					{
						ApplyBorderStyles(group.Header.TableRows, selection, index, borderStyle, widthValue);
						index += group.Header.TableRows.Count;
					}
					if (tableItem.Details != null)
					{
						ApplyBorderStyles(tableItem.Details.TableRows, selection, index, borderStyle, widthValue);
						index += tableItem.Details.TableRows.Count;
					}
					// Group footers are walked innermost-first, the reverse of the group header
					// order, matching the flattened row order.
					foreach (var group in Enumerable.Reverse(tableItem.TableGroups))
					{
						ApplyBorderStyles(group.Footer.TableRows, selection, index, borderStyle, widthValue);
						index += group.Footer.TableRows.Count;
					}
					ApplyBorderStyles(tableItem.Footer.TableRows, selection, index, borderStyle, widthValue);
				}
				catch
				{
					if (transaction != null) transaction.Cancel();
					Trace.TraceError("Failed to change border style properties");
					return CommandStatus.CreateExecutionError("Failed to change border style properties");
				}
				if (transaction != null) transaction.Commit();

				return CommandStatus.NoError;
			}

			/// <summary>
			/// Columns take priority over rows, and rows over cells. Selected cells have their
			/// content deleted in one transaction, then the grid is rebuilt and the first cell is
			/// reselected.
			/// </summary>
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 17, "UpdateDeleteStatus")]
			private CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				var g = ((IGridUIAdapter) designer).GetSelection();
				if (g.Columns != null && g.Columns.Length > 0)
					return OnDeleteColumns(new object[0], out paramsOut);
				if (g.Rows != null && g.Rows.Length > 0)
					return OnDeleteRows(new object[0], out paramsOut);

				if (g.Cells == null || g.Cells.Length == 0)
					return CommandStatus.NoError;

				designer.StartTransaction();
				try
				{
					foreach (var cell in g.Cells)
						designer.DeleteCellContent(cell);
				}
				finally
				{
					designer.EndTransaction();
				}
				// The reset comes after the transaction ends so the grid reflects the removed
				// content before reselection.
				designer.gridUI.Reset(true);
				if (g.Cells[0].Designer != null)
					designer.SelectionService.SetSelectedComponents(new IComponent[] {g.Cells[0].Designer.Component},
						SelectionTypes.Replace);
				return CommandStatus.NoError;
			}

			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 15, "UpdateCopyCutStatus")]
			private CommandStatus OnCopy(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				// Serializes the current selection with false. OnCut passes true inside a
				// transaction.
				designer.SerializeSelected(false);
				return CommandStatus.NoError;
			}

			/// <summary>
			/// Works only on a cell selection. The grid is reset and the first cell reselected only
			/// when serialization reports success.
			/// </summary>
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 16, "UpdateCopyCutStatus")]
			private CommandStatus OnCut(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				var g = ((IGridUIAdapter) designer).GetSelection();
				if (g.Cells == null || g.Cells.Length == 0)
					return CommandStatus.NoError;

				designer.StartTransaction();
				bool success;
				try
				{
					success = designer.SerializeSelected(true);
				}
				finally
				{
					designer.EndTransaction();
				}
				if (success)
				{
					designer.gridUI.Reset(true);
					if (g.Cells[0].Designer != null)
					{
						designer.SelectionService.SetSelectedComponents(
							new object[] {g.Cells[0].Designer.Component}, SelectionTypes.Replace);
					}
				}
				return CommandStatus.NoError;
			}

			/// <summary>
			/// Pastes into exactly one selected cell. The transaction ends with the success flag,
			/// and a failed paste shows a rollback message.
			/// </summary>
			[UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 26, "UpdatePasteStatus")]
			private CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				var g = ((IGridUIAdapter) designer).GetSelection();
				if (g.Cells == null || g.Cells.Length != 1)
					return CommandStatus.NoError;

				var uiService =
					(IUIService) designer.GetDesignerHost().GetService(typeof(IUIService));

				designer.StartTransaction();
				bool success = false;
				try
				{
					success = DeserializeClipboard(g.Cells[0]);
				}
				finally
				{
					designer.EndTransaction(success);
					if (!success && uiService != null)
					{
						uiService.ShowMessage(CommonResources.TableOperationRollbackMessage,
							CommonResources.TableOperationCaption, MessageBoxButtons.OK);
					}
				}
				if (success)
				{
					designer.gridUI.Reset(true);
					var cell = g.Cells[0];
					if (cell.Designer != null)
					{
						if (cell.Designer is TextBoxDesigner)
						{
							// The matrix is rebuilt from the current rows after the paste, so the
							// model cell at the pasted position supplies the text box's
							// AutoMergeMode shadow value.
							var matrix = TableDesigner.GetMatrix(designer.tableRows.Select(r => r.Row).ToList(),
								designer.tableColumns.Length);
							var matrixCell = matrix[cell.FirstRow, cell.FirstColumn];
							g.Cells[0].Designer.ShadowProperties["AutoMergeMode"] = new TableCellDesigner(matrixCell).AutoMergeProperty;
						}
						designer.SelectionService.SetSelectedComponents(new IComponent[] {cell.Designer.Component},
							SelectionTypes.Replace);
					}
				}

				return CommandStatus.NoError;
			}

			/// <summary>
			/// Inserts one column on the left (false). The right-side command passes true.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 293)]
			private CommandStatus OnInsertColumnLeft(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (!InsertColumns(false, 1))
					return CommandStatus.CreateExecutionError("Unknown error");

				return CommandStatus.NoError;
			}

			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 294)]
			private CommandStatus OnInsertColumnRight(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (!InsertColumns(true, 1))
					return CommandStatus.CreateExecutionError("Unknown error");

				return CommandStatus.NoError;
			}

			/// <summary>
			/// Asks for a column count and inserts that many on the right. Zero or a negative count
			/// cancels without error.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 366)]
			private CommandStatus OnInsertMultipleColumns(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;

				var dlg = new MultipleColumnsDialog(designer.Component.Site);
				int count = dlg.GetColumnsCount();
				if (count <= 0)
					return CommandStatus.NoError;

				if (!InsertColumns(true, count))
					return CommandStatus.CreateExecutionError("Unknown error");

				return CommandStatus.NoError;
			}

			/// <summary>
			/// Rejects a selection that would remove every column. Columns are removed in reverse
			/// selection order, summing their widths. After the rebuild a neighbouring column is
			/// selected, and outside a parent grid the table shrinks by the removed width.
			/// </summary>
			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 295, "UpdateDeleteColumnStatus")]
			private CommandStatus OnDeleteColumns(ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (designer == null || designer.ReportItem == null)
					return CommandStatus.CreateExecutionError("Unknown error");

				var g = ((IGridUIAdapter) designer).GetSelection();
				if (g.Columns == null || g.Columns.Length == 0 || g.Columns.Length >= designer.ReportItem.TableColumns.Count)
				{
					Trace.TraceError("Invalid column selection");
					return CommandStatus.NoError;
				}

				designer.StartTransaction();
				try
				{
					var isParentGrid = designer.IsParentGrid;

					Length zero = designer.DesignerCultureService.ZeroLength;
					var firstIndex = -1;
					// With ascending indexes, removing the highest first keeps the lower indexes
					// valid. firstIndex ends up as the last selected index.
					for (var i = g.Columns.Length - 1; i >= 0; --i)
					{
						var index = g.Columns[i];
						if (firstIndex < 0)
							firstIndex = index;
						zero += designer.ReportItem.TableColumns[index].Width;
						designer.RemoveColumn(index);
					}
					// Rows and columns are rebuilt after removal so selection and grid reset see
					// the new layout.
					designer.InitializeColumnsAndRows(isParentGrid, false);

					// Selects the column before the removed one, clamped to the remaining range.
					firstIndex--;
					if (firstIndex < 0)
						firstIndex = 0;
					if (firstIndex >= designer.ReportItem.TableColumns.Count)
						firstIndex = designer.ReportItem.TableColumns.Count - 1;
					designer.gridUI.Reset(true);
					if (designer.SelectionService != null)
					{
						designer.SelectionService.SetSelectedComponents(
							new object[] {((IGridUIAdapter) designer).GetComponentForColumn(firstIndex)},
							SelectionTypes.Replace);
					}
					if (!isParentGrid)
					{
						// ZeroLength minus the summed width is negative. For example, removing 1in
						// and 0.5in columns shrinks the table by 1.5in.
						designer.gridUI.AdjustWidth(designer.DesignerCultureService.ZeroLength - zero);
					}
				}
				finally
				{
					designer.EndTransaction();
				}
				return CommandStatus.NoError;
			}

			[UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 4160, "UpdateDistributeColumnsStatus")]
			private CommandStatus OnDistributeColumnsEvenly(
				ICollection paramsIn, out ICollection paramsOut)
			{
				paramsOut = null;
				if (designer == null || designer.ReportItem == null)
					return CommandStatus.CreateExecutionError("Unknown error");

				var columns = GetSelectedColumns();
				if (columns.Count == 0)
				{
					Trace.TraceError("Invalid column selection");
					return CommandStatus.NoError;
				}

				// The grid selection is captured before distributing and restored afterwards.
				var selection = ((IGridUIAdapter) designer).GetSelection();
				designer.DistributeColumnsEvenly(columns);
				RestoreSelection(selection);

				return CommandStatus.NoError;
			}
		}

		#region IComponentUpdateProvider Members

		/// <summary>
		/// Null except between StartComponentUpdate and EndComponentUpdate.
		/// </summary>
		ComponentUpdate IComponentUpdateProvider.ComponentUpdate
		{
			get { return _componentUpdate; }
		}

		private void StartComponentUpdate()
		{
			_componentUpdate = new ComponentUpdate(Component);
		}

		/// <summary>
		/// Must follow StartComponentUpdate. Otherwise the field is null and Dispose throws a
		/// NullReferenceException.
		/// </summary>
		private void EndComponentUpdate()
		{
			_componentUpdate.Dispose();
			_componentUpdate = null;
		}

		#endregion
	}
}
