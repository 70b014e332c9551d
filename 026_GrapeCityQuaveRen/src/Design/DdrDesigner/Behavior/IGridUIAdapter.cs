/*
 * Declares what a grid designer offers to the shared grid behavior code. It exposes row heights
 * and column widths as Length lists, the cell collection and the component behind each row or
 * column. It also covers selection, resizing, drops of report items or data into cells, and
 * keyboard moves of the selection.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	internal interface IGridUIAdapter
	{
		GridUI GridUI { get; }
		IList<Length> RowHeights { get; }
		IList<Length> ColumnWidths { get; }
		RowHeaderImage GetRowHeaderImage(int row);
		CellCollection Cells { get; }
		void Update();
		object GetComponentForColumn(int columnIndex);
		object GetComponentForRow(int rowIndex);
		GridSelection GetSelection();
		Guid GetUIContext();
		/// <summary>
		/// The row indexes arrive as a non-generic ICollection, so the compiler does not check
		/// their element type.
		/// </summary>
		void IncreaseRowsHeight(ICollection rowsIndex, Length heightIncrease, Length minRowSize);
		void IncreaseColumnsWidth(ICollection columnsIndex, Length widthIncrease, Length minColumnSize);
		bool CanSizeColumn(int columnIndex);
		bool CanSizeRow(int rowIndex);
		bool AssignReportItemToCell(ReportItem reportItem, Cell cell);
		bool AssignDataToCell(DataObjectNavigator dataNavigator, Cell cell, Cell.DropInsertDirection direction);
		Cell.DropInsertDirection GetDropInsertDirection(Cell cell, Point point, Point prevPoint);
		bool MoveSelection(KeyEventArgs e);
	}
}
