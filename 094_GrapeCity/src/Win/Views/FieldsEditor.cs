using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Text;
using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;

namespace GrapeCity.Win.Views
{
    using EditMode = GrapeCity.Win.Spread.InputMan.CellType.EditMode;
    using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;

    /// <summary>
    /// The text editor made of fields (the number, date/time, time span and mask editors). Its
    /// fields are child views laid out side by side in the inner area; each field owns one segment
    /// of the editor's segments, and every edit (typing, deleting, moving the caret, setting the
    /// text) runs as an action on those segments through the segments action executor. While the
    /// editor does not have the focus its display panel, if it has one, is shown over the fields.
    /// </summary>
    internal abstract class FieldsEditor : Control, ITextEditor, ITouchEditor
    {
        private FieldCollection _fields;
        private SegmentsActionExecutor _segmentsActionExecutor;
        private AlternateTextManager _alternateTextManager;
        private ViewCaret _caret;
        private bool _isEditing;
        private bool _readOnly;
        private bool _modified;
        private bool _hideSelection = true;
        private bool _exitOnLastChar;
        private bool _showContextMenu = true;
        private bool _autoConvert = true;
        private char _promptChar = '_';
        private EditMode _editMode = EditMode.Insert;
        private ExitOnLeftRightKey _exitOnLeftRightKey = ExitOnLeftRightKey.None;
        private ShowLiterals _showLiterals = ShowLiterals.Always;
        private TabAction _tabAction = TabAction.Control;
        private ClipContent _clipContent = ClipContent.IncludeLiterals;
        private CrLfMode _acceptsCrLf = CrLfMode.NoControl;
        private TabCharMode _acceptsTabChar = TabCharMode.NoControl;
        private ContentAlignment _contentAlignment = ContentAlignment.MiddleLeft;
        private Color _disabledBackColor = SystemColors.Control;
        private Color _disabledForeColor = SystemColors.GrayText;
        private Color _readOnlyBackColor = Color.Empty;
        private Color _readOnlyForeColor = Color.Empty;
        private Color _activeBackColor = Color.Empty;
        private Color _activeForeColor = Color.Empty;
        private bool _showGrippers;
        private TouchToolBarDisplayOptions _showTouchToolBar;
        /// <summary>State flags the editors keep while they change their own value (for example Flag12 while a spin or a pop-up result is being applied).</summary>
        internal GrapeCity.Framework.Spread.InputMan.CellType.FlagSet Attributes;
        private TouchToolBar _touchToolBar;
        private Field _defaultActiveField;
        private FieldDropDownAssistant _fieldDropDownAssistant;
        /// <summary>Places the IME composition window at the caret while the editor has the focus.</summary>
        internal ImeAssistant _imeAssistant;

