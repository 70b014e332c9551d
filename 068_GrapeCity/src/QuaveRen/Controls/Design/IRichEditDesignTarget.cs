/*
 * Rich text surface that a designer edits: whole-text access as plain text, RTF or HTML, plus
 * properties for the formatting of the current selection.
 */
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Controls.Design {
    public interface IRichEditDesignTarget {
        Color BackColor { get; set; }
        Color ForeColor { get; set; }
        /// <summary>
        /// The Selection-prefixed members read or change the formatting of the current selection.
        /// </summary>
        Font SelectionFont { get; set; }
        string RTF { get; set; }
        string SelectedText { get; set; }
        TextAlignment SelectionAlignment { get; set; }
        bool SelectionBullet { get; set; }
        float SelectionCharOffset { get; set; }
        float SelectionHangingIndent { get; set; }
        float SelectionIndent { get; set; }
        float SelectionRightIndent { get; set; }
        int SelectionLength { get; set; }
        bool SelectionProtected { get; set; }
        int SelectionStart { get; set; }
        Color SelectionBackColor { get; set; }
        string Text { get; set; }
        string Html { get; set; }
        void Clear();
        /// <summary>
        /// LoadFile reads content from a stream in the given RichTextType format.
        /// </summary>
        void LoadFile(Stream stream, RichTextType type);
    }
}
