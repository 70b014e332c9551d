/*
 * Handles the character-mask editor's response to changes in its own properties and its character
 * boxes, decides which keys and characters it consumes, turns a typed character into a text
 * update, and raises the editor's events. Box changes arrive in two ways: a single
 * "index.Property" notification re-lays out one box, while a collection reset or a
 * ProcessCharBoxesChanging/ProcessCharBoxesChanged pair trims the stored characters to the new
 * input capacity and resynchronises selection, undo, layout and events. ProcessCharBoxesChanging
 * must run before ProcessCharBoxesChanged, because it caches Text for the later comparison and
 * sets the flag that holds back trimming. Touch support builds a gripper package on first use; its
 * callbacks map gripper drags to MouseDragCommand selections, and its pointer events compare
 * against a snapshot of the selection to decide whether to show the touch toolbar.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;


using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan;

namespace GrapeCity.Win.Views
{
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.MultiTouch;
using Text = GrapeCity.Win.Text;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;


    using Platform = GrapeCity.Framework.Spread.InputMan.CellType.Platform;

    using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;
    internal partial class CharMaskEditor : Control, ITextEditor, IElement, IChaos, ITouchEditor
    {
        /// <summary>
        /// Any property name other than "Items{Reset}" must have the form "index.Property". For
        /// example, "3.Font" parses to index 3 and case "Font", which re-lays out box 3 and then
        /// the whole editor. A name without a dot, or with a non-numeric prefix, would fail in
        /// Split indexing or int.Parse.
        /// </summary>
        internal void OnCharBoxCollectionPropertyChanged(PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Items{Reset}")
            {
                string[] infos = e.PropertyName.Split('.');
                int index = int.Parse(infos[0], CultureInfo.CurrentCulture);
                switch (infos[1])
                {
                    case "AutoSize":
                    case "Margin":
                    case "Border":
                    case "Padding":
                    case "Size":
                    case "Font":
                    case "Text":
                    case "Style":
                    case "SeparatorShape":
                    case "SeparatorSize":
                        // The index is range-checked because a notification can name a box that
                        // has already left the collection; the editor-wide PerformLayout still
                        // runs in that case.
                        if (index >= 0 && index < CharBoxes.Count)
                        {
                            CharBoxes[index].InnerView.PerformLayout();
                        }
                        PerformLayout();
                        break;
                    // Colour and alignment changes need no new layout, so they only fall through
                    // to the Refresh below.
                    case "BackColor":
                    case "ForeColor":
                    case "ContentAlignment":
                        break;
                    default:
                        break;
                }
                // Refresh is skipped when no boxes remain, so an editor with an empty collection
                // is not repainted here.
                if (CharBoxes.Count != 0)
                    Refresh();
            }
            else
            {
                // Reset branch: the capacity is recounted first, because the trimming test below
                // compares it with CharacterCount.
                _inputCapacity = GetInputBoxCount();
                // tmp keeps the characters from before trimming, so the TextChanging event below
                // can be raised against them.
                string tmp = _characters;
                bool valueChanged = false;
                // Trimming is skipped while a ProcessCharBoxesChanging/ProcessCharBoxesChanged
                // pair is open, because ProcessCharBoxesChanged trims on its own. For example,
                // five stored characters and a new capacity of three leave the first three.
                if (_inputCapacity < CharacterCount && !_charBoxesChanging && _characters != null && _characters != string.Empty)
                {
                    valueChanged = true;
                    _characters = _characters.Substring(0, _inputCapacity);
                }
                // _textCache was stored by ProcessCharBoxesChanging, so this compares with the
                // text from before the box change began.
                if (NeedRaiseTextChanging && _textCache != Text)
                {
                    string oldText = Text;
                    string charsTemp = _characters;
                    // The args take Text as read after trimming. While handlers run, the field is
                    // set back to its untrimmed value, and the trimmed value is restored right
                    // after the event.
                    TextChangingEventArgs e2 = new TextChangingEventArgs(false, oldText);
                    _characters = tmp;
                    OnTextChanging(e2);
                    _characters = charsTemp;
                }
                // A selection that now points past the last box is collapsed to position 0 before
                // the events are raised.
                if (_selectionStart > CharBoxes.Count || _selectionEnd > CharBoxes.Count)
                {
                    SelectWithStartEnd(0, 0);
                }
                if (_textCache != Text)
                {
                    RaiseTextChanged(EventArgs.Empty);
                }
                if (valueChanged)
                {
                    RaiseValueChanged(EventArgs.Empty);
                }
                // Every box is re-laid out before the editor itself, because a reset may have
                // replaced any of them.
                foreach (CharBox c in CharBoxes)
                {
                    c.InnerView.PerformLayout();
                }
                PerformLayout();
                // The selection, undo history, recommended value and caret are all rebuilt after
                // layout, since they depend on the new box positions.
                SelectDefault();
                ClearUndo();
                UpdateRecommendedValue();
                RefreshCaret();
                Refresh();
            }
            // Raised on both branches, so any box change lets the host size itself again.
            RaisePreferredSizeChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Each handled property returns early after its own refresh work. "AllowSpace" falls
        /// through when the text is unchanged, and "Padding" breaks; neither does anything more
        /// after the switch.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LogicalSize":
                    ProcessLogicalSizeChanged();
                    return;
                case "BorderStyle":
                    {
                        PerformLayout();
                        RaisePreferredSizeChanged(EventArgs.Empty);
                    }
                    return;
                case "HideSelection":
                    Refresh();
                    return;
                case "AllowSpace":
                    // A change to AllowSpace only needs a new selection when the current Text
                    // differs from the cached text.
                    if (_textCache != Text)
                    {
                        SelectDefault();
                        Refresh();
                        return;
                    }
                    break;
                case "InputDirection":
                    SelectDefault();
                    Refresh();
                    RefreshCaret();
                    return;
                case "ReadOnly":
                    // The method name is spelled this way where it is declared below, so calls
                    // must use the same spelling.
                    RasieReadOnlyChanged(EventArgs.Empty);
                    return;
                case "CharBoxAlign":
                    {
                        PerformLayout();
                        Refresh();
                        RefreshCaret();
                    }
                    return;
                // Value, Text and Format changes raise both TextChanged and ValueChanged, then
                // drop the undo history, because earlier undo steps no longer match the content.
                case "Value":
                case "Text":
                case "Format":
                    {
                        RaiseTextChanged(EventArgs.Empty);
                        RaiseValueChanged(EventArgs.Empty);
                        ClearUndo();
                        SelectDefault();
                        RefreshCaret();
                        Refresh();
                        return;
                    }
                case "InsertMode":
                    // The event argument is the inverse of InsertMode, which is the overwrite
                    // state that ITextEditor.OverWrite also reports.
                    RaiseEditStatusChanged(new EditStatusChangedEventArgs(!InsertMode));
                    RefreshCaret();
                    return;
                case "CharBoxSpacing":
                    {
                        PerformLayout();
                        RaisePreferredSizeChanged(EventArgs.Empty);
                        ScrollToCaret();
                        Refresh();
                    }
                    return;
                case "Font":
                    // Only boxes whose InternalFont is null are re-laid out, since the editor font
                    // change reaches only those boxes.
                    foreach (CharBox box in CharBoxes)
                        if (box.InternalFont == null)
                            box.InnerView.PerformLayout();
                    // The scroll offset is reset to the origin before layout; ScrollToCaret then
                    // brings the caret back into view under the new sizes.
                    ViewPortOffset = Point.Empty;

                    PerformLayout();
                    ScrollToCaret();
                    RaisePreferredSizeChanged(EventArgs.Empty);
                    return;
                case "Padding":
                    PerformLayout();
                    Refresh();
                    RaisePreferredSizeChanged(EventArgs.Empty);
                    break;
            }
        }

        /// <summary>
        /// Opens a box-collection change. It caches Text for the comparison in
        /// ProcessCharBoxesChanged and sets the flag that stops the reset handler from trimming
        /// characters in the meantime.
        /// </summary>
        internal void ProcessCharBoxesChanging()
        {
            _textCache = Text;
            _charBoxesChanging = true;
        }

        /// <summary>
        /// Closes a change opened by ProcessCharBoxesChanging. It trims the characters to the new
        /// capacity; for example, "ABCDE" with a capacity of 3 becomes "ABC" and raises
        /// ValueChanged. TextChanged is raised only if Text differs from the cached text.
        /// </summary>
        internal void ProcessCharBoxesChanged()
        {
            _charBoxesChanging = false;
            _inputCapacity = GetInputBoxCount();

            bool valueChanged = false;
            if (_characters.Length > InputCapacity)
            {
                _characters = _characters.Substring(0, InputCapacity);
                valueChanged = true;
            }
            // The fields are written directly instead of through SelectWithStartEnd; SelectDefault
            // below sets the final selection anyway.
            if (_selectionStart > CharBoxes.Count || _selectionEnd > CharBoxes.Count)
            {
                _selectionStart = _selectionEnd = 0;
            }
            if (_textCache != Text)
            {
                RaiseTextChanged(EventArgs.Empty);
            }
            if (valueChanged)
            {
                RaiseValueChanged(EventArgs.Empty);
            }
            PerformLayout();
            SelectDefault();
            ClearUndo();
            RefreshCaret();
            Refresh();
        }

        protected virtual void ProcessLogicalSizeChanged()
        {
            OnPreferredSizeChanged(EventArgs.Empty);
            Refresh();
        }


        /// <summary>
        /// Returns true when the editor should consume the character. Character 27 is treated the
        /// same way as Keys.Escape in IsInputKey, so a form's CancelButton can take it.
        /// </summary>
        public bool IsInputChar(char charCode)
        {
            if (charCode == (char)27)
            {
                System.Windows.Forms.Control host = Container as System.Windows.Forms.Control;
                if (host != null)
                {
                    Form form = host.TopLevelControl as Form;
                    if (form != null)
                        return form.CancelButton == null;
                }
                return true;
            }
            // Enter characters with no modifier or with Shift only are left to the form's
            // AcceptButton when one exists. Other modifier combinations go on to the checks below.
            if (charCode == '\r' || charCode == '\n')
            {
                if (Container.Keyboard.Modifiers == Keys.None || Container.Keyboard.Modifiers == Keys.Shift)
                {
                    System.Windows.Forms.Control host = Container as System.Windows.Forms.Control;
                    if (host != null)
                    {
                        Form form = host.TopLevelControl as Form;
                        if (form != null)
                            return form.AcceptButton == null;
                    }
                    return true;
                }
            }
            // Ctrl+Tab as a character is refused, and the exit key and exit flag are recorded for
            // OnExit to report when focus leaves.
            if (charCode == '\t' && Container.Keyboard.Modifiers == Keys.Control)
            {
                _exitKey = Container.Keyboard.Modifiers == Keys.Shift ? ExitKeys.ShiftTab : ExitKeys.Tab;
                _lostFocusByExitKeys = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called for each key before it is processed, so the exit flag from any earlier Tab is
        /// cleared first. Enter is never an input key here.
        /// </summary>
        public bool IsInputKey(Keys keyData)
        {
            _lostFocusByExitKeys = false;
            Keys keyCode = keyData & Keys.KeyCode;
            if (keyCode == Keys.Enter)
                return false;
            if (keyCode == Keys.Tab)
            {
                Keys modifiers = keyData & Keys.Modifiers;
                // Alt+Tab and Ctrl+Tab are left to the system. A plain Tab or Shift+Tab is
                // consumed, but it is marked as an exit key so that NotifyLeave can raise KeyExit
                // with Tab or ShiftTab.
                if ((modifiers & Keys.Alt) == Keys.Alt)
                    return false;
                if ((modifiers & Keys.Control) != Keys.Control)
                {
                    _lostFocusByExitKeys = true;
                    _exitKey = (modifiers & Keys.Shift) == Keys.Shift ? ExitKeys.ShiftTab : ExitKeys.Tab;
                    return true;
                }
                return false;
            }
            // Escape is consumed only when the hosting form has no CancelButton, or when the
            // editor is not hosted in a form at all.
            if (keyCode == Keys.Escape)
            {
                System.Windows.Forms.Control host = Container as System.Windows.Forms.Control;
                if (host != null)
                {
                    Form form = host.TopLevelControl as Form;
                    if (form != null)
                        return form.CancelButton == null;
                }
                return true;
            }
            return true;
        }

         internal partial class CharKeyCommand : ICharMaskCommand
        {
            private string _textElement = string.Empty;
            public CharKeyCommand(string textElement)
            {
                _textElement = textElement;
            }

            public virtual bool Execute(CharMaskEditor editor)
            {
                // Nothing happens for an empty element, and no event is raised.
                if (string.IsNullOrEmpty(_textElement))
                    return false;
                InternalInvalidInputEventArgs e = new InternalInvalidInputEventArgs();

                // Any combination containing Alt is rejected, except exactly Ctrl+Alt. Exactly
                // Shift+Ctrl is also rejected. This keeps shortcut chords from typing text.
                if (((editor.Container.Keyboard.Modifiers & Keys.Alt) != 0 &&
                       editor.Container.Keyboard.Modifiers != (Keys.Control | Keys.Alt))
                    || (editor.Container.Keyboard.Modifiers == (Keys.Shift | Keys.Control)))
                    return false;
                if (editor.ReadOnly)
                    return false;

                string chars = string.Empty;
                // Only the first character is tested as a space, and IsSpace may replace it
                // through the ref parameter before the AllowSpace rules below are checked.
                char adjustedChar = _textElement[0];

                if (editor.IsSpace(ref adjustedChar))
                {
                    if (editor.AllowSpace == AllowSpace.DoesNotAllow)
                    {
                        e.InvalidStatus |= InvalidStatus.InvalidFormat;
                        OnInvalidInput(editor, e);
                        return false;
                    }
                    else if (editor.AllowSpace == AllowSpace.Narrow)
                    {
                        // In Narrow mode this one specific space code is rejected. In Wide mode
                        // the ASCII space is rejected instead.
                        if (adjustedChar == (char)12288)
                        {
                            e.InvalidStatus |= InvalidStatus.InvalidFormat;
                            OnInvalidInput(editor, e);
                            return false;
                        }
                    }
                    else if ((editor.AllowSpace == AllowSpace.Wide) && (adjustedChar == ' '))
                    {
                        e.InvalidStatus |= InvalidStatus.InvalidFormat;
                        OnInvalidInput(editor, e);
                        return false;
                    }
                    chars = new string(adjustedChar, 1);
                }
                else
                {
                    chars = _textElement;
                    StringBuilder sb = new StringBuilder();
                    // The increment leaves i unchanged, so the loop moves forward only when
                    // Filter.Check advances i through its ref parameter. Each accepted piece is
                    // appended to the result.
                    for (int i = 0; i < chars.Length; i--, i++)
                    {
                        int count;
                        string text = editor.Filter.Check(chars, ref i, out count);
                        if (string.IsNullOrEmpty(text))
                        {
                            e.InvalidStatus |= InvalidStatus.InvalidFormat;
                            OnInvalidInput(editor, e);
                            if (chars.Length > 1)
                            {
                                // When the element starts with a half-width katakana followed by
                                // one of two specific marks, and i - count is still inside the
                                // element, filtering continues instead of returning.
                                if (Framework.Spread.InputMan.CellType.CharHelper.IsKatakana(chars[0]) && !Framework.Spread.InputMan.CellType.CharHelper.IsFullWidth(chars[0]))
                                {
                                    if (chars[1] == (char)0xff9e || chars[1] == (char)0xFF9F)
                                    {
                                        if (i - count < chars.Length)
                                            continue;
                                        return false;
                                    }
                                }
                            }
                            // Once a rejected piece has consumed the rest of the element, the
                            // whole keystroke fails.
                            if (i >= chars.Length)
                                return false;
                            continue;
                        }
                        sb.Append(text);
                    }
                    chars = sb.ToString();
                }

                // firstIndex and lastIndex put the selection in ascending order, whichever
                // direction it was made in.
                int firstIndex = editor.SelectionStart > editor.SelectionEnd ? editor.SelectionEnd : editor.SelectionStart;
                int lastIndex = editor.SelectionStart > editor.SelectionEnd ? editor.SelectionStart : editor.SelectionEnd;
                // In overwrite mode the selection positions are mapped to input positions, so that
                // a collapsed caret still replaces one character.
                if (!editor.InsertMode)
                {
                    MappingOption mo = editor.InputDirection == CharMaskInputDirection.LeftToRight ? MappingOption.Left : MappingOption.Right;
                    // For right-to-left input, a caret past the position of the last typed
                    // character maps with the left option instead of the right one.
                    if (editor.InputDirection == CharMaskInputDirection.RightToLeft && !editor.InsertMode)
                    {
                        if (editor.SelectionEnd > NavigateCommand.InputPositionToSelectionPosition(editor, editor.CharacterCount, MappingOption.Right))
                            mo = MappingOption.Left;
                        else
                            mo = MappingOption.Right;
                    }
                    int firstInputIndex = NavigateCommand.SelectionPositionToInputPosition(editor, firstIndex, mo);
                    if (editor.InputDirection == CharMaskInputDirection.RightToLeft && firstIndex <= NavigateCommand.GetFirstCaretPosition(editor))
                        firstInputIndex = 0;
                    string replacedChars = editor.GetChars(firstInputIndex, NavigateCommand.SelectionPositionToInputPosition(editor, lastIndex, mo));
                    // An input index outside 0 to InputCapacity cannot be written to, so the
                    // keystroke is dropped.
                    if (firstInputIndex < 0 || firstInputIndex > editor.InputCapacity)
                        return false;

                    int newFirstIndex = NavigateCommand.InputPositionToSelectionPosition(editor, firstInputIndex, mo);
                    // An empty replaced range means the caret sits between characters. The range
                    // then becomes one box from the mapped position, or two boxes when
                    // Segments.IsHalfWidthVoicedKatakana accepts the filtered text. For example, a
                    // caret mapped to 4 gives the range 4 to 5.
                    if (replacedChars.Length == 0)
                    {
                        firstIndex = newFirstIndex;
                        lastIndex = firstIndex + 1;
                        if (GrapeCity.Win.Text.Segments.IsHalfWidthVoicedKatakana(chars))
                            lastIndex++;
                    }
                }

                UpdateTextCommand utc = new UpdateTextCommand(firstIndex, lastIndex, chars);
                bool result = utc.Execute(editor);
                // One past the highest input box index, which the exit test below compares with
                // SelectionEnd.
                int lastInputBoxIndex = GetLastInputBoxIndex(editor) + 1;
                if (editor.ExitOnLastChar)
                {
                    // KeyExit with CharInput fires only when the value is full, the selection end
                    // has reached the last input box, and the selection start is not on that box
                    // itself.
                    if (editor.ValueIsFull && editor.SelectionEnd >= lastInputBoxIndex && editor.SelectionStart != lastInputBoxIndex - 1)
                    {
                        if (editor.InputDirection == CharMaskInputDirection.LeftToRight)
                        {
                            if (firstIndex < lastInputBoxIndex)
                                editor.RaiseKeyExit(new KeyExitEventArgs(ExitKeys.CharInput));
                        }
                        else if (result || editor.GetCharBoxesText(firstIndex, lastIndex).Length > 0 && firstIndex - 1 < lastInputBoxIndex)
                            editor.RaiseKeyExit(new KeyExitEventArgs(ExitKeys.CharInput));
                    }
                    return result;
                }
                return false;
            }

            /// <summary>
            /// Scans from the end for the highest box with Inputable set. For example, input boxes
            /// 0 to 4 followed by one literal box give 4. It returns 0 when there are no input
            /// boxes.
            /// </summary>
            private int GetLastInputBoxIndex(CharMaskEditor editor)
            {
                int result = 0;
                for (int i = editor.CharBoxes.Count - 1; i >= 0; i--)
                    if (editor.CharBoxes[i].Inputable)
                    {
                        result = i;
                        break;
                    }
                return result;
            }

            /// <summary>
            /// Only the invalid status flags from the internal args are passed on to the public
            /// InvalidInput event.
            /// </summary>
            protected virtual void OnInvalidInput(CharMaskEditor editor, InternalInvalidInputEventArgs iiie)
            {
                editor.RaiseInvalidInput(new InvalidInputEventArgs(iiie.InvalidStatus));
            }
        }

        internal partial class PasteKeyCommand : ICharMaskCommand
        {
            private object _clipContent;
            /// <summary>
            /// The parameterless constructor reads the clipboard's string data when the command is
            /// built, not when it runs.
            /// </summary>
            public PasteKeyCommand()
                : this(Clipboard.GetData(DataFormats.StringFormat))
            {
            }

            public PasteKeyCommand(object value)
            {
                _clipContent = value;
            }

            public object Value
            {
                get { return _clipContent; }
            }
        }

        public event EventHandler BeforeEditing;
        public event EventHandler AfterEditing;

        /// <summary>
        /// Clearing goes through ClearCommand, so it follows the same path as the other editing
        /// commands.
        /// </summary>
        protected virtual void OnClear()
        {
            ClearCommand cc = new ClearCommand();
            cc.Execute(this);
        }

        protected virtual void OnBeforeEditing(EventArgs e)
        {
            // With HighlightText set, all text is selected on entry, and the flag that stops a
            // following mouse action from changing that selection is set.
            if (HighlightText)
            {
                SelectAll();
                _ceaseMouseSelection = true;
            }
            if (BeforeEditing != null)
                BeforeEditing(this, e);
        }

        protected virtual void OnAfterEditing(EventArgs e)
        {
            if (AfterEditing != null)
                AfterEditing(this, e);
        }

        #region IEditor Members
        public bool IsEditing
        {
            get { return _isEditing; }
        }

        /// <summary>
        /// The _isEditing guard makes repeated enter notifications raise BeforeEditing only once
        /// until the next leave.
        /// </summary>
        public void NotifyEnter()
        {
            if (!_isEditing)
            {
                _isEditing = true;
                OnBeforeEditing(EventArgs.Empty);
            }
        }

        /// <summary>
        /// On leave, AfterEditing is raised before OnExit, so the KeyExit event comes after
        /// AfterEditing.
        /// </summary>
        public void NotifyLeave()
        {
            if (_isEditing)
            {
                _isEditing = false;
                OnAfterEditing(EventArgs.Empty);
                OnExit();
            }
        }
        #endregion //IEditor Members

        protected virtual void OnExit()
        {
            // KeyExit is raised only when IsInputChar or IsInputKey recorded an exit key, and the
            // flag is cleared so the next leave does not report it again.
            if (_lostFocusByExitKeys)
            {
                RaiseKeyExit(new KeyExitEventArgs(_exitKey));
                _lostFocusByExitKeys = false;
            }
        }

        internal void RaisePreferredSizeChanged(EventArgs e)
        {
            OnPreferredSizeChanged(e);
        }

        /// <summary>
        /// Raised when the size the editor's boxes take changed (GcCharMask sizes itself again on it).
        /// </summary>
        public event EventHandler PreferredSizeChanged;

        protected override void OnPreferredSizeChanged(EventArgs e)
        {
            // The base notification runs before the public event is raised.
            base.OnPreferredSizeChanged(e);
            if (PreferredSizeChanged != null)
                PreferredSizeChanged(this, e);
        }

        /// <summary>
        /// Drops the cursor set on the editor, so it shows its default I-beam again.
        /// </summary>
        public void ResetCursor()
        {
            Cursor = null;
        }

        internal void RaiseTripleClick(EventArgs e)
        {
            if (TripleClick != null)
                TripleClick(this, e);
        }

        public event EventHandler TripleClick;

        internal void RaiseInvalidInput(InvalidInputEventArgs e)
        {
            if(InvalidInput!=null)
                InvalidInput(this, e);
        }

        public event EventHandler InvalidInput;

        internal void RaiseKeyExit(KeyExitEventArgs e)
        {
            if (KeyExit != null)
                KeyExit(this, e);
        }

        public event KeyExitEventHandler KeyExit;

        /// <summary>
        /// Both this method and RaiseTextChanged stay silent while _inSetRecommendedValue is set,
        /// so changes made while setting the recommended value produce no ValueChanged or
        /// TextChanged.
        /// </summary>
        internal void RaiseValueChanged(EventArgs e)
        {
            if (_inSetRecommendedValue)
            {
                return;
            }

            if(ValueChanged!=null)
                ValueChanged(this, e);
        }

        public event EventHandler ValueChanged;

        internal void RaiseTextChanged(EventArgs e)
        {
            if (_inSetRecommendedValue)
            {
                return;
            }

            OnTextChanged(e);
        }

        internal void RaiseEditStatusChanged(EditStatusChangedEventArgs e)
        {
            if(EditStatusChanged!=null)
                EditStatusChanged(this, e);
        }

        public event EventHandler<EditStatusChangedEventArgs> EditStatusChanged;

        internal void RaiseModifiedChanged(EventArgs e)
        {
            if(ModifiedChanged!=null)
                ModifiedChanged(this, e);
        }

        public event EventHandler ModifiedChanged;

        internal void RasieReadOnlyChanged(EventArgs e)
        {
            if(ReadOnlyChanged!=null)
                ReadOnlyChanged(this, e);
        }

        public event EventHandler ReadOnlyChanged;

        #region ITextEditor Members

        ContentAlignment ITextEditor.ContentAlignment
        {
            get
            {
                // The interface's ContentAlignment is mapped straight onto CharBoxAlign, so
                // setting it goes through the "CharBoxAlign" branch of OnPropertyChanged.
                return CharBoxAlign;
            }
            set
            {
                CharBoxAlign = value;
            }
        }

        bool ITextEditor.CanUndo
        {
            get { return CanUndo(); }
        }

        bool ITextEditor.NeedRaiseTextChangingEvent
        {
            get { return _needRaiseTextChangingEvent; }
            set { _needRaiseTextChangingEvent = value; }
        }

        bool ITextEditor.OverWrite
        {
            get { return !InsertMode; }
        }

        string ITextEditor.SelectedText
        {
            get
            {
                return SelectionText;
            }
            set
            {
                SelectionText = value;
            }
        }

        int ITextEditor.SelectionStart
        {
            get { return GetSelectionStart(); }
            set { SetSelectionStart(value); }
        }

        int ITextEditor.SelectionLength
        {
            // The length counts the characters that GetCharBoxesText returns between
            // SelectionStart and SelectionEnd, not the number of boxes in that range.
            get { return GetCharBoxesText(SelectionStart, SelectionEnd).Length; }
            set
            {
                // The setter keeps the current start and moves the end by value from it. For
                // example, a start of 2 and a length of 3 select positions 2 to 5.
                int start = GetSelectionStart();
                SetSelectionStart(start);
                SetSelectionEnd(start + value);
            }
        }


        /// <summary>
        /// Collapses the selection to the position given by Text.Length, then writes the text
        /// through SelectedText. If that throws for any reason, Value is restored to what it was
        /// before the call.
        /// </summary>
        public void AppendText(string text)
        {
            ITextEditor baseEditor = this;
            string oldText = Value;
            baseEditor.SelectionStart = Text.Length;
            baseEditor.SelectionLength = 0;
            try
            {
                baseEditor.SelectedText = text;
            }
            catch
            {
                Value = oldText;
            }
        }

        void ITextEditor.Undo()
        {
            PerformUndo();
        }

        #endregion //ITextEditor Members
        #region IValidate Members

        public void NotifyValidating()
        {
        }

        public void NotifyValidated()
        {
        }
        #endregion //IValidate Members


        #region ITextControl Members
        public event TextChangingEventHandler TextChanging;

        /// <summary>
        /// _inTextChangingEvent stays set while TextChanging handlers run. It is cleared only when
        /// they return normally.
        /// </summary>
        protected virtual void OnTextChanging(TextChangingEventArgs e)
        {
            _inTextChangingEvent = true;
            if (TextChanging != null)
            {
                TextChanging(this, e);
            }
            _inTextChangingEvent = false;
        }

        public virtual void NotifyTextChanging(TextChangingEventArgs e)
        {
            // Like the other raise methods, this stays silent while the recommended value is being
            // set.
            if (_inSetRecommendedValue)
            {
                return;
            }
            OnTextChanging(e);
        }
        #endregion


        public CrLfMode AcceptsCrLf
        {
            get { return _acceptsCrLf; }
            set { _acceptsCrLf = value; }
        }

        /// <summary>
        /// The copied text is the selection after the CR/LF conversion that AcceptsCrLf selects.
        /// </summary>
        protected virtual string GetCopiedText()
        {
            string value = SelectionText;
            return EditorView.UpdateCrLfString(value, AcceptsCrLf);
        }

        /// <summary>
        /// Calls ToString on value, so callers must pass non-null data, such as
        /// PasteKeyCommand.Value.
        /// </summary>
        protected virtual string GetPastedText(object value)
        {
            return EditorView.UpdateCrLfString(value.ToString(), AcceptsCrLf);
        }

        /// <summary>
        /// The package is created on first access, and the three event handlers are attached only
        /// then. Later accesses reuse the same instance, so the handlers are never attached twice.
        /// </summary>
        private TouchSelectionGripperPackage TouchSelectionGrippers
        {
            get
            {
                if (_touchSelectionGripperPackage == null)
                {
                    _touchSelectionGripperPackage = new TouchSelectionGripperPackage(this, SwapSelectionStartAndEnd, MoveTouchSelectionGripper, GetSelectionCaretLocation, GetSelectionOtherEndLocation);
                    _touchSelectionGripperPackage.PointerDown += new EventHandler<Platform.PointerEventArgsEx>(_touchSelectionGripperPackage_PointerDown);
                    _touchSelectionGripperPackage.PointerUp += new EventHandler<Platform.PointerEventArgsEx>(_touchSelectionGripperPackage_PointerUp);
                    _touchSelectionGripperPackage.UpdateSelection += new EventHandler<TouchSelectionGripperHolder.LocationChangedEventArgs>(_touchSelectionGripperPackage_UpdateSelection);
                }
                return _touchSelectionGripperPackage;
            }
        }

        public bool ShowGrippers
        {
            get { return TouchSelectionGrippers.ShowGrippers; }
            set { TouchSelectionGrippers.ShowGrippers = value; }
        }

        public bool CanShowSelectionGripper
        {
            get { return TouchSelectionGrippers.CanShowSelectionGripper; }
        }

        public void ShowSelectionGripper()
        {
            TouchSelectionGrippers.ShowSelectionGripper();
        }

        public void HideSelectionGripper()
        {
            TouchSelectionGrippers.HideSelectionGripper();
        }

        /// <summary>
        /// The caret gripper moves the selection end and keeps the start; the other gripper moves
        /// the start and keeps the end. Either way the change goes through MouseDragCommand.
        /// </summary>
        private void MoveTouchSelectionGripper(bool isCaretGripper, TouchSelectionGripperHolder.LocationChangedEventArgs e)
        {
            MouseDragCommand command = null;
            if (isCaretGripper)
            {
                command = ProcessMoveSelectionCaretGripper(e);
            }
            else
            {
                command = ProcessMoveSelectionOtherEndGripper(e);
            }
            if (command != null)
            {
                command.Execute(this);
            }
        }

        private MouseDragCommand ProcessMoveSelectionCaretGripper(TouchSelectionGripperHolder.LocationChangedEventArgs e)
        {
            int charIndex = ScreenPointToCharIndex(e.NewLocation);
            MouseDragCommand command = new MouseDragCommand(SelectionStart, charIndex);
            return command;
        }

        private MouseDragCommand ProcessMoveSelectionOtherEndGripper(TouchSelectionGripperHolder.LocationChangedEventArgs e)
        {
            int charIndex = ScreenPointToCharIndex(e.NewLocation);
            MouseDragCommand command = new MouseDragCommand(charIndex, SelectionEnd);
            return command;
        }

        /// <summary>
        /// Converts in three steps: screen point to the container's client point, client point to
        /// the visual point, and visual point to the selection position. Container is cast to a
        /// WinForms Control for the first step.
        /// </summary>
        private int ScreenPointToCharIndex(Point screenPoint)
        {
            Point clientP = (Container as System.Windows.Forms.Control).PointToClient(screenPoint);
            Point contentP = PointContainerToVisual(clientP);
            int selectionP = PointToSelectionPosition(contentP);
            return selectionP;
        }

        private Point GetSelectionCaretLocation(out bool isSelectionPositionInClientView)
        {
            // A caret is placed on the left edge of a box for left-to-right input and on the right
            // edge for right-to-left input. The first and last caret positions always use the left
            // and right edges. A forward selection puts the caret gripper on the right edge.
            bool atCharBoxLeft = true;
            if (SelectionEnd == SelectionStart)
            {
                // caret;
                if (InputDirection == CharMaskInputDirection.RightToLeft)
                {
                    atCharBoxLeft = !atCharBoxLeft;
                }
                if (SelectionEnd == NavigateCommand.GetFirstCaretPosition(this))
                {
                    atCharBoxLeft = true;
                }
                else if (SelectionEnd == NavigateCommand.GetLastCaretPosition(this))
                {
                    atCharBoxLeft = false;
                }
            }
            else if (SelectionEnd > SelectionStart)
            {
                atCharBoxLeft = false;
            }
            Point gripperLocation = GetSelectionGripperLocation(SelectionEnd, atCharBoxLeft, out isSelectionPositionInClientView);
            return gripperLocation;
        }

        private Point GetSelectionOtherEndLocation(out bool isSelectionPositionInClientView)
        {
            // The other end's gripper sits on the left edge, except in a backward selection, where
            // it sits on the right edge.
            bool atCharBoxLeft = true;
            if (SelectionStart > SelectionEnd)
            {
                atCharBoxLeft = false;
            }
            Point gripperLocation = GetSelectionGripperLocation(SelectionStart, atCharBoxLeft, out isSelectionPositionInClientView);
            return gripperLocation;
        }

        private Point GetSelectionGripperLocation(int selectionIndex, bool atCharBoxLeft, out bool isSelectionPositionInClientView)
        {
            MappingOption atCharBoxLeftMappingOption = atCharBoxLeft ? MappingOption.Left : MappingOption.Right;
            // The gripper's edge is taken from the box content area. For example, box bounds with
            // X 10 and width 20, a left border 1 wide and left padding of 2 give a content X of
            // 13.
            int charBoxIndex = SelectionPositionToCharBoxIndex(selectionIndex, atCharBoxLeftMappingOption);
            Rectangle charBoxBounds = GetCharBoxBounds(charBoxIndex);
            if (charBoxIndex >= 0 && charBoxIndex < CharBoxes.Count)
            {
                CharBoxBorder border = CharBoxes[charBoxIndex].Border;
                Padding padding = CharBoxes[charBoxIndex].Padding;
                int pushDownLeft = border.Left.LineWidth + padding.Left;
                int pushDownRight = border.Right.LineWidth + padding.Right;
                int pushDownTop = border.Top.LineWidth + padding.Top;
                int pushDownBottom = border.Bottom.LineWidth + padding.Bottom;

                charBoxBounds.X += pushDownLeft;
                charBoxBounds.Width -= pushDownLeft + pushDownRight;
                charBoxBounds.Y += pushDownTop;
                charBoxBounds.Height -= pushDownTop + pushDownBottom;
            }
            Size gripperSize = TouchSelectionGrippers.GripperSize;
            Point gripperLocation = new Point(
                (atCharBoxLeft ? charBoxBounds.Left : charBoxBounds.Right) - gripperSize.Width / 2,
                charBoxBounds.Bottom);
            // The position counts as visible when a one-pixel-wide strip along the chosen edge
            // overlaps the client area.
            Rectangle selectionPositionViewIndicator = new Rectangle(
                new Point(atCharBoxLeft ? charBoxBounds.Left : charBoxBounds.Right, charBoxBounds.Top),
                new Size(1, charBoxBounds.Height));
            isSelectionPositionInClientView = ClientRectangle.IntersectsWith(selectionPositionViewIndicator);
            return gripperLocation;
        }

        /// <summary>
        /// Reverses the selection's direction without changing the range it covers.
        /// </summary>
        private void SwapSelectionStartAndEnd()
        {
            MouseDragCommand command = new MouseDragCommand(SelectionEnd, SelectionStart);
            command.Execute(this);
        }


        /// <summary>
        /// Indicate whether to show TouchToolBar or not.
        /// </summary>
        public TouchToolBarDisplayOptions ShowTouchToolBar
        {
            get { return _showTouchToolBar; }
            set { _showTouchToolBar = value; }
        }

        public TouchToolBar TouchToolBar
        {
            get
            {
                if (_touchToolBar == null)
                {
                    _touchToolBar = CreateTouchToolBar();
                }
                return _touchToolBar;
            }
            set
            {
                _touchToolBar = value;
            }
        }

        /// <summary>
        /// The default toolbar is built for Container; a subclass can override this to supply its
        /// own.
        /// </summary>
        protected virtual TouchToolBar CreateTouchToolBar()
        {
            return Core.TouchToolBarHelper.CreateDefaultTouchToolBarForEditBase(Container);
        }

        /// <summary>
        /// A tap can show the toolbar only in an enabled, focused EditBase container whose last
        /// input came from a touch device, and only while ShowTouchToolBar is not None.
        /// </summary>
        private bool CanShowTouchToolBarWhenTap()
        {
            EditBase container = Container as EditBase;
            if (container == null)
            {
                return false;
            }
            if (!container.Enabled
                || !container.Focused
                || container.DeviceType != GrapeCity.Win.MultiTouch.User32.MessageDeviceType.Touch
                || ShowTouchToolBar == TouchToolBarDisplayOptions.None)
            {
                return false;
            }
            return true;
        }

        private bool CanShowTouchToolBarWhenTap(int position)
        {
            if (!CanShowTouchToolBarWhenTap())
            {
                return false;
            }
            // The tapped position must fall inside the ordered selection, with the end excluded,
            // so a collapsed caret never qualifies.
            int selectionStart = Math.Min(SelectionStart, SelectionEnd);
            int selectionEnd = Math.Max(SelectionStart, SelectionEnd);
            if (selectionStart <= position && position < selectionEnd)
            {
                return true;
            }
            return false;
        }

        protected virtual bool CanProcessPreviewContextMenuPopupInBase(Framework.Spread.InputMan.CellType.Views.Windows.ContextMenuPopupEventArgs e, Framework.Spread.InputMan.CellType.Views.ElementMessageContext context)
        {
            // With the PressAndHold flag, press-and-hold shows the toolbar instead of a context
            // menu and marks both the event and the context handled. Returning false tells the
            // caller not to continue with the base processing.
            if (CanShowTouchToolBarWhenTap()
                && (ShowTouchToolBar & TouchToolBarDisplayOptions.PressAndHold) == TouchToolBarDisplayOptions.PressAndHold
                && TouchToolBar != null)
            {
                Core.TouchToolBarHelper.ShowTouchToolBarInSuitablePosition(e.Location, TouchToolBar, TouchToolBar.OwnerControl);
                context.Handled = true;
                e.Handled = true;
                return false;
            }
            return true;
        }


        protected virtual void ProcessMouseLeftButtonClick(Point point)
        {
            int position = PointToSelectionPosition(point);
            bool executeTouchToolBar = false;
            // A tap inside the selection with the TapSelection flag shows the toolbar and leaves
            // the selection as it is. Any other click falls through to MouseDownCommand.
            if (CanShowTouchToolBarWhenTap(position)
                && (ShowTouchToolBar & TouchToolBarDisplayOptions.TapSelection) == TouchToolBarDisplayOptions.TapSelection)
            {
                executeTouchToolBar = true;
            }
            if (executeTouchToolBar)
            {
                Core.TouchToolBarHelper.ShowTouchToolBarInSuitablePosition(point, TouchToolBar, TouchToolBar.OwnerControl);
                return;
            }
            MouseDownCommand mdc = new MouseDownCommand(point);
            mdc.Execute(this);
        }


        private void _touchSelectionGripperPackage_PointerDown(object sender, Platform.PointerEventArgsEx e)
        {
            // Snapshots the selection when a gripper is pressed, so the release can tell whether
            // the drag changed anything.
            __selectionStart = SelectionStart;
            __selectionEnd = SelectionEnd;
            __isSelectionChanged = false;
        }

        private void _touchSelectionGripperPackage_PointerUp(object sender, Platform.PointerEventArgsEx e)
        {
            UpdateIsSelectionChangedStatus();
            // A gripper that is tapped without changing the selection shows the toolbar at the
            // release point when the TapGripper flag is set. The snapshot is then reset to -1.
            if (!__isSelectionChanged
                && (ShowTouchToolBar & TouchToolBarDisplayOptions.TapGripper) == TouchToolBarDisplayOptions.TapGripper)
            {
                Core.TouchToolBarHelper.ShowTouchToolBarInSuitablePosition(e.Position, TouchToolBar, e.TargetControl);
            }
            __selectionStart = -1;
            __selectionEnd = -1;
            __isSelectionChanged = false;
        }

        private void _touchSelectionGripperPackage_UpdateSelection(object sender, TouchSelectionGripperHolder.LocationChangedEventArgs e)
        {
            UpdateIsSelectionChangedStatus();
        }

        private void UpdateIsSelectionChangedStatus()
        {
            // Once a change has been seen, the flag stays true until the next release, even if the
            // gripper is dragged back to where it started.
            if (!__isSelectionChanged)
            {
                __isSelectionChanged = (__selectionStart != SelectionStart)
                                    || (__selectionEnd != SelectionEnd);
            }
        }
    }
}
