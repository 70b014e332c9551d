using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread.Dialogs
{
    using FormatCellsTab = FarPoint.Win.Spread.FormatCells.FormatCellsTab;

    /// <summary>The Format Cells and Format Comment dialogs over text being edited, and Format Comment over a comment.</summary>
    public static partial class BuiltInDialogs
    {
        /// <summary>The font of the text selected in a rich text editor (its font page, shown here); OK applies it to the selection.</summary>
        public static void FormatCells(IRichTextEditor editor)
        {
            var styleFormat = StyleFormat.Empty;
            styleFormat.Font = editor.SelectionFont;
            using (var form = new FarPoint.Win.Spread.FormatCells(styleFormat, null, null, FormatCellsTab.Font))
                if (form.ShowDialog() == DialogResult.OK && (form.FormatModification & StyleFormatApplyment.Font) != 0)
                    editor.ApplyFont(form.StyleFormat.Font, -1, -1);
        }

        /// <summary>While a comment's text is edited: the same font dialog over its selected text.</summary>
        public static void FormatComment(IRichTextEditor editor)
        {
            FormatCells(editor);
        }

        /// <summary>
        /// The comment's box formatted as cells are (on the given page, the font when none): OK gives the changed
        /// parts to the comment's shape.
        /// </summary>
        public static Form FormatComment(IComment comment, FormatCellsTab? tab)
        {
            var form = new FarPoint.Win.Spread.FormatCells(StyleFormat.Empty, null, null, tab ?? FormatCellsTab.Font);
            form.ApplyTo = result => ShapeActionsCommand.Format(new[] { (GrapeCity.Spreadsheet.Drawing.Shape)comment.Shape }, result, null).Execute();
            return form;
        }
    }
}
