/*
 * Callbacks a text decoder drives as it reads a document, passing it character and paragraph
 * formats, single characters and paragraph ends. It also merges font, style and color entries,
 * with the receiver reporting each entry's stored index through an out parameter. Page and margin
 * settings, table start, row, cell and end markers, pictures and hyperlinks go through the same
 * members.
 */
using System.Drawing;
using DataDynamics.EvviRio;
using DataDynamics.EvviRio.Decoder;

namespace GrapeCity.QuaveRen.Win.EvviRio
{
    internal interface ITextDecodeEvents
    {
        void SyncCharFormat(CharFormat charFormat);

        void SyncParaFormat(ParaFormat paragraphFormat);

        void ExternalInsertChar(char ch);

        void ExternalEndParagraph();

        /// <summary>
        /// The receiver sets destIndex to the index the merged font has in its own table, so later
        /// formats can refer to it.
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