        protected FieldsEditor()
        {
            SetStyle(Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles.Selectable, true);
            Padding = new Padding(1);
            _imeAssistant = new ImeAssistant(this);
            WireEvents();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnwireEvents();
                if (Container != null && Container.Ime != null)
                    _imeAssistant.Inactivate();
                if (_fieldDropDownAssistant != null)
                {
                    _fieldDropDownAssistant.Dispose();
                    _fieldDropDownAssistant = null;
                }
                if (_caret != null)
                {
                    _caret.Dispose();
                    _caret = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Events

        public event TextChangingEventHandler TextChanging;

        public event EventHandler<EditStatusChangedEventArgs> EditStatusChanged;

        public event EventHandler ModifiedChanged;

        public event EventHandler InvalidInput;

        public event KeyExitEventHandler KeyExit;

        public event EventHandler PreferredSizeChanged;

        public event EventHandler ReadOnlyChanged;

        public event EventHandler BeforeEditing;

        public event EventHandler AfterEditing;

        public event EventHandler SpinUp;

        public event EventHandler SpinDown;

        #endregion

        #region Fields and segments

        /// <summary>The fields, created by the subclass on first use.</summary>
        public FieldCollection Fields
        {
            get
            {
                if (_fields == null)
                {
                    // The executor must exist before fields attach their segments to it.
                    SegmentsActionExecutor executor = SegmentsActionExecutor;
                    _fields = CreateFields();
                    _fields.CollectionChanged += OnFieldsCollectionChanged;
                    AttachFields(_fields);
                }
                return _fields;
            }
        }

        protected abstract FieldCollection CreateFields();

        /// <summary>Runs the edits on the segments; created by the subclass on first use.</summary>
        internal SegmentsActionExecutor SegmentsActionExecutor
        {
            get
            {
                if (_segmentsActionExecutor == null)
                {
                    _segmentsActionExecutor = CreateSegmentsActionExecutor();
                    _segmentsActionExecutor.Segments.PromptChar = _promptChar;
                    _segmentsActionExecutor.Segments.AutoConvert = _autoConvert;
                    _segmentsActionExecutor.BeforeExecuteAction += SegmentsActionExecutor_BeforeExecuteAction;
                    _segmentsActionExecutor.AfterExecuteAction += SegmentsActionExecutor_AfterExecuteAction;
                    _segmentsActionExecutor.TextChanged += SegmentsActionExecutor_TextChanged;
                    _segmentsActionExecutor.TextChanging += SegmentsActionExecutor_TextChanging;
                    _segmentsActionExecutor.SelectionChanged += SegmentsActionExecutor_SelectionChanged;
                    _segmentsActionExecutor.InvalidInput += SegmentsActionExecutor_InvalidInput;
                }
                return _segmentsActionExecutor;
            }
        }

        protected abstract SegmentsActionExecutor CreateSegmentsActionExecutor();

        internal ISegments Segments
        {
            get { return SegmentsActionExecutor.Segments; }
        }

        /// <summary>The field that holds the caret.</summary>
        internal Field ActiveField
        {
            get
            {
                int index = Segments.SelectionEnd.SegmentIndex;
                foreach (Field @field in Fields)
                {
                    if (@field.SegmentIndex == index)
                        return @field;
                }
                return null;
            }
        }

        /// <summary>
        /// The field the caret goes to when the editor gets the focus; null leaves the caret where
        /// it was. It must be one of the editor's fields.
        /// </summary>
        public Field DefaultActiveField
        {
            get
            {
                // A field taken out of the collection no longer counts.
                if (_defaultActiveField != null && _defaultActiveField.Owner != this)
                    _defaultActiveField = null;
                return _defaultActiveField;
            }
            set { _defaultActiveField = value; }
        }

        /// <summary>Whether the input fields are all empty, all full or partly filled.</summary>
        public InputStatus InputStatus
        {
            get
            {
                switch (Segments.Status)
                {
                    case SegmentStatus.Full:
                        return InputStatus.Full;
                    case SegmentStatus.Part:
                        return InputStatus.Part;
                    default:
                        return InputStatus.Empty;
                }
            }
        }

        /// <summary>Whether any input field holds a character (prompt characters do not count).</summary>
        public bool HasInputText
        {
            get
            {
                Segments segments = Segments as Segments;
                return segments != null ? segments.HasInputText : !string.IsNullOrEmpty(Segments.Text);
            }
        }

        /// <summary>Where the caret stands (the end of the selection).</summary>
        internal CharPosition CaretPosition
        {
            get { return Segments.SelectionEnd; }
        }

        /// <summary>
        /// Called before the control's public field collection changes: a field drop-down that is
        /// open is closed, and the undo history, which refers to the old fields, is dropped.
        /// </summary>
        internal virtual void OnFieldsCollectionChanging(object sender, CollectionChangeEventArgs e)
        {
            CloseFieldDropDown();
            ClearUndo();
        }

        /// <summary>The list a field (an era, a month name, an enumeration) drops down to choose its value from.</summary>
        internal FieldDropDownAssistant FieldDropDownAssistant
        {
            get
            {
                if (_fieldDropDownAssistant == null)
                    _fieldDropDownAssistant = new FieldDropDownAssistant(this);
                return _fieldDropDownAssistant;
            }
        }

        /// <summary>Closes the drop-down a field opened, if any, without taking its choice.</summary>
        protected virtual void CloseFieldDropDown()
        {
            if (_fieldDropDownAssistant != null && _fieldDropDownAssistant.DroppedDown)
                _fieldDropDownAssistant.Hide();
        }

        /// <summary>Gives the field the item chosen in its drop-down and closes the drop-down.</summary>
        internal void PerformSyncDropDownData()
        {
            if (_fieldDropDownAssistant == null || !_fieldDropDownAssistant.DroppedDown)
                return;
            _fieldDropDownAssistant.Hide(true);
            UpdateCaret();
            Refresh();
        }

        /// <summary>
        /// Keys while a field drop-down is open: Enter takes the chosen item, Escape closes the
        /// list, the navigation keys move in it. Returns whether the key was used.
        /// </summary>
        private bool ProcessFieldDropDownKey(KeyEventArgs e)
        {
            if (_fieldDropDownAssistant == null || !_fieldDropDownAssistant.DroppedDown)
                return false;
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    PerformSyncDropDownData();
                    return true;
                case Keys.Escape:
                    _fieldDropDownAssistant.Hide();
                    return true;
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                    if (e.Alt)
                    {
                        PerformSyncDropDownData();
                        return true;
                    }
                    _fieldDropDownAssistant.NotifyNavigateKey(e);
                    return true;
                case Keys.Home:
                case Keys.End:
                    _fieldDropDownAssistant.NotifyNavigateKey(e);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>Alt+Down or F4 opens the drop-down of the field at the caret, where the field has one.</summary>
        private bool ProcessOpenFieldDropDownKey(KeyEventArgs e)
        {
            bool open = e.KeyCode == Keys.F4 && !e.Alt && !e.Control || e.KeyCode == Keys.Down && e.Alt;
            if (!open || !IsSupportFieldDropDown())
                return false;
            IInternalDropDown dropDownField = ActiveField as IInternalDropDown;
            if (dropDownField == null)
                return false;
            FieldDropDownAssistant.Show(dropDownField);
            return true;
        }

        /// <summary>Gives every field in the collection this editor as its owner (which adds its segment and its view).</summary>
        private void AttachFields(FieldCollection fields)
        {
            foreach (Field @field in fields)
            {
                if (@field.Owner != this)
                    @field.Owner = this;
            }
        }

        /// <summary>Keeps the fields' owners in step with the collection and lays the editor out again.</summary>
        internal virtual void OnFieldsCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            switch (e.Action)
            {
                case CollectionChangeAction.Add:
                    if (e.Element is Field added)
                        added.Owner = this;
                    else if (e.Element is object[] many)
                        foreach (object item in many)
                            if (item is Field @field)
                                @field.Owner = this;
                    break;
                case CollectionChangeAction.Remove:
                    if (e.Element is Field removed && removed.Owner == this)
                        removed.Owner = null;
                    break;
                default:
                    AttachFields(_fields);
                    break;
            }
            PerformLayout();
            Refresh();
        }

        internal void NotifyFieldPropertyChanged(FieldPropertyChangedEventArgs args)
        {
            OnFieldPropertyChanged(args);
        }

        protected virtual void OnFieldPropertyChanged(FieldPropertyChangedEventArgs args)
        {
            PerformLayout();
            Invalidate();
        }

        /// <summary>The panel shown while the editor does not have the focus; none by default.</summary>
        public virtual DisplayPanel DisplayPanel
        {
            get { return null; }
        }

        public virtual DisplayAlternateTextManager DisplayAlternateTextManager
        {
            get { return null; }
        }

        /// <summary>The alternate texts of the editing view (the null text), shown in place of the fields.</summary>
        public AlternateTextManager AlternateTextManager
        {
            get
            {
                if (_alternateTextManager == null)
                    _alternateTextManager = new AlternateTextManager(this, Segments as IAlternateTextHolder);
                return _alternateTextManager;
            }
        }

        #endregion

        #region Settings

        public virtual char PromptChar
        {
            get { return _promptChar; }
            set
            {
                _promptChar = value;
                Segments.PromptChar = value;
                Refresh();
            }
        }

        public virtual bool AutoConvert
        {
            get { return _autoConvert; }
            set
            {
                _autoConvert = value;
                Segments.AutoConvert = value;
            }
        }

        public virtual ShowLiterals ShowLiterals
        {
            get { return _showLiterals; }
            set
            {
                if (_showLiterals == value)
                    return;
                _showLiterals = value;
                if (SupportShowLiterals())
                    SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.ShowLiteralsAction, new object[] { value }, false, false);
                Refresh();
            }
        }

        protected virtual bool SupportShowLiterals()
        {
            return true;
        }

        public virtual TabAction TabAction
        {
            get { return _tabAction; }
            set { _tabAction = value; }
        }

        public ClipContent ClipContent
        {
            get { return _clipContent; }
            set { _clipContent = value; }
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

        public ContentAlignment ContentAlignment
        {
            get { return _contentAlignment; }
            set
            {
                _contentAlignment = value;
                PerformLayout();
                Refresh();
            }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                if (_readOnly == value)
                    return;
                _readOnly = value;
                ReadOnlyChanged?.Invoke(this, EventArgs.Empty);
                Invalidate();
            }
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

        public EditMode EditMode
        {
            get { return _editMode; }
            set
            {
                if (_editMode == value)
                    return;
                _editMode = value;
                EditStatusChanged?.Invoke(this, new EditStatusChangedEventArgs(OverWrite));
                UpdateCaret();
            }
        }

        /// <summary>Whether typing replaces the character at the caret.</summary>
        public bool OverWrite
        {
            get { return _editMode == EditMode.Overwrite || _editMode == EditMode.FixedOverwrite; }
        }

        public bool HideSelection
        {
            get { return _hideSelection; }
            set
            {
                _hideSelection = value;
                Invalidate();
            }
        }

        public bool ExitOnLastChar
        {
            get { return _exitOnLastChar; }
            set { _exitOnLastChar = value; }
        }

        /// <summary>Whether a character typed into the last place of the last field leaves the editor.</summary>
        internal virtual bool CanExitOnLastChar
        {
            get { return _exitOnLastChar; }
        }

        public ExitOnLeftRightKey ExitOnLeftRightKey
        {
            get { return _exitOnLeftRightKey; }
            set { _exitOnLeftRightKey = value; }
        }

        public bool ShowContextMenu
        {
            get { return _showContextMenu; }
            set { _showContextMenu = value; }
        }

        public bool NeedRaiseTextChangingEvent
        {
            get { return SegmentsActionExecutor.NeedRaiseTextChangingEvent; }
            set { SegmentsActionExecutor.NeedRaiseTextChangingEvent = value; }
        }

        public bool CanUndo
        {
            get { return SegmentsActionExecutor.CanUndo; }
        }

        public Color DisabledBackColor
        {
            get { return _disabledBackColor; }
            set { _disabledBackColor = value; Invalidate(); }
        }

        public Color DisabledForeColor
        {
            get { return _disabledForeColor; }
            set { _disabledForeColor = value; Invalidate(); }
        }

        public Color ReadOnlyBackColor
        {
            get { return _readOnlyBackColor; }
            set { _readOnlyBackColor = value; Invalidate(); }
        }

        public Color ReadOnlyForeColor
        {
            get { return _readOnlyForeColor; }
            set { _readOnlyForeColor = value; Invalidate(); }
        }

        public Color ActiveBackColor
        {
            get { return _activeBackColor; }
            set { _activeBackColor = value; Invalidate(); }
        }

        public Color ActiveForeColor
        {
            get { return _activeForeColor; }
            set { _activeForeColor = value; Invalidate(); }
        }

        /// <summary>The spin settings of the editor; none by default.</summary>
        internal virtual GrapeCity.Win.Spread.InputMan.CellType.Spin Spin
        {
            get { return null; }
        }

        #endregion

        #region Text and selection

        public override string Text
        {
            get { return Segments.Text; }
            set
            {
                string text = EditorView.UpdateCrLfString(value ?? string.Empty, _acceptsCrLf);
                // A text the fields refuse is rolled back and reported, as a field's own Text does.
                OperationContext context = SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.SetTextAction, new object[] { text }, true, true, false);
                Refresh();
                if ((context.OperationResult & OperationResult.Fail) == OperationResult.Fail)
                    throw new ArgumentException("Text is invalid.");
            }
        }

        /// <summary>The text with the literals left out (what ClipContent.ExcludeLiterals copies).</summary>
        internal string GetText(bool excludeLiterals)
        {
            if (!excludeLiterals)
                return Segments.Text;
            StringBuilder text = new StringBuilder();
            foreach (ISegment segment in Segments.Children)
            {
                if (!(segment is LiteralSegment))
                    text.Append(segment.Text);
            }
            return text.ToString();
        }

        public string SelectedText
        {
            get { return Segments.SelectedText; }
            set
            {
                if (_readOnly)
                    return;
                SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.ReplaceAction, new object[] { value ?? string.Empty });
                Refresh();
            }
        }

