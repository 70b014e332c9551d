/*
 * Finds the next page break after a given index, and defines two layout executors for a
 * hidden-index pass: one ORs the worksheet's own hidden row or column bitmap into the caller's
 * bitmap over a range, and the other returns true unconditionally.
 */
using System;

namespace GrapeCity.Spreadsheet.Win
{
	internal static class LayoutExtension
	{
		/// <summary>
		/// 回傳 index 分頁點 index 的下一個非空白分頁點的 index
		/// </summary>
		/// <param name="pageBreaks">分頁點集合</param>
		/// <param name="index">分頁點</param>
		internal static int NextNonEmptyPageBreak( this PageBreaks pageBreaks, int index )
		{
			if( pageBreaks.Count == 0 )
				return -1;
			// Searching from index + 1 skips a break at index itself; a negative search result is
			// complemented to the position of the first later break.
			index++;
			var result = pageBreaks.BinarySearch( index );
			if( result < 0 )
				result = ~result;
			if( result >= pageBreaks.Count )
				return -1;
			return pageBreaks[ result ].Id;
		}
	}

	internal class SpreadWinAxisLayoutExecutor : LayoutExecutor
	{
		public override bool Process( Worksheet worksheet, int startIndex, int endIndex, IndexBitmap hiddenRowBitmap, bool isRow = true )
		{
			if( isRow && ( (SpreadWorksheet)worksheet ).IsTargetOfGroupDataModel() )
				return false;
			var indexBitmap = isRow ? ( (WorksheetBase)worksheet )._layoutManager._rowAxis._axisHiddenBitmap : ( (WorksheetBase)worksheet )._layoutManager._columnAxis._axisHiddenBitmap;
			// When the caller passed the axis bitmap itself, merging it into itself would add
			// nothing.
			if( indexBitmap == hiddenRowBitmap )
				return false;
			hiddenRowBitmap.Or( indexBitmap, startIndex, endIndex );
			return false;
		}
	}

	internal class SpreadWinLastLayoutExecutor : LayoutExecutor
	{
		public override bool Process( Worksheet worksheet, int startIndex, int endIndex, IndexBitmap hiddenRowBitmap, bool isRow = true )
		{
			return true;
		}
	}
}
