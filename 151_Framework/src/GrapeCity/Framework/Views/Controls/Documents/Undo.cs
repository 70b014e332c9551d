/*
 * Keeps one undo record of text changes and folds consecutive edits into it. Push builds an
 * UndoAction and, when merging is on, lets Merge try to extend the held record; if that fails, the
 * new action replaces it. Pop hands back the held record and marks it invalid, so CanUndo turns
 * false and the next Push starts a new record. Enable gates both Push and Pop. MergeChangings is a
 * separate static helper that folds an array of TextChanging entries into one.
 */
using System;

namespace GrapeCity.Framework.Views.Controls.Documents
{
    /// <summary>
    /// Provides Undo function.
    /// </summary>
    [Serializable()]
    internal class Undo
    {
        /// <summary>
        /// Determines whether can operates undo.
        /// </summary>
        private bool _isValid;

        /// <summary>
        /// Clears all actions of undo operation.
        /// </summary>
        public void ClearUndoInfo()
        {
            this._undoActionHistory.Clear();
            // Besides reporting CanUndo as false, the invalid flag makes Merge refuse the next
            // Push, so that Push starts a new record.
            this._isValid = false;
        }

        /// <summary>
        /// Indicates Undo operates actions are merged or not
        /// </summary>
        private bool _merge = true;

        /// <summary>
        /// Indicates whether undo operations are enabled.
        /// </summary>
        private bool _enabled = true;

        /// <summary>
        /// Indicates the current need to undo action.
        /// </summary>
        private UndoAction _undoActionHistory = new UndoAction();

        /// <summary>
        /// Folds the entries in order into one range (start, length, text), growing it only when an
        /// entry touches either end of the text merged so far. A single entry is returned as is,
        /// and an empty array gives TextChanging.Empty.
        /// </summary>
        public static TextChanging MergeChangings(TextChanging[] changings)
        {
            if (changings.Length == 1)
                return changings[0];

            if (changings.Length == 0)
                return TextChanging.Empty;
            int start = 0;
            int length = 0;
            string text = string.Empty;

            // The first entry seeds the merged range, and each later entry is compared against it.
            start = changings[0].Start;
            length = changings[0].Length;
            text = changings[0].Text;
            int end;
            for (int count = changings.Length, k = 1; k < count; k++)
            {
                // end is measured with the merged replacement text, not with the replaced length;
                // a null text counts as zero.
                end = start + (text == null ? 0 : text.Length);
                int i = changings[k].Start;
                if (changings[k].Text != null)
                {
                    // Entries with null Text are skipped. An entry starting after the end of the
                    // merged text ends the merge, and so does one ending before the current start.
                    if (i <= start || i >= end)
                    {
                        if (i > end)
                            break;
                        if (i < start)
                        {
                            if (i + changings[k].Length < start)
                                break;
                            // Example: merged (5, 2, "ab") and entry (3, 2, "xy"). Here cut = 2,
                            // length becomes 4, start becomes 3, and text becomes "xy" +
                            // "ab".Substring(0) = "xyab".
                            int cut = start - changings[k].Start;
                            length += cut;
                            start = changings[k].Start;
                            text = changings[k].Text + text.Substring(changings[k].Length - cut);
                        }
                        else
                        {
                            // Reached when the entry starts exactly at end. Example: merged (5, 2,
                            // "ab") and entry (7, 0, "cd") give (5, 2, "abcd").
                            length += changings[k].Length;
                            text += changings[k].Text;
                        }
                    }
                }
            }
            return new TextChanging(start, length, text);
        }

         #region Public Properties

        /// <summary>
        /// Determines whether undo operates are enabled.
        /// </summary>
        public bool Enable
        {
            get { return _enabled; }
            set { this._enabled = value; }
        }

        /// <summary>
        /// Determines whether undo operates are merged.
        /// </summary>
        public bool IsMerged
        {
            get { return _merge; }
            set { this._merge = value; }
        }

        /// <summary>
        /// Determines whether can undo operate.
        /// </summary>
        public bool CanUndo
        {
            get { return _isValid; }
        }

        #endregion

        /// <summary>
        /// Adds a undo action into stack
        /// </summary>
        /// <param name="action"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        /// <param name="text"></param>
        public void Push(ChangeKind action, int start, int length, string text)
        {
            // While disabled, nothing is recorded and the held record and CanUndo stay as they
            // were.
            if (!this._enabled)
                return;

            UndoAction undoAction = new UndoAction(start, length, action, text);

            // On a successful merge the new action is dropped; _isValid is already true, because
            // Merge only succeeds when it is.
            if ( (this._merge && Merge(this._undoActionHistory, undoAction) ))
                return;

            this._isValid = true;
            // Only one record is held, so the previous one is discarded here.
            this._undoActionHistory = undoAction;
        }

