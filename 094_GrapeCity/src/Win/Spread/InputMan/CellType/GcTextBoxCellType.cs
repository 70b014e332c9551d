using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType;
using Appearance = FarPoint.Win.Spread.Appearance;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// A cell that holds a text typed through a <see cref="GcTextBoxEditingControl"/>: the characters its format letters
    /// (FormatString, as <see cref="GcTextBox.Format"/>) and AllowSpace take, at most MaxLength characters (0: no limit).
    /// A text with other characters, or a longer one, is refused, as the text box drops them.
    /// </summary>
    [Serializable]
    public class GcTextBoxCellType : InputManCellTypeBase
    {
        private string _formatString = string.Empty;
        private AllowSpace _allowSpace = AllowSpace.Both;
        private int _maxLength;
        private ScrollBars _scrollBars = ScrollBars.None;
        private string _recommendedValue = string.Empty;
        private EditorBaseFocusCursorPosition _focusPosition = EditorBaseFocusCursorPosition.SelectAll;
        private SideButtonCollectionInfo _sideButtons = new SideButtonCollectionInfo();
        private AutoCompleteInfo _autoComplete = new AutoCompleteInfo();
        private DropDownInfo _dropDown = new DropDownInfo();
        private DropDownEditorInfo _dropDownEditor = new DropDownEditorInfo();

        public GcTextBoxCellType()
        {
        }

        protected GcTextBoxCellType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _formatString = info.GetString("_formatString");
            _allowSpace = (AllowSpace)info.GetValue("_allowSpace", typeof(AllowSpace));
            _maxLength = info.GetInt32("_maxLength");
            _scrollBars = (ScrollBars)info.GetValue("_scrollBars", typeof(ScrollBars));
            _recommendedValue = info.GetString("_recommendedValue");
            _focusPosition = (EditorBaseFocusCursorPosition)info.GetValue("_focusPosition", typeof(EditorBaseFocusCursorPosition));
            _sideButtons = (SideButtonCollectionInfo)info.GetValue("_sideButtons", typeof(SideButtonCollectionInfo));
            _autoComplete = (AutoCompleteInfo)info.GetValue("_autoComplete", typeof(AutoCompleteInfo));
            _dropDown = (DropDownInfo)info.GetValue("_dropDown", typeof(DropDownInfo));
            _dropDownEditor = (DropDownEditorInfo)info.GetValue("_dropDownEditor", typeof(DropDownEditorInfo));
        }

        /// <summary>The format letters of the characters the text takes ('^' first refuses them); empty takes all.</summary>
        public string FormatString
        {
            get { return _formatString; }
            set { _formatString = value ?? string.Empty; }
        }

        public AllowSpace AllowSpace
        {
            get { return _allowSpace; }
            set { _allowSpace = value; }
        }

        /// <summary>The most characters the text takes; 0 for no limit.</summary>
        public int MaxLength
        {
            get { return _maxLength; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("MaxLength", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", value, "MaxLength", 0));
                _maxLength = value;
            }
        }

        public ScrollBars ScrollBars
        {
            get { return _scrollBars; }
            set { _scrollBars = value; }
        }

        /// <summary>The value the editor offers (ApplyRecommendedValue) when the cell is empty.</summary>
        public string RecommendedValue
        {
            get { return _recommendedValue; }
            set { _recommendedValue = value ?? string.Empty; }
        }

        public EditorBaseFocusCursorPosition FocusPosition
        {
            get { return _focusPosition; }
            set { _focusPosition = value; }
        }

        /// <summary>The buttons at the editor's edge; none at first, as GcTextBox has none.</summary>
        public SideButtonCollectionInfo SideButtons
        {
            get { return _sideButtons; }
        }

        internal override SideButtonCollectionInfo GetSideButtons()
        {
            return _sideButtons;
        }

        /// <summary>How typed text is completed from the candidates, given to the editor's AutoComplete, as GcTextBox's.</summary>
        public AutoCompleteInfo AutoComplete
        {
            get { return _autoComplete; }
        }

        /// <summary>How the drop-down opens, as GcTextBox's DropDown.</summary>
        public DropDownInfo DropDown
        {
            get { return _dropDown; }
        }

        /// <summary>The settings of the drop-down editor, as GcTextBox's DropDownEditor.</summary>
        public DropDownEditorInfo DropDownEditor
        {
            get { return _dropDownEditor; }
        }

        internal override Type EditType
        {
            get { return typeof(GcTextBoxEditingControl); }
        }

        /// <summary>A text is valid when the format and space rule keep all of it and it fits in MaxLength; an empty cell is valid.</summary>
        public override bool IsValid(object value)
        {
            if (value == null || value == DBNull.Value)
                return true;
            string text = Convert.ToString(value, CultureInfo.CurrentCulture);
            if (text.Length == 0)
                return true;
            if (_maxLength != 0 && text.Length > _maxLength)
                return false;
            GrapeCity.Win.Views.EditorView engine = new GrapeCity.Win.Views.EditorView();
            engine.Format = _formatString;
            engine.AllowSpace = _allowSpace;
            bool filtered;
            engine.FilterText(text, out filtered);
            return !filtered;
        }

        public override string Format(object obj)
        {
            return GetDisplayText(obj);
        }

        public override string GetDisplayText(object value)
        {
            if (value == null || value == DBNull.Value)
                return string.Empty;
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>The text itself; a text the cell refuses gives null.</summary>
        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s) || !IsValid(s))
                return null;
            return s;
        }

        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            GcTextBoxEditingControl control = new GcTextBoxEditingControl();
            InitializeEditorControl(control, appearance, zoomFactor);
            return control;
        }

        public override void InitializeEditorControl(Control control, Appearance appearance, float zoomFactor)
        {
            GcTextBoxEditingControl editor = control as GcTextBoxEditingControl;
            if (editor == null)
                return;
            editor.Format = _formatString;
            editor.AllowSpace = _allowSpace;
            editor.MaxLength = _maxLength;
            editor.ScrollBars = _scrollBars;
            editor.RecommendedValue = _recommendedValue;
            editor.AcceptsArrowKeys = AcceptsArrowKeys;
            _sideButtons.InitializeEditingControl(editor.SideButtons);
            _autoComplete.InitializeEditingControl(editor.AutoComplete);
            base.InitializeEditorControl(control, appearance, zoomFactor);
        }

        public override object GetEditorValue()
        {
            GcTextBox editor = editBox as GcTextBox;
            if (editor == null || editor.IsDisposed)
                return null;
            return string.IsNullOrEmpty(editor.Text) ? null : editor.Text;
        }

        public override void SetEditorValue(object value)
        {
            GcTextBox editor = editBox as GcTextBox;
            if (editor == null || editor.IsDisposed)
                return;
            editor.Text = value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        public override void StartEditing(EventArgs e, bool selectAll, bool autoClipboard)
        {
            GcTextBoxEditingControl editor = editBox as GcTextBoxEditingControl;
            if (editor == null)
                return;
            editor.FocusPosition = _focusPosition;
            base.StartEditing(e, selectAll, autoClipboard);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("_formatString", _formatString);
            info.AddValue("_allowSpace", _allowSpace);
            info.AddValue("_maxLength", _maxLength);
            info.AddValue("_scrollBars", _scrollBars);
            info.AddValue("_recommendedValue", _recommendedValue);
            info.AddValue("_focusPosition", _focusPosition);
            info.AddValue("_sideButtons", _sideButtons);
            info.AddValue("_autoComplete", _autoComplete);
            info.AddValue("_dropDown", _dropDown);
            info.AddValue("_dropDownEditor", _dropDownEditor);
        }

        public override object Clone()
        {
            GcTextBoxCellType clone = (GcTextBoxCellType)base.Clone();
            clone._sideButtons = _sideButtons.Clone();
            clone._autoComplete = (AutoCompleteInfo)_autoComplete.Clone();
            clone._dropDown = (DropDownInfo)_dropDown.Clone();
            clone._dropDownEditor = (DropDownEditorInfo)_dropDownEditor.Clone();
            return clone;
        }

        /// <summary>Text lengths in characters or bytes (a full-width character two, as the text box counts them), and cuts to them.</summary>
        internal static class TextHelper
        {
            internal static int GetLength(string text, LengthUnit unit)
            {
                return unit == LengthUnit.Byte ? StringHelper.GetByteLength(text) : text.Length;
            }

            /// <summary>The part of the text from start that is at most length units long; a character crossing the byte length is left out.</summary>
            internal static string SubString(string text, int start, int length, LengthUnit unit)
            {
                string rest = text.Substring(start);
                int end = 0;
                while (end < rest.Length && GetLength(rest.Substring(0, end + 1), unit) <= length)
                    end++;
                return rest.Substring(0, end);
            }

            /// <summary>The longest start of the text whose bytes in the encoding fit in maxLength.</summary>
            internal static string LimitTextByteLengthWithMaxLengthEncoding(string text, int maxLength, Encoding encoding)
            {
                int end = 0;
                while (end < text.Length && encoding.GetByteCount(text.Substring(0, end + 1)) <= maxLength)
                    end++;
                return text.Substring(0, end);
            }
        }
    }
}
