using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.Documents;

namespace GrapeCity.Win.Views
{
    using TextChanging = GrapeCity.Win.Views.Documents.TextInputCommand.TextChanging;

    /// <summary>
    /// Typing into the editor: a key becomes a text document command (ProcessCharKey, ProcessBackSpaceKey, ...; editors
    /// built on this one override them) and Execute applies it under the editor's rules: read-only refuses, typed text
    /// passes the CR/LF, tab, format and space rules and MaxLength, and a character none of them takes raises InvalidInput.
    /// </summary>
    internal partial class EditorView
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || (char.IsControl(e.KeyChar) && e.KeyChar != '\t'))
                return;
            if (e.KeyChar == '\t' && !_acceptsTab)
                return;
            int index = 0;
            TextDocumentCommand command = ProcessCharKey(e.KeyChar.ToString(), ref index);
            Execute(command);
            RevealLastTypedChar(command.Canceled ? -1 : _selectionStart - 1);
            e.Handled = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            TextDocumentCommand command = null;
            switch (e.KeyData)
            {
                case Keys.Back:
                    command = ProcessBackSpaceKey();
                    break;
                case Keys.Delete:
                    command = ProcessDeleteKey();
                    break;
                case Keys.Control | Keys.X:
                case Keys.Shift | Keys.Delete:
                    command = ProcessCutKey();
                    break;
                case Keys.Control | Keys.C:
                case Keys.Control | Keys.Insert:
                    Copy();
                    e.Handled = true;
                    return;
                case Keys.Control | Keys.V:
                case Keys.Shift | Keys.Insert:
                    if (Clipboard.ContainsText())
                        command = ProcessPasteKey(Clipboard.GetText());
                    break;
                case Keys.Control | Keys.Z:
                    command = ProcessUndo();
                    break;
                case Keys.Control | Keys.A:
                    SelectAll();
                    e.Handled = true;
                    return;
                case Keys.Enter:
                    if (MultiLine && _acceptsReturn && !IsHolderDroppedDown())
                        command = ProcessEnterKey();
                    break;
                case Keys.Insert:
                    ChangeEditStatus(!OverWrite);
                    e.Handled = true;
                    return;
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.Shift | Keys.Left:
                case Keys.Shift | Keys.Right:
                case Keys.Shift | Keys.Home:
                case Keys.Shift | Keys.End:
                    command = ProcessCaretKey(e.KeyCode, e.Shift);
                    break;
                case Keys.Up:
                case Keys.Down:
                case Keys.Shift | Keys.Up:
                case Keys.Shift | Keys.Down:
                    if (MultiLine)
                        command = ProcessLineKey(e.KeyCode == Keys.Up, e.Shift);
                    break;
            }
            if (command == null)
                return;
            Execute(command);
            RevealLastTypedChar(-1);
            e.Handled = true;
        }

        /// <summary>Whether the combo view holding the editor has its drop-down open (Enter then belongs to the drop-down).</summary>
        protected virtual bool IsHolderDroppedDown()
        {
            for (GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement parent = Parent; parent != null; parent = parent.Parent)
            {
                InputComboContainer combo = parent as InputComboContainer;
                if (combo != null)
                    return combo.IsDropped;
            }
            return false;
        }

        /// <summary>The clear shortcut key (F2) clears the text unless it is read-only.</summary>
        public virtual void ShortcutClear()
        {
            if (!_readOnly)
                Clear();
        }

        /// <summary>Set (by a combo) to ignore the next mouse-down after a click that gave the focus.</summary>
        internal bool CeaseMouseSelection { get; set; }

        /// <summary>The first character (a surrogate pair as one) of the input replaces the selection, or the next character when overwriting.</summary>
        protected virtual TextDocumentCommand ProcessCharKey(string inputStream, ref int index)
        {
            int length = index + 1 < inputStream.Length && char.IsSurrogatePair(inputStream[index], inputStream[index + 1]) ? 2 : 1;
            string input = inputStream.Substring(index, length);
            index += length;
            int start = _selectionStart;
            int replaced = _selectionLength;
            string text = Text;
            if (replaced == 0 && OverWrite && start < text.Length && text[start] != '\r' && text[start] != '\n')
                replaced = char.IsSurrogatePair(text, start) ? 2 : 1;
            return new TextInputSelectionCommand(true, start + input.Length, new TextChanging(start, replaced, input));
        }

        /// <summary>Deletes the selection, else the character before the caret (a line break or surrogate pair whole).</summary>
        protected virtual TextDocumentCommand ProcessBackSpaceKey()
        {
            if (_selectionLength > 0)
                return DeleteSelectionCommand();
            if (_selectionStart == 0)
                return new NoneCommand();
            string text = Text;
            int length = _selectionStart >= 2 && (text.Substring(_selectionStart - 2, 2) == "\r\n" || char.IsSurrogatePair(text, _selectionStart - 2)) ? 2 : 1;
            return new TextInputSelectionCommand(true, _selectionStart - length, new TextChanging(_selectionStart - length, length, string.Empty));
        }

        /// <summary>Deletes the selection, else the character after the caret (a line break or surrogate pair whole).</summary>
        protected virtual TextDocumentCommand ProcessDeleteKey()
        {
            if (_selectionLength > 0)
                return DeleteSelectionCommand();
            string text = Text;
            if (_selectionStart >= text.Length)
                return new NoneCommand();
            int length = _selectionStart + 2 <= text.Length && (text.Substring(_selectionStart, 2) == "\r\n" || char.IsSurrogatePair(text, _selectionStart)) ? 2 : 1;
            return new TextInputSelectionCommand(true, _selectionStart, new TextChanging(_selectionStart, length, string.Empty));
        }

        /// <summary>Copies the selection to the clipboard and deletes it.</summary>
        protected virtual TextDocumentCommand ProcessCutKey()
        {
            if (_selectionLength == 0 || _readOnly)
                return new NoneCommand();
            Copy();
            return DeleteSelectionCommand();
        }

        /// <summary>The pasted text replaces the selection.</summary>
        protected virtual TextDocumentCommand ProcessPasteKey(object value)
        {
            string text = value as string;
            if (string.IsNullOrEmpty(text))
                return new NoneCommand();
            return new TextInputSelectionCommand(true, _selectionStart + text.Length, new TextChanging(_selectionStart, _selectionLength, text));
        }

        /// <summary>Goes back to the text before the last change (the one step the editor keeps).</summary>
        protected virtual TextDocumentCommand ProcessUndo()
        {
            if (_undoText == null)
                return new NoneCommand();
            return new TextInputSelectionCommand(true, _undoText.Length, new TextChanging(0, Text.Length, _undoText));
        }

        /// <summary>A line break replaces the selection.</summary>
        internal virtual TextDocumentCommand ProcessEnterKey()
        {
            return new TextInputSelectionCommand(true, _selectionStart + 2, new TextChanging(_selectionStart, _selectionLength, "\r\n"));
        }

        /// <summary>Puts the caret where the mouse went down (a document position).</summary>
        protected virtual TextDocumentCommand ProcessMouseDown(LinePosition position)
        {
            return new SelectionCommand(Document.PositionLineToChar(position));
        }

        /// <summary>Moves the caret a character or to a line's ends (Home/End: the whole text in one line); with Shift the selection grows from its start.</summary>
        private TextDocumentCommand ProcessCaretKey(Keys key, bool extend)
        {
            string text = Text;
            int anchor = _selectionStart;
            int caret = _selectionStart + _selectionLength;
            if (!extend && _selectionLength > 0 && (key == Keys.Left || key == Keys.Right))
                caret = key == Keys.Left ? _selectionStart : caret;
            else if (key == Keys.Left)
                caret = Math.Max(0, caret - (caret >= 2 && (text.Substring(caret - 2, 2) == "\r\n" || char.IsSurrogatePair(text, caret - 2)) ? 2 : 1));
            else if (key == Keys.Right)
                caret = Math.Min(text.Length, caret + (caret + 2 <= text.Length && (text.Substring(caret, 2) == "\r\n" || char.IsSurrogatePair(text, caret)) ? 2 : 1));
            else if (key == Keys.Home)
                caret = caret == 0 ? 0 : Math.Max(text.LastIndexOf('\n', caret - 1) + 1, 0);
            else
            {
                int lineEnd = text.IndexOfAny(new[] { '\r', '\n' }, caret);
                caret = lineEnd < 0 ? text.Length : lineEnd;
            }
            return extend ? new SelectionCommand(Math.Min(anchor, caret), Math.Max(anchor, caret)) : new SelectionCommand(caret);
        }

        /// <summary>Moves the caret to the line above or below, at the same pixel column of the document's lines; with Shift the selection grows from its start.</summary>
        private TextDocumentCommand ProcessLineKey(bool up, bool extend)
        {
            TextEditorDocument document = Document;
            int anchor = _selectionStart;
            int caret = _selectionStart + _selectionLength;
            LinePosition position = document.PositionCharToLine(caret);
            int line = position.LineIndex + (up ? -1 : 1);
            if (line >= 0 && line < document.LineCount)
            {
                Point point = document.PositionToPixel(position);
                point.Y += (up ? -1 : 1) * LineHeight;
                caret = document.PositionLineToChar(document.PixelToPosition(point));
            }
            return extend ? new SelectionCommand(Math.Min(anchor, caret), Math.Max(anchor, caret)) : new SelectionCommand(caret);
        }

        private TextDocumentCommand DeleteSelectionCommand()
        {
            return new TextInputSelectionCommand(true, _selectionStart, new TextChanging(_selectionStart, _selectionLength, string.Empty));
        }

        /// <summary>
        /// Applies a command: a selection command selects; a text command (refused when read-only) replaces its ranges,
        /// from the last to the first, each typed text passing the editor's rules; the caret goes after the last text put
        /// in. A change that puts none of its text in and removes nothing is refused and raises InvalidInput.
        /// </summary>
        protected internal virtual void Execute(TextDocumentCommand command)
        {
            SelectionCommand selection = command as SelectionCommand;
            if (selection != null)
            {
                Select(Math.Min(selection.SelectionStart, selection.SelectionEnd), Math.Abs(selection.SelectionEnd - selection.SelectionStart));
                return;
            }
            TextInputCommand input = command as TextInputCommand;
            if (input == null || input.Changings == null || input.Changings.Length == 0)
                return;
            if (_readOnly && !input.CauseByCode)
            {
                command.Canceled = true;
                return;
            }
            TextChanging[] changings = (TextChanging[])input.Changings.Clone();
            Array.Sort(changings, (a, b) => b.Start.CompareTo(a.Start));
            string text = Text;
            int caret = -1;
            bool refused = false;
            foreach (TextChanging changing in changings)
            {
                int start = Math.Max(0, Math.Min(changing.Start, text.Length));
                int length = Math.Max(0, Math.Min(changing.Length, text.Length - start));
                string kept = text.Remove(start, length);
                string typed = changing.Text ?? string.Empty;
                string accepted = LimitLength(FilterText(UpdateStringWithTabCharMode(UpdateCrLfString(typed, _acceptsCrLf), _acceptsTabChar)), kept);
                if (accepted.Length < typed.Length)
                    refused = true;
                text = kept.Insert(start, accepted);
                if (caret < 0)
                    caret = start + accepted.Length;
            }
            if (refused)
                InvalidInput?.Invoke(this, EventArgs.Empty);
            if (text == Text)
            {
                if (refused)
                    command.Canceled = true;
                else
                    Select(caret, 0);
                return;
            }
            if (!ReplaceText(text, caret, 0))
                command.Canceled = true;
            input.TextChanged = !command.Canceled;
        }
    }
}
