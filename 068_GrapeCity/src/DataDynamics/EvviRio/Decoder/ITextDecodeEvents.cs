/*
 * Declares the callbacks a decoder invokes to hand over what it reads: formats, characters,
 * paragraph ends, font, style and color merges, page settings, table structure, pictures and
 * hyperlinks.
 */
using System.Drawing;

namespace DataDynamics.EvviRio.Decoder 
{
	internal interface ITextDecodeEvents
	{
		void SyncCharFormat(CharFormat charFormat);
		void SyncParaFormat(ParaFormat paragraphFormat);
		void ExternalInsertChar(char ch);
		void ExternalEndParagraph();
		/// <summary>
		/// Each merge method returns an index through an out parameter, which every implementation
		/// must assign before returning.
		/// </summary>
		void ExternalMergeFont(FontEntry fontEntry, out int destIndex);
		void ExternalMergeStyle(string styleName, int styleID, ParaFormat paraFormat, out int destIndex);
		void ExternalMergeColor(Color color, out int destIndex);
		void SetDefaultTabWidth(int val);
		void SetWidowCtrl(bool val);
		void SetLeftMargin(int val);
		void SetRightMargin(int val);
		void SetPaperWidth(int val);
		void SetPaperHeight(int val);
		void ExternalTableStart();
		void ExternalTableStart(WPTable table);
		void ExternalInsertTableRow(WPTableRow row);
		void ExternalTableRowEnd();
		void ExternalInsertTableCell(WPTableCell cell);
		void ExternalTableCellEnd();
		void ExternalTableEnd();
		void InsertPicture(Image image, PictInfo pictInfo);
		short AddHyperlink(string url);
	}
}
