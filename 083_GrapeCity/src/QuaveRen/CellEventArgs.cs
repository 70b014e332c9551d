/*
 * Event argument classes that each carry one table element (a cell, a row or a column) set in the
 * constructor and exposed through a read-only property.
 */
using System;

namespace GrapeCity.QuaveRen
{
	internal class CellEventArgs : EventArgs
	{
		private readonly ITableCell cell;

		public CellEventArgs(ITableCell cell) => this.cell = cell;

		public ITableCell Cell => cell;
	}

	internal class RowEventArgs : EventArgs
	{
		private readonly Row row;

		public RowEventArgs(Row row) => this.row = row;

		public Row Row => row;
	}

	internal class ColumnEventArgs : EventArgs
	{
		private Column column;

		public ColumnEventArgs(Column column) => this.column = column;

		public Column Column => column;
	}

}
