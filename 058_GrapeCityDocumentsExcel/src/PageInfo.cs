using System;
using GrapeCity.Documents.Excel;
namespace GrapeCity.Documents.Excel
{	
/// <summary>
/// Represents the page information of a worksheet in page preview mode.
/// </summary>
	public class PageInfo
	{
		private bool _isMarked;
		internal bool IsSkippedInPaginate
		{
			get { return _isMarked; }
			set { _isMarked = value; }
		}

		int _pageNumber;
		/// <summary>
		/// Represents the page number of the page.
		/// </summary>
		public int PageNumber
		{
			get { return _pageNumber; }
			set { _pageNumber = value; }
		}

		int _pageCount;
		/// <summary>
		/// Represents the page count of the worksheet in the page preview mode.
		/// </summary>
		public int PageCount
		{
			get { return _pageCount; }
			set { _pageCount = value; }
		}

		PageContentInfo _pageContentInfo;
		/// <summary>
		/// Represents the content of the page.
		/// </summary>
		public PageContentInfo PageContent
		{
			get { return _pageContentInfo; }
			set { _pageContentInfo = value; }
		}

		private PageSettings _pageSettings;
 
		public PageSettings PageSettings
		{
			get { return _pageSettings; }
			set { _pageSettings = value; }
		}


		/// <summary>
		/// Returns a clone so callers can change the result without touching the stored settings;
		/// with none stored, odd-page settings are built from the sheet.
		/// </summary>
		internal PageSettings GetPageSettings()
		{
			if (this.PageSettings != null)
			{
				return this.PageSettings.Clone();
			}
			return (PageContent.Range.Worksheet as Worksheet2).BuildPageSettings(PageType.OddPage);
		}
	}

	/// <summary>
	/// Represents the content of a page of a worksheet in page preview mode.
	/// </summary>
	public class PageContentInfo
	{
		private double _rowHeaderWidth;
		internal double RowHeaderWidth
		{
			get { return _rowHeaderWidth; }
			set { _rowHeaderWidth = value; }
		}

		bool _showRowHeaders;
		/// <summary>
		/// Indicates whether or not to display row headers on the page.
		/// </summary>
		public bool RowHeaderVisible
		{
			get { return _showRowHeaders; }
			set { _showRowHeaders = value; }
		}

		bool _showColumnHeaders;
		/// <summary>
		///  Indicates whether or not to display column headers on the page.
		/// </summary>
		public bool ColumnHeaderVisible
		{
			get { return _showColumnHeaders; }
			set { _showColumnHeaders = value; }
		}

		double _zoomFactor = 1;
		/// <summary>
		/// Represents the zoom factor of the worksheet. 
		/// </summary>
		public double ZoomFactor
		{
			get { return _zoomFactor; }
			set { _zoomFactor = value; }
		}

		IRange _range;
		/// <summary>
		/// Represents the range that is contained in the PageContent.
		/// </summary>
		public IRange Range
		{
			get { return _range; }
			set { _range = value; }
		}

		int _titleRowStart = -1;
		/// <summary>
		///gets or sets the first row to be repeated at the top of the page.
		/// </summary>
		public int TitleRowStart
		{
			get { return _titleRowStart; }
			// Setting a start while the end is still -1 also sets the end, making a one-row band;
			// set the start before the end, or a later start can leave end < start, and such a
			// band is ignored.
			set
			{
				_titleRowStart = value;
				if (_titleRowEnd == -1)
				{
					_titleRowEnd = value;
				}
			}
		}

		int _titleRowEnd = -1;
		/// <summary>
		/// gets or sets the end of row to be repeated at the top of the page.
		/// </summary>
		public int TitleRowEnd
		{
			get { return _titleRowEnd; }
			set { _titleRowEnd = value; }
		}

