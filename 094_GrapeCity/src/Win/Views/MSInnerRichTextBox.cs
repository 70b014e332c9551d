using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The rich text box inside a GcRichTextBox: the text lives here, and the toolbar's formatting
    /// commands are answered on its selection. A selection whose characters differ in font is
    /// read and changed character by character; SelectionChanged is held back meanwhile.
    /// </summary>
    internal class MSInnerRichTextBox : RichTextBox
    {
        private const int EM_HIDESELECTION = 0x400 + 63;
        private bool _walking;

        /// <summary>Raised after the undo buffer was cleared, so undo/redo states can be refreshed.</summary>
        public event EventHandler ClearUndoEvent;

        /// <summary>The GcRichTextBox that holds this box (its nearest one among the parents).</summary>
        internal Control HostControl
        {
            get
            {
                for (Control parent = this.Parent; parent != null; parent = parent.Parent)
                {
                    if (parent is GrapeCity.Win.Spread.InputMan.CellType.GcRichTextBox)
                        return parent;
                }
                return null;
            }
        }

        public new void ClearUndo()
        {
            base.ClearUndo();
            if (this.ClearUndoEvent != null)
                this.ClearUndoEvent(this, EventArgs.Empty);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            if (!this._walking)
                base.OnSelectionChanged(e);
        }

        internal void ShowSelection(bool show)
        {
            if (this.IsHandleCreated)
                NativeMethods.SendMessage(this.Handle, EM_HIDESELECTION, show ? 0 : 1, 0);
        }

        /// <summary>Deletes the selected text only.</summary>
        internal void ClearSelection()
        {
            this.SelectedText = string.Empty;
        }

        internal void ClearSelectionBackColor()
        {
            this.SelectionBackColor = this.BackColor;
        }

        internal bool SelectionIsBold() { return this.AllSelected(f => f.Bold); }
        internal bool SelectionIsItalic() { return this.AllSelected(f => f.Italic); }
        internal bool SelectionIsUnderLine() { return this.AllSelected(f => f.Underline); }
        internal bool SelectionIsStrikeOut() { return this.AllSelected(f => f.Strikeout); }

        internal void SetSelectionBold(bool value) { this.SetStyle(FontStyle.Bold, value); }
        internal void SetSelectionItalic(bool value) { this.SetStyle(FontStyle.Italic, value); }
        internal void SetSelectionUnderLine(bool value) { this.SetStyle(FontStyle.Underline, value); }
        internal void SetSelecitonStrikeout(bool value) { this.SetStyle(FontStyle.Strikeout, value); }

        internal void SetSelectionFontName(string fontName)
        {
            this.ChangeSelectionFont(f => new Font(fontName, f.Size, f.Style));
        }

        internal void SetSelectionSize(float fontSize)
        {
            this.ChangeSelectionFont(f => new Font(f.FontFamily, fontSize, f.Style));
        }

        /// <summary>The selection's font name, or an empty string when its characters differ in it.</summary>
        internal string GetSelectionFontName()
        {
            Font font = this.SelectionFont;
            return font != null ? font.Name : string.Empty;
        }

        /// <summary>The selection's font size, or -1 when its characters differ in it.</summary>
        internal float GetSelectionFontSize()
        {
            Font font = this.SelectionFont;
            return font != null ? font.Size : -1;
        }

        /// <summary>False when the selected paragraphs differ in alignment.</summary>
        internal bool GetSelectionAlignment(out HorizontalAlignment alignment)
        {
            alignment = this.SelectionAlignment;
            int first = this.GetLineFromCharIndex(this.SelectionStart);
            int last = this.GetLineFromCharIndex(this.SelectionStart + this.SelectionLength);
            if (first == last)
                return true;

            int start = this.SelectionStart, length = this.SelectionLength;
            HorizontalAlignment firstAlignment = alignment;
            bool same = true;
            this._walking = true;
            try
            {
                for (int line = first + 1; line <= last && same; line++)
                {
                    this.Select(this.GetFirstCharIndexFromLine(line), 0);
                    same = this.SelectionAlignment == firstAlignment;
                }
            }
            finally
            {
                this.Select(start, length);
                this._walking = false;
            }
            return same;
        }

        private void SetStyle(FontStyle style, bool value)
        {
            this.ChangeSelectionFont(f => new Font(f, value ? (f.Style | style) : (f.Style & ~style)));
        }

        private bool AllSelected(Func<Font, bool> test)
        {
            Font font = this.SelectionFont;
            if (font != null)
                return test(font);

            bool all = true;
            this.EachSelectedChar(f => all &= test(f));
            return all;
        }

        private void ChangeSelectionFont(Func<Font, Font> change)
        {
            Font font = this.SelectionFont;
            if (font != null)
                this.SelectionFont = change(font);
            else
                this.EachSelectedChar(f => this.SelectionFont = change(f));
        }

        /// <summary>Selects each character of the selection in turn and hands on its font; the selection is restored.</summary>
        private void EachSelectedChar(Action<Font> action)
        {
            int start = this.SelectionStart, length = this.SelectionLength;
            this._walking = true;
            try
            {
                for (int i = start; i < start + length; i++)
                {
                    this.Select(i, 1);
                    Font font = this.SelectionFont ?? this.Font;
                    action(font);
                }
            }
            finally
            {
                this.Select(start, length);
                this._walking = false;
            }
        }
    }
}
