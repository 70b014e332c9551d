using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Appearance = FarPoint.Win.Spread.Appearance;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Text;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// A cell that holds a decimal number, shown and typed through the number fields (sign,
    /// integer part with groups, decimal separator, decimal part) and kept between MinValue and
    /// MaxValue. The cell is edited with a <see cref="GcNumberEditingControl"/>.
    /// </summary>
    [Serializable]
    public partial class GcNumberCellType : FieldsEditorControlCellType, IFormatter2
    {
        private const decimal NumberMaxLimit = 9999999999999999999999999999m;
        private const decimal NumberMinLimit = -9999999999999999999999999999m;

        private NumberFieldsInfo _fields = new NumberFieldsInfo();
        private NamedObjectCollection<NumberDisplayFieldInfo> _displayFields = new NamedObjectCollection<NumberDisplayFieldInfo>();
        private SideButtonCollectionInfo _sideButtons = new SideButtonCollectionInfo();
        private NumberSpin _spin = new NumberSpin();
        private DropDownInfo _dropDown = new DropDownInfo();
        private DropDownCalculatorInfo _dropDownCalculator = new DropDownCalculatorInfo();
        private decimal _minValue = NumberMinLimit;
        private decimal _maxValue = NumberMaxLimit;
        private decimal _recommendedValue;
        private EditorBaseFocusCursorPosition _focusPosition;

        public GcNumberCellType()
        {
            _sideButtons.Add(new DropDownButtonInfo());
        }

        protected GcNumberCellType(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _fields = (NumberFieldsInfo)info.GetValue("_fields", typeof(NumberFieldsInfo));
            _displayFields = (NamedObjectCollection<NumberDisplayFieldInfo>)info.GetValue("_displayFields", typeof(NamedObjectCollection<NumberDisplayFieldInfo>));
            _sideButtons = (SideButtonCollectionInfo)info.GetValue("_sideButtons", typeof(SideButtonCollectionInfo));
            _spin = (NumberSpin)info.GetValue("_spin", typeof(NumberSpin));
            _dropDown = (DropDownInfo)info.GetValue("_dropDown", typeof(DropDownInfo));
            _dropDownCalculator = (DropDownCalculatorInfo)info.GetValue("_dropDownCalculator", typeof(DropDownCalculatorInfo));
            _minValue = info.GetDecimal("_minValue");
            _maxValue = info.GetDecimal("_maxValue");
            _recommendedValue = info.GetDecimal("_recommendedValue");
            _focusPosition = (EditorBaseFocusCursorPosition)info.GetValue("_focusPosition", typeof(EditorBaseFocusCursorPosition));
        }

        /// <summary>The five fields that show and take the number.</summary>
        public NumberFieldsInfo Fields
        {
            get { return _fields; }
        }

        /// <summary>The fields that show the number while the cell is not edited; none shows it with <see cref="Fields"/>.</summary>
        public NamedObjectCollection<NumberDisplayFieldInfo> DisplayFields
        {
            get { return _displayFields; }
        }

        /// <summary>The buttons at the editor's edge; a drop-down button at first, as GcNumber has.</summary>
        public SideButtonCollectionInfo SideButtons
        {
            get { return _sideButtons; }
        }

        /// <summary>The button styles of the drop-down calculator, as GcNumber's DropDownCalculator holds them.</summary>
        public DropDownCalculatorInfo DropDownCalculator
        {
            get { return _dropDownCalculator; }
        }

        /// <summary>How the value spins, as GcNumber's Spin.</summary>
        public NumberSpin Spin
        {
            get { return _spin; }
        }

        /// <summary>How the drop-down (the calculator) opens, as GcNumber's DropDown.</summary>
        public DropDownInfo DropDown
        {
            get { return _dropDown; }
        }

        internal override SideButtonCollectionInfo GetSideButtons()
        {
            return _sideButtons;
        }

        /// <summary>The smallest value the cell takes; above MaxValue is refused.</summary>
        public decimal MinValue
        {
            get { return _minValue; }
            set
            {
                if (value > _maxValue || value < NumberMinLimit)
                    throw new ArgumentOutOfRangeException("MinValue", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MinValue", value, NumberMinLimit, _maxValue));
                _minValue = value;
            }
        }

        /// <summary>The largest value the cell takes; below MinValue is refused.</summary>
        public decimal MaxValue
        {
            get { return _maxValue; }
            set
            {
                if (value < _minValue || value > NumberMaxLimit)
                    throw new ArgumentOutOfRangeException("MaxValue", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", "MaxValue", value, _minValue, NumberMaxLimit));
                _maxValue = value;
            }
        }

        /// <summary>The value the editor offers when the cell is empty.</summary>
        public decimal RecommendedValue
        {
            get { return _recommendedValue; }
            set { _recommendedValue = value; }
        }

        [CellTypeSRDescription("InputManCellTypeBase.FocusPosition")]
        public EditorBaseFocusCursorPosition FocusPosition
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
        /// The number editor's text engine (the segments GcNumber edits through) set up with this
        /// cell's fields: it turns values into text and text into values as the editor does.
        /// </summary>
        private SegmentsActionExecutor CreateTextEngine()
        {
            SegmentsActionExecutor executor = new SegmentsActionExecutor(new NumberSegments());
            NumberSegments segments = (NumberSegments)executor.Segments;
            segments.SignPrefix.PositivePattern = _fields.SignPrefix.PositivePattern;
            segments.SignPrefix.NegativePattern = _fields.SignPrefix.NegativePattern;
            segments.SignSuffix.PositivePattern = _fields.SignSuffix.PositivePattern;
            segments.SignSuffix.NegativePattern = _fields.SignSuffix.NegativePattern;
            segments.IntegerPart.LimitMinMaxDigits(_fields.IntegerPart.MinDigits, _fields.IntegerPart.MaxDigits);
            segments.IntegerPart.GroupSizes = _fields.IntegerPart.GroupSizes;
            segments.IntegerPart.GroupSeparator = _fields.IntegerPart.GroupSeparator;
            segments.DecimalSeparetor.DecimalSeparator = _fields.DecimalSeparator.DecimalSeparator;
            segments.DecimalPart.LimitMinMaxDigits(_fields.DecimalPart.MinDigits, _fields.DecimalPart.MaxDigits);
            return executor;
        }

        private static bool TryGetNumber(object value, out decimal number)
        {
            number = 0m;
            if (value is string text)
                return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out number);
            try
            {
                number = Convert.ToDecimal(value, CultureInfo.CurrentCulture);
                return true;
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
            {
                return false;
            }
        }

        /// <summary>Whether the value is a number between MinValue and MaxValue that the fields can show; an empty cell is valid.</summary>
        public override bool IsValid(object value)
        {
            if (value == null || value == DBNull.Value || (value is string s && s.Length == 0))
                return true;
            return TryGetNumber(value, out decimal number) && number >= _minValue && number <= _maxValue
                && ((NumberSegments)CreateTextEngine().Segments).SetValue(number, false) == OperationResult.Success;
        }

        public override string Format(object obj)
        {
            return GetDisplayText(obj);
        }

        /// <summary>The value as the fields show it, e.g. 1234.5 as "1,234.50"; an invalid value shows nothing.</summary>
        public override string GetDisplayText(object value)
        {
            if (value == null || value == DBNull.Value || !IsValid(value) || !TryGetNumber(value, out decimal number))
                return string.Empty;
            SegmentsActionExecutor executor = CreateTextEngine();
            NumberSegments segments = (NumberSegments)executor.Segments;
            if (segments.SetValue(number, false) != OperationResult.Success)
                return string.Empty;
            return segments.Text;
        }

        /// <summary>The number a text stands for, read as the fields read typed text; text they refuse, or out of range, gives null.</summary>
        public override object Parse(string s)
        {
            if (string.IsNullOrEmpty(s))
                return null;
            SegmentsActionExecutor executor = CreateTextEngine();
            OperationResult result = executor.ExecuteAction(SegmentActionDirectory.SetTextAction, new object[] { s }, true, true, false).OperationResult;
            // typed text need not be in the shown form: "4321.5" is the number "4,321.500" shows
            if (result != OperationResult.Success && decimal.TryParse(s, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal typed))
                result = ((NumberSegments)executor.Segments).SetValue(typed, false);
            if (result != OperationResult.Success)
                return null;
            decimal? value = ((NumberSegments)executor.Segments).Value;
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
            info.AddValue("_spin", _spin);
            info.AddValue("_dropDown", _dropDown);
            info.AddValue("_dropDownCalculator", _dropDownCalculator);
            info.AddValue("_minValue", _minValue);
            info.AddValue("_maxValue", _maxValue);
            info.AddValue("_recommendedValue", _recommendedValue);
            info.AddValue("_focusPosition", _focusPosition);
        }

        public override object Clone()
        {
            GcNumberCellType clone = (GcNumberCellType)base.Clone();
            clone._fields = (NumberFieldsInfo)_fields.Clone();
            clone._displayFields = new NamedObjectCollection<NumberDisplayFieldInfo>();
            foreach (NumberDisplayFieldInfo info in _displayFields)
                clone._displayFields.Add((NumberDisplayFieldInfo)info.Clone());
            clone._sideButtons = _sideButtons.Clone();
            clone._spin = (NumberSpin)_spin.Clone();
            clone._dropDown = (DropDownInfo)_dropDown.Clone();
            clone._dropDownCalculator = _dropDownCalculator.Clone();
            return clone;
        }
    }
}