		int _tailRowStart = -1;
		/// <summary>
		///gets or sets the first row to be repeated at the bottom of the page.
		/// </summary>
		public int TailRowStart
		{
			get { return _tailRowStart; }
			set
			{
				_tailRowStart = value;
				if (_tailRowEnd == -1)
				{
					_tailRowEnd = value;
				}
			}
		}

		int _tailRowEnd = -1;
		/// <summary>
		///gets or sets the end to be repeated at the bottom of the page.
		/// </summary>
		public int TailRowEnd
		{
			get { return _tailRowEnd; }
			set { _tailRowEnd = value; }
		}

		int _titleColumnStart = -1;
		/// <summary>
		/// gets or sets the the column to be repeated at the left side of the page.
		/// </summary>
		public int TitleColumnStart
		{
			get { return _titleColumnStart; }
			set
			{
				_titleColumnStart = value;
				if (_titleColumnEnd == -1)
				{
					_titleColumnEnd = value;
				}
			}
		}

		int _titleColumnEnd = -1;
		/// <summary>
		/// gets or sets the end of the column to be repeated at the left side of the page.
		/// </summary>
		public int TitleColumnEnd
		{
			get { return _titleColumnEnd; }
			set { _titleColumnEnd = value; }
		}

		int _tailColumnStart = -1;
		/// <summary>
		/// gets or sets the the column to be repeated at the right side of the page.
		/// </summary>
		public int TailColumnStart
		{
			get { return _tailColumnStart; }
			set
			{
				_tailColumnStart = value;
				if (_tailColumnEnd == -1)
				{
					_tailColumnEnd = value;
				}
			}
		}

		int _tailColumnEnd = -1;
		/// <summary>
		/// gets or sets the end of the column to be repeated at the right side of the page.
		/// </summary>
		public int TailColumnEnd
		{
			get { return _tailColumnEnd; }
			set { _tailColumnEnd = value; }
		}

		private int _extraRowIndex;
		internal int ExtraRowIndex
		{
			get { return _extraRowIndex; }
			set { _extraRowIndex = value; }
		}

		private int _extraRowCount;
		internal int ExtraRowCount
		{
			get { return _extraRowCount; }
			set { _extraRowCount = value; }
		}

		private int _extraColumnIndex;
		internal int ExtraColumnIndex
		{
			get { return _extraColumnIndex; }
			set { _extraColumnIndex = value; }
		}

		private int _extraColumnCount;
		internal int ExtraColumnCount
		{
			get { return _extraColumnCount; }
			set { _extraColumnCount = value; }
		}

		public PageContentInfo()
		{
		}

		/// <summary>
		/// Combines a vertical and a horizontal break into one page: rows 5..9 with columns 2..4
		/// give a range of 5 rows by 3 columns starting at (5,2).
		/// </summary>
		internal PageContentInfo(RowPageBreak pr, ColumnPageBreak ps)
		{
			// Both halves must share one zoom, so the smaller one is used to keep the content
			// within the page.
			ZoomFactor = System.Math.Min(pr.ZoomFactor, ps.ZoomFactor);
			ColumnHeaderVisible = pr.HasColumnHeader;
			TitleRowStart = pr.TitleRowStart;
			TitleRowEnd = pr.TitleRowEnd;
			TailRowStart = pr.TailRowStart;
			TailRowEnd = pr.TailRowEnd;
			RowHeaderVisible = ps.HasRowHeader;
			RowHeaderWidth = ps.RowHeaderWidth;
			TitleColumnStart = ps.TitleColumnStart;
			TitleColumnEnd = ps.TitleColumnEnd;
			TailColumnStart = ps.TailColumnStart;
			TailColumnEnd = ps.TailColumnEnd;
			Range = new CellRange(pr.Sheet as Worksheet2, pr.StartRow, ps.StartColumn, pr.EndRow - pr.StartRow + 1, ps.EndColumn - ps.StartColumn + 1, true);
		}