        public int SelectionStart
        {
            get { return ToIndex(MinPosition(Segments.SelectionStart, Segments.SelectionEnd)); }
            set { Select(value, 0); }
        }

        public int SelectionLength
        {
            get
            {
                int start = ToIndex(Segments.SelectionStart);
                int end = ToIndex(Segments.SelectionEnd);
                return Math.Abs(end - start);
            }
            set { Select(SelectionStart, value); }
        }

        public void Select(int start, int length)
        {
            if (start < 0)
                throw new ArgumentOutOfRangeException(nameof(start));
            if (length < 0)
                throw new ArgumentOutOfRangeException(nameof(length));
            CharPosition from = ToCharPosition(start);
            CharPosition to = ToCharPosition(start + length);
            SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.SelectAction, new object[] { from, to }, false, false);
            UpdateCaret();
            Invalidate();
        }

        public void SelectAll()
        {
            SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.SelectAllAction, new object[0], false, false);
            UpdateCaret();
            Invalidate();
        }

        /// <summary>The place in the whole text of a position in a segment.</summary>
        internal int ToIndex(CharPosition position)
        {
            if (position.SegmentIndex < 0)
                return 0;
            int index = 0;
            for (int i = 0; i < position.SegmentIndex && i < Segments.Children.Count; i++)
                index += ((ISegment)Segments.Children[i]).Text.Length;
            return index + Math.Max(0, position.Offset);
        }

        /// <summary>The segment position of a place in the whole text; past the end is the end of the last segment.</summary>
        internal CharPosition ToCharPosition(int index)
        {
            int count = Segments.Children.Count;
            if (count == 0)
                return CharPosition.Empty;
            int rest = Math.Max(0, index);
            for (int i = 0; i < count; i++)
            {
                int length = ((ISegment)Segments.Children[i]).Text.Length;
                if (rest <= length && (rest < length || i == count - 1))
                    return new CharPosition(i, rest);
                rest -= length;
            }
            ISegment last = (ISegment)Segments.Children[count - 1];
            return new CharPosition(count - 1, last.Text.Length);
        }

        /// <summary>
        /// The field under a point of the host control (its client coordinates) and the character offset the point falls
        /// on in it (the field's own text layout); Empty when no visible field lies under the point.
        /// </summary>
        internal CharPosition PointToCharPosition(Point point)
        {
            for (int i = 0; i < Fields.Count; i++)
            {
                Field field = Fields[i];
                if (!field.Visible)
                    continue;
                Point fieldPoint = field.PointContainerToField(point);
                if (fieldPoint.X >= 0 && fieldPoint.X < field.Width && fieldPoint.Y >= 0 && fieldPoint.Y < field.Height)
                    return ((ITextLayout)field).PointToCharPosition(fieldPoint);
            }
            return CharPosition.Empty;
        }

        private static CharPosition MinPosition(CharPosition a, CharPosition b)
        {
            if (a.SegmentIndex != b.SegmentIndex)
                return a.SegmentIndex < b.SegmentIndex ? a : b;
            return a.Offset <= b.Offset ? a : b;
        }

        public virtual void Clear()
        {
            if (_readOnly)
                return;
            SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.ClearAction, new object[0]);
            Refresh();
        }

        /// <summary>Clears the editor for the Clear shortcut key.</summary>
        public virtual void ShortcutClear()
        {
            Clear();
        }

        public void AppendText(string text)
        {
            if (_readOnly || string.IsNullOrEmpty(text))
                return;
            Select(Segments.Text.Length, 0);
            SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.InsertAction, new object[] { text });
            Refresh();
        }

        public void Copy()
        {
            ProcessCopy();
        }

        public void Cut()
        {
            ProcessCut();
        }

        public void Paste()
        {
            if (_readOnly)
                return;
            object data = Clipboard.GetDataObject()?.GetData(DataFormats.UnicodeText);
            string text = GetPastedText(data);
            if (string.IsNullOrEmpty(text))
                return;
            SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.ReplaceAction, new object[] { text });
            Refresh();
        }

        public void Undo()
        {
            ProcessUndo();
        }

        public void ClearUndo()
        {
            SegmentsActionExecutor.ClearUndo();
        }

        public void ScrollToCaret()
        {
            UpdateCaret();
        }

        /// <summary>The text a copy puts on the clipboard: the selection, with or without the literals.</summary>
        protected virtual string GetCopiedText()
        {
            return Segments.GetSelectedText(_clipContent == ClipContent.ExcludeLiterals);
        }

        /// <summary>The text a paste inserts: the clipboard's text with line breaks and tabs handled by the editor's settings.</summary>
        protected virtual string GetPastedText(object value)
        {
            string text = value as string ?? string.Empty;
            text = EditorView.UpdateCrLfString(text, _acceptsCrLf);
            return EditorView.UpdateStringWithTabCharMode(text, _acceptsTabChar);
        }

        protected internal virtual void ProcessCopy()
        {
            string text = GetCopiedText();
            if (!string.IsNullOrEmpty(text))
                Clipboard.SetText(text);
        }

        protected internal virtual void ProcessCut()
        {
            ProcessCopy();
            ProcessDelete();
        }

        protected internal virtual void ProcessDelete()
        {
            if (_readOnly)
                return;
            SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.RemoveAction, new object[0]);
            Refresh();
        }

        protected internal virtual void ProcessUndo()
        {
            if (_readOnly || !SegmentsActionExecutor.CanUndo)
                return;
            SegmentsActionExecutor.Undo();
            Refresh();
        }

        #endregion

        #region Editing state and events

        /// <summary>Whether the user is editing (between the first change after entering and leaving).</summary>
        public bool IsEditing
        {
            get { return _isEditing; }
        }

        protected virtual void OnBeforeEditing(EventArgs e)
        {
            BeforeEditing?.Invoke(this, e);
        }

        protected virtual void OnAfterEditing(EventArgs e)
        {
            AfterEditing?.Invoke(this, e);
        }

        protected virtual void OnTextChanging(TextChangingEventArgs e)
        {
            TextChanging?.Invoke(this, e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (DisplayPanel != null && DisplayPanel.IsShow)
                DisplayPanel.Refresh();
            PerformLayout();
            Invalidate();
        }

        protected virtual void OnInvalidInput(EventArgs e)
        {
            InvalidInput?.Invoke(this, e);
        }

        protected virtual void OnKeyExit(KeyExitEventArgs e)
        {
            KeyExit?.Invoke(this, e);
        }

        protected virtual void OnSpinUp(EventArgs e)
        {
            SpinUp?.Invoke(this, e);
        }

        protected virtual void OnSpinDown(EventArgs e)
        {
            SpinDown?.Invoke(this, e);
        }

        /// <summary>Tells the holder that the size the editor wants has changed (a field's width or the font changed).</summary>
        internal void NotifyPreferredSizeChanged()
        {
            OnPreferredSizeChanged(EventArgs.Empty);
        }

        protected virtual void OnPreferredSizeChanged(EventArgs e)
        {
            PreferredSizeChanged?.Invoke(this, e);
            PerformLayout();
            Invalidate();
        }

        /// <summary>
        /// Called after an edit made by the user or by a method (cut, paste, set text) has run:
        /// a changed text marks the editor modified, and the alternate texts are checked again.
        /// </summary>
        protected virtual void NotifyOperatedTextByUIOrMethod(OperationEventArgs e)
        {
            if (e != null && e.OperationContext != null && e.OperationContext.OriginalText != Segments.Text)
                Modified = true;
            AlternateTextManager.CheckConditionToShowAlternateText();
            Refresh();
        }

        protected virtual void SegmentsActionExecutor_BeforeExecuteAction(object sender, OperationEventArgs e)
        {
        }

        protected virtual void SegmentsActionExecutor_AfterExecuteAction(object sender, OperationEventArgs e)
        {
            if (e.OperationContext.NotifyTextChanging && e.OperationContext.OriginalText != Segments.Text)
                Modified = true;
            UpdateCaret();
        }

        protected virtual void SegmentsActionExecutor_TextChanged(object sender, EventArgs e)
        {
            OnTextChanged(e);
        }

        protected virtual void SegmentsActionExecutor_SelectionChanged(object sender, EventArgs e)
        {
            UpdateCaret();
            Invalidate();
        }

        private void SegmentsActionExecutor_TextChanging(object sender, TextChangingEventArgs e)
        {
            OnTextChanging(e);
        }

        private void SegmentsActionExecutor_InvalidInput(object sender, EventArgs e)
        {
            OnInvalidInput(e);
        }

        /// <summary>Tells the editor that characters were typed (the action that took them has run).</summary>
        protected virtual void NotifyCharsTyped(OperationEventArgs e)
        {
            if (CanExitOnLastChar && IsCaretAtLastPlace())
                OnKeyExit(new KeyExitEventArgs(ExitKeys.CharInput));
        }

        private bool IsCaretAtLastPlace()
        {
            int count = Segments.Children.Count;
            if (count == 0)
                return false;
            CharPosition end = Segments.SelectionEnd;
            for (int i = count - 1; i >= 0; i--)
            {
                ISegment segment = (ISegment)Segments.Children[i];
                if (segment is LiteralSegment)
                    continue;
                return end.SegmentIndex == i && end.Offset >= segment.MaximumLength;
            }
            return false;
        }

        protected virtual void WireEvents()
        {
        }

        protected virtual void UnwireEvents()
        {
        }

        /// <summary>Whether the value is outside the editor's range; the subclasses with a range answer it.</summary>
        protected virtual bool IsValueOutOfRange()
        {
            return false;
        }

        /// <summary>Whether the editor's drop-down holder is open.</summary>
        protected virtual bool IsHolderDroppedDown()
        {
            return false;
        }

        /// <summary>Whether Tab passes over fields that hold no characters.</summary>
        internal virtual bool ShouldTabNavigationSkipZeroLengthFields()
        {
            return false;
        }

        /// <summary>Whether the fields can open a drop-down of their own.</summary>
        internal virtual bool IsSupportFieldDropDown()
        {
            return false;
        }

        public void NotifyEnter()
        {
            HideDisplayPanel();
            if (SegmentsActionExecutor != null && !_isEditing)
            {
                _isEditing = true;
                OnBeforeEditing(EventArgs.Empty);
            }
            AlternateTextManager.CheckConditionToShowAlternateText();
            // Entering by keyboard puts the caret in the default active field; a click places it itself.
            Field defaultField = DefaultActiveField;
            if (defaultField != null && defaultField.Visible && System.Windows.Forms.Control.MouseButtons == MouseButtons.None)
                MoveToField(defaultField.SegmentIndex);
            if (Container != null && Container.Ime != null)
                _imeAssistant.Activate();
            UpdateCaret();
        }

        public void NotifyLeave()
        {
            CloseFieldDropDown();
            if (_isEditing)
            {
                _isEditing = false;
                OnAfterEditing(EventArgs.Empty);
            }
            AlternateTextManager.CheckConditionToShowAlternateText();
            ShowDisplayPanel();
            HideCaret();
            if (Container != null && Container.Ime != null)
                _imeAssistant.Inactivate();
        }

        public void NotifyValidating()
        {
        }

        public void NotifyValidated()
        {
        }

        protected override void OnFocusIn(EventArgs e)
        {
            base.OnFocusIn(e);
            NotifyEnter();
        }

        protected override void OnFocusOut(EventArgs e)
        {
            base.OnFocusOut(e);
            NotifyLeave();
        }

        /// <summary>Shows the display panel over the fields, if the editor has one with something to show.</summary>
        protected virtual void ShowDisplayPanel()
        {
            DisplayPanel panel = DisplayPanel;
            if (panel != null && !panel.IsEmpty)
                panel.Show();
        }

        protected virtual void HideDisplayPanel()
        {
            DisplayPanel?.Hide();
        }

        #endregion

        #region Keys

        /// <summary>Whether Tab acts as Enter (confirms the field) instead of moving between fields.</summary>
        protected virtual bool UseTabKeyAsEnterKey
        {
            get { return false; }
        }

        /// <summary>Whether Tab can move to the next (or, with Shift, the previous) input field.</summary>
        internal bool CanMoveFieldByTab(Keys modifiers)
        {
            int current = Segments.SelectionEnd.SegmentIndex;
            bool back = (modifiers & Keys.Shift) == Keys.Shift;
            return FindInputSegment(current, back ? -1 : 1) >= 0;
        }

        private int FindInputSegment(int from, int step)
        {
            for (int i = from + step; i >= 0 && i < Segments.Children.Count; i += step)
            {
                ISegment segment = (ISegment)Segments.Children[i];
                if (segment is LiteralSegment || !segment.Visible)
                    continue;
                if (segment.MaximumLength == 0 && ShouldTabNavigationSkipZeroLengthFields())
                    continue;
                return i;
            }
            return -1;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled)
                return;
            if (ProcessFieldDropDownKey(e) || ProcessOpenFieldDropDownKey(e))
            {
                e.Handled = true;
                return;
            }
            bool shift = e.Shift;
            bool control = e.Control;
            switch (e.KeyCode)
            {
                case Keys.Left:
                    if (!shift && ExitOnLeftRightKey.HasFlag(ExitOnLeftRightKey.Left) && ToIndex(Segments.SelectionEnd) == 0)
                    {
                        OnKeyExit(new KeyExitEventArgs(control ? ExitKeys.CtrlLeft : ExitKeys.Left));
                        break;
                    }
                    Run(control ? (shift ? SegmentActionDirectory.ShiftWordLeftAction : SegmentActionDirectory.WordLeftAction)
                                : (shift ? SegmentActionDirectory.ShiftCaretLeftAction : SegmentActionDirectory.CaretLeftAction));
                    break;
                case Keys.Right:
                    if (!shift && ExitOnLeftRightKey.HasFlag(ExitOnLeftRightKey.Right) && ToIndex(Segments.SelectionEnd) >= Segments.Text.Length)
                    {
                        OnKeyExit(new KeyExitEventArgs(control ? ExitKeys.CtrlRight : ExitKeys.Right));
                        break;
                    }
                    Run(control ? (shift ? SegmentActionDirectory.ShiftWordRightAction : SegmentActionDirectory.WordRightAction)
                                : (shift ? SegmentActionDirectory.ShiftCaretRightAction : SegmentActionDirectory.CaretRightAction));
                    break;
                case Keys.Home:
                    Run(control ? (shift ? SegmentActionDirectory.SelectToFirstAction : SegmentActionDirectory.MoveToFirstAction)
                                : (shift ? SegmentActionDirectory.SelectToStartAction : SegmentActionDirectory.MoveToStartAction));
                    break;
                case Keys.End:
                    Run(control ? (shift ? SegmentActionDirectory.SelectToLastAction : SegmentActionDirectory.MoveToLastAction)
                                : (shift ? SegmentActionDirectory.SelectToEndAction : SegmentActionDirectory.MoveToEndAction));
                    break;
                case Keys.Up:
                    if (Spin != null && Spin.AllowSpin && Spin.SpinOnKeys)
                        ProcessSpin(true);
                    break;
                case Keys.Down:
                    if (Spin != null && Spin.AllowSpin && Spin.SpinOnKeys)
                        ProcessSpin(false);
                    break;
                case Keys.Back:
                    ProcessBackSpaceKey();
                    break;
                case Keys.Delete:
                    if (shift)
                        ProcessCut();
                    else
                        ProcessDeleteKey();
                    break;
                case Keys.Insert:
                    if (shift)
                        Paste();
                    else if (control)
                        ProcessCopy();
                    else if (_editMode == EditMode.Insert || _editMode == EditMode.Overwrite)
                        EditMode = _editMode == EditMode.Insert ? EditMode.Overwrite : EditMode.Insert;
                    break;
                case Keys.Tab:
                    ProcessTabKey(shift);
                    break;
                case Keys.C:
                    if (control)
                        ProcessCopy();
                    break;
                case Keys.X:
                    if (control)
                        ProcessCut();
                    break;
                case Keys.V:
                    if (control)
                        Paste();
                    break;
                case Keys.Z:
                    if (control)
                        ProcessUndo();
                    break;
                case Keys.A:
                    if (control)
                        SelectAll();
                    break;
                default:
                    return;
            }
            e.Handled = true;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || char.IsControl(e.KeyChar))
                return;
            ProcessCharKey(e.KeyChar);
            e.Handled = true;
        }

        /// <summary>Moves the caret to the next input field; at the last one nothing happens.</summary>
        public bool NextField()
        {
            int next = FindInputSegment(Segments.SelectionEnd.SegmentIndex, 1);
            if (next < 0)
                return false;
            MoveToField(next);
            return true;
        }

        /// <summary>Moves the caret to the previous input field; at the first one nothing happens.</summary>
        public bool PreviousField()
        {
            int previous = FindInputSegment(Segments.SelectionEnd.SegmentIndex, -1);
            if (previous < 0)
                return false;
            MoveToField(previous);
            return true;
        }

        /// <summary>Moves to the next input field, or to the next control from the last one.</summary>
        public void NextFieldThenControl()
        {
            if (!NextField())
                OnKeyExit(new KeyExitEventArgs(ExitKeys.Tab));
        }

        /// <summary>Moves to the previous input field, or to the previous control from the first one.</summary>
        public void PreviousFieldThenControl()
        {
            if (!PreviousField())
                OnKeyExit(new KeyExitEventArgs(ExitKeys.ShiftTab));
        }

        /// <summary>Selects the whole text of the field at the segment index, as Tab does.</summary>
        private void MoveToField(int segmentIndex)
        {
            if (segmentIndex < 0 || segmentIndex >= Segments.Children.Count)
                return;
            ISegment segment = (ISegment)Segments.Children[segmentIndex];
            SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.SelectAction,
                new object[] { new CharPosition(segmentIndex, 0), new CharPosition(segmentIndex, segment.Text.Length) }, false, false);
            UpdateCaret();
            Invalidate();
        }

        /// <summary>Moves to the next or previous input field, or leaves the editor when there is none.</summary>
        private void ProcessTabKey(bool back)
        {
            if (_tabAction == TabAction.Field && !UseTabKeyAsEnterKey)
            {
                int next = FindInputSegment(Segments.SelectionEnd.SegmentIndex, back ? -1 : 1);
                if (next >= 0)
                {
                    ISegment segment = (ISegment)Segments.Children[next];
                    SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.SelectAction,
                        new object[] { new CharPosition(next, 0), new CharPosition(next, segment.Text.Length) }, false, false);
                    UpdateCaret();
                    Invalidate();
                    return;
                }
            }
            OnKeyExit(new KeyExitEventArgs(back ? ExitKeys.ShiftTab : ExitKeys.Tab));
        }

        /// <summary>Types a character at the caret (replacing the selection).</summary>
        protected virtual void ProcessCharKey(char c)
        {
            ProcessTextElement(c.ToString());
        }

        /// <summary>Puts one typed text element in at the caret, replacing in overwrite mode.</summary>
        internal void ProcessTextElement(string textElement)
        {
            if (!CanActiveFieldInput())
                return;
            OperationContext context = SegmentsActionExecutor.ExecuteAction(OverWrite ? SegmentActionDirectory.ReplaceAction : SegmentActionDirectory.InsertAction,
                new object[] { textElement });
            NotifyCharsTyped(new OperationEventArgs(context));
            Refresh();
        }

        /// <summary>Whether the field at the caret takes typed text: not in a read-only editor.</summary>
        protected virtual bool CanActiveFieldInput()
        {
            return !_readOnly;
        }

        protected virtual void ProcessBackSpaceKey()
        {
            if (_readOnly)
                return;
            SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.DeleteLeftAction, new object[0]);
            Refresh();
        }

        protected virtual void ProcessDeleteKey()
        {
            if (_readOnly)
                return;
            SegmentsActionExecutor.ExecuteAction(SegmentActionDirectory.DeleteRightAction, new object[0]);
            Refresh();
        }

        private void Run(string actionName)
        {
            SegmentsActionExecutor.ExecuteAction(actionName, new object[0], false, false);
            UpdateCaret();
            Invalidate();
        }

        #endregion

        #region Spin

        /// <summary>Spins the value up or down; by default the field at the caret spins by the spin increment.</summary>
        protected virtual void ProcessSpin(bool isUp)
        {
            ProcessSpinByField(isUp);
        }

        protected void ProcessSpinByField(bool isUp)
        {
            if (_readOnly)
                return;
            Field @field = ActiveField;
            ISpinable spinable = @field as ISpinable;
            if (spinable == null)
                return;
            int increment = Spin != null ? Spin.Increment : 1;
            PerformSpinByField(spinable, increment, isUp);
            if (isUp)
                OnSpinUp(EventArgs.Empty);
            else
                OnSpinDown(EventArgs.Empty);
        }

        internal virtual void PerformSpinByField(ISpinable spinableField, int increment, bool isUp)
        {
            bool wrap = Spin == null || Spin.Wrap;
            spinableField.Spin(isUp ? increment : -increment, wrap);
            Refresh();
        }

        /// <summary>Spins up (or down) by the spin increment, as the spin buttons do.</summary>
        public void PerformSpin(bool isUp)
        {
            ProcessSpin(isUp);
        }

        /// <summary>Spins up as the spin buttons and the side buttons do.</summary>
        public void DoSpinUp()
        {
            PerformSpin(true);
        }

        /// <summary>Spins down as the spin buttons and the side buttons do.</summary>
        public void DoSpinDown()
        {
            PerformSpin(false);
        }

        #endregion

        #region Layout and painting

        /// <summary>The area inside the padding that the fields are laid out in.</summary>
        public virtual Rectangle InnerRectangle
        {
            get
            {
                Rectangle r = ClientRectangle;
                Padding p = Padding;
                return new Rectangle(r.X + p.Left, r.Y + p.Top, Math.Max(0, r.Width - p.Horizontal), Math.Max(0, r.Height - p.Vertical));
            }
        }

        /// <summary>Places the fields side by side in the inner area, aligned by ContentAlignment.</summary>
        protected override void OnLayout(EventArgs e)
        {
            base.OnLayout(e);
            if (_fields == null)
                return;
            Rectangle inner = InnerRectangle;
            int total = 0;
            int height = 0;
            foreach (Field @field in _fields)
            {
                if (!@field.Visible)
                    continue;
                Size size = ((IArrangedElement)@field).GetPreferredSize(Size.Empty);
                total += size.Width;
                height = Math.Max(height, size.Height);
            }
            int x = inner.X;
            if (IsAligned(_contentAlignment, ContentAlignment.TopCenter, ContentAlignment.MiddleCenter, ContentAlignment.BottomCenter))
                x += (inner.Width - total) / 2;
            else if (IsAligned(_contentAlignment, ContentAlignment.TopRight, ContentAlignment.MiddleRight, ContentAlignment.BottomRight))
                x += inner.Width - total;
            int y = inner.Y;
            if (IsAligned(_contentAlignment, ContentAlignment.MiddleLeft, ContentAlignment.MiddleCenter, ContentAlignment.MiddleRight))
                y += (inner.Height - height) / 2;
            else if (IsAligned(_contentAlignment, ContentAlignment.BottomLeft, ContentAlignment.BottomCenter, ContentAlignment.BottomRight))
                y += inner.Height - height;
            foreach (Field @field in _fields)
            {
                if (!@field.Visible)
                    continue;
                Size size = ((IArrangedElement)@field).GetPreferredSize(Size.Empty);
                ((IArrangedElement)@field).Bounds = new Rectangle(x, y, size.Width, height);
                x += size.Width;
            }
            if (DisplayPanel != null && DisplayPanel.IsShow)
                DisplayPanel.Bounds = inner;
            UpdateCaret();
        }

        private static bool IsAligned(ContentAlignment value, params ContentAlignment[] any)
        {
            return Array.IndexOf(any, value) >= 0;
        }

        /// <summary>Lays the fields out again and repaints.</summary>
        public void Refresh()
        {
            PerformLayout();
            DisplayPanel?.Refresh();
            Invalidate();
        }

        /// <summary>Brings the caret into view after the text or layout changed.</summary>
        protected internal void UpdateViewport()
        {
            PerformLayout();
            Invalidate();
        }

        protected override Color GetRenderedBackColor()
        {
            if (!Enabled)
                return _disabledBackColor;
            if (_readOnly && !_readOnlyBackColor.IsEmpty)
                return _readOnlyBackColor;
            if (ContainsFocus && !_activeBackColor.IsEmpty)
                return _activeBackColor;
            return base.GetRenderedBackColor();
        }

        protected override Color GetRenderedForeColor()
        {
            if (!Enabled)
                return _disabledForeColor;
            if (_readOnly && !_readOnlyForeColor.IsEmpty)
                return _readOnlyForeColor;
            if (ContainsFocus && !_activeForeColor.IsEmpty)
                return _activeForeColor;
            return base.GetRenderedForeColor();
        }

        /// <summary>The colour the fields draw their text with.</summary>
        internal Color RenderedForeColor
        {
            get { return GetRenderedForeColor(); }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (_fields != null)
            {
                foreach (Field @field in _fields)
                    @field.OnParentFontChanged(e);
            }
            PreferredSizeChanged?.Invoke(this, e);
            Refresh();
        }

        protected override Size GetPreferredSize(Size proposedSize)
        {
            int width = Padding.Horizontal;
            int height = Font.Height;
            if (_fields != null)
            {
                foreach (Field @field in _fields)
                {
                    if (!@field.Visible)
                        continue;
                    Size size = ((IArrangedElement)@field).GetPreferredSize(Size.Empty);
                    width += size.Width;
                    height = Math.Max(height, size.Height);
                }
            }
            return new Size(width, height + Padding.Vertical);
        }

        /// <summary>The alignment of a content alignment as text format flags.</summary>
        internal static TextFormatFlags ToTextFormatFlags(ContentAlignment alignment)
        {
            TextFormatFlags flags;
            switch (alignment)
            {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    flags = TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    flags = TextFormatFlags.Right;
                    break;
                default:
                    flags = TextFormatFlags.Left;
                    break;
            }
            switch (alignment)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    flags |= TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    flags |= TextFormatFlags.Bottom;
                    break;
            }
            return flags;
        }

        #endregion

        #region Caret

        /// <summary>Where the caret stands: in the active field, at its caret offset.</summary>
        protected virtual Rectangle GetCaretRectangle()
        {
            Field @field = ActiveField;
            if (@field == null)
                return Rectangle.Empty;
            Rectangle r = @field.GetCaretRectangle();
            r.Offset(@field.Bounds.Location);
            return r;
        }

        protected internal virtual void UpdateCaret()
        {
            if (!ContainsFocus || (DisplayPanel != null && DisplayPanel.IsShow))
            {
                HideCaret();
                return;
            }
            Rectangle r = GetCaretRectangle();
            if (r.IsEmpty)
            {
                HideCaret();
                return;
            }
            if (_caret == null)
                _caret = new ViewCaret(this, r.Location, new BlockCaretFace(Math.Max(1, r.Width), Math.Max(1, r.Height)));
            _caret.CartPosition = r.Location;
            _caret.CaretFace = new BlockCaretFace(Math.Max(1, r.Width), Math.Max(1, r.Height));
            // The IME composition window follows the caret.
            _imeAssistant.WorkArea = ClientRectangle;
            _imeAssistant.Position = r.Location;
            ProcessShowSelectionGripper();
        }

        /// <summary>
        /// Moves the editor's selection to the positions given (a caret when both are the same), as
        /// <see cref="Select(int, int)"/> does with text indexes. (Nested: the text documents' SelectionCommand is
        /// another.)
        /// </summary>
        internal class SelectionCommand
        {
            private readonly FieldsEditor _editor;
            private readonly CharPosition _selectionStart;
            private readonly CharPosition _selectionEnd;

            public SelectionCommand(FieldsEditor editor, CharPosition selectionStart, CharPosition selectionEnd)
            {
                _editor = editor;
                _selectionStart = selectionStart;
                _selectionEnd = selectionEnd;
            }

            public void Run()
            {
                int start = _editor.ToIndex(_selectionStart);
                int end = _editor.ToIndex(_selectionEnd);
                _editor.Select(Math.Min(start, end), Math.Abs(end - start));
            }
        }

        /// <summary>Shows the touch selection grippers once the caret is placed.</summary>
        protected virtual void ProcessShowSelectionGripper()
        {
            ShowSelectionGripper();
        }

        private void HideCaret()
        {
            if (_caret != null)
                _caret.CaretFace = null;
        }

        #endregion

        #region Touch

        public bool ShowGrippers
        {
            get { return _showGrippers; }
            set { _showGrippers = value; }
        }

        public bool CanShowSelectionGripper
        {
            get { return _showGrippers && ContainsFocus; }
        }

        public TouchToolBarDisplayOptions ShowTouchToolBar
        {
            get { return _showTouchToolBar; }
            set { _showTouchToolBar = value; }
        }

        public TouchToolBar TouchToolBar
        {
            get { return _touchToolBar; }
            set { _touchToolBar = value; }
        }

        public void HideSelectionGripper()
        {
        }

        public void ShowSelectionGripper()
        {
        }

        #endregion
    }
}
