using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;
using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;

namespace GrapeCity.Win.Views
{
    using EditMode = GrapeCity.Win.Spread.InputMan.CellType.EditMode;

    /// <summary>
    /// The plain text editor of the input controls: it keeps the text, the selection and one step of undo, and applies
    /// the carriage-return and tab rules (UpdateCrLfString, UpdateStringWithTabCharMode) that the field and mask editors
    /// share.
    /// </summary>
    internal partial class EditorView : Control, ITextEditor, ITouchEditor, IAutoCompleteEditor
    {
        private int _selectionStart;
        private int _selectionLength;
        private string _undoText;
        private bool _readOnly;
        private bool _modified;
        private bool _hideSelection = true;
        private bool _exitOnLastChar;
        private bool _showContextMenu = true;
        private bool _needRaiseTextChangingEvent = true;
        private EditMode _editMode = EditMode.Insert;
        private ExitOnLeftRightKey _exitOnLeftRightKey = ExitOnLeftRightKey.None;
        private ContentAlignment _contentAlignment = ContentAlignment.MiddleLeft;
        private Color _disabledBackColor = SystemColors.Control;
        private Color _disabledForeColor = SystemColors.GrayText;
        private Color _readOnlyBackColor = Color.Empty;
        private Color _readOnlyForeColor = Color.Empty;
        private Color _activeBackColor = Color.Empty;
        private Color _activeForeColor = Color.Empty;
        private CrLfMode _acceptsCrLf = CrLfMode.NoControl;
        private TabCharMode _acceptsTabChar = TabCharMode.NoControl;
        private bool _showGrippers;
        private TouchToolBarDisplayOptions _showTouchToolBar;
        private TouchToolBar _touchToolBar;

        public event TextChangingEventHandler TextChanging;
        public event EventHandler<EditStatusChangedEventArgs> EditStatusChanged;
        public event EventHandler ModifiedChanged;
        public event EventHandler InvalidInput;
        public event KeyExitEventHandler KeyExit;
        public event EventHandler PreferredSizeChanged;
        public event EventHandler AutoCompleteKeyInput;

        /// <summary>
        /// Applies a carriage-return rule to a text: NoControl keeps the line breaks, Filter drops them, Cut keeps the text
        /// before the first one.
        /// </summary>
        internal static string UpdateCrLfString(string text, CrLfMode mode)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            switch (mode)
            {
                case CrLfMode.Filter:
                    return text.Replace("\r\n", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
                case CrLfMode.Cut:
                    int index = text.IndexOfAny(new[] { '\r', '\n' });
                    return index < 0 ? text : text.Substring(0, index);
                default:
                    return text;
            }
        }

        /// <summary>Applies a tab rule to a text: NoControl keeps the tabs, Filter drops them, Cut keeps the text before the first one.</summary>
        internal static string UpdateStringWithTabCharMode(string text, TabCharMode mode)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            switch (mode)
            {
                case TabCharMode.Filter:
                    return text.Replace("\t", string.Empty);
                case TabCharMode.Cut:
                    int index = text.IndexOf('\t');
                    return index < 0 ? text : text.Substring(0, index);
                default:
                    return text;
            }
        }

        public CrLfMode AcceptsCrLf
        {
            get { return _acceptsCrLf; }
            set { _acceptsCrLf = value; }
        }

        public TabCharMode AcceptsTabChar
        {
            get { return _acceptsTabChar; }
            set { _acceptsTabChar = value; }
        }

        public override string Text
        {
            get { return base.Text; }
            set { ReplaceText(LimitLength(FilterText(UpdateStringWithTabCharMode(UpdateCrLfString(value ?? string.Empty, _acceptsCrLf), _acceptsTabChar)), string.Empty), 0, 0); }
        }

        public Color DisabledBackColor { get { return _disabledBackColor; } set { _disabledBackColor = value; Invalidate(); } }
        public Color DisabledForeColor { get { return _disabledForeColor; } set { _disabledForeColor = value; Invalidate(); } }
        public Color ReadOnlyBackColor { get { return _readOnlyBackColor; } set { _readOnlyBackColor = value; Invalidate(); } }
        public Color ReadOnlyForeColor { get { return _readOnlyForeColor; } set { _readOnlyForeColor = value; Invalidate(); } }
        public Color ActiveBackColor { get { return _activeBackColor; } set { _activeBackColor = value; Invalidate(); } }
        public Color ActiveForeColor { get { return _activeForeColor; } set { _activeForeColor = value; Invalidate(); } }

        public ContentAlignment ContentAlignment
        {
            get { return _contentAlignment; }
            set { _contentAlignment = value; Invalidate(); }
        }

        public bool Modified
        {
            get { return _modified; }
            set
            {
                if (_modified == value)
                    return;
                _modified = value;
                ModifiedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; Invalidate(); }
        }

        public EditMode EditMode
        {
            get { return _editMode; }
            set
            {
                if (_editMode == value)
                    return;
                _editMode = value;
                EditStatusChanged?.Invoke(this, new EditStatusChangedEventArgs(OverWrite));
            }
        }

        public bool OverWrite
        {
            get { return _editMode == EditMode.Overwrite || _editMode == EditMode.FixedOverwrite; }
        }

        public bool HideSelection { get { return _hideSelection; } set { _hideSelection = value; Invalidate(); } }
        public bool ExitOnLastChar { get { return _exitOnLastChar; } set { _exitOnLastChar = value; } }
        public ExitOnLeftRightKey ExitOnLeftRightKey { get { return _exitOnLeftRightKey; } set { _exitOnLeftRightKey = value; } }
        public bool ShowContextMenu { get { return _showContextMenu; } set { _showContextMenu = value; } }
        public bool NeedRaiseTextChangingEvent { get { return _needRaiseTextChangingEvent; } set { _needRaiseTextChangingEvent = value; } }

