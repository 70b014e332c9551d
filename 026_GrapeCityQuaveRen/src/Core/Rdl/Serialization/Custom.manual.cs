/*
 * Reads and writes a page report Grid as XML: a Grid element that holds optional GridRows,
 * GridColumns and GridCells lists. On reading, each child element is dispatched by its local name
 * to a callback passed into the base helpers alqa and alqg. The helpers fill new lists, which are
 * then appended to the grid's existing collections. On writing, rows come first, then columns,
 * then cells. Any list that is null or empty is skipped, and cell spans equal to the manager's
 * defaults are left out, so the reader must cope with those elements being absent. Progress is
 * logged through Manager.RegisterVerbose.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class GridSerializer : ElementSerializer<PageReportModel.Grid>
	{
				/// <summary>
				/// Passes the element name Grid and the manager to the base serializer; the writer
				/// later compares cell spans against this manager's Defaults.
				/// </summary>
				public GridSerializer(RdlManager manager) : base(manager, "Grid")
		{
		}
				protected override void ReadContent(ReportXmlReader reader, PageReportModel.Grid list)
		{
			// Each child element of Grid is offered to ReadGridElement.
			alqa(reader, list, ReadGridElement, null);
		}
				private bool ReadGridElement(PageReportModel.Grid grid, ReportXmlReader reader, ElementSurrogate<PageReportModel.Grid> surrogate)
		{
			// Matching is by local name, so GridColumns, GridRows and GridCells may come in any
			// order. A repeated list element adds to the collections again rather than replacing
			// them, because AddRange appends. Any other name returns false, meaning this method
			// did not consume it.
			switch (reader.LocalName)
			{
				case "GridColumns":
					grid.Columns.AddRange(ReadGridColumns(reader));
					break;
				case "GridRows":
					grid.Rows.AddRange(ReadGridRows(reader));
					break;
				case "GridCells":
					grid.Cells.AddRange(ReadGridCells(reader));
					break;
				default:
					return false;
			}
			return true;
		}
				private ICollection<PageReportModel.GridColumn> ReadGridColumns(ReportXmlReader reader)
		{
			// Builds a fresh list, fills it from the GridColumn children through
			// ReadGridColumnElement, and returns it for ReadGridElement to append.
			return alqg(reader, new List<PageReportModel.GridColumn>(), "GridColumn", ReadGridColumnElement, null, false);
		}
				private static bool ReadGridColumnElement(PageReportModel.GridColumn listColumn, ReportXmlReader reader, ElementSurrogate<PageReportModel.Grid> surr)
		{
			switch (reader.LocalName)
			{
				case "Width":
					// Width is read with the bounds 0 and 160 passed to alpy.
					listColumn.Width = ElementSurrogate<PageReportModel.Grid>.alpy(reader, 0, 160);
					break;
				case "Index":
					// Index has a lower bound of 0 and an upper bound of int.MaxValue.
					listColumn.Index = ElementSurrogate<PageReportModel.Grid>.alpv(reader, 0, int.MaxValue);
					break;
				default:
					return false;
			}
			return true;
		}
				private ICollection<PageReportModel.GridRow> ReadGridRows(ReportXmlReader reader)
		{
			return alqg(reader, new List<PageReportModel.GridRow>(), "GridRow", ReadGridRowElement, null, false);
		}
				private bool ReadGridRowElement(PageReportModel.GridRow listRow, ReportXmlReader reader, ElementSurrogate<PageReportModel.Grid> surr)
		{
			switch (reader.LocalName)
			{
				case "Height":
					listRow.Height = ElementSurrogate<PageReportModel.Grid>.alpy(reader, 0, 160);
					break;
				case "Index":
					listRow.Index = ElementSurrogate<PageReportModel.Grid>.alpv(reader, 0, int.MaxValue);
					break;
				default:
					return false;
			}
			return true;
		}
							private ICollection<GridCell> ReadGridCells(ReportXmlReader reader)
			{
				var list = new List<GridCell>();
				return alqg(reader, list, "GridCell", ReadGridCellElement, null, false);
			}
									private bool ReadGridCellElement(GridCell listCell, ReportXmlReader reader, ElementSurrogate<Grid> surr)
				{
					switch (reader.LocalName)
					{
						case "ColSpan":
							// Spans are read with a lower bound of 1, while the two index fields
							// below accept 0.
							listCell.ColSpan = ElementSurrogate<Grid>.alpv(reader, 1, int.MaxValue);
							break;
						case "RowSpan":
							listCell.RowSpan = ElementSurrogate<Grid>.alpv(reader, 1, int.MaxValue);
							break;
						case "ColumnIndex":
							listCell.ColumnIndex = ElementSurrogate<Grid>.alpv(reader, 0, int.MaxValue);
							break;
						case "RowIndex":
							listCell.RowIndex = ElementSurrogate<Grid>.alpv(reader, 0, int.MaxValue);
							break;
						case "ReportItemName":
							// ReportItemName is taken as raw text with no range check.
							listCell.ReportItemName = reader.ReadString();
							break;
						default:
							return false;
					}
					return true;
				}
				protected override void __n1add800a5124b47273590edf(XmlWriter writer, PageReportModel.Grid grid)
		{
			Manager.RegisterVerbose("Begin WriteGrid");
			// A null grid writes nothing at all, not even an empty Grid element.
			if (grid == null)
			{
				Manager.RegisterVerbose("grid object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("Grid");
							// Rows are written before columns, which is the reverse of the
							// reader's case order; the reader accepts either order.
							WriteGridRows(grid.Rows, writer);
				WriteGridColumns(grid.Columns, writer);
									WriteGridCells(grid.Cells, writer);
						writer.WriteEndElement();
						Manager.RegisterVerbose("End WriteGrid");
		}
						private void WriteGridRows(IList<PageReportModel.GridRow> gridRows, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteGridRows");
			// An empty list writes no GridRows wrapper at all, and reading that back adds no rows,
			// so the round trip still gives an empty collection.
			if (gridRows == null || gridRows.Count == 0)
			{
				Manager.RegisterVerbose("gridRows object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("GridRows");
			foreach (var row in gridRows)
			{
				writer.WriteStartElement("GridRow");
				// Height is written through the type's explicit string conversion, and Index is
				// written every time, even when it is 0.
				writer.WriteElementString("Height", (string)row.Height);
				writer.WriteElementString("Index", XmlConvert.ToString(row.Index));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteGridRows");
		}

		private void WriteGridColumns(IList<GridColumn> gridColumns, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteGridColumns");
			if (gridColumns == null || gridColumns.Count == 0)
			{
				Manager.RegisterVerbose("gridColumns object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("GridColumns");
			foreach (var column in gridColumns)
			{
				writer.WriteStartElement("GridColumn");
				writer.WriteElementString("Width", (string)column.Width);
				writer.WriteElementString("Index", XmlConvert.ToString(column.Index));
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteGridColumns");
		}

		private void WriteGridCells(IList<GridCell> gridCells, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteGridCells");
			if (gridCells == null || gridCells.Count == 0)
			{
				Manager.RegisterVerbose("gridCells object pass in is null or empty");
				return;
			}

			writer.WriteStartElement("GridCells");
			foreach (var cell in gridCells)
			{
				// WriteGridCell skips null entries, so a list holding only null cells still
				// produces an empty GridCells element.
				WriteGridCell(cell, writer);
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteGridCells");
		}

		private void WriteGridCell(GridCell gridCell, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteGridCell");
			if (gridCell == null)
			{
				Manager.RegisterVerbose("GridCell object passed in is null or empty");
				return;
			}

			writer.WriteStartElement("GridCell");
			// Optional values are left out when they are null or equal to the manager's defaults.
			// For example, if ColSpanDefault is 1, a cell with ColSpan 1 writes no ColSpan
			// element, and reading it back leaves ColSpan at the value GridCell starts with.
			if (gridCell.ReportItemName != null)
			{
				writer.WriteElementString("ReportItemName", gridCell.ReportItemName);
			}
			if (gridCell.ColSpan != Manager.Defaults.ColSpanDefault)
			{
				writer.WriteElementString("ColSpan", XmlConvert.ToString(gridCell.ColSpan));
			}
			if (gridCell.RowSpan != Manager.Defaults.RowSpanDefault)
			{
				writer.WriteElementString("RowSpan", XmlConvert.ToString(gridCell.RowSpan));
			}
			// Both indexes are always written, even when they are 0.
			writer.WriteElementString("ColumnIndex", XmlConvert.ToString(gridCell.ColumnIndex));
			writer.WriteElementString("RowIndex", XmlConvert.ToString(gridCell.RowIndex));
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteGridCell");
		}
	}
}
