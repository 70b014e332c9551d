using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Appearance = FarPoint.Win.Spread.Appearance;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// A cell that holds a date and time, shown and typed through date fields (year, month, day,
    /// Japanese era and era year, hours ...) and kept between MinDate and MaxDate. The cell is
    /// edited with a <see cref="GcDateTimeEditingControl"/>.
    /// </summary>
    [Serializable]
    public partial class GcDateTimeCellType : FieldsEditorControlCellType, IFormatter2
    {
        private DateTimeFieldCollectionInfo _fields = new DateTimeFieldCollectionInfo();
        private DateTimeDisplayFieldCollectionInfo _displayFields = new DateTimeDisplayFieldCollectionInfo();
        private SideButtonCollectionInfo _sideButtons = new SideButtonCollectionInfo();
        private DropDownCalendarInfo _dropDownCalendar = new DropDownCalendarInfo();
        private DateSpin _spin = new DateSpin();
        private DateTimeDropDownInfo _dropDown = new DateTimeDropDownInfo();
        private DateFieldInfo _defaultActiveField;
        private DateTime _minDate = DateTime.MinValue;
        private DateTime _maxDate = GcDateTime.DEFAULT_MAXDATE;
        private DateTime? _recommendedValue;
        private FieldsEditorFocusCursorPosition _focusPosition;

        public GcDateTimeCellType()
        {
            // the fields GcDateTime starts with
            foreach (DateFieldInfo info in DateFieldInfosBuilder.BuildFields("yyyy/MM/dd HH:mm:ss"))
                _fields.Add(info);
            _sideButtons.Add(new DropDownButtonInfo());
        }

        protected GcDateTimeCellType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _fields = (DateTimeFieldCollectionInfo)info.GetValue("_fields", typeof(DateTimeFieldCollectionInfo));
            _displayFields = (DateTimeDisplayFieldCollectionInfo)info.GetValue("_displayFields", typeof(DateTimeDisplayFieldCollectionInfo));
            _sideButtons = (SideButtonCollectionInfo)info.GetValue("_sideButtons", typeof(SideButtonCollectionInfo));
            _dropDownCalendar = (DropDownCalendarInfo)info.GetValue("_dropDownCalendar", typeof(DropDownCalendarInfo));
            _spin = (DateSpin)info.GetValue("_spin", typeof(DateSpin));
            _dropDown = (DateTimeDropDownInfo)info.GetValue("_dropDown", typeof(DateTimeDropDownInfo));
            _minDate = info.GetDateTime("_minDate");
            _maxDate = info.GetDateTime("_maxDate");
            _recommendedValue = (DateTime?)info.GetValue("_recommendedValue", typeof(DateTime?));
            _focusPosition = (FieldsEditorFocusCursorPosition)info.GetValue("_focusPosition", typeof(FieldsEditorFocusCursorPosition));
            int defaultIndex = info.GetInt32("_defaultActiveField");
            _defaultActiveField = defaultIndex >= 0 && defaultIndex < _fields.Count ? _fields[defaultIndex] : null;
        }

        /// <summary>The fields that show and take the date, e.g. built by <see cref="DateFieldInfosBuilder.BuildFields"/>.</summary>
        public DateTimeFieldCollectionInfo Fields
        {
            get { return _fields; }
        }

        /// <summary>The fields that show the date while the cell is not edited; none shows it with <see cref="Fields"/>.</summary>
        public DateTimeDisplayFieldCollectionInfo DisplayFields
        {
            get { return _displayFields; }
        }

        /// <summary>The field the caret goes to when editing starts; none starts in the first input field (as the mask cell type).</summary>
        public DateFieldInfo DefaultActiveField
        {
            get { return _defaultActiveField; }
            set
            {
                if (value != null && !_fields.Contains(value))
                    throw new ArgumentException(SR.GetString("InvalidArgument", "DefaultActiveField", value), "value");
                _defaultActiveField = value;
            }
        }

        /// <summary>The buttons at the editor's edge; a drop-down button at first, as GcDateTime has.</summary>
        public SideButtonCollectionInfo SideButtons
        {
            get { return _sideButtons; }
        }

        /// <summary>The drop-down calendar's settings, as GcDateTime's DropDownCalendar holds them.</summary>
        public DropDownCalendarInfo DropDownCalendar
        {
            get { return _dropDownCalendar; }
        }

        /// <summary>How the value spins, as GcDateTime's Spin.</summary>
        public DateSpin Spin
        {
            get { return _spin; }
        }

        /// <summary>How the drop-down (calendar or picker) opens, as GcDateTime's DropDown.</summary>
        public DateTimeDropDownInfo DropDown
        {
            get { return _dropDown; }
        }

        internal override SideButtonCollectionInfo GetSideButtons()
        {
            return _sideButtons;
        }

        /// <summary>The earliest date the cell takes; after MaxDate is refused.</summary>
        public DateTime MinDate
        {
            get { return _minDate; }
            set
            {
                if (value > _maxDate)
                    throw new ArgumentOutOfRangeException("MinDate", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MinDate", value, DateTime.MinValue, _maxDate));
                _minDate = value;
            }
        }

        /// <summary>The latest date the cell takes; before MinDate is refused.</summary>
        public DateTime MaxDate
        {
            get { return _maxDate; }
            set
            {
                if (value < _minDate)
                    throw new ArgumentOutOfRangeException("MaxDate", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxDate", value, _minDate, DateTime.MaxValue));
                _maxDate = value;
            }
        }

        /// <summary>The date the editor offers when the cell is empty; text read into the cell takes the parts no field holds from it (null: now).</summary>
        public DateTime? RecommendedValue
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

        [CellTypeSRDescription("InputManCellTypeBase.PaintByControl")]
        public bool PaintByControl
        {
            get { return PaintByControlInternal; }
            set { PaintByControlInternal = value; }
        }

        /// <summary>
        /// The date editor that GcDateTime edits through, with this cell's fields and bounds, kept
        /// from laying itself out: it turns dates into text and text into dates as the control does.
        /// </summary>
        private GrapeCity.Win.Views.DateEditor CreateTextEngine()
        {
            GrapeCity.Win.Views.DateEditor editor = new GrapeCity.Win.Views.DateEditor();
            editor.SuspendLayout();
            // the parts of the date that no field holds are taken from it, or from today at midnight, not
            // from the clock the editor starts with, so one text always gives one value
            editor.RecommendedValue = _recommendedValue ?? DateTime.Today;
            foreach (DateFieldInfo info in _fields)
            {
                Field field = info.CreateEditingControlObject();
                info.InitializeEditingControl(field);
                editor.Fields.Add(field.FieldImp);
            }
            editor.Value = null;
            editor.ShowLiterals = ShowLiterals;
            editor.PromptChar = PromptChar;
            editor.MaxValueByUser = _maxDate;
            editor.MinValueByUser = _minDate;
            return editor;
        }

        private static bool TryGetDate(object value, out DateTime date)
        {
            date = DateTime.MinValue;
            if (value is DateTime d)
            {
                date = d;
                return true;
            }
            if (value is string text)
                return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date);
            if (value is double oaDate)
            {
                try
                {
                    date = DateTime.FromOADate(oaDate);
                    return true;
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>Whether the value is a date between MinDate and MaxDate; an empty cell is valid.</summary>
        public override bool IsValid(object value)
        {
            if (value == null || value == DBNull.Value || (value is string s && s.Length == 0))
                return true;
            return TryGetDate(value, out DateTime date) && date >= _minDate && date <= _maxDate;
        }

        public override string Format(object obj)
        {
            return GetDisplayText(obj);
        }

        /// <summary>The date as the fields show it, e.g. with "ggg ee年MM月dd日" 2019-05-01 as "令和 01年05月01日".</summary>
        public override string GetDisplayText(object value)
        {
            if (value == null || value == DBNull.Value || !IsValid(value) || !TryGetDate(value, out DateTime date))
                return string.Empty;
            GrapeCity.Win.Views.DateEditor editor = CreateTextEngine();
            editor.Value = date;
            return editor.Text;
        }

        /// <summary>The date a text stands for, read as the fields read typed text; text they refuse, or out of range, gives null.</summary>
        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;
            GrapeCity.Win.Views.DateEditor editor = CreateTextEngine();
            try
            {
                editor.Text = s;
            }
            catch (ArgumentException)
            {
                return null;
            }
            DateTime? value = editor.Value;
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
            info.AddValue("_sideButtons", _sideButtons);
            info.AddValue("_dropDownCalendar", _dropDownCalendar);
            info.AddValue("_spin", _spin);
            info.AddValue("_dropDown", _dropDown);
            info.AddValue("_minDate", _minDate);
            info.AddValue("_maxDate", _maxDate);
            info.AddValue("_recommendedValue", _recommendedValue);
            info.AddValue("_focusPosition", _focusPosition);
            info.AddValue("_defaultActiveField", _defaultActiveField == null ? -1 : _fields.IndexOf(_defaultActiveField));
        }

        public override object Clone()
        {
            GcDateTimeCellType clone = (GcDateTimeCellType)base.Clone();
            clone._fields = _fields.Clone();
            clone._defaultActiveField = _defaultActiveField == null ? null : clone._fields[_fields.IndexOf(_defaultActiveField)];
            clone._displayFields = _displayFields.Clone();
            clone._sideButtons = _sideButtons.Clone();
            clone._dropDownCalendar = (DropDownCalendarInfo)_dropDownCalendar.Clone();
            clone._spin = (DateSpin)_spin.Clone();
            clone._dropDown = (DateTimeDropDownInfo)_dropDown.Clone();
            return clone;
        }
    }
}
