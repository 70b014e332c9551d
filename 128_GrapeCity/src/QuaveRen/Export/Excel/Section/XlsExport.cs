using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Export.Excel.Internal;
using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.QuaveRen.Export.Rdf;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.SpreadBuilder;

namespace GrapeCity.QuaveRen.Export.Excel.Section
{
	/// <summary>
	/// The Excel export of section documents (the viewers' export creates it by name, the web viewers directly): the
	/// pages of a page range stand one below the other on one sheet. A page's items (<see cref="ExcelPageBuilder"/>:
	/// texts, fills, borders, pictures) are set into a grid whose column and row edges are the items' edges (the
	/// columns shared by all pages); an item takes the cell at its top left corner, merged over the rows and columns
	/// it covers, and items with the same corner share that cell. Written from its callers.
	/// </summary>
	[ToolboxItem(false)]
	public class XlsExport : Component, IDocumentExportEx
	{
		/// <summary>
		/// Edges closer than this (in inches) are one edge.
		/// </summary>
		private const float EdgeTolerance = 0.01f;

		private FileFormat _fileFormat = FileFormat.Xls;

		/// <summary>
		/// The written format: <see cref="SpreadBuilder.FileFormat.Xls"/> (BIFF8) or <see cref="SpreadBuilder.FileFormat.Xlsx"/>.
		/// </summary>
		[DefaultValue(FileFormat.Xls)]
		public FileFormat FileFormat
		{
			get { return _fileFormat; }
			set { _fileFormat = value; }
		}

		public void Export(SectionDocument document, string filePath)
		{
			Export(document, filePath, string.Empty);
		}

		public void Export(SectionDocument document, string filePath, string pageRange)
		{
			if (filePath == null)
				throw new ArgumentNullException(nameof(filePath));
			using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
				Export(document, stream, pageRange);
		}

		public void Export(SectionDocument document, Stream outputStream)
		{
			Export(document, outputStream, string.Empty);
		}

		/// <summary>
		/// Writes the pages of <paramref name="pageRange"/> ("1,3-5"; all pages when empty) to the stream, which stays
		/// open.
		/// </summary>
		public void Export(SectionDocument document, Stream outputStream, string pageRange)
		{
			if (document == null)
				throw new ArgumentNullException(nameof(document));
			if (outputStream == null)
				throw new ArgumentNullException(nameof(outputStream));

			var options = new SheetLayoutOptions(true, 0, _fileFormat, 0f, 0f);
			var textLayout = new GcTextLayoutService(DeviceInfo.Default);
			var images = new Dictionary<int, MemoryStream>();
			var pages = new List<List<LayoutItem>>();
			foreach (var page in document.ConvertToFilteredDocument().FilterByPageRange(pageRange).Pages)
			{
				var items = ExcelPageBuilder.PageItemsFromPage(page, textLayout, null, null, options, images, null, CompatibilityModes.GDI);
				pages.Add(items.Cast<LayoutItem>().ToList());
			}

			var workbook = new Workbook { FileFormat = _fileFormat };
			var sheet = workbook.Sheets.AddNew();
			var columns = Edges(pages.SelectMany(items => items.SelectMany(item => new[] { item.Bounds.Left, item.Bounds.Right })));
			for (var column = 0; column + 1 < columns.Count; column++)
				sheet.Columns((short)column).Width = (int)Math.Round((columns[column + 1] - columns[column]) * 1440);
			var startRow = 0;
			foreach (var items in pages)
				startRow = WritePage(sheet, items, columns, startRow, options.CanUseCellMerging);
			workbook.Save(outputStream);
		}

