using System;
using xl = DocumentFormat.OpenXml.Spreadsheet;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class RowWriter : IRowWriter, IDisposable
	{
		/// <summary>
		/// This is the largest row count a worksheet allows.
		/// </summary>
		private const int MaxRowsCount = 1048576;
		private readonly DocumentFormat.OpenXml.OpenXmlWriter writer;
		private readonly int rowIndex;
		private readonly SheetWriteState rctx;
		private int maxColumn = 0;

		public RowWriter(DocumentFormat.OpenXml.OpenXmlWriter writer, float length, int rowIndex, SheetWriteState context)
		{
			this.writer = writer;
			this.rowIndex = rowIndex;
			rctx = context;
			rctx.RowElement.RowIndex = (uint)(rowIndex + 1);
			if (length > 0)
			{
				// The length is divided by 20, so for example 300 becomes a height of 15.
				rctx.RowElement.Height = Math.Round((double)(length / 20.0f), 2);
				rctx.RowElement.CustomHeight = true;
			}
			else
			{
				rctx.RowElement.Height = null;
				rctx.RowElement.CustomHeight = false;
			}
			writer.WriteStartElement(rctx.RowElement);
		}

		/// <inheritdoc />
		public ICellWriter AddCell(int colIndex, int rowSpan = 1, int colSpan = 1)
		{
			// Cells beyond the sheet's column count yield null, and callers have to handle that.
			if (colIndex >= rctx.Columns)
			{ // too many columns (deal with it)...
				return null;
			}

			// check that the row/colspans don't exceed their respective maximums...
			rowSpan = Math.Min(MaxRowsCount - rowIndex - (rctx.OverflowRows != false ? 1 : 0), rowSpan);
			// For example, with 10 columns a cell at column 8 with span 5 is cut to 2.
			colSpan = Math.Min(rctx.Columns - colIndex, colSpan);

			// save the range if part of a merge...
			var range = new CellRange(rowIndex, colIndex, rowSpan, colSpan);
			if (rowSpan > 1 || colSpan > 1)
			{
				rctx.MergedRanges.Add(range);
			}

			// clear the cell...
			rctx.CellElement.DataType = null;
			rctx.CellElement.CellValue = null;

			// fill any missing cells...
			var pos = rowIndex + 1;
			if (maxColumn < colIndex)
			{
				// Skipped columns are written as empty cells so that cells in the row stay
				// contiguous and in ascending order.
				for (var x = maxColumn; x < colIndex; x++)
				{
					rctx.CellElement.CellReference = rctx.GetCellReference(x, pos);
					writer.WriteElement(rctx.CellElement);
				}
			}
			// Columns must be added in ascending order, because any gap before the next column is
			// filled from this value.
			maxColumn = colIndex + 1; // for next time...

			// write a new cell...
			rctx.CellElement.CellReference = rctx.GetCellReference(colIndex, pos);
			// The caller has to write the returned cell, using a value, an image or SetEmpty,
			// before adding another one, since all cells share the same element.
			return new CellWriter(writer, rctx, range);
		}

		/// <inheritdoc />
		public void Dispose()
		{
			rctx.CellElement.DataType = null;
			rctx.CellElement.CellValue = null;

			// fill empty cells on the end of row
			var pos = rowIndex + 1;
			// Disposing pads the row out to the full column count and closes the row element, so
			// every row has to be disposed.
			for (var x = maxColumn; x < rctx.Columns; x++)
			{
				rctx.CellElement.CellReference = rctx.GetCellReference(x, pos);
				writer.WriteElement(rctx.CellElement);
			}

			// write the end of row tag...
			writer.WriteEndElement();
		}
	}
}
