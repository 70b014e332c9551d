/*
 * Maps a font index read at load time to its index at save time. Zero stays zero. An index inside
 * the loaded font list is found again by font object. A larger index keeps its distance past the
 * end of that list.
 */
namespace Infragistics.Documents.Excel
{
	internal class FontXInfo
	{
		private readonly bool _useChartFont;
		private readonly WorkbookFontData _workbookFont;
		private readonly int _offsetValue;

		public FontXInfo(int ifont, Serialization.WorkbookLoadManager loadManager)
		{
			if (ifont == 0)
			{
				this._useChartFont = true;
			}
			else if (ifont < loadManager.Fonts.Count)
			{
				this._workbookFont = loadManager.Fonts[ifont];
			}
			else
			{
				// Example: with 5 loaded fonts, index 7 stores 2, and saving with 6 fonts gives 8.
				this._offsetValue = ifont - loadManager.Fonts.Count;
			}
		}

		public ushort GetIFontValue(Serialization.WorkbookSaveManager saveManager)
		{
			if (this._useChartFont)
			{
				return 0;
			}
			else if (this._workbookFont != null)
			{
				int index = saveManager.Fonts.IndexOf(this._workbookFont);
				return (ushort)index;
			}
			else
			{
				return (ushort)(this._offsetValue + saveManager.Fonts.Count);
			}
		}

		public WorkbookFontData WorkbookFont
		{
			get { return this._workbookFont; }
		}
	}
}
