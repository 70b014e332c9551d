using System;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>An editor of formatted text (rich text) whose selection takes fonts of its own.</summary>
    public interface IRichTextEditor
    {
        event EventHandler SelectionChanged;

        /// <summary>Raised when the format of the text changes.</summary>
        event EventHandler FormatChanged;

        /// <summary>The font of the selected text.</summary>
        GrapeCity.Spreadsheet.Font SelectionFont { get; }

        string SelectedText { get; set; }

        /// <summary>Applies the set attributes of the font to the characters from start on (-1, -1: the selection).</summary>
        void ApplyFont(GrapeCity.Spreadsheet.Font font, int start, int length);
    }

    /// <summary>A cell type that can wrap its text over lines.</summary>
    public interface IWordWrapSupport
    {
        bool WordWrap { get; }
    }
}