        /// <summary>
        /// Pops the first action from stack and return it.
        /// </summary>
        /// <returns></returns>
        public UndoAction Pop()
        {
            if (this._enabled)
            {
                // Clearing validity makes CanUndo false and keeps the next Push from merging into
                // the record just handed out.
                this._isValid = false;
                return this._undoActionHistory;
            }
            // While disabled, a fresh UndoAction is returned and the state is left untouched.
            return new UndoAction();
        }

        /// <summary>
        /// Merges two undo item, if satisfy merge condition.
        /// </summary>
        /// <param name="undoPrev"></param>
        /// <param name="undoNext"></param>
        /// <returns></returns>
        public bool Merge(UndoAction undoPrev, UndoAction undoNext)
        {
            // After Pop or ClearUndoInfo there is nothing valid to extend, so every merge fails
            // until a Push stores a new record.
            if (!this._isValid)
                return false;
            switch (undoPrev.Action)
            {
                // b followed by b merges when the next starts at the same place or right at the
                // previous end; the lengths add up. Example: (4, 3) then (7, 2) gives (4, 5).
                case ChangeKind.b:
                    if (undoNext.Action == ChangeKind.b)
                    {
                        if (undoPrev.Start == undoNext.Start)
                        {
                            undoPrev.Length += undoNext.Length;
                            return true;
                        }
                        else if (undoPrev.Start + undoPrev.Length == undoNext.Start)
                        {
                            undoPrev.Length += undoNext.Length;
                            return true;
                        }
                    }
                    break;

                case ChangeKind.c:
                    switch (undoNext.Action)
                    {
                        case ChangeKind.b:
                            // The action becomes d and takes the next action's length; the
                            // previous text is kept.
                            if (undoPrev.Start == undoNext.Start)
                            {
                                undoPrev.Action = ChangeKind.d;
                                undoPrev.Length = undoNext.Length;
                                return true;
                            }
                            break;
                        // Text is appended when both start at the same place, or prepended when
                        // the next ends where the previous starts. Example: (10, 1, "x") then (9,
                        // 1, "y") gives (9, 2, "yx").
                        case ChangeKind.c:
                            if (undoPrev.Start == undoNext.Start)
                            {
                                undoPrev.Text += undoNext.Text;
                                undoPrev.Length += undoNext.Length;
                                return true;
                            }
                            else if (undoPrev.Start == undoNext.Start + undoNext.Length)
                            {
                                undoPrev.Text = undoNext.Text + undoPrev.Text;
                                undoPrev.Start = undoNext.Start;
                                undoPrev.Length += undoNext.Length;
                                return true;
                            }
                            break;
                        // Same position tests as for c, but the result becomes d and its length is
                        // replaced by the next action's length rather than summed.
                        case ChangeKind.d:
                        case ChangeKind.e:
                            if (undoPrev.Start == undoNext.Start)
                            {
                                undoPrev.Action = ChangeKind.d;
                                undoPrev.Text += undoNext.Text;
                                undoPrev.Length = undoNext.Length;
                                return true;
                            }
                            else if (undoPrev.Start == undoNext.Start + undoNext.Length)
                            {
                                undoPrev.Action = ChangeKind.d;
                                undoPrev.Text = undoNext.Text + undoPrev.Text;
                                undoPrev.Start = undoNext.Start;
                                undoPrev.Length = undoNext.Length;
                                return true;
                            }
                            break;
                    }
                    break;

                case ChangeKind.d:
                case ChangeKind.e:
                    switch (undoNext.Action)
                    {
                        // A b that begins at the previous end or at the same start only lengthens
                        // the record; the text is untouched.
                        case ChangeKind.b:
                            if (undoPrev.Start + undoPrev.Length == undoNext.Start)
                            {
                                undoPrev.Length += undoNext.Length;
                                return true;
                            }
                            else if (undoPrev.Start == undoNext.Start)
                            {
                                undoPrev.Length += undoNext.Length;
                                return true;
                            }
                            break;
                        // A d or e that starts at the previous end appends its text; one that ends
                        // at the previous start prepends its text and moves Start back. In both
                        // cases the lengths add up.
                        case ChangeKind.d:
                        case ChangeKind.e:
                            if (undoPrev.Start + undoPrev.Length == undoNext.Start)
                            {
                                undoPrev.Text += undoNext.Text;
                                undoPrev.Length += undoNext.Length;
                                return true;
                            }
                            else if (undoPrev.Start == undoNext.Start + undoNext.Length)
                            {
                                undoPrev.Text = undoNext.Text + undoPrev.Text;
                                undoPrev.Start = undoNext.Start;
                                undoPrev.Length += undoNext.Length;
                                return true;
                            }
                            break;
                    }
                    break;

            }

            // Any other pairing of kinds, or positions that don't touch, leaves undoPrev unchanged
            // and makes Push store the new action.
            return false;
        }
    }
}
