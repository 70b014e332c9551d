using System;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Text.Filters;
using GrapeCity.Win.Views.Documents;

namespace GrapeCity.Win.Views
{
    using EditMode = GrapeCity.Win.Spread.InputMan.CellType.EditMode;

    /// <summary>
    /// What the text box editor accepts and offers: the character format and space rules (as the char mask editor
    /// applies them: spaces by AllowSpace, other characters by the format filter, converted to an accepted width or kana
    /// with AutoConvert), the recommended text for an empty box, the overflow tip and password-eye states, the editor's
    /// own border, and the exit-key and click flags the combo view and the text box set on it.
    /// </summary>
    internal partial class EditorView
    {
        private const char SBCS_SPACE = ' ';
        private const char DBCS_SPACE = '\u3000';

        private AllowSpace _allowSpace = AllowSpace.Both;
        private readonly TextCompositeFilter2012 _filter = new TextCompositeFilter2012();
        private string _recommendedValue = string.Empty;
        private bool _showRecommendedValue;
        private bool _showOverflowTip;
        private bool _isNullPasswordWhenFocus;
        private BorderStyle _borderStyle = BorderStyle.None;

        internal bool _lostFocusByExitKeys;
        internal ExitKeys _exitKey;
        internal bool __leftButtonDown;
        internal bool __gotFocusByLeftButtonClick;

        public event EventHandler BeforeEditing;

        /// <summary>Which spaces the text takes; a change drops the spaces no longer allowed.</summary>
        public AllowSpace AllowSpace
        {
            get { return _allowSpace; }
            set
            {
                if (_allowSpace == value)
                    return;
                _allowSpace = value;
                Text = Text;
            }
        }

        /// <summary>Whether a refused character (or space) is taken in its accepted width or kana form instead.</summary>
        public bool AutoConvert
        {
            get { return _filter.AutoConvert; }
            set { _filter.AutoConvert = value; }
        }

        /// <summary>The format letters of the characters the text takes ('^' first: refuses them); a change filters the text.</summary>
        public string Format
        {
            get { return _filter.Format; }
            set
            {
                if (Format == (value ?? string.Empty))
                    return;
                ClearUndo();
                _filter.Format = value;
                Text = Text;
            }
        }

        /// <summary>
        /// Keeps the characters the space rule and the format accept, converted where AutoConvert allows; line breaks and
        /// tabs are left to the CR/LF and tab rules.
        /// </summary>
        internal string FilterText(string value)
        {
            if (string.IsNullOrEmpty(value) || (_allowSpace == AllowSpace.Both && Format.Length == 0))
                return value;
            StringBuilder result = new StringBuilder();
            int i = 0;
            while (i < value.Length)
            {
                char ch = value[i];
                if (ch == '\r' || ch == '\n' || ch == '\t')
                {
                    result.Append(ch);
                    i++;
                }
                else if (IsSpace(ref ch))
                {
                    if (CheckCharByAllowSpace(ch))
                        result.Append(ch);
                    i++;
                }
                else
                {
                    int start = i;
                    result.Append(_filter.Check(value, ref i));
                    if (i == start)
                        i++;
                }
            }
            return result.ToString();
        }

        /// <summary>As FilterText; textFiltered tells whether anything was dropped or converted.</summary>
        internal string FilterText(string value, out bool textFiltered)
        {
            string result = FilterText(value);
            textFiltered = result != value;
            return result;
        }

        /// <summary>Whether a character is a narrow or a wide space.</summary>
        internal static bool IsSpace(char character)
        {
            return character == SBCS_SPACE || character == DBCS_SPACE;
        }

        /// <summary>Whether a character is a space; with AutoConvert a space of the width not allowed becomes the allowed one.</summary>
        private bool IsSpace(ref char character)
        {
            if (character == SBCS_SPACE)
            {
                if (_allowSpace == AllowSpace.Wide && AutoConvert)
                    character = DBCS_SPACE;
                return true;
            }
            if (character == DBCS_SPACE)
            {
                if (_allowSpace == AllowSpace.Narrow && AutoConvert)
                    character = SBCS_SPACE;
                return true;
            }
            return false;
        }

        private bool CheckCharByAllowSpace(char character)
        {
            switch (_allowSpace)
            {
                case AllowSpace.Both:
                    return true;
                case AllowSpace.Wide:
                    return character == DBCS_SPACE;
                case AllowSpace.Narrow:
                    return character == SBCS_SPACE;
                default:
                    return false;
            }
        }