		/// <summary>
		/// Rows are laid out first because LayoutColumns reads Range.LastRow to measure the row
		/// header width.
		/// </summary>
		internal void Layout(PrintSheetPage page, IRange p, int currentCol, int currentRow, DoubleSize size, bool bVeryHigh = false, bool bLarger = false, bool isByAxisX = false)
		{
			LayoutRows(page, p, currentCol, size.Height, bVeryHigh, bLarger, isByAxisX);
			LayoutColumns(page, p, currentRow, size.Width, bVeryHigh, bLarger, isByAxisX);
		}

		/// <summary>
		/// Despite the names, currentCol and endCol are row indexes here; ColumnRuns supplies the
		/// row heights.
		/// </summary>
		internal void LayoutRows(PrintSheetPage page, IRange p, int currentCol, double size, bool bVeryHigh = false, bool bLarger = false, bool isByAxisX = false)
		{
			// Brings the page height into unscaled sheet units, for example 960 / 1.0 / 0.96 =
			// 1000, before fixed parts are taken away.
			size = size / ZoomFactor / page.Context.ScaleFactor;

			var viewModel = page.ViewModel;
			var cellSizeContext = viewModel.ColumnRuns;
			if (ColumnHeaderVisible)
			{
				size -= viewModel.DefaultSize;
			}
			// range 顶部区域
			if (TitleRowStart >= 0 && TitleRowEnd >= TitleRowStart)
			{
				// Repeated title and tail rows print on every page, so their height is taken from
				// the room left for body rows.
				size -= cellSizeContext.SumMappedRange(TitleRowStart, TitleRowEnd);
			}
			// range 底部区域
			if (TailRowStart >= 0 && TailRowEnd >= TailRowStart)
			{
				size -= cellSizeContext.SumMappedRange(TailRowStart, TailRowEnd);
			}

			var result = cellSizeContext.FindEndIndex(currentCol, size, isByAxisX);
			currentCol = result.Item1;
			int endCol = result.Item2;

			// If a repeated-row span starts inside this page and overlaps the page's columns, the
			// page ends just before it so the span is not cut.
			if (!bVeryHigh)
			{
				var l = page.GetRepeatRowSpans();
				if (l != null && l.Count > 0)
				{
					foreach (var i in l)
					{
						// Spans are assumed to be sorted by Index; once one starts past the page
						// end, no later one can matter.
						if (i.Index > endCol)
						{
							break;
						}
						if (i.Index > currentCol)
						{
							if (i.FirstColumn <= p.Column + p.Columns.Count - 1 && i.LastColumn > p.Column)
							{
								endCol = i.Index - 1;
							}
						}
					}
				}
			}

			var startCol = p.Column;
			var colCount = p.ColumnCount;
			// Keeps the column extent of the existing Range and replaces only the row extent.
			if (Range != null)
			{
				startCol = Range.Column;
				colCount = Range.ColumnCount;
			}
			Range = p.Worksheet.Range[currentCol, startCol, endCol - currentCol + 1, colCount];
		}

		/// <summary>
		/// Fills the page upward so that it ends at currentCol. Unlike LayoutRows, it does not
		/// divide by ScaleFactor.
		/// </summary>
		internal void LayoutRowsBackward(PrintSheetPage _page, IRange p, int currentCol, double size)
		{
			size = size / ZoomFactor;

			var viewModel = _page.ViewModel;
			var cellSizeContext = viewModel.ColumnRuns;
			if (ColumnHeaderVisible)
			{
				size -= viewModel.DefaultSize;
			}
			// range 顶部区域
			if (TitleRowStart >= 0 && TitleRowEnd >= TitleRowStart)
			{
				size -= cellSizeContext.SumMappedRange(TitleRowStart, TitleRowEnd);
			}
			// range 底部区域
			if (TailRowStart >= 0 && TailRowEnd >= TailRowStart)
			{
				size -= cellSizeContext.SumMappedRange(TailRowStart, TailRowEnd);
			}

			var result = cellSizeContext.FindStartIndex(currentCol, size, false);
			int startCol = result.Item1;
			currentCol = result.Item2;

			var startRow = p.Column;
			var colCount = p.ColumnCount;
			if (Range != null)
			{
				startRow = Range.Column;
				colCount = Range.ColumnCount;
			}
			Range = p.Worksheet.Range[startCol, startRow, currentCol - startCol + 1, colCount];
		}

