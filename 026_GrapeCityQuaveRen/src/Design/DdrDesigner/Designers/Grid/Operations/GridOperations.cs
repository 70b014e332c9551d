/*
 * Edits the layout of a designer grid: inserting and removing rows and columns, evening out their
 * sizes, and merging and splitting cells. A cell is stored once, with an origin row and column and
 * a row and column span. Each edit changes the spans and origins of the affected cells, renumbers
 * the indexes, and removes any report items it drops. It then resizes the designer component, or
 * rescales the grid with Fit. Every public edit ends with Update(true) and FixDesignerBounds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Operations
{
	using CellRange = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models.CellRange;
	internal static class GridOperations
	{
		/// <summary>
		/// Inserts a new column at the given index. It uses the column just left of the index, or
		/// column 0 when the index is 0, to decide which cells widen and which get a new one-column
		/// cell. The Columns list positions are assumed to match Column.Index, since Insert uses
		/// the index as a position.
		/// </summary>
		public static void AddColumn(GridViewModel viewModel, int index)
		{
			var width = viewModel.DefaultCellWidth;
			// For index 3, columnIndex is 2, so the cells touching column 2 are the ones checked.
			var columnIndex = index > 0 ? index - 1 : 0;
			var newColumn = new Column { Index = index, Width = width };
			foreach (var cell in viewModel.GetCellsPlasedInColumn(columnIndex))
			{
				// A cell reaching past columnIndex straddles the insertion point and grows by one.
				// Any other cell gets a new cell of the same row span beside it. For index 0 every
				// cell in column 0 takes the second branch.
				if (index > 0 && cell.EndColumnIndex > columnIndex)
				{
					cell.ColSpan++;
				}
				else
				{
					viewModel.AddCell(1, cell.RowSpan, cell.Row, newColumn);
				}
			}
			// Shifts the existing columns at or after the insertion point, so the new column can
			// take that index without a duplicate.
			foreach (var column in viewModel.Columns)
			{
				if (column.Index >= index)
				{
					column.Index++;
				}
			}
			viewModel.Columns.Insert(index, newColumn);
			// The designer grows by the inserted width, so the existing columns keep their sizes.
			viewModel.Designer.SetWidth(viewModel.Designer.ComponentWidth + width);
			viewModel.Update(true);
			viewModel.FixDesignerBounds();
		}

        internal enum ColumnPosition { Left, Right }
        /// <summary>
        /// Inserts a column left of the leftmost selected column or right of the rightmost, with
        /// the selection taken from GetSelectedColumns.
        /// </summary>
        public static void AddColumn(GridViewModel viewModel, ColumnPosition position)
		{
			var width = viewModel.DefaultCellWidth;
			var selectedColumns = GetSelectedColumns(viewModel);
			// Left uses the lowest selected index and inserts at that index. Right uses the
			// highest and inserts after it. With columns 2 to 4 selected, Left inserts at 2 and
			// Right at 5.
			var columnIndex = position == ColumnPosition.Left ?
				selectedColumns.Min(col => col.Index) :
				selectedColumns.Max(col => col.Index);
			var index = columnIndex;
			if (position == ColumnPosition.Right)
			{
				index++;
			}
			var newColumn = new Column { Index = index, Width = width };
			foreach (var cell in viewModel.GetCellsPlasedInColumn(columnIndex))
			{
				// For Right, a cell reaching past the chosen column covers the new slot and
				// widens. For Left, a cell starting before the chosen column does the same. Cells
				// that end or start exactly at the chosen column get a new neighbour cell instead.
				if (position == ColumnPosition.Right && cell.EndColumnIndex > columnIndex
					||
					position == ColumnPosition.Left && cell.StartColumnIndex < columnIndex)
				{
					cell.ColSpan++;
				}
				else
				{
					viewModel.AddCell(1, cell.RowSpan, cell.Row, newColumn);
				}
			}
			// Runs before the indexes shift, so it marks the descriptor at the selection's
			// original lowest index.
			if (position == ColumnPosition.Left)
			{
				KeepSelectedMember(viewModel, true);
			}
			foreach (var column in viewModel.Columns)
			{
				if (column.Index >= index)
				{
					column.Index++;
				}
			}
			viewModel.Columns.Insert(index, newColumn);
			viewModel.Designer.SetWidth(viewModel.Designer.ComponentWidth + width);
			// Nested grids and reports for which Utils.IsFplReport is true keep their component
			// size. Fit then shrinks every column so the total matches it again.
			if (viewModel.Designer.IsParentGrid || Utils.IsFplReport(viewModel.Designer.Component))
			{
				Fit(viewModel);
			}
			viewModel.Update(true);
			viewModel.FixDesignerBounds();
		}

        internal enum RowPosition { Above, Below }
        /// <summary>
        /// The row counterpart of the positional AddColumn. Above inserts at the lowest selected
        /// row index, Below after the highest. A cell that spans across the new row grows its
        /// RowSpan, and every other cell in the chosen row gets a one-row neighbour with the same
        /// column span.
        /// </summary>
        public static void AddRow(GridViewModel viewModel, RowPosition position)
		{
			var height = viewModel.DefaultCellHeight;
			var selectedRowsSource = GetSelectedRows(viewModel);
			var rowIndex = position == RowPosition.Above ?
				selectedRowsSource.Min(row => row.Index) :
				selectedRowsSource.Max(row => row.Index);
			var index = rowIndex;
			if (position == RowPosition.Below)
			{
				index++;
			}
			var newRow = new Row { Index = index, Height = height };
			foreach (var cell in viewModel.GetCellsPlasedInRow(rowIndex))
			{
				if (position == RowPosition.Below && cell.EndRowIndex > rowIndex
					||
					position == RowPosition.Above && cell.StartRowIndex < rowIndex)
				{
					cell.RowSpan++;
				}
				else
				{
					viewModel.AddCell(cell.ColSpan, 1, newRow, cell.Column);
				}
			}
			if (position == RowPosition.Above)
			{
				KeepSelectedMember(viewModel, false);
			}
			foreach (var row in viewModel.Rows)
			{
				if (row.Index >= index)
				{
					row.Index++;
				}
			}
			viewModel.Rows.Insert(index, newRow);
			viewModel.Designer.SetHeight(viewModel.Designer.ComponentHeight + height);
			if (viewModel.Designer.IsParentGrid || Utils.IsFplReport(viewModel.Designer.Component))
			{
				Fit(viewModel);
			}

			viewModel.Update(true);
			viewModel.FixDesignerBounds();
		}

		/// <summary>
		/// Scales all columns, and separately all rows, so their totals equal the component's width
		/// and height. For example, a width of 3000 twips over columns of 2000 and 2000 gives a
		/// factor of 0.75, so each column becomes 1500. A factor of zero or exactly one leaves that
		/// axis unchanged.
		/// </summary>
		private static void Fit(GridViewModel viewModel)
		{
			var resizeWidthFactor = viewModel.Designer.ComponentWidth.ToTwips() /
				viewModel.Columns.Sum(c => c.Width.ToTwips());
			var resizeHeightFactor = viewModel.Designer.ComponentHeight.ToTwips() /
				viewModel.Rows.Sum(c => c.Height.ToTwips());
			if (Math.Abs(resizeWidthFactor) > 0 && resizeWidthFactor != 1)
			{
				foreach (var column in viewModel.Columns)
				{
					// Each length keeps its original unit, and only its twip value is scaled.
					column.Width = Length.FromTwips(column.Width.ToTwips() * resizeWidthFactor, column.Width.OriginalUnit);
				}
			}

			if (Math.Abs(resizeHeightFactor) > 0 && resizeHeightFactor != 1)
			{
				foreach (var row in viewModel.Rows)
				{
					row.Height = Length.FromTwips(row.Height.ToTwips() * resizeHeightFactor, row.Height.OriginalUnit);
				}
			}
		}

		/// <summary>
		/// Sets KeepSelected on the descriptor at the lowest explicitly selected column or row
		/// index. It does nothing when no columns or rows are explicitly selected; cells selected
		/// alone do not count here.
		/// </summary>
		private static void KeepSelectedMember(GridViewModel viewModel, bool isColumnAdding)
		{
			if (isColumnAdding && !viewModel.SelectedColumns.Any() ||
				!isColumnAdding && !viewModel.SelectedRows.Any())
			{
				return;
			}

			if (isColumnAdding)
			{
				viewModel.ColumnDescriptors[viewModel.SelectedColumns.Min(c => c.Index)].KeepSelected = true;
			}
			else
			{
				viewModel.RowDescriptors[viewModel.SelectedRows.Min(r => r.Index)].KeepSelected = true;
			}
		}


		/// <summary>
		/// Distributing needs at least two explicitly selected columns. Cell selections do not
		/// count.
		/// </summary>
		public static bool CanDistributeColumns(GridViewModel viewModel)
		{
			if (viewModel == null)
			{
				return false;
			}
			return viewModel.SelectedColumns.Count > 1;
		}

		public static bool CanDistributeRows(GridViewModel viewModel)
		{
			if (viewModel == null)
			{
				return false;
			}
			return viewModel.SelectedRows.Count > 1;
		}

		/// <summary>
		/// Gives every sizable selected column the same width and keeps their total width
		/// unchanged. It expects at least one selected column to pass CanSizeColumn, because the
		/// average divides by that count and Last needs an element.
		/// </summary>
		public static void DistributeColumnsEvenly(GridViewModel viewModel)
		{
			var columns = viewModel.SelectedColumns.Where(viewModel.CanSizeColumn).ToList();
			var sumWidth = columns.Sum(x => x.Width.ToTwips());
			var averageWidth = sumWidth / columns.Count;
			foreach (var column in columns)
			{
				column.Width = Length.FromTwips(averageWidth, column.Width.OriginalUnit);
			}
			// Any difference left by the division or the unit conversion is added to the last
			// column, so the sum stays exactly sumWidth.
			var remainderWidth = sumWidth - columns.Sum(x => x.Width.ToTwips());
			var lastColumn = columns.Last();
			lastColumn.Width = Length.FromTwips(lastColumn.Width.ToTwips() + remainderWidth, lastColumn.Width.OriginalUnit);
			viewModel.Update(true);
			viewModel.FixDesignerBounds();
		}

		/// <summary>
		/// Same as DistributeColumnsEvenly, for the heights of rows that pass CanSizeRow. The
		/// rounding leftover goes to the last row.
		/// </summary>
		public static void DistributeRowsEvenly(GridViewModel viewModel)
		{
			var rows = viewModel.SelectedRows.Where(viewModel.CanSizeRow).ToList();
			var sumHeight = rows.Sum(x => x.Height.ToTwips());
			var averageHigth = sumHeight / rows.Count;
			foreach (var row in rows)
			{
				row.Height = Length.FromTwips(averageHigth, row.Height.OriginalUnit);
			}
			var remainderHeight = sumHeight - rows.Sum(x => x.Height.ToTwips());
			var lastColumn = rows.Last();
			lastColumn.Height = Length.FromTwips(lastColumn.Height.ToTwips() + remainderHeight, lastColumn.Height.OriginalUnit);

			viewModel.Update(true);
			viewModel.FixDesignerBounds();
		}

		/// <summary>
		/// Merging needs two or more selected cells that together cover their bounding rectangle
		/// with no gaps.
		/// </summary>
		public static bool CanMerge(GridViewModel viewModel)
		{
			if (viewModel == null)
			{
				return false;
			}
			if (viewModel.SelectedCells.Count < 2)
			{
				return false;
			}
			if (!CheckShape(GetCellRange(viewModel.SelectedCells)))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Marks every grid slot each cell covers inside the bounding box, offset to start at 0,0.
		/// Any unmarked slot means the selection is not a full rectangle. For example, two 1x1
		/// cells at (0,0) and (1,1) give a 2x2 box with two empty slots, so the result is false.
		/// </summary>
		private static bool CheckShape(CellRange cellRange)
		{
			var columnOffset = cellRange.StartColumn;
			var rowOffset = cellRange.StartRow;
			var width = cellRange.EndColumn - cellRange.StartColumn;
			var height = cellRange.EndRow - cellRange.StartRow;
			var matrix = new bool[height + 1, width + 1];
			foreach (var cell in cellRange.Cells)
			{
				var offsetColumn = cell.Column.Index - columnOffset;
				var offsetRow = cell.Row.Index - rowOffset;
				for (var i = 0; i < cell.RowSpan; i++)
				{
					for (var j = 0; j < cell.ColSpan; j++)
					{
						matrix[offsetRow + i, offsetColumn + j] = true;
					}
				}
			}
			foreach (var cell in matrix)
			{
				if (!cell)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Computes the inclusive bounding box of the cells from their origins plus their spans. A
		/// cell at column 2 with ColSpan 3 makes maxColumn at least 4.
		/// </summary>
		private static CellRange GetCellRange(List<Cell> selectedCells)
		{
			var minColumn = int.MaxValue;
			var minRow = int.MaxValue;
			var maxColumn = int.MinValue;
			var maxRow = int.MinValue;
			foreach (var cell in selectedCells)
			{
				minColumn = cell.Column.Index < minColumn ? cell.Column.Index : minColumn;
				maxColumn = cell.Column.Index + cell.ColSpan - 1 > maxColumn ? cell.Column.Index + cell.ColSpan - 1 : maxColumn;
				minRow = cell.Row.Index < minRow ? cell.Row.Index : minRow;
				maxRow = cell.Row.Index + cell.RowSpan - 1 > maxRow ? cell.Row.Index + cell.RowSpan - 1 : maxRow;
			}
			return new CellRange(minColumn, maxColumn, minRow, maxRow)
			{
				Cells = selectedCells.ToList()
			};
		}

		/// <summary>
		/// Keeps the first selected cell and deletes the report items of all the others. The kept
		/// cell then moves to the range's top-left and spans the whole range. Callers are expected
		/// to check CanMerge first, so the range is a filled rectangle.
		/// </summary>
		public static void Merge(GridViewModel viewModel)
		{
			var selectedCellRange = GetCellRange(viewModel.SelectedCells);
			var listOfDeletingComponents = new List<IComponent>();
			var firstCell = selectedCellRange.Cells.FirstOrDefault();
			foreach (var cell in selectedCellRange.Cells)
			{
				if (cell != firstCell)
				{
					viewModel.Cells.Remove(cell);
					viewModel.Designer.ReportItem.ReportItems.Remove(cell.ReportItem);
					listOfDeletingComponents.Add(cell.ReportItem);
				}
			}
			firstCell.Column = viewModel.Columns.FirstOrDefault(c => c.Index == selectedCellRange.StartColumn);
			firstCell.Row = viewModel.Rows.FirstOrDefault(c => c.Index == selectedCellRange.StartRow);
			// Ends are inclusive, hence the +1. Rows 1 to 3 give a RowSpan of 3.
			firstCell.RowSpan = selectedCellRange.EndRow - selectedCellRange.StartRow + 1;
			firstCell.ColSpan = selectedCellRange.EndColumn - selectedCellRange.StartColumn + 1;
			viewModel.DestroyComponents(listOfDeletingComponents);
			viewModel.ReinitializeGrid();
			viewModel.Update(true);
			viewModel.FixDesignerBounds();
		}

		/// <summary>
		/// At least one column must remain: the grid needs two or more columns, and the selection
		/// must not cover all of them.
		/// </summary>
		public static bool CanRemoveColumns(GridViewModel viewModel)
		{
			if (viewModel == null)
			{
				return false;
			}
			var selectedColumns = GetSelectedColumns(viewModel);
			return viewModel.Columns.Count >= 2 && selectedColumns.Count < viewModel.Columns.Count;
		}

		public static bool CanRemoveRows(GridViewModel viewModel)
		{
			if (viewModel == null)
			{
				return false;
			}
			var selectedRowsSource = GetSelectedRows(viewModel);
			return viewModel.Rows.Count >= 2 && selectedRowsSource.Count < viewModel.Rows.Count;
		}

		/// <summary>
		/// The matrix is built once, before any removal. Columns are removed in descending index
		/// order, so each removal leaves the lower indexes still to be processed, and their matrix
		/// positions, unchanged.
		/// </summary>
		public static void RemoveColumns(GridViewModel viewModel)
		{
			var width = viewModel.Designer.ComponentWidth;
			var matrix = GetMatrix(viewModel.Cells, viewModel.Rows.Count, viewModel.Columns.Count);
			var selectedColumns = GetSelectedColumns(viewModel);
			var components = new List<IComponent>();
			foreach (var columnForRemove in selectedColumns)
			{
				// The lambda lowers the local width by each removed column's width. The total is
				// applied only after all removals.
				components.AddRange(RemoveColumn(viewModel, matrix, columnForRemove, size => width -= size));
			}
			viewModel.DestroyComponents(components);
			viewModel.ReinitializeGrid();
			// Grids that must keep their size rescale the remaining columns to fill it. Other
			// grids shrink by the removed widths.
			if (viewModel.Designer.IsParentGrid || Utils.IsFplReport(viewModel.Designer.Component))
			{
				Fit(viewModel);
			}
			else
			{
				viewModel.Designer.SetWidth(width);
			}
			viewModel.Update(true);
			viewModel.FixDesignerBounds();
		}

		/// <summary>
		/// Removes one column by its list position. It uses the same sequence as RemoveColumns.
		/// </summary>
		public static void RemoveColumn(GridViewModel viewModel, int index)
		{
			var width = viewModel.Designer.ComponentWidth;
			var matrix = GetMatrix(viewModel.Cells, viewModel.Rows.Count, viewModel.Columns.Count);
			var components = new List<IComponent>();
			components.AddRange(RemoveColumn(viewModel, matrix, viewModel.Columns[index], size => width -= size));
			viewModel.DestroyComponents(components);
			viewModel.ReinitializeGrid();
			if (viewModel.Designer.IsParentGrid || Utils.IsFplReport(viewModel.Designer.Component))
			{
				Fit(viewModel);
			}
			else
			{
				viewModel.Designer.SetWidth(width);
			}
			viewModel.Update(true);
			viewModel.FixDesignerBounds();
		}

		/// <summary>
		/// Walks each row of the removed column. A cell whose origin is in this column either
		/// shifts its origin one column right and narrows, or is deleted if it is one column wide.
		/// An empty slot belongs to a cell from the left, found by the nearest origin in that row,
		/// which then narrows by one.
		/// </summary>
		private static IEnumerable<IComponent> RemoveColumn(GridViewModel viewModel, Cell[,] matrix,
			Column columnForRemove, Action<Length> decreaseWidth)
		{
			var listOfDeletingComponents = new List<IComponent>();
			var numberOfRows = matrix.GetLength(0);
			for (var r = 0; r < numberOfRows; r++)
			{
				var selectedCell = matrix[r, columnForRemove.Index];
				if (selectedCell != null)
				{
					if (selectedCell.ColSpan > 1)
					{
						// This runs before the column leaves the list, so position Index + 1 is
						// still the next column.
						selectedCell.Column = viewModel.Columns[selectedCell.Column.Index + 1];
						selectedCell.ColSpan--;
					}
					else
					{
						viewModel.Cells.Remove(selectedCell);
						viewModel.Designer.ReportItem.ReportItems.Remove(selectedCell.ReportItem);
						listOfDeletingComponents.Add(selectedCell.ReportItem);
					}
				}
				else
				{
					for (var c = columnForRemove.Index - 1; c >= 0; c--)
					{
						selectedCell = matrix[r, c];
						if (selectedCell != null)
						{
							selectedCell.ColSpan--;
							break;
						}
					}
				}
				// Skips the rows covered by a multi-row cell that was just handled, so that cell
				// is not narrowed twice. A cell at row 1 with RowSpan 3 moves the loop on to row
				// 4.
				if (selectedCell.RowSpan > 1)
				{
					r += selectedCell.RowSpan - 1;
				}
			}
			viewModel.Columns.Remove(columnForRemove);
			if (viewModel.ColumnDescriptors.Count > 0)
			{
				// The column's index has not changed yet, so it still selects its own descriptor
				// to destroy.
				listOfDeletingComponents.Add(viewModel.ColumnDescriptors[columnForRemove.Index]);
			}
			foreach (var column in viewModel.Columns)
			{
				if (column.Index > columnForRemove.Index)
				{
					column.Index--;
				}
			}

			decreaseWidth(columnForRemove.Width);

			return listOfDeletingComponents;
		}

		/// <summary>
		/// Combines the explicitly selected columns with every column covered by a selected cell.
		/// Duplicates are dropped, and the result is sorted by descending index, the order the
		/// removal methods rely on. The covered columns are added directly to
		/// viewModel.SelectedColumns.
		/// </summary>
		private static List<Column> GetSelectedColumns(GridViewModel viewModel)
		{
			var selectedColumns = viewModel.SelectedColumns;
			foreach (var cell in viewModel.SelectedCells)
			{
				for (var j = cell.StartColumnIndex; j <= cell.EndColumnIndex; j++)
				{
					selectedColumns.Add(viewModel.Columns[j]);
				}
			}
			return selectedColumns.Distinct().OrderByDescending(x => x.Index).ToList();
		}

		/// <summary>
		/// The row counterpart of RemoveColumns. It processes rows from the highest index down
		/// against one matrix, then either rescales with Fit or shrinks the designer's height.
		/// </summary>
		public static void RemoveRows(GridViewModel viewModel)
		{
			var height = viewModel.Designer.ComponentHeight;
			var matrix = GetMatrix(viewModel.Cells, viewModel.Rows.Count, viewModel.Columns.Count);
			var selectedRowsSource = GetSelectedRows(viewModel);
			var components = new List<IComponent>();
			foreach (var rowForRemove in selectedRowsSource)
			{
				components.AddRange(RemoveRow(viewModel, matrix, rowForRemove, size => height -= size));
			}
			viewModel.DestroyComponents(components);
			viewModel.ReinitializeGrid();
			if (viewModel.Designer.IsParentGrid || Utils.IsFplReport(viewModel.Designer.Component))
			{
				Fit(viewModel);
			}
			else
			{
				viewModel.Designer.SetHeight(height);
			}

			viewModel.Update(true);
			viewModel.FixDesignerBounds();
		}

		/// <summary>
		/// Mirrors the private RemoveColumn, walking the columns of the removed row. A cell with
		/// its origin there moves down one row and shrinks, or is deleted. A cell covering the row
		/// from above loses one row of span. Cells spanning several columns skip ahead.
		/// </summary>
		private static IEnumerable<IComponent> RemoveRow(GridViewModel viewModel, Cell[,] matrix,
			Row rowForRemove, Action<Length> decreaseHeight)
		{
			var listOfDeletingComponents = new List<IComponent>();
			var numberOfColumns = matrix.GetLength(1);
			for (var c = 0; c < numberOfColumns; c++)
			{
				var selectedCell = matrix[rowForRemove.Index, c];
				if (selectedCell != null)
				{
					if (selectedCell.RowSpan > 1)
					{
						selectedCell.Row = viewModel.Rows[selectedCell.Row.Index + 1];
						selectedCell.RowSpan--;
					}
					else
					{
						viewModel.Cells.Remove(selectedCell);
						viewModel.Designer.ReportItem.ReportItems.Remove(selectedCell.ReportItem);
						listOfDeletingComponents.Add(selectedCell.ReportItem);
					}
				}
				else
				{
					for (var r = rowForRemove.Index - 1; r >= 0; r--)
					{
						selectedCell = matrix[r, c];
						if (selectedCell != null)
						{
							selectedCell.RowSpan--;
							break;
						}
					}
				}
				if (selectedCell.ColSpan > 1)
				{
					c += selectedCell.ColSpan - 1;
				}
			}
			viewModel.Rows.Remove(rowForRemove);
			// Unlike the column case, the row descriptor is added without checking whether
			// RowDescriptors has entries.
			listOfDeletingComponents.Add(viewModel.RowDescriptors[rowForRemove.Index]);
			foreach (var row in viewModel.Rows)
			{
				if (row.Index > rowForRemove.Index)
				{
					row.Index--;
				}
			}
			decreaseHeight(rowForRemove.Height);

			return listOfDeletingComponents;
		}

		/// <summary>
		/// Collects the explicitly selected rows plus every row covered by a selected cell, with no
		/// duplicates, highest index first. The covered rows are added directly to
		/// viewModel.SelectedRows.
		/// </summary>
		private static List<Row> GetSelectedRows(GridViewModel viewModel)
		{
			var selectedRowsSource = viewModel.SelectedRows;
			foreach (var cell in viewModel.SelectedCells)
			{
				for (var j = cell.StartRowIndex; j <= cell.EndRowIndex; j++)
				{
					selectedRowsSource.Add(viewModel.Rows[j]);
				}
			}
			return selectedRowsSource.Distinct().OrderByDescending(x => x.Index).ToList();
		}

		/// <summary>
		/// Puts each cell only at its origin slot and leaves the slots covered by spans as null.
		/// The removal methods use this to tell a cell's origin from a covered slot.
		/// </summary>
		private static Cell[,] GetMatrix(IEnumerable<Cell> cells, int rowCount, int colCount)
		{
			var matrix = new Cell[rowCount, colCount];
			foreach (var cell in cells)
			{
				var rowIndex = cell.Row.Index;
				var colIndex = cell.Column.Index;
				matrix[rowIndex, colIndex] = cell;
			}
			return matrix;
		}

		/// <summary>
		/// Splitting is possible when any selected cell spans more than one row or column.
		/// </summary>
		public static bool CanSplit(GridViewModel viewModel)
		{
			if (viewModel == null)
			{
				return false;
			}
			return viewModel.SelectedCells.Any(cell => cell.ColSpan > 1 || cell.RowSpan > 1);
		}

		/// <summary>
		/// Breaks each spanning selected cell into 1x1 cells. The original stays at its origin, and
		/// new cells fill every other slot it covered, each with a report item built from the
		/// original cell's style. A 2x2 cell at (0,0) gains new cells at (0,1), (1,0) and (1,1),
		/// then shrinks to 1x1.
		/// </summary>
		public static void Split(GridViewModel viewModel)
		{
			foreach (var cell in viewModel.SelectedCells.Where(cell => cell.ColSpan > 1 || cell.RowSpan > 1))
			{
				for (var j = cell.StartRowIndex; j <= cell.EndRowIndex; j++)
				{
					for (var i = cell.StartColumnIndex; i <= cell.EndColumnIndex; i++)
					{
						if (cell.Column.Index != i || cell.Row.Index != j)
						{
							var newCell = new Cell(viewModel.Columns[i], viewModel.Rows[j], viewModel.Designer.Host,
								viewModel.StyledReportItem(cell.ReportItem.Style))
							{
								ColSpan = 1,
								RowSpan = 1
							};
							viewModel.Cells.Add(newCell);
							viewModel.Designer.ReportItem.ReportItems.Add(newCell.ReportItem);
						}
					}
				}
				cell.RowSpan = 1;
				cell.ColSpan = 1;
			}
			viewModel.ReinitializeGrid();
			viewModel.Update(true);
			viewModel.FixDesignerBounds();
		}
	}
}