        public bool CanUndo
        {
            get { return _undoText != null; }
        }

        public int SelectionStart
        {
            get { return _selectionStart; }
            set { Select(value, _selectionLength); }
        }

        public int SelectionLength
        {
            get { return _selectionLength; }
            set { Select(_selectionStart, value); }
        }

        public virtual string SelectedText
        {
            get { return Text.Substring(_selectionStart, _selectionLength); }
            set
            {
                if (_readOnly)
                    return;
                string text = FilterText(UpdateStringWithTabCharMode(UpdateCrLfString(value ?? string.Empty, _acceptsCrLf), _acceptsTabChar));
                string current = Text;
                text = LimitLength(text, current.Remove(_selectionStart, _selectionLength));
                ReplaceText(current.Substring(0, _selectionStart) + text + current.Substring(_selectionStart + _selectionLength), _selectionStart + text.Length, 0);
            }
        }

        /// <summary>The text that was typed, the same as Text for a plain editor.</summary>
        public string InputText
        {
            get { return Text; }
        }

        public int Length
        {
            get { return Text.Length; }
        }

        public bool AutoCompleteSupported
        {
            get { return false; }
        }

        public virtual void Select(int start, int length)
        {
            int textLength = Text.Length;
            start = Math.Max(0, Math.Min(start, textLength));
            length = Math.Max(0, Math.Min(length, textLength - start));
            _selectionStart = start;
            _selectionLength = length;
            Invalidate();
            UpdateCaret();
        }

        public virtual void SelectAll()
        {
            Select(0, Text.Length);
        }

        public virtual void Clear()
        {
            ReplaceText(string.Empty, 0, 0);
        }

        public virtual void AppendText(string text)
        {
            string appended = Text + LimitLength(FilterText(UpdateStringWithTabCharMode(UpdateCrLfString(text ?? string.Empty, _acceptsCrLf), _acceptsTabChar)), Text);
            ReplaceText(appended, appended.Length, 0);
        }

        public virtual void Copy()
        {
            if (_selectionLength > 0)
                Clipboard.SetText(SelectedText);
        }

        public virtual void Cut()
        {
            if (_readOnly || _selectionLength == 0)
                return;
            Copy();
            SelectedText = string.Empty;
        }

        public virtual void Paste()
        {
            if (_readOnly || !Clipboard.ContainsText())
                return;
            SelectedText = Clipboard.GetText();
        }

        public virtual void Undo()
        {
            if (_undoText == null)
                return;
            string text = _undoText;
            ReplaceText(text, text.Length, 0);
            _undoText = null;
        }

        public virtual void ClearUndo()
        {
            _undoText = null;
        }

        public void ScrollToCaret()
        {
            Invalidate();
        }

        public void SetText(string displayText)
        {
            SetText(displayText, false);
        }

        /// <summary>Sets the text as typed; a refused change raises InvalidInput when fireInvalidEvent is set.</summary>
        public void SetText(string displayText, bool fireInvalidEvent)
        {
            string text = LimitLength(FilterText(displayText ?? string.Empty), string.Empty);
            if (!ReplaceText(text, text.Length, 0) && fireInvalidEvent)
                InvalidInput?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyAutoCompleteComfirmInput()
        {
            OnAutoCompleteConfirmInput(EventArgs.Empty);
        }

        protected virtual void OnAutoCompleteConfirmInput(EventArgs e)
        {
            AutoCompleteKeyInput?.Invoke(this, e);
        }

        protected virtual void OnTextChanging(GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs e)
        {
            TextChanging?.Invoke(this, e);
        }

        public bool IsCaretAtInputTextEnd()
        {
            return _selectionStart + _selectionLength == Text.Length;
        }

        public AutoComplete CreateAutoCompleteSettings()
        {
            return new AutoComplete();
        }

        public int GetDropDownInitWidth()
        {
            return Width;
        }

        public void NotifyEnter()
        {
            UpdateEditingState(true, false);
            OnEditSessionChanged(true);
            Invalidate();
        }

        public void NotifyLeave()
        {
            UpdateEditingState(false, false);
            OnEditSessionChanged(false);
            Invalidate();
        }

        public void NotifyValidating()
        {
        }

        public virtual void NotifyValidated()
        {
            Modified = false;
        }

        public bool ShowGrippers { get { return _showGrippers; } set { _showGrippers = value; } }

        /// <summary>Selection grippers are shown for touch input only, when they are switched on and there is a selection.</summary>
        public bool CanShowSelectionGripper
        {
            get { return _showGrippers && _selectionLength > 0; }
        }

        public TouchToolBarDisplayOptions ShowTouchToolBar { get { return _showTouchToolBar; } set { _showTouchToolBar = value; } }
        public TouchToolBar TouchToolBar { get { return _touchToolBar; } set { _touchToolBar = value; } }

        public void HideSelectionGripper()
        {
            Invalidate();
        }

        public void ShowSelectionGripper()
        {
            Invalidate();
        }

        /// <summary>
        /// Replaces the whole text, asking TextChanging first; the old text becomes the undo step and the text counts as modified.
        /// Returns false when a handler cancelled the change.
        /// </summary>
        private bool ReplaceText(string text, int selectionStart, int selectionLength)
        {
            string old = base.Text;
            if (old == text)
                return true;
            if (_needRaiseTextChangingEvent)
            {
                GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs e = new GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs(false, text);
                OnTextChanging(e);
                if (e.Cancel)
                    return false;
            }
            _undoText = old;
            base.Text = text;
            Select(selectionStart, selectionLength);
            Modified = true;
            UpdateEditingState(_entered, true);
            return true;
        }
    }
}