		/// <summary>
		/// The naming is swapped here too: currentRow and startRow are column indexes, and RowRuns
		/// supplies the column widths.
		/// </summary>
		internal void LayoutColumns(PrintSheetPage page, IRange p, int currentRow, double size, bool bVeryHigh = false, bool bLarger = false, bool isByAxisX = false)
		{
			size = size / ZoomFactor;

			var viewModel = page.ViewModel.RowRuns;
			if (RowHeaderVisible)
			{
				// Range must already be set, because the header width depends on its last row.
				size -= MeasureRowHeaderWidth(page, Range.LastRow);
			}
			// Range Left Title
			if (TitleColumnStart >= 0 && TitleColumnEnd >= TitleColumnStart)
			{
				size -= viewModel.SumMappedRange(TitleColumnStart, TitleColumnEnd);
			}
			// Range Right Title
			if (TailColumnStart >= 0 && TailColumnEnd >= TailColumnStart)
			{
				size -= viewModel.SumMappedRange(TailColumnStart, TailColumnEnd);
			}
			var result = viewModel.FindEndIndex(currentRow, size, isByAxisX);
			int startRow = result.Item1;
			currentRow = result.Item2;

			if (!bLarger)
			{
				var l = page.GetRepeatColumnSpans();
				if (l != null && l.Count > 0)
				{
					foreach (var i in l)
					{
						if (i.Index > currentRow)
						{
							break;
						}
						if (i.Index > startRow)
						{
							if (i.FirstColumn <= p.Row + p.Rows.Count - 1 && i.LastColumn > p.Row)
							{
								currentRow = i.Index - 1;
							}
						}
					}
				}
			}

			var startRow1 = p.Row;
			var rowCount = p.RowCount;
			if (Range != null)
			{
				startRow1 = Range.Row;
				rowCount = Range.RowCount;
			}
			// Keeps the row extent of the existing Range and replaces only the column extent.
			Range = p.Worksheet.Range[startRow1, startRow, rowCount, currentRow - startRow + 1];
		}

		internal void LayoutColumnsBackward(PrintSheetPage _page, IRange p, int currentRow, double size)
		{
			size = size / ZoomFactor;

			var viewModel = _page.ViewModel.RowRuns;
			if (RowHeaderVisible)
			{
				size -= MeasureRowHeaderWidth(_page, Range.LastRow);
			}
			// Range Left Title
			if (TitleColumnStart >= 0 && TitleColumnEnd >= TitleColumnStart)
			{
				size -= viewModel.SumMappedRange(TitleColumnStart, TitleColumnEnd);
			}
			// Range Right Title
			if (TailColumnStart >= 0 && TailColumnEnd >= TailColumnStart)
			{
				size -= viewModel.SumMappedRange(TailColumnStart, TailColumnEnd);
			}
			var result = viewModel.FindStartIndex(currentRow, size, false);
			var startRow = result.Item1;
			currentRow = result.Item2;

			var startRow1 = p.Row;
			var rowCount = p.RowCount;
			if (Range != null)
			{
				startRow1 = Range.Row;
				rowCount = Range.RowCount;
			}
			Range = p.Worksheet.Range[startRow1, startRow, rowCount, currentRow - startRow + 1];
		}

		internal void AdjustHeight(double value)
		{

		}

		internal void AdjustWidth(double value)
		{
		}

