/*
 * Edits a nullable TimeSpan as a row of day, hour, minute, second and decimal input fields, or as
 * free text when there are no fields. FetchValue reads the fields into one signed TimeSpan, and
 * AssignValue writes one back, spreading its magnitude over the fields while the sign is kept in
 * the segments' SignState. Edits run inside SegmentsActionExecutor.ExecuteAction; afterwards the
 * executor handlers re-read the fields, update the cached value and raise ValueChanged. Field
 * capacity and ValueSign fix MinValue and MaxValue. The user bounds are snapped to field
 * resolution by GetNearstValue and cached for spinning. ValidateValue checks the user bounds, and
 * MaxMinBehavior decides whether an out-of-range result is adjusted, cleared, restored or kept.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType;
using static GrapeCity.Framework.Spread.InputMan.CellType.FlagSet;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using GrapeCity.Win.Text;
using static GrapeCity.Win.Text.Segments;

namespace GrapeCity.Win.Views {
    using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;
    /// <summary>
    /// _value is written only by the two executor handlers near the end, so the Value getter
    /// returns the last fetched result, not a fresh read of the fields. Code that changes fields
    /// directly sees the new value only after an executor action or a text change completes.
    /// </summary>
    internal class TimeSpanEditor : FieldsEditor {
        /// <summary>
        /// Keys into the inherited Events list; handlers are looked up by object identity, so each
        /// event needs its own instance.
        /// </summary>
        private static readonly object EventPropertyChanged = new object();
        private static readonly object EventValueChanged = new object();

        /// <summary>
        /// Acted on only when CanShowRecommendedValue also finds at least one field.
        /// </summary>
        private bool _showRecommendedValue;
        /// <summary>
        /// True only while SetRecommendedValue writes a candidate into the fields. OnValueChanged,
        /// OnTextChanging and OnTextChanged return early during that time, so the temporary text
        /// never reaches subscribers.
        /// </summary>
        private bool _inSetRecommendedValue;

        /// <summary>
        /// Default user upper bound. GetIsMaxMinValidationEnabled treats a GcTimeSpan container
        /// whose bounds still equal this pair as having no range check. Reading MaxTicksLimit here
        /// works even though it is declared below, because constants are resolved at compile time.
        /// </summary>
        internal static TimeSpan MAXIMUMVALUE = new TimeSpan(MaxTicksLimit);
        /// <summary>
        /// Negating a positive span cannot overflow, so this is the exact mirror of MAXIMUMVALUE.
        /// </summary>
        internal static TimeSpan MINIMUMVALUE = new TimeSpan(MaxTicksLimit).Negate();
        private const long MaxTicksLimit = 8639999999999999999;

        /// <summary>
        /// User upper bound snapped down to a value the fields can show, computed by
        /// SetMinMaxSpinValueRange. It is null until first computed, and GetMinMaxRangeLimit then
        /// falls back to MaxValue. It keeps its previous value when snapping throws.
        /// </summary>
        private TimeSpan? _nearestMaxValueSettingCache;
        /// <summary>
        /// User lower bound snapped up by the same routine; together with the field above it limits
        /// spinning in Validate mode.
        /// </summary>
        private TimeSpan? _nearestMinValueSettingCache;

        /// <summary>
        /// Created in the constructor with this editor as owner and disposed in Dispose.
        /// </summary>
        private TimeSpanDisplayFieldPanel _displayPanel;
        private DisplayAlternateTextManager _displayAlternateTextManager;

        //InputField value
        private TimeSpan? _value;
        /// <summary>
        /// Left at the enum's default until set. ValidateValue returns Success for Keep, and
        /// UpdateValueWhenValidatedFailed switches on this value.
        /// </summary>
        private GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior _maxMinBehavior;
        /// <summary>
        /// Target of MaxMinBehavior.Restore. BackupValue fills it only with values inside the user
        /// bounds, and UpdateValueForInterfaceChanged clears it whenever range checking is enabled.
        /// </summary>
        private TimeSpan? _cachedValue;
        /// <summary>
        /// Last accepted recommended value, already rounded by the fields in SetRecommendedValue;
        /// zero when the candidate could not be shown.
        /// </summary>
        private TimeSpan _recommendedValue = TimeSpan.Zero;
        /// <summary>
        /// Inclusive user bounds checked by ValidateValue. They are not snapped here;
        /// SetMinMaxSpinValueRange stores snapped copies.
        /// </summary>
        private TimeSpan _maxValueByUser = MAXIMUMVALUE;
        private TimeSpan _minValueByUser = MINIMUMVALUE;
        /// <summary>
        /// Color.Empty is read back as red by NegativeColor.
        /// </summary>
        private Color _negativeColor = Color.Red;
        private bool _useNegativeColor = true;
        /// <summary>
        /// Capacity of the current fields, recomputed by RefreshMaxMinValue. FetchValue returns
        /// null for any sum outside this pair, and value spinning clamps to it.
        /// </summary>
        private TimeSpan _maxValue = TimeSpan.MaxValue;
        private TimeSpan _minValue = TimeSpan.MinValue;
        /// <summary>
        /// Outside Validate mode, the range checks and spin clamping against the user bounds are
        /// skipped.
        /// </summary>
        private GrapeCity.Win.Spread.InputMan.CellType.ValidateMode _validateMode = GrapeCity.Win.Spread.InputMan.CellType.ValidateMode.Validate;
        /// <summary>
        /// Created on first use of Spin.
        /// </summary>
        private DateSpin _spin;

        /// <summary>
        /// The panel subscription keeps the panel's visibility in step with whether it has any
        /// display fields.
        /// </summary>
        public TimeSpanEditor() {
            _displayPanel = new TimeSpanDisplayFieldPanel(this);
            _displayAlternateTextManager = new DisplayAlternateTextManager(this, _displayPanel);
            _displayPanel.DisplayFields.CollectionChanged += new CollectionChangeEventHandler(DisplayFields_CollectionChanged);
        }

        /// <summary>
        /// Delegates compare equal by target and method, so removing a new delegate instance
        /// detaches the one added in the constructor.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && _displayPanel != null) {
                _displayPanel.DisplayFields.CollectionChanged -= new CollectionChangeEventHandler(DisplayFields_CollectionChanged);
                _displayPanel.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Handlers live in the component's shared Events list under EventPropertyChanged rather
        /// than in a delegate field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            add { Events.AddHandler(EventPropertyChanged, value); }
            remove { Events.RemoveHandler(EventPropertyChanged, value); }
        }

        /// <summary>
        /// Raised only from the ValidateMode setter in this class.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
            PropertyChangedEventHandler handlder = (PropertyChangedEventHandler)Events[EventPropertyChanged];
            if (handlder != null) {
                handlder(this, e);
            }
        }

        public event EventHandler ValueChanged {
            add { Events.AddHandler(EventValueChanged, value); }
            remove { Events.RemoveHandler(EventValueChanged, value); }
        }

        /// <summary>
        /// Returns without notifying while a recommended value is being computed, because that work
        /// temporarily puts a different value into the fields.
        /// </summary>
        protected virtual void OnValueChanged(EventArgs e) {
            if (_inSetRecommendedValue) {
                return;
            }
            EventHandler handler = (EventHandler)Events[EventValueChanged];
            if (handler != null) {
                handler(this, e);
            }
        }

        /// <summary>
        /// The getter maps Color.Empty to red, so clearing the color restores the default instead
        /// of drawing with an empty color.
        /// </summary>
        public Color NegativeColor {
            get { return _negativeColor == Color.Empty ? Color.Red : _negativeColor; }
            set {
                if (_negativeColor != value) {
                    _negativeColor = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// When false, GetRenderedNegativeColor uses ForeColor for negative values.
        /// </summary>
        public bool UseNegativeColor {
            get { return _useNegativeColor; }
            set {
                if (_useNegativeColor != value) {
                    _useNegativeColor = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Switching the allowed sign while the fields hold a nonzero value of the other sign first
        /// zeroes the value. For example, 1:30:00 shown positive becomes zero with a negative sign
        /// when ValueSign is set to Negative. Capacity, spin range and the recommended value are
        /// recomputed afterwards, because all three depend on the sign restriction.
        /// </summary>
        public ValueSignControl ValueSign {
            get { return this.Segments.ValueSign; }
            set {
                if (value != ValueSign) {
                    SegmentsActionExecutor.ExecuteAction((segments, operationContext) => {
                        this.Segments.ValueSign = value;
                        // Cached value from the last executor update, read before anything is
                        // changed here.
                        TimeSpan? oldValue = this.Value;

                        if (value == ValueSignControl.Negative) {
                            // Zero is kept as it is; only a nonzero value whose sign state opposes
                            // the new restriction is replaced.
                            if (oldValue.HasValue && SignState == SignState.Positive && oldValue.Value != TimeSpan.Zero) {
                                AssignValue(TimeSpan.Zero);
                                Segments.ResetDefaultSelection();
                            }
                            SignState = SignState.Negative;
                        }
                        else if (value == ValueSignControl.Positive) {
                            if (oldValue.HasValue && SignState == SignState.Negative && oldValue.Value != TimeSpan.Zero) {
                                AssignValue(TimeSpan.Zero);
                                Segments.ResetDefaultSelection();
                            }
                            SignState = SignState.Positive;
                        }

                        // refresh
                        RefreshMaxMinValue();
                        // FetchValue now checks against the narrowed MinValue and MaxValue, so a
                        // value of the forbidden sign comes back null before it is validated
                        // against the user bounds.
                        UpdateValueForInterfaceChanged(FetchValue(), true);
                    }, false, true, false);
                    // Recomputed after the action as well, so the spin range below uses the final
                    // capacity.
                    RefreshMaxMinValue();
                    SetMinMaxSpinValueRange(MinValueByUser, MaxValueByUser);
                    UpdateRecommendedValue();
                }
            }
        }

        /// <summary>
        /// The as-cast gives null if the base segments are not TimeSpanSegments;
        /// CreateSegmentsActionExecutor supplies that type.
        /// </summary>
        internal new TimeSpanSegments Segments {
            get { return base.Segments as TimeSpanSegments; }
        }

        public override DisplayPanel DisplayPanel {
            get { return _displayPanel; }
        }

        internal TimeSpanDisplayFieldPanel DisplayFieldsPanel {
            get { return _displayPanel; }
        }

        public TimeSpanDisplayFieldCollection DisplayFields {
            get { return this.DisplayFieldsPanel.DisplayFields as TimeSpanDisplayFieldCollection; }
        }

        public override DisplayAlternateTextManager DisplayAlternateTextManager {
            get { return _displayAlternateTextManager; }
        }

        /// <summary>
        /// Skips the base setter when the text is unchanged, so assigning the same text starts no
        /// edit.
        /// </summary>
        public override string Text {
            get { return base.Text; }
            set {
                if (value != Text) {
                    base.Text = value;
                }
            }
        }

        /// <summary>
        /// True when something is typed but FetchValue produced null, such as a partly filled field
        /// or a sum outside MinValue and MaxValue.
        /// </summary>
        public bool IsInvalidText {
            get { return Value == null && InputStatus != InputStatus.Empty; }
        }


        /// <summary>
        /// Writes go through AssignSignState on the segments, while the fields hold only the
        /// magnitude.
        /// </summary>
        public SignState SignState {
            get { return Segments.SignState; }
            private set {
                Segments.AssignSignState(value);
            }
        }

        /// <summary>
        /// Zero is accepted under any ValueSign; a positive value throws under Negative and a
        /// negative one under Positive. The write goes through AssignValue inside an executor
        /// action, so the getter reflects it only after the after-action handler re-reads the
        /// fields.
        /// </summary>
        public TimeSpan? Value {
            get { return _value; }
            set {
                // invalidate in different sign
                if (value.HasValue && value.Value > TimeSpan.Zero
                    && ValueSign == ValueSignControl.Negative) {

                    // The message reports zero as the bound that was crossed.
                    throw new ArgumentOutOfRangeException("Value",
                        SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "Value", value.ToString(), TimeSpan.Zero));
                }
                if (value.HasValue && value.Value < TimeSpan.Zero
                    && ValueSign == ValueSignControl.Positive) {

                    throw new ArgumentOutOfRangeException("Value",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "Value", value.ToString(), TimeSpan.Zero));
                }

                SegmentsActionExecutor.ExecuteAction((segments, context) => {

                    AssignValue(value);
                    this.Segments.ResetDefaultSelection();
                }, true, true);
            }
        }

        /// <summary>
        /// Recomputed by RefreshMaxMinValue; zero when ValueSign is Negative.
        /// </summary>
        public TimeSpan MaxValue {
            get { return _maxValue; }
        }

        /// <summary>
        /// Zero when ValueSign is Positive.
        /// </summary>
        public TimeSpan MinValue {
            get { return _minValue; }
        }

        /// <summary>
        /// Also true when there are no input fields and the sign is positive, since the loop then
        /// has nothing to reject. PerformSpinByFieldCore uses it as the top end of field spinning.
        /// </summary>
        internal bool IsMaxValue {
            get {
                if (SignState == SignState.Positive) {
                    foreach (Field @field in this.Fields) {
                        TimeSpanInputField tiField = @field as TimeSpanInputField;
                        if (tiField != null) {
                            if (!tiField.Value.HasValue || tiField.Value.Value != tiField.MaxValue) {
                                return false;
                            }
                        }
                    }
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Negative values keep their magnitude in the fields. The lowest value is therefore a
        /// negative sign with every field at its own MaxValue, mirroring IsMaxValue.
        /// </summary>
        internal bool IsMinValue {
            get {
                if (SignState == SignState.Negative) {
                    foreach (Field @field in this.Fields) {
                        TimeSpanInputField tiField = @field as TimeSpanInputField;
                        if (tiField != null) {
                            if (!tiField.Value.HasValue || tiField.Value.Value != tiField.MaxValue) {
                                return false;
                            }
                        }
                    }
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True when no input field holds a number, including when there are no input fields;
        /// literal fields are ignored.
        /// </summary>
        internal bool IsEmptyValue {
            get {
                foreach (Field @field in this.Fields) {
                    TimeSpanInputField tiField = @field as TimeSpanInputField;
                    if (tiField != null) {
                        if (tiField.Value.HasValue) {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// A single empty field makes this false, so partial input is never treated as zero.
        /// </summary>
        internal bool IsZeroValue {
            get {
                foreach (Field @field in this.Fields) {
                    TimeSpanInputField tiField = @field as TimeSpanInputField;
                    if (tiField != null) {
                        if (!tiField.Value.HasValue || tiField.Value.Value != 0) {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// The DateSpin also supplies the SpinMode and IncrementValue read by ProcessSpin.
        /// </summary>
        internal override GrapeCity.Win.Spread.InputMan.CellType.Spin Spin {
            get {
                if (_spin == null) {
                    _spin = new DateSpin();
                }
                return _spin;
            }
        }

        internal DateSpin InnerSpin {
            get { return this.Spin as DateSpin; }
        }

        public bool ShowRecommendedValue {
            get { return _showRecommendedValue; }
            set {
                if (_showRecommendedValue != value) {
                    _showRecommendedValue = value;
                    PerformLayout();
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Requires fields because RecommendedText is assembled from them, and free text mode has
        /// none.
        /// </summary>
        internal virtual bool CanShowRecommendedValue {
            get { return this.ShowRecommendedValue && this.Fields.Count > 0; }
        }

        /// <summary>
        /// SetRecommendedValue can throw for a sign that ValueSign forbids or for a value the
        /// fields reject. Layout and repaint happen only when the value is shown.
        /// </summary>
        public TimeSpan RecommendedValue {
            get {
                return _recommendedValue;
            }
            set {
                SetRecommendedValue(value);
                if (this.ShowRecommendedValue) {
                    this.PerformLayout();
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Input fields contribute their recommended text and other fields their current text. The
        /// result keeps the separators and is the string ApplyRecommendedValue pastes into the
        /// segments.
        /// </summary>
        internal string RecommendedText {
            get {
                StringBuilder sb = new StringBuilder();
                foreach (Field @field in this.Fields) {
                    TimeSpanInputField tiField = @field as TimeSpanInputField;
                    if (tiField != null) {
                        sb.Append(tiField.RecommendedText);
                    }
                    else {
                        sb.Append(@field.Text);
                    }
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Re-assigning the current value lets the fields reformat under the new mode, and
        /// UpdateValueForInterfaceChanged then re-checks it against the user bounds. The
        /// recommended value is re-checked after the action, because field limits are read per
        /// mode.
        /// </summary>
        public GrapeCity.Win.Spread.InputMan.CellType.ValidateMode ValidateMode {
            get { return _validateMode; }
            set {
                if (value != _validateMode) {
                    SegmentsActionExecutor.ExecuteAction((segments, context) => {
                        _validateMode = value;
                        OnPropertyChanged(new PropertyChangedEventArgs("ValidateMode"));

                        if (Value.HasValue) {
                            AssignValue(Value);
                        }

                        UpdateValueForInterfaceChanged(FetchValue(), true);
                        //NOTE: refresh it, because it changed the text which masks literal char ( ex: masks 123-45 changes to 12345 when changed
                        //      from negative to positive or changes to 000-45 when changed from validate to submit.) 
                        segments.Select(segments.SelectionStart, segments.SelectionEnd);
                    }, false, true, false);
                    UpdateRecommendedValue();
                }
            }
        }

        /// <summary>
        /// The TimeSpanSegments created here becomes the segments object the whole editor works on.
        /// </summary>
        protected override SegmentsActionExecutor CreateSegmentsActionExecutor() {
            return new SegmentsActionExecutor(new TimeSpanSegments());
        }

        protected override FieldCollection CreateFields() {
            return new TimeSpanFieldCollection(this);
        }

        /// <summary>
        /// In free text mode the text is parsed with TimeSpan.TryParse and range-checked. With
        /// fields, the spans of the input fields are added up, literal fields are skipped, and any
        /// empty input field makes the whole value null. For example, day 1, hour 2 and minute 30
        /// give 1.02:30:00, or -1.02:30:00 when SignState is Negative. A sum outside MinValue and
        /// MaxValue, or having no input fields at all, also yields null.
        /// </summary>
        internal virtual TimeSpan? FetchValue() {
            TimeSpan result;
            if (Fields.Count <= 0) {
                if (TimeSpan.TryParse(Segments.SimpleText, out result) && result >= MinValue && result <= MaxValue) {
                    return result;
                }
                return null;
            }

            TimeSpan? ts = null;
            foreach (Field @field in Fields) {
                TimeSpanInputField tiField = @field as TimeSpanInputField;
                if (tiField != null) {
                    if (tiField.TimeSpan != null) {
                        ts = ts == null ? tiField.TimeSpan : ts.Value.Add(tiField.TimeSpan.Value);
                    }
                    else {
                        return null;
                    }
                }

            }
            // Negation happens after summing because the fields hold only the magnitude.
            if (ts != null && SignState == SignState.Negative) {
                ts = ts.Value.Negate();
            }

            if (ts != null && ts.Value >= MinValue && ts.Value <= MaxValue) {
                return ts;
            }

            return null;
        }

        /// <summary>
        /// The sign goes to SignState and only the magnitude is spread over the fields. A null
        /// value sets the sign positive and is handed to every field as it is.
        /// </summary>
        internal void AssignValue(TimeSpan? value) {
            if (Fields.Count <= 0) {
                if (value.HasValue) {
                    // TimeSpan.ToString uses the constant format, such as 1.02:30:00.
                    string innerText = value.ToString();
                    Segments.SetText(ref innerText);
                }
                else {
                    Segments.Clear();
                }
                return;
            }

            if (value != null) {
                if (value.Value.Ticks >= 0) {
                    SignState = SignState.Positive;
                }
                else {
                    SignState = SignState.Negative;
                    value = value.Value.Negate();
                }
            }
            else {
                SignState = SignState.Positive;
            }

            // Slots run from the smallest unit at index 0 (decimal) to the largest at index 4
            // (day). If two fields share a type, the later one wins.
            TimeSpanInputField[] fields = new TimeSpanInputField[5];
            foreach (Field @field in Fields) {
                if (@field is TimeSpanInputField) {
                    if (@field is TimeSpanDecimalField) {
                        fields[0] = @field as TimeSpanDecimalField;
                    }
                    if (@field is TimeSpanSecondField) {
                        fields[1] = @field as TimeSpanSecondField;
                    }
                    if (@field is TimeSpanMinuteField) {
                        fields[2] = @field as TimeSpanMinuteField;
                    }
                    if (@field is TimeSpanHourField) {
                        fields[3] = @field as TimeSpanHourField;
                    }
                    if (@field is TimeSpanDayField) {
                        fields[4] = @field as TimeSpanDayField;
                    }
                }
            }

            // The smallest unit present receives the rounding.
            TimeSpanInputField beRoundField = null;
            for (int i = 0; i <= 4; i++) {
                if (fields[i] != null) {
                    beRoundField = fields[i];
                    break;
                }
            }


            if (beRoundField != null) {
                if (value.HasValue) {
                    // Half of one step of the smallest field is added, so the split rounds to
                    // nearest instead of truncating. For example, if the smallest field holds
                    // whole minutes, 1:29:40 becomes 1:30:10 and can then show as 1:30.
                    TimeSpan ts = beRoundField.ToTimeSpan((beRoundField.ToInnerValue(1).Value) / 2);
                    if (value.Value >= TimeSpan.Zero) {
                        value = value.Value.Add(ts);
                    }
                    else {
                        value = value.Value.Add(-ts);
                    }
                }
                // Filled from the largest unit down. The value is passed by reference, so each
                // field can take its part before the next smaller field sees it.
                for (int i = 4; i >= 0; i--) {
                    if (fields[i] != null) {
                        TimeSpanInputField @field = fields[i];
                        @field.AssignValue(ref value);
                    }
                }
            }
            else {
                // With several fields but no input field, a non-null value cannot be placed, so
                // this throws; OnFieldsCollectionChanged catches the exception and clears the
                // value.
                if (value != null && Fields.Count > 1) {
                    throw new ArgumentOutOfRangeException();
                }
            }

        }

        /// <summary>
        /// A round trip through FetchValue, so partial input or a sum outside capacity becomes null
        /// and is written back as empty.
        /// </summary>
        protected virtual void NormalizeValue() {
            AssignValue(FetchValue());
        }

        /// <summary>
        /// Puts every input field at its own upper limit for the given mode with a positive sign,
        /// which is the top of field spinning.
        /// </summary>
        internal void ResetToMaxValue(GrapeCity.Win.Spread.InputMan.CellType.ValidateMode validateMode) {
            SignState = SignState.Positive;
            foreach (Field @field in Fields) {
                TimeSpanInputField tiField = @field as TimeSpanInputField;
                if (tiField != null) {
                    tiField.Value = tiField.GetMaxValue(validateMode, tiField.RealDigits);
                }
            }
        }
        /// <summary>
        /// Same field values as ResetToMaxValue but with a negative sign, which gives the lowest
        /// value the fields allow.
        /// </summary>
        internal void ResetToMinValue(GrapeCity.Win.Spread.InputMan.CellType.ValidateMode validateMode) {
            SignState = SignState.Negative;
            foreach (Field @field in Fields) {
                TimeSpanInputField tiField = @field as TimeSpanInputField;
                if (tiField != null) {
                    tiField.Value = tiField.GetMaxValue(validateMode, tiField.RealDigits);
                }
            }
        }
        /// <summary>
        /// Keeps the given sign, so a negative zero can be produced.
        /// </summary>
        internal void ResetToZeroValue(GrapeCity.Win.Spread.InputMan.CellType.ValidateMode validateMode, SignState sign) {
            SignState = sign;
            foreach (Field @field in Fields) {
                TimeSpanInputField tiField = @field as TimeSpanInputField;
                if (tiField != null) {
                    tiField.Value = 0;
                }
            }
        }
        /// <summary>
        /// Only the fields are emptied; SignState is left as it was.
        /// </summary>
        internal void ResetToEmptyValue(GrapeCity.Win.Spread.InputMan.CellType.ValidateMode validateMode) {
            foreach (Field @field in Fields) {
                TimeSpanInputField tiField = @field as TimeSpanInputField;
                if (tiField != null) {
                    tiField.Value = null;
                }
            }
        }

        /// <summary>
        /// Hands each field's upper limit to its integer segment's Complete. PerformSpinByValue
        /// uses this to finish partial input before stepping down.
        /// </summary>
        internal void CompleteToMaxValue(GrapeCity.Win.Spread.InputMan.CellType.ValidateMode validateMode) {
            foreach (Field @field in Fields) {
                TimeSpanInputField tiField = @field as TimeSpanInputField;
                if (tiField != null) {
                    tiField.IntegerSegment.Complete(tiField.GetMaxValue(validateMode, tiField.RealDigits));
                }
            }
        }
        /// <summary>
        /// Counterpart used before stepping up from partial input.
        /// </summary>
        internal void CompleteToMinValue(GrapeCity.Win.Spread.InputMan.CellType.ValidateMode validateMode) {
            foreach (Field @field in Fields) {
                TimeSpanInputField tiField = @field as TimeSpanInputField;
                if (tiField != null) {
                    tiField.IntegerSegment.Complete(tiField.GetMinValue(validateMode, tiField.RealDigits));
                }
            }
        }

        /// <summary>
        /// Capacity is the sum of each input field's largest Validate-mode value. For example, a
        /// day field allowing 9 and an hour field allowing 23 give 9.23:00:00, and the lower bound
        /// is its negation. Without fields the full TimeSpan range applies. ValueSign then pins one
        /// end at zero, so under Negative the range is -9.23:00:00 to zero. A field limit that
        /// cannot be converted throws ArgumentException.
        /// </summary>
        internal virtual void RefreshMaxMinValue() {
            if (Fields.Count > 0) {
                TimeSpan maxValue = TimeSpan.Zero;
                foreach (Field @field in Fields) {
                    TimeSpanInputField tiField = @field as TimeSpanInputField;
                    if (tiField != null) {
                        double? tsValue = tiField.ToInnerValue(tiField.GetMaxValue(GrapeCity.Win.Spread.InputMan.CellType.ValidateMode.Validate, tiField.RealDigits));
                        if (tsValue != null) {
                            maxValue = maxValue.Add(tiField.ToTimeSpan(tsValue.Value));
                        }
                        else {
                            throw new ArgumentException("Invalid value.");
                        }
                    }
                }
                _maxValue = maxValue;
                _minValue = maxValue.Negate();
            }
            else {
                _maxValue = TimeSpan.MaxValue;
                _minValue = TimeSpan.MinValue;
            }
            if (ValueSign == ValueSignControl.Negative) {
                _maxValue = TimeSpan.Zero;
            }
            if (ValueSign == ValueSignControl.Positive) {
                _minValue = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Snaps a value to the grid of the smallest field. With ceiling true it gives the smallest
        /// grid value at or above the input; with false, the largest at or below. For example, with
        /// minutes as the smallest field, 1:29:40 gives 1:30:00 with ceiling and 1:29:00 without.
        /// Values already on the grid, and any value when there are no fields, come back unchanged.
        /// </summary>
        private TimeSpan GetNearstValue(TimeSpan value, bool ceiling) {
            if (Fields.Count <= 0) {
                return value;
            }

            TimeSpanInputField[] roundFields = new TimeSpanInputField[5];
            foreach (Field @field in Fields) {
                TimeSpanInputField tiField = @field as TimeSpanInputField;
                if (tiField != null) {
                    if (@field is TimeSpanDecimalField) {
                        roundFields[0] = tiField;
                    }
                    if (@field is TimeSpanSecondField) {
                        roundFields[1] = tiField;
                    }
                    if (@field is TimeSpanMinuteField) {
                        roundFields[2] = tiField;
                    }
                    if (@field is TimeSpanHourField) {
                        roundFields[3] = tiField;
                    }
                    if (@field is TimeSpanDayField) {
                        roundFields[4] = tiField;
                    }
                }
            }

            TimeSpanInputField beRoundField = null;
            // find the field to round 
            for (int i = 0; i <= 4; i++) {
                if (roundFields[i] != null) {
                    beRoundField = roundFields[i];
                    break;
                }
            }

            // The loop strips whole units from the largest field down, so what remains in newValue
            // is the part finer than the smallest field.
            TimeSpan newValue = value;
            for (int i = 4; i >= 0; i--) {
                TimeSpanInputField @field = roundFields[i];
                if (@field != null) {
                    TimeSpanDecimalField dblField = @field as TimeSpanDecimalField;
                    if (dblField == null) {
                        // The cast to int drops any fraction, leaving the fraction for the smaller
                        // fields.
                        int tempValue = (int)@field.ToValue(newValue);
                        if (tempValue != 0) {
                            newValue = newValue.Add(-@field.ToTimeSpan(tempValue));
                        }
                    }
                    else {
                        double dblValue = dblField.ToValue(newValue);
                        // carryValue is half of ToInnerValue(1). Moving dblValue toward zero by it
                        // before formatting with RealDigits places offsets the rounding the format
                        // applies.
                        double carryValue = dblField.ToInnerValue(1).Value / 2;
                        if (dblValue >= carryValue) {
                            dblValue -= carryValue;
                        }
                        else if (dblValue <= -carryValue) {
                            dblValue += carryValue;
                        }
                        string roundDoubleStr = dblValue.ToString("F" + dblField.RealDigits.ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
                        // The separator is looked up in the same current culture used for
                        // formatting, so it is found in any locale. The digits after it are then
                        // cut or zero-padded to RealDigits.
                        int bitStart = roundDoubleStr.IndexOf(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                        string realDecStr = roundDoubleStr;
                        if (bitStart != -1) {
                            realDecStr = roundDoubleStr.Substring(bitStart + 1);
                        }
                        if (realDecStr.Length > dblField.RealDigits) {
                            realDecStr = realDecStr.Substring(0, dblField.RealDigits);
                        }
                        else if (realDecStr.Length < dblField.RealDigits) {
                            realDecStr = realDecStr.PadRight(dblField.RealDigits, '0');
                        }
                        // The formatted amount is removed from the remainder only when some
                        // decimal digit is nonzero.
                        int realDecimal = int.Parse(realDecStr, CultureInfo.CurrentCulture);
                        if (realDecimal != 0) {
                            dblValue = double.Parse(roundDoubleStr, CultureInfo.CurrentCulture);
                            newValue = newValue.Add(-@field.ToTimeSpan(dblValue));
                        }
                    }
                }
            }

            // A nonzero remainder means the value lies between grid points, and subtracting it
            // truncates toward zero. A negative value is then moved one step down, which gives the
            // floor, and ceiling adds one step back up. Both signs therefore end on the correct
            // side.
            if (newValue != TimeSpan.Zero) {
                bool sign = value >= TimeSpan.Zero;
                value = value.Add(-newValue);
                TimeSpanDecimalField roundDblField = beRoundField as TimeSpanDecimalField;
                if (!sign) {
                    if (roundDblField == null) {
                        // Whole-unit fields step by one; the decimal field steps by
                        // ToInnerValue(1) converted to a span.
                        value = value.Add(beRoundField.ToTimeSpan(-1));
                    }
                    else {
                        double? roundValue = beRoundField.ToInnerValue(1);
                        if (roundValue != null) {
                            value = value.Add(beRoundField.ToTimeSpan(-roundValue.Value));
                        }
                    }
                }
                if (ceiling) {
                    if (roundDblField == null) {
                        value = value.Add(beRoundField.ToTimeSpan(1));
                    }
                    else {
                        double? roundValue = beRoundField.ToInnerValue(1);
                        if (roundValue != null) {
                            value = value.Add(beRoundField.ToTimeSpan(roundValue.Value));
                        }
                    }
                }

            }

            return value;
        }

        /// <summary>
        /// Runs the value spin as one action and raises SpinUp even when read-only or empty, where
        /// nothing changes. Flag12 is set only for the duration of the action.
        /// </summary>
        public void DoSpinUp(TimeSpan increment) {
            if (this.Segments.Children.Count > 0 && !ReadOnly) {
                Attributes[Flags.Flag12] = true;
                SegmentsActionExecutor.ExecuteAction((segments, context) => {
                   ProcessSpinByValue(increment, true);
                }, false, true, true);
                Attributes[Flags.Flag12] = false;
            }
            OnSpinUp(EventArgs.Empty);
        }

        /// <summary>
        /// Mirror of DoSpinUp; ProcessSpinByValue negates the increment for the downward direction.
        /// </summary>
        public void DoSpinDown(TimeSpan increment) {
            if (this.Segments.Children.Count > 0 && !ReadOnly) {
                Attributes[Flags.Flag12] = true;
                SegmentsActionExecutor.ExecuteAction((segments, context) => {
                    ProcessSpinByValue(increment, false);
                }, false, true, true);
                Attributes[Flags.Flag12] = false;
            }
            OnSpinDown(EventArgs.Empty);
        }

        /// <summary>
        /// DateSpinMode.Value adds IncrementValue to the whole span; any other mode delegates to
        /// ProcessSpinByField.
        /// </summary>
        protected override void ProcessSpin(bool isUp) {
            if (InnerSpin.SpinMode == DateSpinMode.Value) {
                ProcessSpinByValue((TimeSpan)InnerSpin.IncrementValue, isUp);
            }
            else {
                ProcessSpinByField(isUp);
            }
        }

        /// <summary>
        /// Outside Validate mode the span is stepped and clamped to capacity. In Validate mode the
        /// snapped user bounds from GetMinMaxRangeLimit govern. At a bound the value wraps or
        /// stays; a value outside the bounds jumps to the minimum going up or the maximum going
        /// down; after stepping, the result is clamped. For example, with bounds 0:00 to 1:00, 0:50
        /// stepped up by 0:15 becomes 1:05 and is clamped to 1:00. The next step up wraps to 0:00
        /// only if Wrap is set.
        /// </summary>
        protected void ProcessSpinByValue(TimeSpan increment, bool isUp) {
            if (this.Segments.Children.Count <= 0) {
                return;
            }

            if (increment == TimeSpan.Zero) {
                return;
            }

            // In free text mode the alternate text is hidden first so the spin works on real
            // content. Without an alternate-text holder, nothing is done.
            if (Segments.IsSimpleMode) {
                IAlternateTextHolder alternate = Segments;
                if (alternate != null) {
                    alternate.HideAlternateText();
                }
                else {
                    return;
                }
            }

            var oldPosition = this.Segments.SelectionEnd;

            if (ValidateMode != GrapeCity.Win.Spread.InputMan.CellType.ValidateMode.Validate) {
                PerformSpinByValue(isUp ? increment : -increment, InnerSpin.Wrap);
            }
            else {
                TimeSpan maxValue, minValue;
                // False when the snapped minimum exceeds the snapped maximum, meaning no grid
                // value fits the user bounds; nothing is spun then.
                bool isValidateModeOk = GetMinMaxRangeLimit(out minValue, out maxValue);
                bool adjustNotIncrement = true;
                // Partial input skips both the bound checks and the final clamp. Partly filled
                // fields make FetchValue return null, so only the null-value branch below can
                // spin.
                if (InputStatus == InputStatus.Part) {
                    adjustNotIncrement = false;
                }

                var realValue = FetchValue();
                TimeSpan realIncrement = isUp ? increment : -increment;
                if (isValidateModeOk && adjustNotIncrement && realValue != null) {
                    if (realIncrement.Ticks > 0) {
                        if (realValue.Value == maxValue) {
                            if (Spin.Wrap) {
                                AssignValue(minValue);
                            }
                            else {
                                // Staying at the bound without wrapping also turns off the final
                                // clamp.
                                adjustNotIncrement = false;
                            }
                        }
                        else if (realValue.Value > maxValue || realValue.Value < minValue) {
                            AssignValue(minValue);
                        }
                        else {
                            PerformSpinByValue(isUp ? increment : -increment, InnerSpin.Wrap);
                        }
                    }
                    else {
                        if (realValue == minValue) {
                            if (Spin.Wrap) {
                                AssignValue(maxValue);
                            }
                            else {
                                adjustNotIncrement = false;
                            }
                        }
                        else if (realValue.Value < minValue || realValue.Value > maxValue) {
                            AssignValue(maxValue);
                        }
                        else {
                            PerformSpinByValue(isUp ? increment : -increment, InnerSpin.Wrap);
                        }
                    }
                }
                else if (isValidateModeOk) {
                    // When the cached value is null, the step starts from the empty or partial
                    // state handled in PerformSpinByValue; otherwise nothing happens here.
                    if (Value == null) {
                        PerformSpinByValue(isUp ? increment : -increment, InnerSpin.Wrap);
                    }
                }

                // Re-read because the step may have moved past the user bounds even though it
                // stayed within capacity.
                realValue = FetchValue();

                if (isValidateModeOk && adjustNotIncrement && realValue != null) {
                    if (realValue.Value > maxValue) {
                        AssignValue(maxValue);
                    }
                    else if (realValue.Value < minValue) {
                        AssignValue(minValue);
                    }
                }

            }

            // The caret goes back to the same segment, at that segment's new selection end, so a
            // step does not move focus to another field.
            if (oldPosition.SegmentIndex != -1) {
                oldPosition = new CharPosition(oldPosition.SegmentIndex, Segments.Children[oldPosition.SegmentIndex].SelectionEnd);
            }
            else {
                oldPosition = Segments.SelectionEnd;
            }
            Segments.Select(oldPosition, oldPosition);
        }

        /// <summary>
        /// Same flow as ProcessSpinByValue, but the step is an integer count applied to one field
        /// by PerformSpinByFieldCore. A null field or a zero count does nothing.
        /// </summary>
        internal override void PerformSpinByField(GrapeCity.Win.Spread.InputMan.CellType.Fields.ISpinable spinableField, int increment, bool isUp) {
            if (spinableField == null || increment == 0) {
                return;
            }

            if (Segments.IsSimpleMode) {
                IAlternateTextHolder alternate = Segments;
                if (alternate != null) {
                    alternate.HideAlternateText();
                }
                else {
                    return;
                }
            }

            var oldPosition = this.Segments.SelectionEnd;

            if (ValidateMode != GrapeCity.Win.Spread.InputMan.CellType.ValidateMode.Validate) {
                PerformSpinByFieldCore(spinableField, increment, isUp);
            }
            else {

                TimeSpan maxValue, minValue;
                bool isValidateModeOk = GetMinMaxRangeLimit(out minValue, out maxValue);
                bool adjustNotIncrement = true;
                if (InputStatus == InputStatus.Part) {
                    adjustNotIncrement = false;
                }

                var realValue = FetchValue();
                int realIncrement = isUp ? increment : -increment;
                if (isValidateModeOk && adjustNotIncrement && realValue != null) {
                    if (realIncrement > 0) {
                        if (realValue == maxValue) {
                            if (Spin.Wrap) {
                                AssignValue(minValue);
                            }
                            else {
                                adjustNotIncrement = false;
                            }
                        }
                        else if (realValue > maxValue || realValue < minValue) {
                            AssignValue(minValue);
                        }
                        else {
                            PerformSpinByFieldCore(spinableField, increment, isUp);
                        }
                    }
                    else {
                        if (realValue == minValue) {
                            if (Spin.Wrap) {
                                AssignValue(maxValue);
                            }
                            else {
                                adjustNotIncrement = false;
                            }
                        }
                        else if (realValue < minValue || realValue > maxValue) {
                            AssignValue(maxValue);
                        }
                        else {
                            PerformSpinByFieldCore(spinableField, increment, isUp);
                        }
                    }
                }
                else if (isValidateModeOk) {
                    if (Value == null) {
                        PerformSpinByFieldCore(spinableField, increment, isUp);
                    }
                }

                realValue = FetchValue();
                if (isValidateModeOk && adjustNotIncrement && realValue != null) {
                    if (realValue > maxValue) {
                        AssignValue(maxValue);
                    }
                    else if (realValue < minValue) {
                        AssignValue(minValue);
                    }
                }

            }
            if (oldPosition.SegmentIndex != -1) {
                oldPosition = new CharPosition(oldPosition.SegmentIndex, Segments.Children[oldPosition.SegmentIndex].SelectionEnd);
            }
            else {
                oldPosition = Segments.SelectionEnd;
            }
            Segments.Select(oldPosition, oldPosition);
        }

        /// <summary>
        /// Steps against capacity only (MinValue and MaxValue), not the user bounds. With no value,
        /// complete input whose sum is not a valid value starts over at zero. Empty input starts at
        /// MinValue going up or MaxValue going down. Partial input is completed to the low or high
        /// field limits and then checked against the user bounds.
        /// </summary>
        internal void PerformSpinByValue(TimeSpan increment, bool wrap) {
            if (increment.Ticks == 0) {
                return;
            }

            TimeSpan? realValue = this.Value;
            if (realValue == null) {
                if (InputStatus == InputStatus.Full) {
                    AssignValue(TimeSpan.Zero);
                }
                else if (InputStatus == InputStatus.Empty) {
                    if (increment.Ticks > 0) {
                        AssignValue(MinValue);
                    }
                    else {
                        AssignValue(MaxValue);
                    }
                }
                else {
                    if (increment.Ticks > 0) {
                        CompleteToMinValue(GrapeCity.Win.Spread.InputMan.CellType.ValidateMode.Validate);
                    }
                    else {
                        CompleteToMaxValue(GrapeCity.Win.Spread.InputMan.CellType.ValidateMode.Validate);
                    }
                    var curValue = FetchValue();
                    // Only the completed partial input is checked here; a stepped value is left to
                    // the caller's clamp.
                    if (ValidateValue(curValue, false) != OperationResult.Success) {
                        curValue = AdjustValueToMaxMin(curValue);
                        RestoreValueTo(curValue, true);
                    }
                }
            }
            else {
                if (increment == TimeSpan.Zero) {
                    return;
                }
                if (increment.Ticks > 0) {
                    if (this.Value == MaxValue) {
                        if (wrap) {
                            AssignValue(MinValue);
                        }
                        return;
                    }
                }
                else {
                    if (this.Value == MinValue) {
                        if (wrap) {
                            AssignValue(MaxValue);
                        }
                        return;
                    }
                }

                // TimeSpan.Add throws OverflowException past the TimeSpan range, and the catch
                // clamps to the capacity end in the step direction. With capacity up to
                // 9.23:00:00, stepping 9.22:00:00 by two hours gives 10.00:00:00, which is clamped
                // to 9.23:00:00.
                try {
                    var change = this.Value.Value.Add(increment);
                    if (change > MaxValue) {
                        AssignValue(MaxValue);
                    }
                    else if (change < MinValue) {
                        AssignValue(MinValue);
                    }
                    else {
                        AssignValue(change);
                    }
                }
                catch (OverflowException) {
                    if (increment.Ticks > 0) {
                        AssignValue(MaxValue);
                    }
                    else {
                        AssignValue(MinValue);
                    }
                }
            }
        }

        /// <summary>
        /// Steps a single field. From empty input, up starts at the lowest value and down at the
        /// highest; at the extremes the value wraps or stays. A zero value takes the sign of the
        /// step, so stepping down from zero gives a negative value.
        /// </summary>
        private void PerformSpinByFieldCore(ISpinable spinableField, int increment, bool isUp) {
            bool exitSpin = false;
            int spinValue = isUp ? increment : -increment;
            if (spinValue > 0) {
                if (InputStatus == InputStatus.Empty) {
                    ResetToMinValue(ValidateMode);
                    exitSpin = true;
                }
                else if (IsMaxValue) {
                    if (Spin.Wrap) {
                        ResetToMinValue(ValidateMode);
                    }
                    exitSpin = true;
                }
            }
            else {
                if (InputStatus == InputStatus.Empty) {
                    ResetToMaxValue(ValidateMode);
                    exitSpin = true;
                }
                else if (IsMinValue) {
                    if (Spin.Wrap) {
                        ResetToMaxValue(ValidateMode);
                    }
                    exitSpin = true;
                }
            }

            if (!exitSpin) {
                if (IsZeroValue) {
                    if (spinValue < 0) {
                        SignState = SignState.Negative;
                    }
                    else {
                        SignState = SignState.Positive;
                    }
                }
                InputStatus oldInputStatus = InputStatus;
                // Fields hold the magnitude, so for a negative value the step is reversed.
                // Stepping up from -0:10 with a minute field passes -1 and leaves -0:09.
                spinableField.Spin(SignState == SignState.Negative ? -spinValue : spinValue, Spin.Wrap);
                // Only input that was partial before the step is checked against the user bounds
                // here; complete input is clamped by the caller.
                if (oldInputStatus == InputStatus.Part) {
                    var curValue = FetchValue();
                    if (ValidateValue(curValue, false) != OperationResult.Success) {
                        curValue = AdjustValueToMaxMin(curValue);
                        RestoreValueTo(curValue, true);
                    }
                }

            }
        }

        /// <summary>
        /// Runs as one action. If zero lies outside the user bounds, the result is merged into the
        /// context, with Fail added under CancelInput. MaxMinBehavior then picks the replacement
        /// before the default selection is restored and the alternate text is re-evaluated.
        /// </summary>
        public void SetZero() {
            SegmentsActionExecutor.ExecuteAction((segments, context) => {
                this.AssignValue(TimeSpan.Zero);
                var curVlaue = FetchValue();
                var result = ValidateValue(curVlaue, false);
                if (result != OperationResult.Success) {
                    if (MaxMinBehavior == GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.CancelInput) {
                        context.OperationResult |= OperationResult.Fail | result;
                    }
                    else {
                        context.OperationResult |= result;
                    }
                    UpdateValueWhenValidatedFailed(curVlaue, true);
                }
                Segments.ResetDefaultSelection();
                this.AlternateTextManager.CheckConditionToShowAlternateText();
                return;
            }, false, true);
        }

        /// <summary>
        /// Goes through the same path as typing '+' or '-'. With no sign and no value only '-' is
        /// sent; with no sign but a value, nothing happens.
        /// </summary>
        public void SwitchSign() {
            switch (this.Segments.SignState) {
                case SignState.Negative:
                    ProcessCharKey('+');
                    break;
                case SignState.Positive:
                    ProcessCharKey('-');
                    break;
                case SignState.None:
                    if (this.Value == null) {
                        ProcessCharKey('-');
                    }
                    break;
            }

        }

        /// <summary>
        /// Pastes RecommendedText as one action, validates it against the user bounds, and puts the
        /// caret after the last character. If the action did not fail and the editor exits on the
        /// last character, KeyExit is raised as if a character had been typed.
        /// </summary>
        public void ApplyRecommendedValue() {
            if (CanShowRecommendedValue) {
                Attributes[Flags.Flag12] = true;
                var context = SegmentsActionExecutor.ExecuteAction((segments, operationContext) => {
                    // hide the alternate
                    IAlternateTextHolder alternateTextHoler = segments as IAlternateTextHolder;
                    if (alternateTextHoler != null && alternateTextHoler.IsShowAlternateText) {
                        alternateTextHoler.HideAlternateText();
                    }

                    string newText = RecommendedText;
                    OperationResult ret = segments.SetText(ref newText);
                    if (ret != OperationResult.Success) {
                        operationContext.OperationResult = OperationResult.Fail;
                    }

                    var curVlaue = FetchValue();
                    ret = ValidateValue(curVlaue, false);
                    if (ret != OperationResult.Success) {
                        if (MaxMinBehavior == GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.CancelInput) {
                            operationContext.OperationResult |= OperationResult.Fail | ret;
                        }
                        else {
                            operationContext.OperationResult |= ret;
                        }
                        UpdateValueWhenValidatedFailed(curVlaue, true);
                    }

                    // NOTE: assume recommendValue is valid value.
                    CharPosition last = NavigateUtility.GetLastPosition(segments, true, false);
                    segments.Select(last, last);
                }, true, true);

                Attributes[Flags.Flag12] = false;

                // Success means the Fail bit is absent, whatever other result bits validation
                // added.
                bool sucess = !((context.OperationResult & OperationResult.Fail) == OperationResult.Fail);

                if (sucess && this.CanExitOnLastChar) {
                    OnKeyExit(new KeyExitEventArgs(ExitKeys.CharInput));
                }
            }
        }

        /// <summary>
        /// Re-running the setter re-checks the stored value against the current sign restriction
        /// and fields; any exception resets it to zero.
        /// </summary>
        private void UpdateRecommendedValue() {
            // check if valid
            try {
                this.RecommendedValue = this.RecommendedValue;
            }
            catch {
                this.RecommendedValue = TimeSpan.Zero;
            }
        }

        /// <summary>
        /// The candidate is checked against ValueSign, then written into the fields with events
        /// suspended, so reading it back rounds it to the field grid. A value the fields cannot
        /// hold reads back as zero. For example, with minutes as the smallest field, 1:29:40 is
        /// stored as 1:30:00. Each input field then records its own share as its recommended value.
        /// </summary>
        private void SetRecommendedValue(TimeSpan value) {
            if (value > TimeSpan.Zero && ValueSign == ValueSignControl.Negative) {
                throw new ArgumentOutOfRangeException("RecommendedValue",
                    SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "RecommendedValue", value.ToString(), TimeSpan.Zero.ToString()));
            }
            if (value < TimeSpan.Zero && ValueSign == ValueSignControl.Positive) {
                throw new ArgumentOutOfRangeException("RecommendedValue",
                    SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "RecommendedValue", value.ToString(), TimeSpan.Zero.ToString()));
            }

            TimeSpan oldValue = _recommendedValue;
            try {
                // don't raise text changed event
                _inSetRecommendedValue = true;
                SegmentsActionExecutor.SuspendRaiseEvents();
                SegmentsActionExecutor.ExecuteAction((segments, operationContext) => {
                    this.AssignValue(value);
                    var curValue = FetchValue();
                    _recommendedValue = (curValue == null ? TimeSpan.Zero : curValue.Value);
                    // update all fields recommend value
                    foreach (Field @field in Fields) {
                        TimeSpanInputField tiField = @field as TimeSpanInputField;
                        if (tiField != null) {
                            tiField.RecommendedValue = tiField.Value.HasValue ? tiField.Value.Value : 0;
                        }
                    }
                    // The action is reported as failed after the recommended values have been
                    // captured.
                    operationContext.OperationResult = OperationResult.Fail;
                }, true, false);
            }
            catch {
                // A zero candidate that fails is accepted silently as zero. Any other failure
                // restores the previous value and throws ArgumentException.
                if (value == TimeSpan.Zero) {
                    _recommendedValue = TimeSpan.Zero;
                }
                else {
                    _recommendedValue = oldValue;
                    throw new ArgumentException(SR.GetString("InvalidArgument", "RecommendedValue", value.ToString()), "value");
                }
            }
            finally {
                // Runs on every path, so events are never left suspended and the suppression flag
                // is always cleared.
                SegmentsActionExecutor.ResumeRaiseEvents();
                _inSetRecommendedValue = false;
            }
        }

        /// <summary>
        /// A change of Digits alters field capacity, so the recommended value and the snapped spin
        /// range are recomputed. Every field property change then re-checks the current value
        /// against the user bounds, writing any correction through the Value setter.
        /// </summary>
        protected override void OnFieldPropertyChanged(FieldPropertyChangedEventArgs args) {
            if (args.PropertyName == "Digits") {
                UpdateRecommendedValue();
                SetMinMaxSpinValueRange(MinValueByUser, MaxValueByUser);
            }
            //NOTE: check valid value
            UpdateValueForInterfaceChanged(FetchValue(), false);
        }

        protected override void OnTextChanging(TextChangingEventArgs e) {
            if (_inSetRecommendedValue) {
                return;
            }
            base.OnTextChanging(e);
        }

        protected override void OnTextChanged(EventArgs e) {
            if (_inSetRecommendedValue) {
                return;
            }

            base.OnTextChanged(e);
        }

        /// <summary>
        /// Re-lays the current value onto the changed fields, and clears it if they cannot hold it.
        /// With no fields and no value, nothing is assigned. Capacity is refreshed before the base
        /// handler runs, and the recommended value and spin range after it.
        /// </summary>
        internal override void OnFieldsCollectionChanged(object sender, CollectionChangeEventArgs e) {
            try {
                if (this.Fields.Count > 0 || this.Value != null) {
                    this.AssignValue(this.Value);
                }
            }
            catch {
                this.AssignValue(null);
            }

            RefreshMaxMinValue();
            base.OnFieldsCollectionChanged(sender, e);

            UpdateRecommendedValue();
            SetMinMaxSpinValueRange(MinValueByUser, MaxValueByUser);
        }

        protected override void SegmentsActionExecutor_AfterExecuteAction(object sender, OperationEventArgs e) {
            base.SegmentsActionExecutor_AfterExecuteAction(sender, e);
            /* triger value changed event if
             * 1. value has been pass to segments, and value has changed or
             * 2. value not changed but text has chanegd
             * 
             * so if set the same value, not raise value changed
             * 
             */
            if (e.OperationContext.NotifyTextChanging
                || e.OperationContext.OriginalText != Segments.Text) {
                // Recomputed from the fields rather than taken from the action, so any path that
                // changed the text is covered.
                TimeSpan? newValue = FetchValue();
                if (newValue != _value) {
                    _value = newValue;
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The cached value is updated before the base handler, so TextChanged subscribers already
        /// see the new Value; ValueChanged follows the text event.
        /// </summary>
        protected override void SegmentsActionExecutor_TextChanged(object sender, EventArgs e) {
            bool valueChanged = false;
            TimeSpan? newValue = FetchValue();
            if (newValue != _value) {
                _value = newValue;
                valueChanged = true;
            }
            base.SegmentsActionExecutor_TextChanged(sender, e);
            if (valueChanged) {
                OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The panel is hidden when it has no display fields and is shown again only while the
        /// editor is not editing.
        /// </summary>
        void DisplayFields_CollectionChanged(object sender, CollectionChangeEventArgs e) {
            if (this.DisplayFieldsPanel.IsEmpty) {
                this.DisplayFieldsPanel.Hide();
            }
            else {
                if (!IsEditing) {
                    this.DisplayFieldsPanel.Show();
                }
            }
        }

        /// <summary>
        /// The panel receives the font change before the base handler runs.
        /// </summary>
        protected override void OnFontChanged(EventArgs e) {
            this._displayPanel.OnParentFontChanged(e);
            base.OnFontChanged(e);
        }

        /// <summary>
        /// Priority is the disabled color, then the alternate text color, then the negative color
        /// for a negative sign, then ForeColor.
        /// </summary>
        protected override Color GetRenderedForeColor() {
            Color foreColor = DisabledForeColor;
            if (Enabled) {
                IAlternateTextHolder alternate = this.Segments;
                if (alternate != null && alternate.IsShowAlternateText) {
                    foreColor = alternate.AlternateText.ForeColor;
                }
                else if (SignState == SignState.Negative) {
                    foreColor = GetRenderedNegativeColor();
                }
                else {
                    foreColor = ForeColor;
                }
            }
            // A round trip through a Win32 COLORREF drops the alpha channel, so Transparent is
            // drawn with its opaque RGB color.
            return (foreColor == Color.Transparent) ? ColorTranslator.FromWin32(ColorTranslator.ToWin32(foreColor)) : foreColor;
        }

        public Color GetRenderedNegativeColor() {
            return (this.UseNegativeColor) ? this.NegativeColor : this.ForeColor;
        }

        /// <summary>
        /// Changing either bound re-snaps the spin range but does not re-check the current value.
        /// </summary>
        public TimeSpan MaxValueByUser {
            get {
                return _maxValueByUser;
            }
            set {
                if (_maxValueByUser != value) {
                    _maxValueByUser = value;
                    SetMinMaxSpinValueRange(MinValueByUser, value);
                }
            }
        }

        public TimeSpan MinValueByUser {
            get {
                return _minValueByUser;
            }
            set {
                if (_minValueByUser != value) {
                    _minValueByUser = value;
                    SetMinMaxSpinValueRange(value, MaxValueByUser);
                }
            }
        }

        /// <summary>
        /// Prefers the snapped caches and falls back to capacity, returning false when no grid
        /// value fits. For example, bounds 1:29:10 to 1:29:50 on a minute grid snap to 1:30:00 and
        /// 1:29:00, so spinning is refused.
        /// </summary>
        private bool GetMinMaxRangeLimit(out TimeSpan minValue, out TimeSpan maxValue) {
            if (_nearestMaxValueSettingCache != null) {
                maxValue = _nearestMaxValueSettingCache.Value;
            }
            else {
                maxValue = MaxValue;
            }

            if (_nearestMinValueSettingCache != null) {
                minValue = _nearestMinValueSettingCache.Value;
            }
            else {
                minValue = MinValue;
            }

            if (minValue <= maxValue) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Bounds are first clamped to capacity; when they equal capacity they are stored as they
        /// are. Otherwise the lower bound is snapped up and the upper bound snapped down. If
        /// snapping throws, the caches keep their earlier values.
        /// </summary>
        private void SetMinMaxSpinValueRange(TimeSpan minValue, TimeSpan maxValue) {
            if (minValue < MinValue) {
                minValue = MinValue;
            }
            if (maxValue > MaxValue) {
                maxValue = MaxValue;
            }

            if (minValue == MinValue && maxValue == MaxValue) {
                _nearestMinValueSettingCache = minValue;
                _nearestMaxValueSettingCache = maxValue;
            }
            else {
                try {
                    _nearestMinValueSettingCache = GetNearstValue(minValue, true);
                    _nearestMaxValueSettingCache = GetNearstValue(maxValue, false);
                }
                catch {
                }
                finally {
                    SegmentsActionExecutor.ResumeRaiseEvents();
                }
            }

            if (_nearestMaxValueSettingCache == null || _nearestMinValueSettingCache == null) {
                return;
            }
            // Keeps the cached limits within the clamped bounds.
            if (_nearestMaxValueSettingCache > maxValue) {
                _nearestMaxValueSettingCache = maxValue;
            }
            if (_nearestMinValueSettingCache < minValue) {
                _nearestMinValueSettingCache = minValue;
            }

        }


        /// <summary>
        /// Re-checks the current Value under the new behavior, correcting it through the Value
        /// setter.
        /// </summary>
        public GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior MaxMinBehavior {
            get { return _maxMinBehavior; }
            set {
                if (_maxMinBehavior != value) {
                    _maxMinBehavior = value;
                    UpdateValueForInterfaceChanged(Value, false);
                }
            }
        }

        internal TimeSpan? CachedValue {
            get { return _cachedValue; }
            set { _cachedValue = value; }
        }

        /// <summary>
        /// Hooks the segments' built-in validation so typed input is checked against the user
        /// bounds; UnwireEvents removes the same handler.
        /// </summary>
        protected override void WireEvents() {
            base.WireEvents();
            TimeSpanSegments segments = Segments;
            if (segments != null) {
                segments.ValidateValue += new EventHandler<BuildInValidateValueEventArgs>(OnSegmentsValidateValue);
            }
        }

        protected override void UnwireEvents() {
            base.UnwireEvents();
            TimeSpanSegments segments = Segments;
            if (segments != null) {
                segments.ValidateValue -= new EventHandler<BuildInValidateValueEventArgs>(OnSegmentsValidateValue);
            }
        }

        /// <summary>
        /// On failure the behavior-specific correction is applied first and the result is reported
        /// afterwards. Under CancelInput, Fail is added to that result.
        /// </summary>
        void OnSegmentsValidateValue(object sender, BuildInValidateValueEventArgs e) {
            var val = FetchValue();
            OperationResult result = ValidateValue(val, false);
            if (result != OperationResult.Success) {
                UpdateValueWhenValidatedFailed(val, true);
                if (MaxMinBehavior == GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.CancelInput) {
                    e.ValidateResult = OperationResult.Fail | result;
                }
                else {
                    e.ValidateResult = result;
                }
            }
        }

        /// <summary>
        /// Saves the current value as the Restore target only when it lies within the user bounds.
        /// A null value replaces the backup only when backupNull is true.
        /// </summary>
        internal void BackupValue(bool backupNull) {
            TimeSpan? curValue = this.Value;
            if (curValue == null) {
                if (backupNull) {
                    CachedValue = null;
                }
            }
            else {
                if (curValue.Value <= MaxValueByUser && curValue.Value >= MinValueByUser) {
                    CachedValue = this.Value;
                }
            }
        }

        /// <summary>
        /// Keep turns the check off entirely, while ignoreIsMaxMinValidationEnabled skips only the
        /// enabled test. Null always passes. For example, with bounds 0:00 to 1:00, 1:30:00 returns
        /// GreaterThanUpperBound and -0:10:00 returns LessThanLowerBound.
        /// </summary>
        internal OperationResult ValidateValue(TimeSpan? value, bool ignoreIsMaxMinValidationEnabled) {
            if (MaxMinBehavior == GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.Keep) {
                return OperationResult.Success;
            }
            if (!ignoreIsMaxMinValidationEnabled && !GetIsMaxMinValidationEnabled()) {
                return OperationResult.Success;
            }
            if (value == null) {
                return OperationResult.Success;
            }
            if (value < MinValueByUser) {
                return OperationResult.LessThanLowerBound;
            }
            if (value > MaxValueByUser) {
                return OperationResult.GreaterThanUpperBound;

            }
            return OperationResult.Success;
        }

        /// <summary>
        /// A GcTimeSpan container still at the default bounds, or without fields, turns the check
        /// off; otherwise it is on only in Validate mode.
        /// </summary>
        private bool GetIsMaxMinValidationEnabled() {
            GrapeCity.Win.Spread.InputMan.CellType.GcTimeSpan timeSpan = Container as GrapeCity.Win.Spread.InputMan.CellType.GcTimeSpan;
            if (timeSpan != null) {
                if (timeSpan.MaxValue == MAXIMUMVALUE && timeSpan.MinValue == MINIMUMVALUE) {
                    return false;
                }
                if (timeSpan.Fields == null
                    || timeSpan.Fields.Count == 0) {
                    return false;
                }
            }
            if (ValidateMode != GrapeCity.Win.Spread.InputMan.CellType.ValidateMode.Validate) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// AdjustToMaxMin moves the value to the nearest grid value inside the violated bound,
        /// Clear empties it, and Restore goes back to CachedValue; CancelInput and Keep change
        /// nothing. A null value never compares below or above, so AdjustToMaxMin leaves it alone.
        /// </summary>
        internal void UpdateValueWhenValidatedFailed(TimeSpan? oldValue, bool updateValueBySegments) {
            MaxMinBehavior behavior = MaxMinBehavior;
            switch (behavior) {
                case MaxMinBehavior.AdjustToMaxMin: {
                        if (oldValue < MinValueByUser) {
                            this.RestoreValueTo(GetNearstValue(MinValueByUser, true), updateValueBySegments);
                        }
                        else if (oldValue > MaxValueByUser) {
                            this.RestoreValueTo(GetNearstValue(MaxValueByUser, false), updateValueBySegments);
                        }
                        break;
                    }
                case MaxMinBehavior.Clear: {
                        RestoreValueTo(null, updateValueBySegments);
                        break;
                    }
                case MaxMinBehavior.Restore: {
                        RestoreValueTo(CachedValue, updateValueBySegments);
                        break;
                    }
                case MaxMinBehavior.CancelInput:
                case MaxMinBehavior.Keep: {
                        break;
                    }
                default: {
                        break;
                    }
            }
        }

        /// <summary>
        /// Here maxValue holds the snapped user lower bound raised to capacity, and minValue the
        /// snapped upper bound lowered to capacity. If those cross, no grid value satisfies both,
        /// so null is written instead. With updateValueBySegments the write joins the caller's
        /// action. Otherwise it goes through the Value setter, which runs its own action and throws
        /// on a sign that ValueSign forbids.
        /// </summary>
        private void RestoreValueTo(TimeSpan? value, bool updateValueBySegments) {
            TimeSpan tmpMinValueByUser = GetNearstValue(MinValueByUser, true);
            TimeSpan tmpMaxValueByUser = GetNearstValue(MaxValueByUser, false);

            TimeSpan maxValue = tmpMinValueByUser > MinValue ? tmpMinValueByUser : MinValue;
            TimeSpan minValue = tmpMaxValueByUser < MaxValue ? tmpMaxValueByUser : MaxValue;
            if (minValue < maxValue) {
                value = null;
            }

            if (updateValueBySegments) {
                AssignValue(value);
            }
            else {
                this.Value = value;
            }
            var segments = this.Segments;
            if (segments != null) {
                segments.ResetDefaultSelection();
            }

        }

        /// <summary>
        /// Validates even when range checking is turned off, unless MaxMinBehavior is Keep, and
        /// adjusts to the nearest grid bound whatever the behavior. When checking is enabled, the
        /// backup and undo history are cleared, so a later Restore yields null until BackupValue
        /// runs again.
        /// </summary>
        internal void UpdateValueForInterfaceChanged(TimeSpan? newValue, bool updateValueBySegments) {
            OperationResult ret = ValidateValue(newValue, true);
            if (ret != OperationResult.Success) {
                newValue = AdjustValueToMaxMin(newValue);
                RestoreValueTo(newValue, updateValueBySegments);
            }

            // Clear backup empty string
            if (GetIsMaxMinValidationEnabled()) {
                CachedValue = null;
                ClearUndo();
            }
        }

        /// <summary>
        /// Out-of-range values become the nearest grid value inside the crossed bound; null and
        /// in-range values are returned as they are.
        /// </summary>
        private TimeSpan? AdjustValueToMaxMin(TimeSpan? value) {
            if (value == null) {
                return null;
            }
            if (value < MinValueByUser) {
                return GetNearstValue(MinValueByUser, true);
            }
            if (value > MaxValueByUser) {
                return GetNearstValue(MaxValueByUser, false);
            }
            return value;
        }

        /// <summary>
        /// Checks the fields' current value, whether or not range checking is enabled.
        /// </summary>
        protected override bool IsValueOutOfRange() {
            return ValidateValue(FetchValue(), true) != OperationResult.Success;
        }
    }
}
