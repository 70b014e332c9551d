using System;
using System.Globalization;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// A cell that holds a time span, shown and typed through time span fields (days, hours, minutes, seconds, as
    /// "d.hh:mm:ss" gives them) and kept between MinValue and MaxValue.
    /// </summary>
    [Serializable]
    public class GcTimeSpanCellType : FieldsEditorControlCellType, IFormatter2
    {
        private TimeSpanFieldCollectionInfo _fields = new TimeSpanFieldCollectionInfo();
        private TimeSpanDisplayFieldCollectionInfo _displayFields = new TimeSpanDisplayFieldCollectionInfo();
        private TimeSpan _minValue = GrapeCity.Win.Views.TimeSpanEditor.MINIMUMVALUE;
        private TimeSpan _maxValue = GrapeCity.Win.Views.TimeSpanEditor.MAXIMUMVALUE;
        private TimeSpan _recommendedValue;
        private FieldsEditorFocusCursorPosition _focusPosition;
        private SideButtonCollectionInfo _sideButtons = new SideButtonCollectionInfo();
        private DateSpin _spin = new DateSpin();

        public GcTimeSpanCellType()
        {
            // the fields GcTimeSpan starts with
            _fields.AddRange("d.hh:mm:ss", 0, '.', "", "", "-", "");
        }

        protected GcTimeSpanCellType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _fields = (TimeSpanFieldCollectionInfo)info.GetValue("_fields", typeof(TimeSpanFieldCollectionInfo));
            _displayFields = (TimeSpanDisplayFieldCollectionInfo)info.GetValue("_displayFields", typeof(TimeSpanDisplayFieldCollectionInfo));
            _minValue = (TimeSpan)info.GetValue("_minValue", typeof(TimeSpan));
            _maxValue = (TimeSpan)info.GetValue("_maxValue", typeof(TimeSpan));
            _recommendedValue = (TimeSpan)info.GetValue("_recommendedValue", typeof(TimeSpan));
            _focusPosition = (FieldsEditorFocusCursorPosition)info.GetValue("_focusPosition", typeof(FieldsEditorFocusCursorPosition));
            _sideButtons = (SideButtonCollectionInfo)info.GetValue("_sideButtons", typeof(SideButtonCollectionInfo));
            _spin = (DateSpin)info.GetValue("_spin", typeof(DateSpin));
        }

        /// <summary>The fields that show and take the time span.</summary>
        public TimeSpanFieldCollectionInfo Fields
        {
            get { return _fields; }
        }

        /// <summary>The fields that show the time span while the cell is not edited; none shows it with <see cref="Fields"/>.</summary>
        public TimeSpanDisplayFieldCollectionInfo DisplayFields
        {
            get { return _displayFields; }
        }

        /// <summary>The smallest value the cell takes; above MaxValue is refused.</summary>
        public TimeSpan MinValue
        {
            get { return _minValue; }
            set
            {
                if (value > _maxValue)
                    throw new ArgumentOutOfRangeException("MinValue", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MinValue", value, TimeSpan.MinValue, _maxValue));
                _minValue = value;
            }
        }

        /// <summary>The largest value the cell takes; below MinValue is refused.</summary>
        public TimeSpan MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (value < _minValue)
                    throw new ArgumentOutOfRangeException("MaxValue", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxValue", value, _minValue, TimeSpan.MaxValue));
                _maxValue = value;
            }
        }

        /// <summary>The value the editor offers when the cell is empty.</summary>
        public TimeSpan RecommendedValue
        {
            get { return _recommendedValue; }
            set { _recommendedValue = value; }
        }

        [CellTypeSRDescription("InputManCellTypeBase.FocusPosition")]
        public FieldsEditorFocusCursorPosition FocusPosition
        {
            get { return _focusPosition; }
            set { _focusPosition = value; }
        }

        /// <summary>The buttons at the editor's edge; none at first, as GcTimeSpan has none.</summary>
        public SideButtonCollectionInfo SideButtons
        {
            get { return _sideButtons; }
        }

        /// <summary>How the value spins, as GcTimeSpan's Spin.</summary>
        public DateSpin Spin
        {
            get { return _spin; }
        }

        internal override SideButtonCollectionInfo GetSideButtons()
        {
            return _sideButtons;
        }

        [CellTypeSRDescription("InputManCellTypeBase.PaintByControl")]
        public bool PaintByControl
        {
            get { return PaintByControlInternal; }
            set { PaintByControlInternal = value; }
        }

        /// <summary>
        /// The time span editor (the one GcTimeSpan edits through) set up with this cell's fields, its layout suspended:
        /// it turns values into text and text into values as the control does.
        /// </summary>
        private GrapeCity.Win.Views.TimeSpanEditor CreateTextEngine()
        {
            GrapeCity.Win.Views.TimeSpanEditor editor = new GrapeCity.Win.Views.TimeSpanEditor();
            editor.SuspendLayout();
            editor.RecommendedValue = _recommendedValue;
            foreach (TimeSpanFieldInfo info in _fields)
            {
                Field field = info.CreateEditingControlObject();
                info.InitializeEditingControl(field);
                editor.Fields.Add(field.FieldImp);
            }
            editor.ShowLiterals = ShowLiterals;
            editor.PromptChar = PromptChar;
            editor.MaxValueByUser = _maxValue;
            editor.MinValueByUser = _minValue;
            return editor;
        }

        private static bool TryGetTimeSpan(object value, out TimeSpan span)
        {
            span = TimeSpan.Zero;
            if (value is TimeSpan t)
            {
                span = t;
                return true;
            }
            if (value is string text)
                return TimeSpan.TryParse(text, CultureInfo.CurrentCulture, out span);
            return false;
        }

        /// <summary>Whether the value is a time span between MinValue and MaxValue; an empty cell is valid.</summary>
        public override bool IsValid(object value)
        {
            if (value == null || value == DBNull.Value || (value is string s && s.Length == 0))
                return true;
            return TryGetTimeSpan(value, out TimeSpan span) && span >= _minValue && span <= _maxValue;
        }

        public override string Format(object obj)
        {
            return GetDisplayText(obj);
        }

        /// <summary>The value as the fields show it, e.g. 1 day 2:03:04 as "1.02:03:04"; an invalid value shows nothing.</summary>
        public override string GetDisplayText(object value)
        {
            if (value == null || value == DBNull.Value || !IsValid(value) || !TryGetTimeSpan(value, out TimeSpan span))
                return string.Empty;
            GrapeCity.Win.Views.TimeSpanEditor editor = CreateTextEngine();
            editor.Value = span;
            return editor.Text;
        }

        /// <summary>The time span a text stands for, read as the fields read typed text; text they refuse, or out of range, gives null.</summary>
        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;
            GrapeCity.Win.Views.TimeSpanEditor editor = CreateTextEngine();
            try
            {
                editor.Text = s;
            }
            catch (ArgumentException)
            {
                return null;
            }
            TimeSpan? value = editor.Value;
            if (value == null || !IsValid(value.Value))
                return null;
            return value.Value;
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
            get { return false; }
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
            info.AddValue("_displayFields", _displayFields);
            info.AddValue("_minValue", _minValue);
            info.AddValue("_maxValue", _maxValue);
            info.AddValue("_recommendedValue", _recommendedValue);
            info.AddValue("_focusPosition", _focusPosition);
            info.AddValue("_sideButtons", _sideButtons);
            info.AddValue("_spin", _spin);
        }

        public override object Clone()
        {
            GcTimeSpanCellType clone = (GcTimeSpanCellType)base.Clone();
            clone._fields = _fields.Clone();
            clone._displayFields = _displayFields.Clone();
            clone._sideButtons = _sideButtons.Clone();
            clone._spin = (DateSpin)_spin.Clone();
            return clone;
        }
    }
}