		/// <summary>
		/// Lays a page's items into the sheet from <paramref name="startRow"/> on; returns the row after the page.
		/// </summary>
		private static int WritePage(DDSheet sheet, List<LayoutItem> items, List<float> columns, int startRow, bool useCellMerging)
		{
			var rows = Edges(items.SelectMany(item => new[] { item.Bounds.Top, item.Bounds.Bottom }));
			for (var row = 0; row + 1 < rows.Count; row++)
				sheet.Rows(startRow + row).Height = SpreadUtility.InchesToExcelHeight(rows[row + 1] - rows[row]);

			items.Sort(TopLeftItemComparer.Singlton);
			var cells = new Dictionary<long, ExcelCell>();
			var order = new List<KeyValuePair<long, ExcelCell>>();
			foreach (var item in items)
			{
				var row = IndexOf(rows, item.Bounds.Top);
				var column = IndexOf(columns, item.Bounds.Left);
				var key = ((long)row << 32) | (uint)column;
				ExcelCell cell;
				if (!cells.TryGetValue(key, out cell))
				{
					cell = new ExcelCell();
					cell.Reset();
					cells.Add(key, cell);
					order.Add(new KeyValuePair<long, ExcelCell>(key, cell));
				}
				cell.Children.Add(item);
				cell.RowSpanCount = Math.Max(cell.RowSpanCount, IndexOf(rows, item.Bounds.Bottom) - row - 1);
				cell.ColSpanCount = Math.Max(cell.ColSpanCount, IndexOf(columns, item.Bounds.Right) - column - 1);
			}

			// A cell whose area runs into one laid before it is written unmerged, as merged areas may not overlap.
			var taken = new HashSet<long>();
			foreach (var pair in order)
			{
				var row = (int)(pair.Key >> 32);
				var column = (int)(pair.Key & 0xFFFFFFFF);
				var cell = pair.Value;
				var area = new List<long>();
				for (var r = row; r <= row + cell.RowSpanCount; r++)
					for (var c = column; c <= column + cell.ColSpanCount; c++)
						area.Add(((long)r << 32) | (uint)c);
				var free = area.All(position => !taken.Contains(position));
				foreach (var position in area)
					taken.Add(position);
				cell.Render(sheet, startRow + row, column, useCellMerging && free);
			}
			return startRow + Math.Max(rows.Count - 1, 0);
		}

		/// <summary>
		/// The sorted edges, those within <see cref="EdgeTolerance"/> of the one before taken as it.
		/// </summary>
		private static List<float> Edges(IEnumerable<float> values)
		{
			var edges = new List<float>();
			foreach (var value in values.OrderBy(value => value))
			{
				if (edges.Count == 0 || value - edges[edges.Count - 1] > EdgeTolerance)
					edges.Add(value);
			}
			return edges;
		}

		/// <summary>
		/// The index of the edge at <paramref name="value"/>.
		/// </summary>
		private static int IndexOf(List<float> edges, float value)
		{
			var index = edges.BinarySearch(value);
			if (index >= 0)
				return index;
			index = ~index;
			if (index == edges.Count || (index > 0 && value - edges[index - 1] <= edges[index] - value))
				return index - 1;
			return index;
		}

		public void Export(PageDocument document, string filePath)
		{
			Export(document, filePath, null);
		}

		/// <summary>
		/// A page report goes through the RDF export into a section document first, with the borders drawn for Excel
		/// (<see cref="DocumentExportExtension"/>).
		/// </summary>
		public void Export(PageDocument document, string filePath, string pageRange)
		{
			DocumentExportExtension.Export(this, document, filePath, pageRange);
		}

		public void Export(PageDocument document, Stream outputStream)
		{
			Export(document, outputStream, null);
		}

		public void Export(PageDocument document, Stream outputStream, string pageRange)
		{
			DocumentExportExtension.Export(this, document, outputStream, pageRange);
		}

		public void Export(IReport report, string filePath)
		{
			Export(report, filePath, string.Empty);
		}

		public void Export(IReport report, string filePath, string pageRange)
		{
			DocumentExportExtension.Export(this, report, filePath, pageRange);
		}

		public void Export(IReport report, Stream outputStream)
		{
			Export(report, outputStream, string.Empty);
		}

		public void Export(IReport report, Stream outputStream, string pageRange)
		{
			DocumentExportExtension.Export(this, report, outputStream, pageRange);
		}

		void IDocumentExport.Export(SectionDocument document, IOutputHtml outputHandler, string pageRange)
		{
			throw new NotImplementedException("Can only be called from HtmlExport");
		}
	}
}
