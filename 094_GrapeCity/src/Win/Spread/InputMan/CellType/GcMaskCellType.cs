using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// A cell that holds a text typed through mask fields (pattern, literal and choice-list fields, e.g. the format
    /// "\D{3}-\D{4}"). The value is the text of the input fields without the literals, as <see cref="GcMask.Value"/>
    /// gives it; the cell shows the fields' text with the literals. The cell is edited with a
    /// <see cref="GcMaskEditingControl"/>.
    /// </summary>
    [Serializable]
    public partial class GcMaskCellType : FieldsEditorControlCellType, IFormatter2
    {
        private MaskFieldCollectionInfo _fields = new MaskFieldCollectionInfo();
        private MaskFieldInfo _defaultActiveField;
        private SideButtonCollectionInfo _sideButtons = new SideButtonCollectionInfo();
        private Spin _spin = new Spin();
        private string _recommendedValue = string.Empty;
        private FieldsEditorFocusCursorPosition _focusPosition;

        public GcMaskCellType()
        {
        }

        protected GcMaskCellType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _fields = (MaskFieldCollectionInfo)info.GetValue("_fields", typeof(MaskFieldCollectionInfo));
            _recommendedValue = info.GetString("_recommendedValue");
            _sideButtons = (SideButtonCollectionInfo)info.GetValue("_sideButtons", typeof(SideButtonCollectionInfo));
            _spin = (Spin)info.GetValue("_spin", typeof(Spin));
            _focusPosition = (FieldsEditorFocusCursorPosition)info.GetValue("_focusPosition", typeof(FieldsEditorFocusCursorPosition));
            int defaultIndex = info.GetInt32("_defaultActiveField");
            _defaultActiveField = defaultIndex >= 0 && defaultIndex < _fields.Count ? _fields[defaultIndex] : null;
        }

        /// <summary>The fields that show and take the text.</summary>
        public MaskFieldCollectionInfo Fields
        {
            get { return _fields; }
        }

        /// <summary>The field the caret goes to when editing starts; none starts in the first input field.</summary>
        [TypeConverter(typeof(GcMaskDefaultActiveFieldInfoTypeConverter))]
        public MaskFieldInfo DefaultActiveField
        {
            get { return _defaultActiveField; }
            set
            {
                if (value != null && !_fields.Contains(value))
                    throw new ArgumentException(SR.GetString("InvalidArgument", "DefaultActiveField", value), "value");
                _defaultActiveField = value;
            }
        }

        /// <summary>The buttons at the editor's edge; none at first, as GcMask has none.</summary>
        public SideButtonCollectionInfo SideButtons
        {
            get { return _sideButtons; }
        }

        internal override SideButtonCollectionInfo GetSideButtons()
        {
            return _sideButtons;
        }

        /// <summary>How the editor's fields spin (given to the editing control as the combo cell type gives its Spin).</summary>
        public Spin Spin
        {
            get { return _spin; }
        }

        /// <summary>The value the editor offers (ApplyRecommendedValue) when the cell is empty.</summary>
        public string RecommendedValue
        {
            get { return _recommendedValue; }
            set { _recommendedValue = value ?? string.Empty; }
        }

        [CellTypeSRDescription("InputManCellTypeBase.FocusPosition")]
        public FieldsEditorFocusCursorPosition FocusPosition
        {
            get { return _focusPosition; }
            set { _focusPosition = value; }
        }

        [CellTypeSRDescription("InputManCellTypeBase.PaintByControl")]
        public bool PaintByControl
        {
            get { return PaintByControlInternal; }
            set { PaintByControlInternal = value; }
        }

        /// <summary>
        /// The mask editor (the one GcMask edits through) set up with this cell's fields, its layout suspended: it turns
        /// values into text and text into values as the editing control does.
        /// </summary>
        private GrapeCity.Win.Views.MaskEditor CreateTextEngine()
        {
            GrapeCity.Win.Views.MaskEditor editor = new GrapeCity.Win.Views.MaskEditor();
            editor.SuspendLayout();
            foreach (MaskFieldInfo info in _fields)
            {
                Field field = info.CreateEditingControlObject();
                info.InitializeEditingControl(field);
                editor.Fields.Add(field.FieldImp);
            }
            editor.ShowLiterals = ShowLiterals;
            editor.PromptChar = PromptChar;
            return editor;
        }

        /// <summary>Whether the fields take the value; an empty cell is valid.</summary>
        public override bool IsValid(object value)
        {
            if (value == null || value == DBNull.Value)
                return true;
            string text = Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
            if (text.Length == 0)
                return true;
            try
            {
                CreateTextEngine().Value = text;
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        public override string Format(object obj)
        {
            return GetDisplayText(obj);
        }

        /// <summary>The value as the fields show it, with the literals (e.g. "1234567" as "123-4567"); a value the fields refuse shows nothing.</summary>
        public override string GetDisplayText(object value)
        {
            if (value == null || value == DBNull.Value)
                return string.Empty;
            string text = Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
            if (text.Length == 0)
                return string.Empty;
            GrapeCity.Win.Views.MaskEditor editor = CreateTextEngine();
            try
            {
                editor.Value = text;
            }
            catch (ArgumentException)
            {
                return string.Empty;
            }
            return editor.Text;
        }

        /// <summary>The value a text stands for (the input fields' text without literals), read as the fields read typed text; text they refuse gives null.</summary>
        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;
            GrapeCity.Win.Views.MaskEditor editor = CreateTextEngine();
            try
            {
                editor.Text = s;
            }
            catch (ArgumentException)
            {
                return null;
            }
            return editor.Value;
        }

        public string FormatToClipboard(object o)
        {
            return GetDisplayText(o);
        }

        bool IFormatter2.CanEditFormula
        {
            get { return true; }
        }

        bool IFormatter2.ContainsPassword
        {
            get
            {
                foreach (MaskFieldInfo info in _fields)
                {
                    MaskPatternFieldInfo pattern = info as MaskPatternFieldInfo;
                    if (pattern != null && (pattern.UseSystemPasswordChar || pattern.PasswordChar != '\0'))
                        return true;
                }
                return false;
            }
        }

        bool IFormatter2.ShouldExportFormattedValue
        {
            get { return false; }
        }

        bool IFormatter2.SupportStandardFormatString
        {
            get { return false; }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("_fields", _fields);
            info.AddValue("_recommendedValue", _recommendedValue);
            info.AddValue("_sideButtons", _sideButtons);
            info.AddValue("_spin", _spin);
            info.AddValue("_focusPosition", _focusPosition);
            info.AddValue("_defaultActiveField", _defaultActiveField == null ? -1 : _fields.IndexOf(_defaultActiveField));
        }

        public override object Clone()
        {
            GcMaskCellType clone = (GcMaskCellType)base.Clone();
            clone._fields = _fields.Clone();
            clone._sideButtons = _sideButtons.Clone();
            clone._spin = new Spin();
            clone._spin.AllowSpin = _spin.AllowSpin;
            clone._spin.Increment = _spin.Increment;
            clone._spin.SpinOnKeys = _spin.SpinOnKeys;
            clone._spin.SpinOnWheel = _spin.SpinOnWheel;
            clone._spin.Wrap = _spin.Wrap;
            clone._defaultActiveField = _defaultActiveField == null ? null : clone._fields[_fields.IndexOf(_defaultActiveField)];
            return clone;
        }
    }
}
