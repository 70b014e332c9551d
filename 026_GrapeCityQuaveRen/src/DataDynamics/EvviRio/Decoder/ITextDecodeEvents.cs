/*
 * Declares the callbacks a decoder makes into its output as it reads. They sync character and
 * paragraph formats and insert characters, paragraph ends, pictures and table pieces. They also
 * set page and tab values and merge fonts, styles and colors, and each merge hands back an index
 * through an out parameter. AddHyperlink returns a short.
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
