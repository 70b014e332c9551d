/*
 * Opens a workbook stream as a template and exposes the worksheet at index 1 as a TemplatePage.
 * That page writes values and styles through each cell's merge area, sizes rows and columns, and
 * turns Region rectangles into merged styled ranges or workbook names. Region Bottom and Right are
 * exclusive and reduced by one for cell ranges. TemplateGeneratorContext carries such a cell
 * rectangle with the page and processor it belongs to.
 */
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using GrapeCity.SharpCells;
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
	internal sealed class Template : ExcelGenerator.Workbook
	{
		private readonly TemplatePage _page;

		public Template(Stream stream) : base(stream)
		{
			// The base constructor runs first, so the inherited _workbook is already loaded when
			// the page is created.
			_page = new TemplatePage(_workbook.Worksheets[1], _workbook);
		}

		public TemplatePage MainPage => _page;
	}

	internal sealed class TemplatePage : ExcelGenerator.Worksheet
	{
		private SharpCells.Workbook _workbook;

		public TemplatePage(SharpCells.Worksheet worksheet, SharpCells.Workbook workbook) : base(worksheet)
		{
			_workbook = workbook;
		}

		public void SetText(int row, int column, string value)
		{
			// Writing through MergeArea targets the whole merged block when the cell lies inside a
			// merged range.
			_worksheet.Range[row, column].MergeArea.Value = value;
		}

		public string GetText(int row, int column)
		{
			return Convert.ToString(_worksheet.Range[row, column].MergeArea.Value);
		}

		public void SetStyle(int row, int column, Style value)
		{
			ExcelStyleConverter.SetStyleToRange(_worksheet.Range[row, column].MergeArea, value);
		}

		public void SetWidth(int column, float value)
		{
			_worksheet.Columns[column, column].ColumnWidth = value;
		}

		public void SetHeight(int row, float value)
		{
			_worksheet.Rows[row, row].RowHeight = value;
		}

        public System.Drawing.SizeF GetSize(int row, int column)
        {
            // Width comes from the column and height from the row, in the sheet's own units.
            return new System.Drawing.SizeF((float)_worksheet.Columns[column, column].ColumnWidth, (float)_worksheet.Rows[row, row].RowHeight);
        }

        public void AddRegion(string name, Region region)
		{
			// Empty or inverted regions are ignored silently; the same guard applies to the merge
			// and style methods below.
			if (region.Height <= 0 || region.Width <= 0)
				return;
			_workbook.Names.Add(name, RangeFromRegion(region));
		}

		public void SetMergedRegion(string name, Region region, Style style)
		{
			if (region.Height <= 0 || region.Width <= 0)
				return;
			// Bottom and Right are exclusive, so one is subtracted to get the last row and column;
			// the merged cell's text is the region name.
			Range range = new Range(_worksheet.wsImpl, region.Top, region.Bottom - 1, region.Left, region.Right - 1);
			range.Merge();
			range.Value = name;
			ExcelStyleConverter.SetStyleToRange(range, style);
		}

		public void SetRegionWithoutMerge(string name, Region region, Style style)
		{
			if (region.Height <= 0 || region.Width <= 0)
				return;
			ExcelStyleConverter.SetStyleToRange(new Range(_worksheet.wsImpl, region.Top, region.Bottom - 1, region.Left, region.Right - 1), style);
		}

		private Range RangeFromRegion(Region region)
		{
			// Relative A1 addresses without dollar signs, joined into a range such as "B2:D5".
			string start = _worksheet.Cells[region.Top, region.Left].Address(false, false, ReferenceStyle.A1, false);
			string end = _worksheet.Cells[region.Bottom - 1, region.Right - 1].Address(false, false, ReferenceStyle.A1, false);
			return _worksheet.Range[start + ":" + end];
		}
	}

	internal sealed class TemplateGeneratorContext
	{
		private int _startRow;
		private int _startColumn;
		private int _endRow;
		private int _endColumn;
		private TemplatePage _page;
		private TemplateGeneratorProcessor _processor;

		/// <summary>
		/// Single-cell context: the end row and column are exclusive, so each is one past the
		/// start.
		/// </summary>
		public TemplateGeneratorContext(int startRow, int startColumn, TemplatePage page, TemplateGeneratorProcessor processor)
			: this(startRow, startColumn, startRow + 1, startColumn + 1, page, processor)
		{
		}

		public TemplateGeneratorContext(Region region, TemplatePage page, TemplateGeneratorProcessor processor)
			: this(region.Top, region.Left, region.Bottom, region.Right, page, processor)
		{

		}

		private TemplateGeneratorContext(int startRow, int startColumn, int endRow, int endColumn, TemplatePage page, TemplateGeneratorProcessor processor)
		{
			_startRow = startRow;
			_startColumn = startColumn;
			_endRow = endRow;
			_endColumn = endColumn;
			_page = page;
			_processor = processor;
		}

		public int StartRow => _startRow;

		public int StartColumn => _startColumn;

		public int EndRow => _endRow;

		public int EndColumn => _endColumn;

		public TemplatePage Page => _page;

		public TemplateGeneratorProcessor Processor => _processor;
	}
}