        /// <summary>The text offered while the box is empty; ApplyRecommendedValue takes it.</summary>
        public string RecommendedValue
        {
            get { return _recommendedValue; }
            set
            {
                _recommendedValue = value ?? string.Empty;
                if (_showRecommendedValue)
                    Invalidate();
            }
        }

        public bool ShowRecommendedValue
        {
            get { return _showRecommendedValue; }
            set
            {
                if (_showRecommendedValue == value)
                    return;
                _showRecommendedValue = value;
                Invalidate();
            }
        }

        /// <summary>Whether the recommended text is offered: switched on, the box empty and not read-only.</summary>
        protected virtual bool CanShowRecommendedValue
        {
            get { return _showRecommendedValue && !ReadOnly && Text.Length == 0 && _recommendedValue.Length != 0; }
        }

        /// <summary>Takes the recommended text as typed text (filtered and limited as typing is), the caret at its end.</summary>
        public void ApplyRecommendedValue()
        {
            if (CanShowRecommendedValue)
                SetText(_recommendedValue);
        }

        /// <summary>Whether a tip shows the whole text when it does not fit the box.</summary>
        public bool ShowOverflowTip
        {
            get { return _showOverflowTip; }
            set { _showOverflowTip = value; }
        }

        /// <summary>Whether the overflow tip applies now: switched on and the text wider or taller than the box shows.</summary>
        protected virtual bool CheckShowOverflowTipState()
        {
            if (!_showOverflowTip || Text.Length == 0)
                return false;
            System.Drawing.Size size = LogicSize;
            return size.Width > ClientSize.Width - Padding.Horizontal || (MultiLine && size.Height > ClientSize.Height - Padding.Vertical);
        }

        /// <summary>Notes, as the box takes the focus, whether its password is empty (the eye button is offered only then).</summary>
        internal void CheckIsEmptyPasswordWhenFocus()
        {
            if (UsePassword())
                _isNullPasswordWhenFocus = Text.Length == 0;
        }

        /// <summary>The password eye: for a password typed since the box took the focus empty, by the revelation mode.</summary>
        internal bool CanShowPasswordEye
        {
            get { return _isNullPasswordWhenFocus && PasswordRevelationMode == PasswordRevelationMode.ShowEyeButton && Focused; }
        }

        /// <summary>The border the editor draws itself (the text box gives it one when the outer view draws none).</summary>
        public BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                if (_borderStyle == value)
                    return;
                _borderStyle = value;
                Invalidate();
            }
        }

        /// <summary>The height the editor's border takes, top and bottom.</summary>
        internal int BorderHeight
        {
            get
            {
                switch (_borderStyle)
                {
                    case BorderStyle.FixedSingle:
                        return 2;
                    case BorderStyle.Fixed3D:
                        return SystemInformation.Border3DSize.Height * 2;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>The document holding the editor's text and font, its selection set to the editor's (start to end).</summary>
        internal TextEditorDocument InnerDocument
        {
            get
            {
                TextEditorDocument document = Document;
                if (document.SelectionStart != _selectionStart || document.SelectionEnd != _selectionStart + _selectionLength)
                {
                    _pushingToDocument = true;
                    try
                    {
                        document.Select(_selectionStart, _selectionStart + _selectionLength, false);
                    }
                    finally
                    {
                        _pushingToDocument = false;
                    }
                }
                return document;
            }
        }

        /// <summary>Selects from start to end, as a document's selection runs (end may come first).</summary>
        internal void InnerSelect(int start, int end)
        {
            Select(Math.Min(start, end), Math.Abs(end - start));
        }

        /// <summary>Follows another editor's insert/overwrite state; a fixed or forced mode stays.</summary>
        internal void ChangeEditStatus(bool overwrite)
        {
            if (EditMode == EditMode.Insert || EditMode == EditMode.Overwrite)
                EditMode = overwrite ? EditMode.Overwrite : EditMode.Insert;
        }

        /// <summary>Raised once an edit session starts (the box is entered); KeyExit is raised as it is left by an exit key.</summary>
        private void OnEditSessionChanged(bool entered)
        {
            if (entered)
            {
                BeforeEditing?.Invoke(this, EventArgs.Empty);
            }
            else if (_lostFocusByExitKeys)
            {
                _lostFocusByExitKeys = false;
                KeyExit?.Invoke(this, new KeyExitEventArgs(_exitKey));
            }
        }
    }
}
