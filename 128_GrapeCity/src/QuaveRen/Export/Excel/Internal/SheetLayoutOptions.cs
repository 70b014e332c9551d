/*
 * Read-only bundle of the sheet layout settings: cell merging, tweak flags, file format, and
 * minimum row height and column width.
 */
using GrapeCity.QuaveRen.Export.Excel.Section;
using FileFormat = GrapeCity.SpreadBuilder.FileFormat;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	internal struct SheetLayoutOptions
	{
		public SheetLayoutOptions(bool canUseCellMerging, int tweak, FileFormat fileFormat, float minRowHeight, float minColumnWidth)
		{
			this.CanUseCellMerging = canUseCellMerging;
			// The int is cast to TweakFlags without checking, so any bit pattern passes through.
			this.Tweak             = (TweakFlags) tweak;
			this.FileFormat        = fileFormat;
			this.MinRowHeight      = minRowHeight;
			this.MinColumnWidth    = minColumnWidth;
		}

		public readonly bool CanUseCellMerging;
		public readonly TweakFlags Tweak;
		public readonly FileFormat FileFormat;
		public readonly float MinRowHeight;
		public readonly float MinColumnWidth;
	}
}
