using System.Drawing;

namespace DataDynamics.EvviRio.Decoder
{
	/// <summary>
	/// Text decode events interface.
	/// </summary>
	internal interface ITextDecodeEvents
	{
		/// <summary>
		/// Call back for got a new char format
		/// </summary>
		void SyncCharFormat(CharFormat charFormat);

		/// <summary>
		/// Call back for got a new paragraph format
		/// </summary>
		void SyncParaFormat(ParaFormat paragraphFormat);

		/// <summary>
		/// Call back for external insert char
		/// </summary>
		void ExternalInsertChar(char ch);

		/// <summary>
		/// Call back for external force end paragraph
		/// </summary>
		void ExternalEndParagraph();

		/// <summary>
		/// Call back for external merge font
		/// </summary>
		void ExternalMergeFont(FontEntry fontEntry, out int destIndex);

		/// <summary>
		/// Call back for external merge style
		/// </summary>
		void ExternalMergeStyle(string styleName, int styleID, ParaFormat paraFormat, out int destIndex);

		/// <summary>
		/// Call back for external merge color
		/// </summary>
		void ExternalMergeColor(Color color, out int destIndex);

		/// <summary>
		/// Call back for set default tab width
		/// </summary>
		void SetDefaultTabWidth(int val);

		/// <summary>
		/// Call back for set widow ctrl
		/// </summary>
		void SetWidowCtrl(bool val);

		/// <summary>
		/// Call back for set left margin
		/// </summary>
		void SetLeftMargin(int val);

		/// <summary>
		/// Call back for set right margin
		/// </summary>
		void SetRightMargin(int val);

		/// <summary>
		/// Call back for set paper width
		/// </summary>
		void SetPaperWidth(int val);

		/// <summary>
		/// Call back for set paper height
		/// </summary>
		void SetPaperHeight(int val);

		/// <summary>
		/// Call back for tables, inserted at certain level
		/// </summary>
		void ExternalTableStart();

		/// <summary>
		/// Call back for tables, inserted at certain level
		/// </summary>
		void ExternalTableStart(WPTable table);

		/// <summary>
		/// Call back for table rows, inserted at certain level
		/// </summary>
		void ExternalInsertTableRow(WPTableRow row);

		/// <summary>
		/// Call back for table row, inserted at certain level
		/// </summary>
		void ExternalTableRowEnd();

		/// <summary>
		/// Call back for table cells, inserted at certain level
		/// </summary>
		void ExternalInsertTableCell(WPTableCell cell);

		/// <summary>
		/// Call back for table cell, inserted at certain level
		/// </summary>
		void ExternalTableCellEnd();

		/// <summary>
		/// Call back for end of table, inserted at certain level
		/// </summary>
		void ExternalTableEnd();

		/// <summary>
		/// Call back for picture event
		/// </summary>
		void InsertPicture(Image image, PictInfo pictInfo);

		/// <summary>
		/// Add a hyperlink
		/// </summary>
		short AddHyperlink(string url);
	}
}
