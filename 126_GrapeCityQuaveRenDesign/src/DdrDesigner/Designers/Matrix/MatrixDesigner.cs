/*
 * Lets the design surface edit a matrix report item as a grid of cells. It decides whether a grid
 * column or row may be resized and replaces the item a cell holds. It binds dropped data fields to
 * cells, or inserts static rows, columns or groups around them, and works out which side of a cell
 * a drop lands on. It also collects the current selection. Grid coordinates map onto the model by
 * offsets: the first RowGroupings.Count columns and the first ColumnGroupings.Count rows are group
 * headers. Row heights, column widths and cells are built lazily through InitializeGridAdapter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.Enterprise.Collections;
using GrapeCity.Enterprise.Data.Expressions;
//PageReport
using _pr = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix
{
	/// <summary>
	/// Designer for Matrix control.
	/// </summary>
	public sealed partial class MatrixDesigner : ReportItemDesigner, ExcludedComponentDesigner
	{
		/// <summary>
		/// Casts the stored reportItem field to the matrix model; an item of another type makes the
		/// cast throw.
		/// </summary>
		internal new _pr.Matrix ReportItem
		{
			get { return (_pr.Matrix)reportItem; }
		}

		#region IFixedSizeDesigner Members

		/// <summary>
		/// Gets an instance of <see cref="Glyph" /> class which should be used to draw and behave when selecting this designer.
		/// </summary>
		public override Behavior.Glyph ControlGlyph
		{
			// Yields null when the base glyph is not a MatrixGlyph, which is why the sizing checks
			// below test for null first.
			get { return base.ControlGlyph as MatrixGlyph; }
		}

		#endregion

		#region ExcludedComponentDesigner Members

		bool ExcludedComponentDesigner.CanSizeColumn(int columnIndex)
		{
			// A column is sizable only when the glyph's behavior allows moving it and the index is
			// inside the grid width: matrix columns plus one header column per row grouping. For
			// example, 2 row groupings and 3 matrix columns allow indices 0 to 4.
			return ControlGlyph != null && ControlGlyph.Behavior != null && ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph) && columnIndex < (ReportItem.MatrixColumns.Count + ReportItem.RowGroupings.Count);
		}

		bool ExcludedComponentDesigner.CanSizeRow(int rowIndex)
		{
			// Same rule for rows: the grid height is matrix rows plus one header row per column
			// grouping.
			return ControlGlyph != null && ControlGlyph.Behavior != null && ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph) && rowIndex < (ReportItem.MatrixRows.Count + ReportItem.ColumnGroupings.Count);
		}

		bool ExcludedComponentDesigner.AssignReportItemToCell(_pr.ReportItem reportItem, MatrixCell2 cell)
		{
			// Any null argument refuses the assignment, and subtotal cells accept only text boxes.
			if (reportItem == null || cell == null || cell.Designer == null ||
				(cell.CellDesignation == MatrixCell2.Designation.Subtotal && !(reportItem is _pr.TextBox))
				)
				return false;

			StartTransaction();
			try
			{
				// The old designer is detached and its component destroyed before the new item is
				// placed.
				Controls.Remove(cell.Designer);
				MatrixCellType cellType = GetCellType(cell);
				// The old item's shadow is destroyed only when the new item differs in type or
				// name. Replacing an item with one of the same type and name keeps it.
				var shouldDestroyShadow = cell.Designer.Component.GetType() != reportItem.GetType() || ((cell.Designer.Component as _pr.ReportItem).Name != reportItem.Name);
				DesignerHelpers.DestroyRecursively(GetDesignerHost(), cell.Designer.Component as _pr.ReportItem, null, shouldDestroyShadow);

				_pr.ReportItemCollection collection;
				// Picks the model collection that owns the cell, turning grid coordinates into
				// model indices by subtracting the header offsets.
				switch (cellType)
				{
					case MatrixCellType.Corner:
						collection = ReportItem.Corner.ReportItems;
						break;
					case MatrixCellType.DynamicColumnGroup:
                        var rowIndex = cell.FirstRow;
						collection = ReportItem.ColumnGroupings[rowIndex].DynamicColumns.ReportItems;
						break;
					case MatrixCellType.DynamicRowGroup:
						var colIndex = cell.FirstColumn;
						collection = ReportItem.RowGroupings[colIndex].DynamicRows.ReportItems;
						break;
					case MatrixCellType.StaticColumnGroup:
						// Static column headers lie to the right of the row group header columns,
						// so that offset is removed. With 1 row grouping, grid column 3 is static
						// column 2.
						colIndex = cell.FirstColumn - ReportItem.RowGroupings.Count;
						rowIndex = cell.FirstRow;
						// Gives up when the grouping has no static column list, or when that list
						// has fewer entries than the index.
						if (ReportItem.ColumnGroupings[rowIndex].StaticColumns == null || ReportItem.ColumnGroupings[rowIndex].StaticColumns.Count < colIndex)
							return false;
						collection = ReportItem.ColumnGroupings[rowIndex].StaticColumns[colIndex].ReportItems;
						break;
					case MatrixCellType.StaticRowGroup:
						colIndex = cell.FirstColumn;
						// Static row headers lie below the column group header rows, so the row
						// offset is removed.
						rowIndex = cell.FirstRow - ReportItem.ColumnGroupings.Count;
						if (ReportItem.RowGroupings[colIndex].StaticRows == null || ReportItem.RowGroupings[colIndex].StaticRows.Count < rowIndex)
							return false;
						collection = ReportItem.RowGroupings[colIndex].StaticRows[rowIndex].ReportItems;
						break;
					case MatrixCellType.Details:
						// Detail cells subtract both offsets. With 2 column groupings and 1 row
						// grouping, grid cell (row 3, column 2) maps to
						// MatrixRows[1].MatrixCells[1].
						rowIndex = cell.FirstRow - ReportItem.ColumnGroupings.Count;
						colIndex = cell.FirstColumn - ReportItem.RowGroupings.Count;
						collection = ReportItem.MatrixRows[rowIndex].MatrixCells[colIndex].ReportItems;
						break;
					default:
						return false;
				}

				// The collection is emptied, then receives the new item after it is sited in the
				// designer host, so the cell ends up holding that one item.
				collection.Clear();
				DesignerHelpers.SiteReportComponent(GetDesignerHost(), reportItem);
				collection.Add(reportItem);
				// The host supplies the designer for the freshly sited item. It becomes the cell's
				// designer and a child control.
				var designer = GetDesignerHost().GetDesigner(reportItem) as ReportItemDesigner;
				cell.Designer = designer;
				Controls.Add(designer);
				// Refreshes the cached property descriptors of the new item, then calls
				// ReinitializeRowAndColumn for the cell's row and column.
				TypeDescriptor.Refresh(reportItem);
				ReinitializeRowAndColumn(cell);
			}
			finally
			{
				// Runs on the early false returns inside the switch too, so the transaction is
				// always closed.
				EndTransaction();
			}

			return true;
		}

		bool ExcludedComponentDesigner.AssignDataToCell(DataObjectNavigator dataNavigator, MatrixCell2 cell, MatrixCell2.DropInsertDirection direction)
		{
            if (cell == null)
                return false;

			// Image cells hand the dropped data to AdjustDataBinding, whatever the drop direction.
			if (cell.Designer as ImageDesigner != null)
				return DesignerHelpers.AdjustDataBinding(cell.Designer, dataNavigator);

            var textBoxDesigner = cell.Designer as TextItemDesigner;
			// Only text cells accept fields, and only when the navigator's category is ReportData.
			if (textBoxDesigner == null || dataNavigator == null || dataNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
				return false;

			MatrixCellType cellType = GetCellType(cell);
			// Detail and corner cells ask GetFieldValue for the expressionBySFields form of the
			// field expression; group header cells do not.
			bool expressionBySFields = cellType == MatrixCellType.Details || cellType == MatrixCellType.Corner;

			var value = DesignerHelpers.GetFieldValue(ReportItem, dataNavigator, expressionBySFields, false, out string dataSetName, out string fieldString, out string fieldName);

			// A Default drop fills this cell itself. Any other direction inserts new rows, columns
			// or groups instead.
			if (direction == MatrixCell2.DropInsertDirection.Default)
			{
				StartTransaction();
				try
				{
					// The matrix adopts the field's dataset only if it has none yet.
					if (string.IsNullOrEmpty(ReportItem.DataSetName))
						SetShadowProperty(nameof(ReportItem.DataSetName), dataSetName);

					if (cellType == MatrixCellType.DynamicColumnGroup)
					{
						var grouping = ReportItem.ColumnGroupings[cell.FirstRow].DynamicColumns.Grouping;
						if (grouping != null)
						{
							var groupExpressions = grouping.GroupExpressions;
							// The field becomes the group expression only when the grouping has
							// none yet: no list, an empty list, or a single empty expression. If
							// the list is null, the grouping is renamed but gets no expression. An
							// existing expression is left untouched.
							if (groupExpressions == null || groupExpressions.Count == 0 || (groupExpressions.Count == 1 && DesignerHelpers.IsEmptyExpression(groupExpressions[0])))
							{
								grouping.Name = GetDefaultColumnGroupName(dataSetName);
								if (groupExpressions != null)
								{
									groupExpressions.Clear();
									groupExpressions.Add(value);
								}
							}
						}
					}
					else if (cellType == MatrixCellType.DynamicRowGroup)
					{
						// Same rule as for column groups, applied to the row grouping in this
						// cell's column.
						var grouping = ReportItem.RowGroupings[cell.FirstColumn].DynamicRows.Grouping;
						if (grouping != null)
						{
							var groupExpressions = grouping.GroupExpressions;
							if (groupExpressions == null || groupExpressions.Count == 0 || (groupExpressions.Count == 1 && DesignerHelpers.IsEmptyExpression(groupExpressions[0])))
							{
								grouping.Name = GetDefaultColumnGroupName(dataSetName);
								if (groupExpressions != null)
								{
									groupExpressions.Clear();
									groupExpressions.Add(value);
								}
							}
						}
					}
					// The text box shows the field value and uses the field name as its data
					// element name, whether or not the grouping changed.
					textBoxDesigner.SetShadowProperty(nameof(TextItemDesigner.Value), value);
					textBoxDesigner.SetShadowProperty(nameof(TextItemDesigner.DataElementName), fieldName);
				}
				finally
				{
					EndTransaction();
				}
				return true;
			}

			if (cellType == MatrixCellType.Details)
			{
				// Model indices of the detail cell. A Left or Top drop inserts at the cell's own
				// index, while Right or Bottom inserts at the next one. Dropping to the right of
				// static column 1 inserts at 2.
				int colIndex = cell.FirstColumn - ReportItem.RowGroupings.Count;
				int rowIndex = cell.FirstRow - ReportItem.ColumnGroupings.Count;

				if (direction == MatrixCell2.DropInsertDirection.Left || direction == MatrixCell2.DropInsertDirection.Right)
					InsertStaticColumn(direction == MatrixCell2.DropInsertDirection.Left ? colIndex : colIndex + 1, dataSetName, rowIndex, value, fieldString);
				else
					InsertStaticRow(direction == MatrixCell2.DropInsertDirection.Top ? rowIndex : rowIndex + 1, dataSetName, colIndex, value, fieldString);

				return true;
			}

			// On header cells, a Top or Left drop inserts the new group before this grouping level
			// and any other direction inserts it after.
			if (cellType == MatrixCellType.DynamicColumnGroup || cellType == MatrixCellType.StaticColumnGroup)
				InsertColumnGroup(direction == MatrixCell2.DropInsertDirection.Top ? cell.FirstRow : cell.FirstRow + 1, value, dataSetName, fieldString, true);
			else if (cellType == MatrixCellType.DynamicRowGroup || cellType == MatrixCellType.StaticRowGroup)
				InsertRowGroup(direction == MatrixCell2.DropInsertDirection.Left ? cell.FirstColumn : cell.FirstColumn + 1, value, dataSetName, fieldString, true);

			return true;

		}

		MatrixCell2.DropInsertDirection ExcludedComponentDesigner.GetDropInsertDirection(MatrixCell2 cell, Point point, Point prevPoint)
		{
			MatrixCellType cellType = GetCellType(cell);
			// Only detail and group header cells can take an insert. Anything else is a plain
			// Default drop.
			if (!(cellType == MatrixCellType.Details || cellType == MatrixCellType.DynamicColumnGroup || cellType == MatrixCellType.DynamicRowGroup ||
				cellType == MatrixCellType.StaticColumnGroup || cellType == MatrixCellType.StaticRowGroup))
			{
				return MatrixCell2.DropInsertDirection.Default;
			}
			var designer = cell.Designer as TextItemDesigner;
			// An empty cell, or one whose value expression is empty, is simply filled, so it gets
			// Default.
			if (designer == null || DesignerHelpers.IsEmptyExpression(designer.ReportItem.Value))
				return MatrixCell2.DropInsertDirection.Default;

			if (cellType == MatrixCellType.DynamicColumnGroup || cellType == MatrixCellType.StaticColumnGroup)
			{
				// Column header cells split at half height into Top and Bottom. A 40-pixel-high
				// cell starting at Y=100 returns Top for Y below 120.
				if (new Rectangle(designer.ControlGlyph.Bounds.Location, new Size(designer.ControlGlyph.Bounds.Width, designer.ControlGlyph.Bounds.Height / 2)).Contains(point))
					return MatrixCell2.DropInsertDirection.Top;
				return MatrixCell2.DropInsertDirection.Bottom;
			}
			if (cellType == MatrixCellType.DynamicRowGroup || cellType == MatrixCellType.StaticRowGroup)
			{
				// Row header cells split at half width into Left and Right.
				if (new Rectangle(designer.ControlGlyph.Bounds.Location, new Size(designer.ControlGlyph.Bounds.Width / 2, designer.ControlGlyph.Bounds.Height)).Contains(point))
					return MatrixCell2.DropInsertDirection.Left;
				return MatrixCell2.DropInsertDirection.Right;
			}

			// For detail cells, the pointer's movement since prevPoint decides first. The axis
			// with the larger change wins, and the side is the one the pointer moves toward.
			// Moving from (50,50) to (40,52) gives Left; equal changes fall to the vertical
			// branch.
			if (!prevPoint.IsEmpty && prevPoint != point)
			{
				if (Math.Abs(point.X - prevPoint.X) > Math.Abs(point.Y - prevPoint.Y))
				{
					if (point.X <= prevPoint.X)
						return MatrixCell2.DropInsertDirection.Left;
					return MatrixCell2.DropInsertDirection.Right;
				}
				else
				{
					if (point.Y <= prevPoint.Y)
						return MatrixCell2.DropInsertDirection.Top;
					return MatrixCell2.DropInsertDirection.Bottom;
				}
			}

			// With no usable movement, the nearest edge wins, where x and y are the distances to
			// the closest vertical and horizontal edges. In bounds 0–100 by 0–40, the point
			// (90,20) gives x=10 and y=20, hence Right. Ties prefer Top or Bottom, then Top or
			// Left.
			int x = Math.Min(point.X - designer.ControlGlyph.Bounds.Left, designer.ControlGlyph.Bounds.Right - point.X);
			int y = Math.Min(point.Y - designer.ControlGlyph.Bounds.Top, designer.ControlGlyph.Bounds.Bottom - point.Y);
			if (x < y)
			{
				if (point.X - designer.ControlGlyph.Bounds.Left <= designer.ControlGlyph.Bounds.Right - point.X)
					return MatrixCell2.DropInsertDirection.Left;
				return MatrixCell2.DropInsertDirection.Right;
			}
			else
			{
				if (point.Y - designer.ControlGlyph.Bounds.Top <= designer.ControlGlyph.Bounds.Bottom - point.Y)
					return MatrixCell2.DropInsertDirection.Top;
				return MatrixCell2.DropInsertDirection.Bottom;
			}
		}

		MatrixSelection ExcludedComponentDesigner.GetSelection()
		{
			var cellsInfo = new List<MatrixCell2>();
			// A cell counts as selected when its item, or else its designated item, is selected.
			// Cells without a designer or component are skipped.
			foreach (var cell in ((ExcludedComponentDesigner)this).Cells)
			{
				if (cell == null || cell.Designer == null || cell.Designer.Component == null)
					continue;
				if (SelectionService.GetComponentSelected(cell.Designer.Component))
				{
					cellsInfo.Add(cell);
					continue;
				}
				if (cell.DesignatedItem != null)
				{
					if (SelectionService.GetComponentSelected(cell.DesignatedItem))
					{
						cellsInfo.Add(cell);
						continue;
					}
				}
			}
			var columnsIndexes = new List<int>();
			// Whole columns and rows count as selected when the component that stands for each
			// index is selected.
			for (int i = 0; i < ((ExcludedComponentDesigner)this).ColumnWidths.Count; i++)
			{
				if (SelectionService.GetComponentSelected(((ExcludedComponentDesigner)this).GetComponentForColumn(i)))
				{
					columnsIndexes.Add(i);
				}
			}

			var rowsIndexes = new List<int>();
			for (int i = 0; i < ((ExcludedComponentDesigner)this).RowHeights.Count; i++)
			{
				if (SelectionService.GetComponentSelected(((ExcludedComponentDesigner)this).GetComponentForRow(i)))
				{
					rowsIndexes.Add(i);
				}
			}

			List<MatrixCell2> textCells = null;
			// Only when IsFplReport holds, the cells covered by selected columns or rows join the
			// selected cells. The distinct non-null ones whose item passes IsDataRegionEx become
			// textCells; otherwise textCells stays null.
			if (DesignerHelpers.IsFplReport(Component))
			{
				//items that was been selected by columns or rows - not contains in cells
				var selectedParentCells = new List<MatrixCell2>(cellsInfo);
				// _matrixRows sets how many rows a selected column spans, and _matrixColumns how
				// many columns a selected row spans.
				selectedParentCells.AddRange(columnsIndexes.SelectMany(column => _matrixRows.Select((row, rowIndex) => ((ExcludedComponentDesigner)this).Cells[rowIndex, column])));
				selectedParentCells.AddRange(rowsIndexes.SelectMany(row => _matrixColumns.Select((column, columnIndex) => ((ExcludedComponentDesigner)this).Cells[row, columnIndex])));
				textCells = selectedParentCells.Distinct().Where(c => c != null && DesignerHelpers.IsDataRegionEx(c.Designer.ReportItem)).ToList();
			}

			return new MatrixSelection(cellsInfo, rowsIndexes, columnsIndexes, textCells);
		}

		object ExcludedComponentDesigner.GetComponentForColumn(int columnIndex)
		{
			// Returns null instead of throwing when the index is negative, past the end, or when
			// no column components exist yet.
			if (_matrixColumns == null || _matrixColumns.Length <= columnIndex || columnIndex < 0)
				return null;
			return _matrixColumns[columnIndex];
		}

		object ExcludedComponentDesigner.GetComponentForRow(int rowIndex)
		{
			if (_matrixRows == null || _matrixRows.Length <= rowIndex || rowIndex < 0)
				return null;
			return _matrixRows[rowIndex];
		}

		void ExcludedComponentDesigner.Update()
		{
			// Taken before the adapter update: when neither cells nor glyph existed yet, the grid
			// UI is reset afterwards.
			bool GlyphControlIsNull = cells == null && ControlGlyph == null;
			UpdateGridAdapter(glyphUpdate: true);
			// Inside a parent grid, the matrix takes its size from the parent cell.
			if (IsParentGrid)
			{
				GetParentCellSize(out _pr.Length width, out _pr.Length height);
				ReportItem.Width = width;
				ReportItem.Height = height;
			}
			if (GlyphControlIsNull && gridUI != null)
				gridUI.Reset();
		}

		IList<_pr.Length> ExcludedComponentDesigner.RowHeights
		{
			get
			{
				// A null field triggers InitializeGridAdapter before it is returned. ColumnWidths
				// and Cells follow the same lazy pattern.
				if (_rowHeights == null)
					InitializeGridAdapter();
				return _rowHeights;
			}
		}

		IList<_pr.Length> ExcludedComponentDesigner.ColumnWidths
		{
			get
			{
				if (_columnWidths == null)
					InitializeGridAdapter();
				return _columnWidths;
			}
		}

		HeaderImage ExcludedComponentDesigner.GetRowHeaderImage(int row)
		{
			// Rows never show a header image in this designer.
			return HeaderImage.Empty;
		}

		MatrixCellCollection ExcludedComponentDesigner.Cells
		{
			get
			{
				if (cells == null)
					InitializeGridAdapter();
				return cells;
			}
		}

		#endregion
	}

}
