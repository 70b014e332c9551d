/*
 * Tags table output as a Table element holding TR rows and TD or TH cells. Table.PreRender stores
 * a rowIndex attribute on the Table element as the counter of the last row opened. Each TableCell
 * finds its grid cell at or after that row and, when the cell starts a later row, closes the open
 * TR, opens a new one and updates the counter. Cells pass their own element as parent to an inner
 * renderer. Table.PostRender closes any open TR, clears the counter and pops the table.
 */
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Spec;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa.Tags
{
	using Page = GrapeCity.Documents.Pdf.Page;
	using GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions;

	internal class Table : TagRenderer
	{
		public Table(PageTagState state) : base(state, TagType.Table)
		{
		}

		public override void PreRender(ILayoutArea area, Page page, StructElement parentstr = null)
		{
			var names = GetNamedAreas(area);
			var root = page.Doc.StructTreeRoot.Children[0];
			// An explicit parent wins over the one found from named areas under the Document
			// element.
			var parent = parentstr ?? FindParent(root, names);
			var structure = CreateStructElement(page, _type, GetTitle(area));
			var task = new Attr();
			// TableCell reads this counter through LastRowIndex and AddRow overwrites it.
			task.Set(new PdfName("rowIndex"), new PdfNumber(0));
			structure.Attrs.Add(task);
			AddContent(parent, structure, area);
		}

		public override void PostRender(ILayoutArea layoutArea, Page page)
		{
			// The last cell leaves its row open, so it is closed first.
			if (_state.Contents.Peek().StructElement.Type == TagType.TR.ToString())
			{
				_state.Contents.Pop();
			}
			// Drops the rowIndex counter before the Table entry is popped.
			_state.Contents.Peek().StructElement.Attrs.Clear();
			_state.Contents.Pop();
		}
	}

	internal class TableCell : TagRenderer
	{
		private ILayoutArea _table;

		internal readonly TagRenderer Content;

		public TableCell(PageTagState state, TagRenderer content, ILayoutArea parentTable) : base(state, TagType.TD)
		{
			_table = parentTable;
			Content = content;
		}

		public override void PreRender(ILayoutArea area, Page page, StructElement parentstr = null)
		{
			// Header cells are identified by the name of the first report item in each header
			// cell; header cells with no items are skipped.
			IEnumerable<string> headerCellsNames = ((ITable)_table.ContentRange.Owner).Header.SelectMany(x => x.Cells.Where(b => b.ReportItems.Any()).Select(b => b.ReportItems.First().Name));
			// Rows with an index below this count are titled as header rows.
			int headerCount = ((System.Collections.ICollection)((ITable)_table.ContentRange.Owner).Header).Count;
			StructElement struc = _state.Contents.Peek().StructElement;
			// The top entry is the Table itself before any row, or the open TR.
			var currentRow = LastRowIndex(struc);
			var gridCell = LocateCell(_table, area, currentRow, out int row);
			int rowSpan = gridCell.RowSpan;
			int columnSpan = gridCell.ColumnSpan;
			bool isHeaderCell = headerCellsNames.Contains(gridCell.Content.ReportItem.Name);
			// With one header row, current row 0 and a cell found at row 2, the TR is popped and a
			// TR titled DetailRow2 is added, setting rowIndex to 2.
			if (row > currentRow || row == 0 && _state.Contents.Peek().StructElement.Type == TagType.Table.ToString())
			{
				if (_state.Contents.Peek().StructElement.Type == TagType.TR.ToString())
				{
					_state.Contents.Pop();
				}
				var parent = _state.Contents.Peek().StructElement;
				struc = AddRow(parent, row, page, row < headerCount ? "HeaderRow" + row : "DetailRow" + row);
			}
			// TH when the cell's first report item name matches one in a header cell.
			var type = isHeaderCell ? TagType.TH : TagType.TD;
			var structElement = CreateStructElement(page, type, GetTitle(area));

			// Span attributes are written only when the cell spans more than one row or column.
			if (rowSpan > 1 || columnSpan > 1)
			{
				var span = new Attr();
				span.Set(new PdfName("O"), new PdfName("Table"));
				span.Set(new PdfName("RowSpan"), new PdfNumber(rowSpan));
				span.Set(new PdfName("ColSpan"), new PdfNumber(columnSpan));
				structElement.Attrs.Add(span);
			}
			AddContent(struc, structElement, area);
			// The inner content renders under the cell element; PostRender closes it before
			// popping the cell.
			Content.PreRender(area, page, structElement);
		}

		public override void PostRender(ILayoutArea layoutArea, Page page)
		{
			Content.PostRender(layoutArea, page);
			_state.Contents.Pop();
		}

		private int LastRowIndex(StructElement element)
		{
			// Inside a row the counter is read from the parent Table's first attribute; with
			// neither holding attributes the index is 0.
			if (element.Type == TagType.TR.ToString() && element.Parent.Attrs.Count > 0)
			{

				return element.Parent.Attrs[0].Attr.GetInt(new PdfName("rowIndex"), 0);
			}
			else if (element.Type == TagType.Table.ToString() && element.Attrs.Count > 0)
			{
				return element.Attrs[0].Attr.GetInt(new PdfName("rowIndex"), 0);
			}
			else
			{
				return 0;
			}
		}

		private StructElement AddRow(StructElement table, int rowIndex, Page page, string title)
		{
			var TR = CreateStructElement(page, TagType.TR, title);
			// Assumes the table's first attribute is the rowIndex one added by Table.PreRender.
			table.Attrs[0].Attr.Set(new PdfName("rowIndex"), new PdfNumber(rowIndex));
			AddContent(table, TR, null);
			return TR;
		}

		private static IGridCell LocateCell(ILayoutArea table, ILayoutArea cellContent, int startRow, out int row)
		{
			IGrid grid = (IGrid)table;
			row = 0;
			// Rows before startRow are not searched; the first cell whose content is the area
			// wins, and null with row 0 is returned when none matches.
			for (int i = startRow; i < grid.Rows; i++)
			{
				for (int j = 0; j < grid.Columns; j++)
				{
					if (grid.GetCellAt(i, j) != null)
					{
						if (grid.GetCellAt(i, j).Content == cellContent)
						{
							row = i;
							return grid.GetCellAt(i, j);
						}
					}
				}
			}
			return null;
		}
	}
}