		internal double GetRowHeaderWidth(PrintSheetPage _page)
		{
			if (RowHeaderVisible)
			{
				return MeasureRowHeaderWidth(_page, Range.LastRow);
			}
			return 0;
		}

		internal double GetColumnHeaderHeight(PrintSheetPage _page)
		{
			if (ColumnHeaderVisible)
			{
				return _page.ViewModel.DefaultSize;
			}
			return 0;
		}

		/// <summary>
		/// The row header must be wide enough for the largest row number shown, including title,
		/// tail and extra rows, and never narrower than RowHeaderWidth.
		/// </summary>
		private double MeasureRowHeaderWidth(PrintSheetPage _page, int n)
		{
			var realValue = n;
			if (TitleRowStart >= 0 && TitleRowEnd >= TitleRowStart)
			{
				realValue = System.Math.Max(realValue, TitleRowEnd);
			}
			// Range Bottom Title
			if (TailRowStart >= 0 && TailRowEnd >= TailRowStart)
			{
				realValue = System.Math.Max(realValue, TailRowEnd);
			}

			if (ExtraRowIndex >= 0 && ExtraRowCount > 0)
			{
				realValue = System.Math.Max(realValue, ExtraRowIndex);
			}
			var value = _page.MeasureRowHeight(realValue);

			return System.Math.Max(RowHeaderWidth, value);
		}
		/// <summary>
		/// 计算当前页的size
		/// </summary>
		/// <param name="_page"></param>
		/// <returns></returns>
		internal DoubleSize GetPageSize(PrintSheetPage _page)
		{
			var viewModel = _page.ViewModel;

			// 竖向
			double height = 0;
			height += GetColumnHeaderHeight(_page);
			// Range Top Title
			if (TitleRowStart >= 0 && TitleRowEnd >= TitleRowStart)
			{
				height += viewModel.ColumnRuns.SumMappedRange(TitleRowStart, TitleRowEnd);
			}
			// Range Bottom Title
			if (TailRowStart >= 0 && TailRowEnd >= TailRowStart)
			{
				height += viewModel.ColumnRuns.SumMappedRange(TailRowStart, TailRowEnd);
			}
			height += viewModel.ColumnRuns.SumMappedRange(Range.Row, Range.LastRow);
			if (ExtraRowIndex >= 0 && ExtraRowCount > 0)
			{
				// Extra rows are counted as copies of the row at ExtraRowIndex, for example 3 × 20
				// = 60.
				height += viewModel.ColumnRuns.ValueAtOrDefault(ExtraRowIndex) * ExtraRowCount;
			}
			// The height is scaled by ScaleFactor while the width is not; zoom is applied to both
			// below.
			height *= _page.Context.ScaleFactor;

			// 横向
			double width = 0;
			width += GetRowHeaderWidth(_page);
			// Range Left Title
			if (TitleColumnStart >= 0 && TitleColumnEnd >= TitleColumnStart)
			{
				width += viewModel.RowRuns.SumMappedRange(TitleColumnStart, TitleColumnEnd);
			}
			// Range Right Title
			if (TailColumnStart >= 0 && TailColumnEnd >= TailColumnStart)
			{
				width += viewModel.RowRuns.SumMappedRange(TailColumnStart, TailColumnEnd);
			}
			width += viewModel.RowRuns.SumMappedRange(Range.Column, Range.LastColumn);
			if (ExtraColumnIndex >= 0 && ExtraColumnCount > 0)
			{
				width += viewModel.RowRuns.ValueAtOrDefault(ExtraColumnIndex) * ExtraColumnCount;
			}
			// A zoom of 0 or below is ignored, leaving the size unzoomed rather than zero or
			// negative.
			if (ZoomFactor > 0 && ZoomFactor != 1)
			{
				width *= ZoomFactor;
				height *= ZoomFactor;
			}
			// Narrowed to float for DoubleSize, so very large sizes lose precision.
			return new DoubleSize((float)width, (float)height);
		}
	}
}
