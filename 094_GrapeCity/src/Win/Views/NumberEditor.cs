/*
 * Edits a single nullable decimal through five fixed fields: sign prefix, integer part, decimal
 * separator, decimal part and sign suffix, all backed by one NumberSegments instance. Value
 * changes go through SegmentsActionExecutor. ValueChanged fires when the value differs from the
 * _oldValue snapshot taken before each action. User bounds (MaxValueByUser/MinValueByUser) are
 * checked by ValidateValue, and MaxMinBehavior decides what happens to an out-of-range value:
 * adjust, clear, restore the cached value, cancel or keep. Spinning works by value, by digit or by
 * field. A recommended value can be written into the same segments to capture per-field texts;
 * _inSetRecommendedValue suppresses change events while that runs.
 */
namespace GrapeCity.Win.Views {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using GrapeCity.Win.Spread.InputMan.CellType;
    using GrapeCity.Win.Text;
    using GrapeCity.Framework.Spread.InputMan.CellType;
    
    using TextChangingEventArgs = GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs;
    /// <summary>
    /// コントロールの値のみが入力できるテキストボックス。
    /// </summary>
    internal class NumberEditor : FieldsEditor {
        
        /// <summary>
        /// Default upper bound for MaxValueByUser. It is an integer (scale 0), so it survives
        /// rounding to any number of decimal digits unchanged.
        /// </summary>
        internal static readonly decimal MAXIMUMVALUE = new System.Decimal(268435455, 1042612833, 542101086, false, 0);
        
        /// <summary>
        /// Same magnitude as MAXIMUMVALUE with the sign flag set, so the default range is symmetric
        /// around zero.
        /// </summary>
        internal static readonly decimal MINIMUMVALUE = new System.Decimal(268435455, 1042612833, 542101086, true, 0);
        
        /// <summary>
        /// Raw user bound, kept unrounded; MaxValue derives the usable bound from it, and the
        /// setter also pushes it into NumberRangeValidation.
        /// </summary>
        private decimal _maxValueByUser = MAXIMUMVALUE;
        
        private decimal _minValueByUser = MINIMUMVALUE;
        
        /// <summary>
        /// Value as it stood before the current segments action, or as last reported through
        /// ValueChanged; it is the only thing compared to decide whether ValueChanged fires.
        /// </summary>
        private System.Nullable<decimal> _oldValue;
        
        /// <summary>
        /// True only while SetRecommendedValue runs; OnValueChanged, OnTextChanging and
        /// OnTextChanged return early while it is set, because that method writes the recommended
        /// value into the segments that also hold Value.
        /// </summary>
        private bool _inSetRecommendedValue;
        
        private bool _showRecommendedValue;
        
        /// <summary>
        /// Holds the value read back from the segments after SetRecommendedValue, not necessarily
        /// the argument passed in.
        /// </summary>
        private decimal _recommendedValue;
        
        /// <summary>
        /// The NegativeColor getter maps Color.Empty back to red, so this field can hold Empty
        /// without affecting rendering.
        /// </summary>
        private System.Drawing.Color _negativeColor = System.Drawing.Color.Red;
        
        private bool _useNegativeColor = true;
        
        /// <summary>
        /// Read only by GetPastedText; changing it does not touch the current value.
        /// </summary>
        private GrapeCity.Win.Spread.InputMan.CellType.DecimalMode _acceptsDecimal;
        
        private NumberDisplayFieldPanel _displayPanel;
        
        private DisplayAlternateTextManager _displayAlternateTextManager;
        
        /// <summary>
        /// Created on first access to Spin, which also attaches the property-changed handler
        /// exactly once.
        /// </summary>
        private GrapeCity.Win.Spread.InputMan.CellType.NumberSpin _spin;
        
        private GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior _maxMinBehavior;
        
        /// <summary>
        /// Last in-range value saved by BackupValue; MaxMinBehavior.Restore puts it back, and
        /// UpdateValueForInterfaceChanged clears it when validation is enabled.
        /// </summary>
        private System.Nullable<decimal> _cachedValue;
        
        /// <summary>
        /// Created lazily with the current user bounds; the bound setters keep it in step
        /// afterwards.
        /// </summary>
        private NumberRangeValidation _numberRangeValidation;
        
        /// <summary>
        /// NumberFieldsEditorクラスの新しいインスタンスを初期化します。
        /// </summary>
        public NumberEditor() {
            // Layout is suspended while the display panel and its manager are built, so one layout
            // pass happens at ResumeLayout.
            this.SuspendLayout();
            this.Fields.Lock();
            this.ContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
            // The panel must exist before DisplayAlternateTextManager, which takes it as an
            // argument, and before the collection handler is attached.
            this._displayPanel = new NumberDisplayFieldPanel(this);
            this._displayAlternateTextManager = new DisplayAlternateTextManager(this, this._displayPanel);
            // Attached here and detached in Dispose; the handler shows or hides the panel as
            // display fields are added or removed.
            this._displayPanel.DisplayFields.CollectionChanged += new CollectionChangeEventHandler(this.DisplayFields_CollectionChanged);
            this.ResumeLayout();
        }
        
        /// <summary>
        /// アンマネージ リソースを解放し、オプションでマネージ リソースも解放します。
        /// </summary>
        protected override void Dispose(bool disposing) {
            // Detaching before disposing the panel removes the panel's event reference back to
            // this editor.
            if (disposing && (this._displayPanel != null)) {
                this._displayPanel.DisplayFields.CollectionChanged -= new CollectionChangeEventHandler(this.DisplayFields_CollectionChanged);
                this._displayPanel.Dispose();
            }
            base.Dispose(disposing);
        }
        
        public event EventHandler ValueChanged;
        
        /// <summary>
        /// ValueChangedイベントを発生されます。
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnValueChanged(EventArgs e) {
            // Skipped during SetRecommendedValue, so listeners never see the value that method
            // writes into the segments only to capture recommended texts.
            if (this._inSetRecommendedValue) {
                return;
            }
            if ((this.ValueChanged != null)) {
                this.ValueChanged(this, e);
            }
        }
        
        /// <summary>
        /// 入力できないフィールドを含めた、パネルを取得する。<br />プロパティウィンドウで表示される。
        /// </summary>
        public override DisplayPanel DisplayPanel {
            get {
                return this._displayPanel;
            }
        }
        
        /// <summary>
        /// Typed access to the same panel instance that DisplayPanel returns.
        /// </summary>
        internal NumberDisplayFieldPanel DisplayFieldsPanel {
            get {
                return this._displayPanel;
            }
        }
        
        /// <summary>
        /// 入力できないフィールドのコレクションを取得します。<br />プロパティウィンドウで表示される。
        /// </summary> 
        public NumberDisplayFieldCollection DisplayFields {
            get {
                // The as cast yields null if the panel's collection is not a
                // NumberDisplayFieldCollection.
                return (this.DisplayFieldsPanel.DisplayFields as NumberDisplayFieldCollection);
            }
        }
        
        /// <summary>
        /// DisplayAlternateTextManagerプロパティを取得する。
        /// </summary>
        public override DisplayAlternateTextManager DisplayAlternateTextManager {
            get {
                return this._displayAlternateTextManager;
            }
        }
        
        /// <summary>
        /// 負値の色を取得または設定する。
        /// </summary>
        public Color NegativeColor {
            get {
                // Color.Empty counts as unset, so assigning Empty brings back the red default.
                if ((this._negativeColor == Color.Empty)) {
                    return System.Drawing.Color.Red;
                }
                else {
                    return this._negativeColor;
                }
            }
            set {
                // Repaints only on a real change.
                if ((this._negativeColor != value)) {
                    this._negativeColor = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// 負値の色を使用するかどうかを取得または設定する。
        /// </summary>
        public bool UseNegativeColor {
            get {
                return this._useNegativeColor;
            }
            set {
                if ((this._useNegativeColor != value)) {
                    this._useNegativeColor = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// 小数入力を受け付けるかを設定する。
        /// </summary>
        public GrapeCity.Win.Spread.InputMan.CellType.DecimalMode AcceptsDecimal {
            get {
                return this._acceptsDecimal;
            }
            // No refresh or revalidation here; the mode only affects later pastes.
            set {
                this._acceptsDecimal = value;
            }
        }
        
        /// <summary>
        /// AutoConvertプロパティを取得する。
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override bool AutoConvert {
            get {
                return base.AutoConvert;
            }
            set {
                // Hidden from the designer and editor browsing; behaviour is inherited unchanged.
                base.AutoConvert = value;
            }
        }
        
        internal override GrapeCity.Win.Spread.InputMan.CellType.Spin Spin {
            get {
                // Lazily created. The handler is attached only at creation, so every later change
                // to a spin property rechecks the current value.
                if ((this._spin == null)) {
                    this._spin = new GrapeCity.Win.Spread.InputMan.CellType.NumberSpin();
                    this._spin.PropertyChanged += new PropertyChangedEventHandler(this.OnSpinPropertyChanged);
                }
                return this._spin;
            }
        }
        
        private void OnSpinPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // A spin change can change whether max/min validation is enabled, so the current value
            // is rechecked and clamped if needed. It is written back through the Value setter
            // because updateValueBySegments is false.
            this.UpdateValueForInterfaceChanged(this.Value, false);
        }
        
        internal GrapeCity.Win.Spread.InputMan.CellType.NumberSpin InnerSpin {
            get {
                // Null only if Spin returned something other than a NumberSpin.
                return (this.Spin as GrapeCity.Win.Spread.InputMan.CellType.NumberSpin);
            }
        }
        
        /// <summary>
        /// 値を取得または設定する。
        /// </summary>
        public System.Nullable<decimal> Value {
            get {
                // Read straight from the segments; null means the editor is empty.
                return this.Segments.Value;
            }
            set {
                // Sign checks run before any segment work. With ValueSign Negative any positive
                // value throws; with Positive any negative value throws; zero and null pass either
                // way. For example, -1 with ValueSign Positive raises ArgumentOutOfRangeException.
                if ((((value != null) 
                            && (value.Value > 0)) 
                            && (this.ValueSign == GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Negative))) {
                    throw new System.ArgumentOutOfRangeException("Value", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "Value", value.ToString(), 0));
                }
                if ((((value != null) 
                            && (value.Value < 0)) 
                            && (this.ValueSign == GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Positive))) {
                    throw new System.ArgumentOutOfRangeException("Value", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "Value", value.ToString(), 0));
                }
                // Running through the executor lets BeforeExecuteAction snapshot the old value and
                // AfterExecuteAction raise ValueChanged.
                this.SegmentsActionExecutor.ExecuteAction(delegate(GrapeCity.Win.Text.ISegments segments, GrapeCity.Win.Text.OperationContext operationContext) {
                    operationContext.OperationResult = this.Segments.SetValue(value, false);
                    // After the value is replaced, the selection goes back to its default
                    // position.
                    this.Segments.ResetDefaultSelection();
                    // The Fail bit is tested with a mask because results elsewhere in this class
                    // are combined with other flags using |=.
                    if (((operationContext.OperationResult & GrapeCity.Win.Text.OperationResult.Fail) 
                                == GrapeCity.Win.Text.OperationResult.Fail)) {
                        throw new System.ArgumentException(SR.GetString("NumberEditor.Value"));
                    }
                }, true, true);
            }
        }
        
        /// <summary>
        /// 丸め方を取得または設定する。
        /// </summary>
        public GrapeCity.Win.Spread.InputMan.CellType.RoundPattern RoundPattern {
            get {
                return this.Segments.RoundPattern;
            }
            set {
                this.Segments.RoundPattern = value;
            }
        }
        
        /// <summary>
        /// 指定された小数桁数により表現可能な最大値MaxValueByUserを取得する。
        /// </summary>
        public decimal MaxValue {
            get {
                // The smaller of the segments' own maximum and MaxValueByUser rounded down to the
                // allowed decimal digits. Example: MaxValueByUser 10.57 with DecimalPart.MaxDigits
                // 1 gives GetNearestValue(10.57, 1, false) = 10.5.
                return System.Math.Min(this.Segments.MaxValue, NumberEditor.GetNearestValue(this.MaxValueByUser, this.Segments.DecimalPart.MaxDigits, false));
            }
        }
        
        /// <summary>
        /// 指定された小数桁数により表現可能な最小値MinValueByUserを取得する。
        /// </summary>
        public decimal MinValue {
            get {
                // Mirror of MaxValue: the user minimum is rounded up, so it stays inside the user
                // range. Example: -10.57 with 1 decimal digit gives -10.5.
                return System.Math.Max(this.Segments.MinValue, NumberEditor.GetNearestValue(this.MinValueByUser, this.Segments.DecimalPart.MaxDigits, true));
            }
        }
        
        /// <summary>
        /// Valueの整数部分を取得する。
        /// </summary>
        public System.Nullable<decimal> Integer {
            get {
                System.Nullable<decimal> value = this.Value;
                if ((value != null)) {
                    // Truncate goes toward zero, so -3.7 gives -3.
                    return System.Decimal.Truncate(value.Value);
                }
                return null;
            }
        }
        
        /// <summary>
        /// /Valueの小数部分を取得する。
        /// </summary>
        public System.Nullable<decimal> Decimal {
            get {
                System.Nullable<decimal> value = this.Value;
                if ((value != null)) {
                    // The fraction keeps the value's sign: -3.7 gives -0.7, and Integer plus
                    // Decimal equals Value.
                    return (value.Value - System.Decimal.Truncate(value.Value));
                }
                return null;
            }
        }
        
        /// <inheritdoc />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text {
            get {
                return base.Text;
            }
            set {
                base.Text = value;
            }
        }
        
        /// <summary>
        /// 負数入力の処理を取得または設定する。
        /// </summary>
        public GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl ValueSign {
            get {
                return this.Segments.ValueSign;
            }
            set {
                // An equal value skips the action, the revalidation and the recommended-value
                // update entirely.
                if ((value != this.ValueSign)) {
                    this.SegmentsActionExecutor.ExecuteAction(delegate(GrapeCity.Win.Text.ISegments segments, GrapeCity.Win.Text.OperationContext operationContext) {
                        this.Segments.ValueSign = value;
                        // Clamping runs inside the same action as the sign change. With true it
                        // writes straight into the segments rather than through the Value setter,
                        // which would start a nested executor action.
                        this.UpdateValueForInterfaceChanged(this.Value, true);
                    }, false, true, false);
                    // The stored recommended value may now have a forbidden sign. For example, a
                    // recommended value of 5 with ValueSign switched to Negative makes
                    // SetRecommendedValue throw, and UpdateRecommendedValue falls back to 0.
                    this.UpdateRecommendedValue();
                }
            }
        }
        
        internal NumberSegments Segments {
            get {
                // The executor is built around a NumberSegments in CreateSegmentsActionExecutor,
                // which is what this cast relies on.
                return (base.Segments as NumberSegments);
            }
        }
        
        public GrapeCity.Win.Spread.InputMan.CellType.SignState SignState {
            get {
                return this.Segments.SignState;
            }
        }
        
        /// <inheritdoc />
        public override GrapeCity.Win.Spread.InputMan.CellType.ShowLiterals ShowLiterals {
            get {
                return base.ShowLiterals;
            }
            set {
                // Any assignment throws; reading still returns the inherited value.
                throw new System.NotSupportedException();
            }
        }
        
        /// <inheritdoc />
        public override GrapeCity.Win.Spread.InputMan.CellType.TabAction TabAction {
            get {
                return base.TabAction;
            }
            set {
                // Like ShowLiterals, this property is read-only in practice: the setter always
                // throws.
                throw new System.NotSupportedException();
            }
        }
        
        /// <summary>
        /// 条件付き編集の推奨値を表示するか否か。
        /// </summary>
        public bool ShowRecommendedValue {
            get {
                return this._showRecommendedValue;
            }
            set {
                // Showing or hiding the recommendation changes layout as well as painting, hence
                // both PerformLayout and Refresh.
                if ((this._showRecommendedValue != value)) {
                    this._showRecommendedValue = value;
                    this.PerformLayout();
                    this.Refresh();
                }
            }
        }
        
        /// <summary>
        /// 条件付き編集の推奨値。
        /// </summary>
        public decimal RecommendedValue {
            get {
                return this._recommendedValue;
            }
            set {
                // Validation and capture happen first and may throw; layout and repaint follow
                // only when the recommendation is visible.
                this.SetRecommendedValue(value);
                if (this.ShowRecommendedValue) {
                    this.PerformLayout();
                    this.Refresh();
                }
            }
        }
        
        internal virtual bool CanShowRecommendedValue {
            get {
                // The recommendation is only shown during editing, even when ShowRecommendedValue
                // is true.
                return (this.ShowRecommendedValue 
                            && this.IsEditing);
            }
        }
        
        internal string RecommendedText {
            get {
                // Fields are fetched by position, relying on the fixed order from CreateFields: 0
                // prefix, 1 integer, 2 separator, 3 decimal, 4 suffix.
                NumberSignPrefixField signPrefixField = (this.Fields[0] as NumberSignPrefixField);
                NumberIntegerPartField integerPartField = (this.Fields[1] as NumberIntegerPartField);
                NumberDecimalSeparatorField decimalSeparatorField = (this.Fields[2] as NumberDecimalSeparatorField);
                NumberDecimalPartField decimalPartField = (this.Fields[3] as NumberDecimalPartField);
                NumberSignSuffixField signSuffixField = (this.Fields[4] as NumberSignSuffixField);
                // The pieces are joined in display order. ApplyRecommendedValue passes the result
                // to SetText, so it must parse as a whole.
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.Append(signPrefixField.RecommendedText);
                builder.Append(integerPartField.RecommendedText);
                builder.Append(decimalSeparatorField.RecommendedText);
                builder.Append(decimalPartField.RecommendedText);
                builder.Append(signSuffixField.RecommendedText);
                return builder.ToString();
            }
        }
        
        internal override bool CanExitOnLastChar {
            get {
                // Exit requires ExitOnLastChar, non-simple mode and a bare caret. Any range
                // selection returns false.
                if (((this.ExitOnLastChar && (this.Segments.IsSimpleMode == false)) 
                            && (this.Segments.SelectionStart == this.Segments.SelectionEnd))) {
                    // The segments must report Full, and the segment under the caret must be at
                    // its digit limit (see CheckSegmentIsOver).
                    if (((this.Segments.Status == GrapeCity.Win.Text.SegmentStatus.Full) 
                                && this.CheckSegmentIsOver(this.Segments.SelectionEnd.SegmentIndex))) {
                        // With no decimal digits allowed, the decimal part takes no input. A caret
                        // in the integer part can exit only at its very end.
                        if ((this.Segments.DecimalPart.MaxDigits <= 0)) {
                            if ((this.Segments.SelectionEnd.SegmentIndex == 1)) {
                                return (this.Segments.IntegerPart.SelectionEnd == this.Segments.IntegerPart.Length);
                            }
                        }
                        // Otherwise the caret must be past the last navigable position, or on it
                        // where the default selector accepts that segment.
                        CharPosition lastPos = GrapeCity.Win.Text.NavigateUtility.GetLastPosition(this.Segments, true, true);
                        if (((this.Segments.SelectionEnd > lastPos) 
                                    || ((this.Segments.SelectionEnd == lastPos) 
                                        && GrapeCity.Win.Text.Segments.DefaultSelector.Select(this.Segments.Children[lastPos.SegmentIndex])))) {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        
        /// <summary>
        /// Decides per segment index whether the segment can take no more input. Index 1 is the
        /// integer part, 2 the separator and 3 the decimal part; any other index, such as the sign
        /// fields, gives false.
        /// </summary>
        private bool CheckSegmentIsOver(int index) {
            switch (index) {
                case 1:
                    GrapeCity.Win.Text.IntegerPartSegment intSeg = (this.Segments.Children[index] as GrapeCity.Win.Text.IntegerPartSegment);
                    if ((intSeg != null)) {
                        if ((intSeg.Value != null)) {
                            // Counts the characters of the integer value formatted without
                            // culture. For example, 123 with MaxDigits 3 gives length 3 >= 3, so
                            // the segment is over.
                            return (intSeg.Value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture).Length >= intSeg.MaxDigits);
                        }
                        // With no value, the segment's own IsOver flag decides.
                        return intSeg.IsOver;
                    }
                    break;
                case 2:
                    GrapeCity.Win.Text.DecimalSeparatorSegment separatorSeg = (this.Segments.Children[index] as GrapeCity.Win.Text.DecimalSeparatorSegment);
                    if ((separatorSeg != null)) {
                        return (separatorSeg.Status == GrapeCity.Win.Text.SegmentStatus.Full);
                    }
                    break;
                case 3:
                    GrapeCity.Win.Text.DecimalPartSegment decPartSeg = (this.Segments.Children[index] as GrapeCity.Win.Text.DecimalPartSegment);
                    if ((decPartSeg != null)) {
                        // Full once the typed decimal digits reach MaxDigits; for example, 2
                        // digits with MaxDigits 2 gives true.
                        return (decPartSeg.CurrentLength >= decPartSeg.MaxDigits);
                    }
                    break;
            }
            return false;
        }
        
        /// <inheritdoc />
        protected override FieldCollection CreateFields() {
            // The order added here fixes the indexes used by RecommendedText, SetRecommendedValue,
            // GetPastedText, CheckSegmentIsOver and ProcessSpinByDigits.
            NumberFieldCollection fields = new NumberFieldCollection(this);
            fields.Add(new NumberSignPrefixField(this));
            fields.Add(new NumberIntegerPartField(this));
            fields.Add(new NumberDecimalSeparatorField(this));
            fields.Add(new NumberDecimalPartField(this));
            fields.Add(new NumberSignSuffixField(this));
            fields.Lock();
            return fields;
        }
        
        /// <summary>
        /// SegmentsActionExecutorクラスのインスタンスを作成する。
        /// </summary>
        protected override GrapeCity.Win.Text.SegmentsActionExecutor CreateSegmentsActionExecutor() {
            // 操作用のSegmentsActionExecutorを作成する
            GrapeCity.Win.Text.SegmentsActionExecutor actionExecutor = new GrapeCity.Win.Text.SegmentsActionExecutor(new GrapeCity.Win.Text.NumberSegments());
            // Number専用のActionを登録する
            actionExecutor.ActionDirectory[GrapeCity.Win.Text.SegmentActionDirectory.DeleteLeftAction] = typeof(GrapeCity.Win.Text.NumberDeleteLeftAction);
            // Together with the line above, the four delete actions (left, right, left word, right
            // word) are mapped to number-specific action types; other entries in the directory are
            // not set here.
            actionExecutor.ActionDirectory[GrapeCity.Win.Text.SegmentActionDirectory.DeleteRightAction] = typeof(GrapeCity.Win.Text.NumberDeleteRightAction);
            actionExecutor.ActionDirectory[GrapeCity.Win.Text.SegmentActionDirectory.DeleteLeftWordAction] = typeof(GrapeCity.Win.Text.NumberDeleteLeftWordAction);
            actionExecutor.ActionDirectory[GrapeCity.Win.Text.SegmentActionDirectory.DeleteRightWordAction] = typeof(GrapeCity.Win.Text.NumberDeleteRightWordAction);
            // 操作用のSegmentsActionExecutorを返す
            return actionExecutor;
        }
        
        /// <summary>
        /// 編集される前のイベントを処理する。
        /// </summary>
        protected override void OnBeforeEditing(EventArgs e) {
            base.OnBeforeEditing(e);
            // While the recommendation is enabled, mouse capture is released and the viewport
            // refreshed, because CanShowRecommendedValue depends on IsEditing.
            if (this.ShowRecommendedValue) {
                this.Container.Mouse.Capture = false;
                this.UpdateViewport();
            }
        }
        
        /// <summary>
        /// 編集された後のイベントを処理する。
        /// </summary>
        protected override void OnAfterEditing(EventArgs e) {
            base.OnAfterEditing(e);
            if (this.ShowRecommendedValue) {
                // The viewport is refreshed again after editing, since CanShowRecommendedValue
                // turns false once editing ends.
                this.UpdateViewport();
            }
        }
        
        /// <inheritdoc />
        protected override void SegmentsActionExecutor_BeforeExecuteAction(object sender, GrapeCity.Win.Text.OperationEventArgs e) {
            base.SegmentsActionExecutor_BeforeExecuteAction(sender, e);
            // Taken after the base handler so the snapshot reflects the state right before the
            // action body runs.
            this._oldValue = this.Value;
        }
        
        /// <inheritdoc />
        protected override void SegmentsActionExecutor_AfterExecuteAction(object sender, GrapeCity.Win.Text.OperationEventArgs e) {
            base.SegmentsActionExecutor_AfterExecuteAction(sender, e);
            // The value is compared only when the action asked for change notification or actually
            // changed the text.
            if (((e.OperationContext.NotifyTextChanging == true) 
                        || (e.OperationContext.OriginalText != this.Segments.Text))) {
                System.Nullable<decimal> value = this.Value;
                // Nullable-aware equality: null and 0 differ because HasValue is compared as well.
                // For example, null becoming 0 has equal GetValueOrDefault (0 == 0) but different
                // HasValue, so ValueChanged fires.
                if (!(this._oldValue.GetValueOrDefault() == value.GetValueOrDefault() && this._oldValue.HasValue == value.HasValue)) {
                    // The snapshot is updated before raising, so the TextChanged path below finds
                    // the values equal and does not report the same change twice.
                    this._oldValue = value;
                    this.OnValueChanged(EventArgs.Empty);
                }
            }
        }
        
        protected override void SegmentsActionExecutor_TextChanged(object sender, EventArgs e) {
            base.SegmentsActionExecutor_TextChanged(sender, e);
            System.Nullable<decimal> value = this.Value;
            // Same comparison as after an action. Whichever handler sees a change first raises
            // ValueChanged; the other then finds _oldValue already equal.
            if (!(this._oldValue.GetValueOrDefault() == value.GetValueOrDefault() && this._oldValue.HasValue == value.HasValue)) {
                this._oldValue = value;
                this.OnValueChanged(EventArgs.Empty);
            }
        }
        
        protected override string GetPastedText(object value) {
            string text = base.GetPastedText(value);
            // Only in Cut mode, and only when the decimal part allows no digits at all (MaxDigits
            // and MinDigits both 0), is the pasted text cut just after the first decimal
            // separator.
            if ((this.AcceptsDecimal == GrapeCity.Win.Spread.InputMan.CellType.DecimalMode.Cut)) {
                NumberDecimalSeparatorField separatorField = (this.Fields[2] as NumberDecimalSeparatorField);
                // The separator comes from the separator field, not from the current culture.
                char sep = separatorField.DecimalSeparator;
                int i = text.IndexOf(sep);
                NumberDecimalPartField decimalField = (this.Fields[3] as NumberDecimalPartField);
                if (((decimalField != null) 
                            && (((i != -1) 
                            && (decimalField.MaxDigits == 0)) 
                            && (decimalField.MinDigits == 0)))) {
                    // Example: "12.345" with separator '.' gives i = 2, and Substring(0, 3) keeps
                    // "12.", so the separator stays and the digits after it are dropped.
                    text = text.Substring(0, (i + 1));
                }
            }
            return text;
        }
        
        protected override System.Drawing.Color GetRenderedForeColor() {
            // Disabled state always uses DisabledForeColor. When enabled, alternate text takes its
            // own colour; otherwise a negative sign beats the active colour, which beats the
            // read-only colour, which beats ForeColor.
            System.Drawing.Color realColor = this.DisabledForeColor;
            if (this.Enabled) {
                realColor = this.ForeColor;
                IAlternateTextHolder alternateValueHolder = this.Segments;
                if (((alternateValueHolder == null) 
                            || (alternateValueHolder.IsShowAlternateText == false))) {
                    // The sign state, not the numeric value, drives the negative colour.
                    if ((this.SignState == GrapeCity.Win.Spread.InputMan.CellType.SignState.Negative)) {
                        realColor = this.GetRenderedNegativeColor();
                    }
                    else if (this.ContainsFocus && this.ActiveForeColor != Color.Empty) {
                        realColor = this.ActiveForeColor;
                    }
                    else if (this.ReadOnly && this.ReadOnlyForeColor != Color.Empty) {
                        realColor = this.ReadOnlyForeColor;
                    }
                }
                else {
                    realColor = alternateValueHolder.AlternateText.ForeColor;
                }
            }
            // Win32 colour values carry no alpha, so this round trip turns Transparent into an
            // opaque colour with the same RGB components.
            if ((realColor == System.Drawing.Color.Transparent)) {
                return System.Drawing.ColorTranslator.FromWin32(System.Drawing.ColorTranslator.ToWin32(realColor));
            }
            return realColor;
        }
        
        public System.Drawing.Color GetRenderedNegativeColor() {
            // With UseNegativeColor off, negative values draw in ForeColor.
            if (this.UseNegativeColor) {
                return this.NegativeColor;
            }
            else {
                return this.ForeColor;
            }
        }
        
        // FieldsEditor のメソッドをオーバーライド
        protected override void OnFieldPropertyChanged(FieldPropertyChangedEventArgs args) {
            // Every field property change rechecks the value against the bounds first. Group
            // separator and group size changes also alter text width, so they relayout;
            // digit-count changes only revalidate.
            this.UpdateValueForInterfaceChanged(this.Value, false);
            switch (args.PropertyName) {
                case "MinDigits":
                case "MaxDigits":
                    break;
                case "GroupSeparator":
                case "GroupSizes":
                    this.PerformLayout();
                    break;
            }
        }
        
        private void DisplayFields_CollectionChanged(object sender, CollectionChangeEventArgs e) {
            // An empty panel is always hidden. A non-empty one is shown only outside editing, and
            // is left as it is during editing.
            if (this.DisplayFieldsPanel.IsEmpty) {
                this.DisplayFieldsPanel.Hide();
                return;
            }
            if ((this.IsEditing == false)) {
                this.DisplayFieldsPanel.Show();
            }
        }
        
        protected override void OnFontChanged(EventArgs e) {
            // The display panel is told about the new font before the base handling runs.
            this._displayPanel.OnParentFontChanged(e);
            base.OnFontChanged(e);
        }
        
        protected override void OnTextChanging(GrapeCity.Win.Spread.InputMan.CellType.TextChangingEventArgs e) {
            // Suppressed while SetRecommendedValue writes into the segments.
            if (this._inSetRecommendedValue) {
                return;
            }
            base.OnTextChanging(e);
        }
        
        protected override void OnTextChanged(System.EventArgs e) {
            if (this._inSetRecommendedValue) {
                return;
            }
            base.OnTextChanged(e);
        }
        
        /// <summary>
        /// 単数の場合は、値を0にする。<br />値空の場合は、0が入る。
        /// </summary>
        public void SetZero() {
            // Sets 0 and then applies the same bound check as typed input. Example: MinValueByUser
            // 5 with AdjustToMaxMin makes 0 fail low, and UpdateValueWhenValidatedFailed replaces
            // it with 5. With CancelInput the Fail bit is added to the result as well.
            this.SegmentsActionExecutor.ExecuteAction(delegate(GrapeCity.Win.Text.ISegments segments, GrapeCity.Win.Text.OperationContext operationContext) {
                operationContext.OperationResult = this.Segments.SetValue(0, false);
                System.Nullable<decimal> value = this.Value;
                // Both flags false: this respects GetIsMaxMinValidationEnabled and skips the
                // NumberRangeValidation check.
                GrapeCity.Win.Text.OperationResult validateResult = this.ValidateValue(value, false, false);
                if (validateResult != GrapeCity.Win.Text.OperationResult.Success) {
                    if ((this.MaxMinBehavior == GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.CancelInput)) {
                        operationContext.OperationResult |= (GrapeCity.Win.Text.OperationResult.Fail | validateResult);
                    }
                    else {
                        operationContext.OperationResult |= validateResult;
                    }
                    this.UpdateValueWhenValidatedFailed(value, true);
                }
                this.Segments.ResetDefaultSelection();
                // Alternate text display is rechecked once the value is final.
                this.AlternateTextManager.CheckConditionToShowAlternateText();
            }, false, true);
        }
        
        public void ThreeZero() {
            this.SegmentsActionExecutor.ExecuteAction(delegate(GrapeCity.Win.Text.ISegments segments, GrapeCity.Win.Text.OperationContext operationContext) {
                // 値が変化するときはMaxMinを監視する
                string value = "000";
                // The string goes through the same Insert path as typed text and is passed by ref;
                // the resulting value is then bound-checked like SetZero.
                segments.Insert(ref value);
                System.Nullable<decimal> newValue = this.Value;
                GrapeCity.Win.Text.OperationResult validateResult = this.ValidateValue(newValue, false, false);
                if (validateResult != GrapeCity.Win.Text.OperationResult.Success) {
                    if ((this.MaxMinBehavior == GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.CancelInput)) {
                        operationContext.OperationResult |= (GrapeCity.Win.Text.OperationResult.Fail | validateResult);
                    }
                    else {
                        operationContext.OperationResult |= validateResult;
                    }
                    this.UpdateValueWhenValidatedFailed(newValue, true);
                }
            }, true, true);
        }
        
        public void SwitchSign() {
            // Flips the sign by feeding a sign key through ProcessCharKey, so key handling
            // applies. With no sign state, '-' is sent only when the editor is empty.
            switch (this.Segments.SignState) {
                case SignState.Negative:
                    this.ProcessCharKey('+');
                    return;
                case SignState.Positive:
                    this.ProcessCharKey('-');
                    return;
                case SignState.None:
                    if ((this.Value == null)) {
                        this.ProcessCharKey('-');
                    }
                    return;
            }
        }
        
        public void DoSpinUp(decimal increment) {
            // Read-only or segment-less editors skip the change, but the SpinUp event below is
            // still raised.
            if (((this.Segments.Children.Count > 0) 
                        && (this.ReadOnly == false))) {
                // Flag12 is set only for the duration of the spin action and cleared right after,
                // the same pattern ApplyRecommendedValue uses.
                this.Attributes[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = true;
                this.SegmentsActionExecutor.ExecuteAction(delegate(GrapeCity.Win.Text.ISegments segments, GrapeCity.Win.Text.OperationContext context) {
                    this.ProcessSpinByValue(increment, true);
                }, false, true, true);
                this.Attributes[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = false;
            }
            this.OnSpinUp(EventArgs.Empty);
        }
        
        public void DoSpinDown(decimal increment) {
            if (((this.Segments.Children.Count > 0) 
                        && (this.ReadOnly == false))) {
                this.Attributes[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = true;
                this.SegmentsActionExecutor.ExecuteAction(delegate(GrapeCity.Win.Text.ISegments segments, GrapeCity.Win.Text.OperationContext context) {
                    this.ProcessSpinByValue(increment, false);
                }, false, true, true);
                this.Attributes[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = false;
            }
            // Raised whether or not the value changed.
            this.OnSpinDown(EventArgs.Empty);
        }

        protected override void ProcessSpin(bool isUp) {
            // Value mode steps by IncrementValue, Digits mode changes the digit under the caret,
            // and any other mode uses per-field spinning.
            if ((this.InnerSpin.SpinMode == GrapeCity.Win.Spread.InputMan.CellType.NumberSpinMode.Value)) {
                this.ProcessSpinByValue(this.InnerSpin.IncrementValue, isUp);
                return;
            }
            if ((this.InnerSpin.SpinMode == GrapeCity.Win.Spread.InputMan.CellType.NumberSpinMode.Digits)) {
                this.ProcessSpinByDigits(isUp);
                return;
            }
            this.ProcessSpinByField(isUp);
        }

        protected void ProcessSpinByValue(decimal increment, bool isUp) {
            if ((this.Segments.Children.Count <= 0)) {
                return;
            }
            // A zero increment is a no-op. Otherwise the sign follows isUp: for example, 0.5 spun
            // down becomes -0.5.
            if ((increment == 0)) {
                return;
            }
            this.PerformSpinByValue((isUp ? increment : -increment), this.InnerSpin.Wrap);
        }

        protected void ProcessSpinByDigits(bool isUp) {
            if ((this.Segments.Children.Count <= 0)) {
                return;
            }
            // The caret's segment index doubles as a field index because fields and segments share
            // positions 0 to 4. Only the integer and decimal fields can be spun here.
            int index = this.CaretPosition.SegmentIndex;
            if (((index < 0) 
                        || (index >= this.Fields.Count))) {
                return;
            }
            NumberIntegerPartField intField = null;
            NumberDecimalPartField decField = null;
            int spinIncrement = 0;
            intField = (this.Fields[index] as NumberIntegerPartField);
            if ((intField != null)) {
                if (intField.SpinIncrement == 0) {
                    return;
                }
                // A negative SpinIncrement reverses the direction and uses the magnitude, so -2
                // spun up behaves like 2 spun down. From here on spinIncrement is always positive.
                if ((intField.SpinIncrement < 0)) {
                    spinIncrement = -intField.SpinIncrement;
                    isUp = !isUp;
                }
                else {
                    spinIncrement = intField.SpinIncrement;
                }
            }
            else {
                decField = (this.Fields[index] as NumberDecimalPartField);
                if ((decField != null)) {
                    if (decField.SpinIncrement == 0) {
                        return;
                    }
                    if ((decField.SpinIncrement < 0)) {
                        spinIncrement = -decField.SpinIncrement;
                        isUp = !isUp;
                    }
                    else {
                        spinIncrement = decField.SpinIncrement;
                    }
                }
                else {
                    return;
                }
            }
            decimal augend = 0;
            decimal newValue;
            if (intField != null)
            {
                // The integer text may contain group separators; pos is the character index of the
                // caret, and the character at pos must be a digit.
                string text = intField.Segment.Text;
                int pos = intField.Segment.SelectionEnd;
                if (((pos >= text.Length) || (pos < 0)))
                {
                    return;
                }
                int spinDigit = 0;
                if (!(int.TryParse(text.Substring(pos, 1), out spinDigit)))
                {
                    return;
                }
                int newDigit = this.ComputeNewDigit(spinDigit, spinIncrement, isUp, this.InnerSpin.Wrap);
                // A leading digit turning 0 would drop a digit while the integer part has more
                // digits than MinDigits. Because spinIncrement is positive here, the conditions
                // reduce to Wrap: up gives 1 with wrap and 9 without, down gives 9 with wrap and 1
                // without. Example: "512" with the caret at 0, down by 5, no wrap gives 0 and then
                // 1, so the value becomes 112.
                if ((newDigit == 0) && (pos == 0))
                {
                    if (text.Replace(intField.GroupSeparator.ToString(), "").Length > intField.MinDigits)
                    {
                        if ((isUp))
                        {
                            if ((this.InnerSpin.Wrap && (spinIncrement > 0)) || ((this.InnerSpin.Wrap == false) && (spinIncrement < 0)))
                            {
                                newDigit = 1;
                            }
                            else
                            {
                                newDigit = 9;
                            }
                        }
                        else if ((this.InnerSpin.Wrap && (spinIncrement > 0)) || ((this.InnerSpin.Wrap == false) && (spinIncrement < 0)))
                        {
                            newDigit = 9;
                        }
                        else
                        {
                            newDigit = 1;
                        }
                    }
                }
                // Converts the caret index into a power of ten by counting digits from the caret
                // to the end, ignoring separators. Example: "1,234" with the caret at index 2
                // leaves "234", length 3, so pos becomes 2 (hundreds).
                pos = text.Substring(pos).Replace(intField.GroupSeparator.ToString(), "").Length;
                pos -= pos > 0 ? 1 : 0;
                // The value changes by the digit difference at that place. For example, 2 becoming
                // 5 in the hundreds adds 300.
                augend = (decimal)(newDigit - spinDigit) * (decimal)Math.Pow(10, pos);
            }
            else  if ((decField != null))
            {
                string text = decField.Segment.Text;
                int pos = decField.Segment.SelectionEnd;
                if (((pos < 0) || (pos >= text.Length)))
                {
                    return;
                }
                int spinDigit = 0;
                if ((int.TryParse(text.Substring(pos, 1), out spinDigit) == false))
                {
                    return;
                }
                int newDigit = this.ComputeNewDigit(spinDigit, spinIncrement, isUp, this.InnerSpin.Wrap);
                // Decimal index 0 is tenths, so pos + 1 gives the negative exponent. For example,
                // "25" with the caret at 1, spun up by 1, adds 0.01.
                pos += 1;
                augend = (decimal)(newDigit - spinDigit) * (decimal)Math.Pow(10, (-pos));
            }

            // Digits show the magnitude, so for negative values the change is negated. Example:
            // -1.25 with tenths up 2 to 3 adds -0.1, giving -1.35, which shows the expected 3.
            if ((this.SignState == GrapeCity.Win.Spread.InputMan.CellType.SignState.Negative))
            {
                augend *= -1;
            }
            // An empty editor counts as 0.
            decimal originalValue = ((this.Value != null) ? this.Value.Value : 0);
            newValue = (originalValue + augend);
            // Math.Pow works in double and is converted to decimal; the result is then rounded to
            // the allowed decimal digits using RoundPattern.
            newValue = RoundValue(newValue, this.Segments.DecimalPart.MaxDigits, this.RoundPattern);
            CharPosition curpos = this.Segments.SelectionEnd;
            this.Segments.SetValue(newValue, true);
            // The caret goes back to the same character position after the new value is written.
            this.Segments.Select(curpos, curpos);
        }
        
        /// <summary>
        /// The effective direction is up when isUp agrees with the sign of spinIncrement. A step
        /// past 9 or below 0 clamps to the edge digit, and wraps only when the digit already sits
        /// at that edge and wrap is on. Example: 7 up by 5 gives 9, and 9 up with wrap gives 0. The
        /// only caller never passes 0.
        /// </summary>
        private int ComputeNewDigit(int oldSpinDigit, int spinIncrement, bool isUp, bool wrap) {
            int newDigit = 0;
            if ((isUp && spinIncrement > 0) || ((isUp == false) && (spinIncrement < 0))) {
                spinIncrement = spinIncrement > 0 ? spinIncrement : -spinIncrement;
                if ((oldSpinDigit + spinIncrement) > 9) {
                    if ((oldSpinDigit == 9) 
                                && (wrap != false)) {
                        newDigit = 0;
                    }
                    else {
                        newDigit = 9;
                    }
                }
                else {
                    newDigit = spinIncrement + oldSpinDigit;
                }
            }
            else if ((((isUp == false) 
                            && (spinIncrement > 0)) 
                            || ((isUp == true) 
                            && (spinIncrement < 0)))) {
                spinIncrement = spinIncrement > 0 ? spinIncrement : -spinIncrement;
                if ((oldSpinDigit - spinIncrement) < 0) {
                    if ((oldSpinDigit == 0) 
                                && (wrap != false)) {
                        newDigit = 9;
                    }
                    else {
                        newDigit = 0;
                    }
                }
                else {
                    newDigit = oldSpinDigit - spinIncrement;
                }
            }
            return newDigit;
        }
        
        /// <summary>
        /// Steps Value by increment within [MinValue, MaxValue]. An empty editor starts at MinValue
        /// (increment &gt;= 0) or MaxValue. Example with bounds 0..10: 9.5 + 1 clamps to 10; 10 + 1
        /// wraps to 0 or does nothing without wrap.
        /// </summary>
        internal void PerformSpinByValue(decimal increment, bool wrap) {
            if (increment == 0) {
                return;
            }
            decimal spinValue;
            spinValue = 0;
            System.Nullable<decimal> cur = this.Value;
            decimal max = this.MaxValue;
            decimal min = this.MinValue;
            // After rounding to decimal digits the bounds can cross (see RestoreValueTo), and then
            // spinning does nothing.
            if ((min > max)) {
                return;
            }
            if ((cur != null)) {
                spinValue = cur.Value;
                if ((increment > 0)) {
                    if ((spinValue == max)) {
                        if (wrap) {
                            spinValue = min;
                        }
                        else {
                            return;
                        }
                    }
                    else if (((spinValue > max) 
                                || (spinValue < min))) {
                        spinValue = min;
                    }
                    else {
                        try {
                            spinValue = System.Decimal.Add(spinValue, increment);
                            if ((spinValue > max)) {
                                spinValue = max;
                            }
                            else if ((spinValue < min)) {
                                spinValue = min;
                            }
                        }
                        catch (System.OverflowException) {
                            spinValue = max;
                        }
                    }
                }
                else if ((spinValue == min)) {
                    if (wrap) {
                        spinValue = max;
                    }
                    else {
                        return;
                    }
                }
                else if (((spinValue < min) 
                            || (spinValue > max))) {
                    spinValue = max;
                }
                else {
                    try {
                        spinValue = System.Decimal.Add(spinValue, increment);
                        if ((spinValue < min)) {
                            spinValue = min;
                        }
                        else if ((spinValue > max)) {
                            spinValue = max;
                        }
                    }
                    catch (System.OverflowException) {
                        spinValue = min;
                    }
                }
            }
            else if ((increment >= 0)) {
                spinValue = min;
            }
            else {
                spinValue = max;
            }
            // The clamped edges are already rounded to the decimal digits by MaxValue and
            // MinValue; this rounding handles increments finer than those digits. For example, 1.2
            // + 0.05 with 1 digit and away-from-zero rounding gives 1.3.
            spinValue = RoundValue(spinValue, this.Segments.DecimalPart.MaxDigits, this.RoundPattern);
            CharPosition curpos = this.Segments.SelectionEnd;
            this.Segments.SetValue(spinValue, true);
            this.Segments.Select(curpos, curpos);
        }

		protected override void HideDisplayPanel()
		{
			// The panel stays visible while it is showing output text.
			if (!this.DisplayFieldsPanel.IsShowOutputText)
			{
				base.HideDisplayPanel();
			}
		}

		/// <summary>
		/// Replaces the content with RecommendedText, bound-checks the result, and moves the caret
		/// to the end. It raises KeyExit only if nothing failed and the caret position allows exit.
		/// It does nothing unless the recommendation is currently showable.
		/// </summary>
		public void ApplyRecommendedValue() {
            if (this.CanShowRecommendedValue) {
                Attributes[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = true;
                OperationContext operationContext = this.SegmentsActionExecutor.ExecuteAction(delegate(ISegments segments, OperationContext context) {
                    IAlternateTextHolder textHolder = (segments as IAlternateTextHolder);
                    // Alternate text is hidden first so SetText works on the real segments.
                    if ((textHolder != null) && (textHolder.IsShowAlternateText)) {
                        textHolder.HideAlternateText();
                    }
                    string recommendedText = this.RecommendedText;
                    OperationResult oparationResult = segments.SetText(ref recommendedText);
                    // A SetText failure marks the operation Fail, but validation and caret
                    // placement still run.
                    if (oparationResult != OperationResult.Success) {
                        context.OperationResult = OperationResult.Fail;
                    }
                    System.Nullable<decimal> newValue = this.Value;
                    oparationResult = this.ValidateValue(newValue, false, false);
                    if ((oparationResult != GrapeCity.Win.Text.OperationResult.Success)) {
                        if ((this.MaxMinBehavior == GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.CancelInput)) {
                            context.OperationResult |= (GrapeCity.Win.Text.OperationResult.Fail | oparationResult);
                        }
                        else {
                            context.OperationResult |= oparationResult;
                        }
                        this.UpdateValueWhenValidatedFailed(newValue, true);
                    }
                    // The caret goes to the last position, which is what CanExitOnLastChar then
                    // checks.
                    GrapeCity.Win.Text.CharPosition lastPosition = GrapeCity.Win.Text.NavigateUtility.GetLastPosition(segments, true, false);
                    segments.Select(lastPosition, lastPosition);
                }, true, true);
                Attributes[GrapeCity.Framework.Spread.InputMan.CellType.FlagSet.Flags.Flag12] = false;
                // Success means the Fail bit is clear, whether it came from SetText or from
                // CancelInput validation.
                bool success = ((operationContext.OperationResult & OperationResult.Fail) != OperationResult.Fail);
                if ((success && this.CanExitOnLastChar)) {
                    this.OnKeyExit(new GrapeCity.Win.Spread.InputMan.CellType.KeyExitEventArgs(GrapeCity.Win.Spread.InputMan.CellType.ExitKeys.CharInput));
                }
            }
        }
        
        internal void UpdateRecommendedValue() {
            try {
                // Reassigning re-runs SetRecommendedValue under the current sign and field
                // settings. If that throws, the recommendation falls back to 0, which passes both
                // sign checks.
                this.RecommendedValue = this.RecommendedValue;
            }
            catch {
                this.RecommendedValue = 0;
            }
        }
        
        private void SetRecommendedValue(decimal value) {
            // Same sign rules as the Value setter, checked before any state changes, so these
            // exceptions leave _recommendedValue untouched.
            if (((value > 0) 
                        && (this.ValueSign == GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Negative))) {
                throw new System.ArgumentOutOfRangeException("RecommendedValue", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "RecommendedValue", value.ToString(System.Globalization.CultureInfo.CurrentUICulture), 0));
            }
            if (((value < 0) 
                        && (this.ValueSign == GrapeCity.Win.Spread.InputMan.CellType.ValueSignControl.Positive))) {
                throw new System.ArgumentOutOfRangeException("RecommendedValue", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "RecommendedValue", value.ToString(System.Globalization.CultureInfo.CurrentUICulture), 0));
            }
            decimal oldRecommendedValue = this._recommendedValue;
            try {
                this._inSetRecommendedValue = true;
                // The flag and suspended executor events keep the temporary write silent; the
                // finally block undoes both in reverse order.
                this.SegmentsActionExecutor.SuspendRaiseEvents();
                this.SegmentsActionExecutor.ExecuteAction(delegate(GrapeCity.Win.Text.ISegments segments, GrapeCity.Win.Text.OperationContext operationContext) {
                    operationContext.OperationResult = this.Segments.SetValue(value, false);
                    if ((operationContext.OperationResult != GrapeCity.Win.Text.OperationResult.Success)) {
                        throw new System.ArgumentException(SR.GetString("InvalidArgument", "RecommendedValue", value), "RecommendedValue");
                    }
                    // Stored as read back from the segments, so it matches what the fields
                    // display; an empty read-back becomes 0.
                    this._recommendedValue = ((this.Value != null) ? this.Value.Value : 0);
                    NumberSignPrefixField signPrefixField = (this.Fields[0] as NumberSignPrefixField);
                    NumberIntegerPartField integerPartField = (this.Fields[1] as NumberIntegerPartField);
                    NumberDecimalPartField decimalPartField = (this.Fields[3] as NumberDecimalPartField);
                    NumberSignSuffixField signSuffixField = (this.Fields[4] as NumberSignSuffixField);
                    // Each field captures its current sign, display text or value as its
                    // recommendation; RecommendedText later joins these texts.
                    signPrefixField.RecommendedValue = signPrefixField.SignState;
                    integerPartField.RecommendedText = integerPartField.DisplayText;
                    integerPartField.RecommendedValue = ((integerPartField.Value != null) ? integerPartField.Value.Value : 0);
                    decimalPartField.RecommendedText = decimalPartField.DisplayText;
                    decimalPartField.RecommendedValue = ((decimalPartField.Value != null) ? decimalPartField.Value.Value : 0);
                    signSuffixField.RecommendedValue = signSuffixField.SignState;
                    // The result is marked Fail only after the recommended texts and values have
                    // been captured.
                    operationContext.OperationResult = GrapeCity.Win.Text.OperationResult.Fail;
                }, true, false);
            }
            catch {
                // Any failure inside, including a SetValue failure, restores the previous
                // recommendation and is rethrown as ArgumentException with the value formatted for
                // the UI culture.
                this._recommendedValue = oldRecommendedValue;
                throw new System.ArgumentException(SR.GetString("InvalidArgument", "RecommendedValue", value.ToString(System.Globalization.CultureInfo.CurrentUICulture)), "RecommendedValue");
            }
            finally {
                this.SegmentsActionExecutor.ResumeRaiseEvents();
                this._inSetRecommendedValue = false;
            }
        }
        
        public decimal MaxValueByUser {
            get {
                return this._maxValueByUser;
            }
            set {
                // The bound is not checked against MinValueByUser here, and the current value is
                // not revalidated. Touching NumberRangeValidation creates it on first use.
                this._maxValueByUser = value;
                this.NumberRangeValidation.MaxValue = value;
            }
        }
        
        public decimal MinValueByUser {
            get {
                return this._minValueByUser;
            }
            set {
                // Mirror of MaxValueByUser: the raw bound is stored and passed to the range
                // object, with no revalidation.
                this._minValueByUser = value;
                this.NumberRangeValidation.MinValue = value;
            }
        }
        
        /// <summary>
        /// AllowDelteToNullプロパティを取得または設定する。
        /// </summary>
        public bool AllowDeleteToNull {
            get {
                return this.Segments.AllowDeleteToNull;
            }
            set {
                this.Segments.AllowDeleteToNull = value;
            }
        }
        
        public static decimal RoundValue(decimal value, int digits, GrapeCity.Win.Spread.InputMan.CellType.RoundPattern roundPattern) {
            // Example with 1.25 and 1 digit: Ceiling 1.3, Floor 1.2, away-from-zero 1.3, to-even
            // 1.2. Any other pattern rounds away from zero.
            switch (roundPattern) {
                case GrapeCity.Win.Spread.InputMan.CellType.RoundPattern.Ceiling:
                    return NumberEditor.GetNearestValue(value, digits, true);
                case GrapeCity.Win.Spread.InputMan.CellType.RoundPattern.Floor:
                    return NumberEditor.GetNearestValue(value, digits, false);
                case GrapeCity.Win.Spread.InputMan.CellType.RoundPattern.MidpointRoundAwayFromZero:
                    return System.Decimal.Round(value, digits, System.MidpointRounding.AwayFromZero);
                case GrapeCity.Win.Spread.InputMan.CellType.RoundPattern.MidpointRoundToEven:
                    return System.Decimal.Round(value, digits, System.MidpointRounding.ToEven);
                default:
                    return System.Decimal.Round(value, digits, System.MidpointRounding.AwayFromZero);
            }
        }
        
        /// <summary>
        /// 指定桁数値に最寄の値を取得する。
        /// </summary>
        /// <param name="digits">指定桁数</param>
        /// <param name="ceiling">切り上げか</param>
        public static decimal GetNearestValue(decimal value, int digits, bool ceiling) {
            decimal intvalue;
            intvalue = 0;
            // For positive digit counts the integer part is split off, so only the fraction (below
            // 1 in magnitude) is scaled by powers of ten and large values cannot overflow the
            // multiplication.
            if ((digits > 0)) {
                intvalue = System.Decimal.Truncate(value);
                value -= intvalue;
            }
            // The value is scaled so the target digit sits in the ones place. Negative digit
            // counts divide instead, rounding to tens, hundreds and so on.
            for (int count = digits; (count != 0); ) {
                if ((count > 0)) {
                    value *= new System.Decimal(10);
                    --count;
                }
                else if ((count < 0)) {
                    value /= new System.Decimal(10);
                    ++count;
                }
            }
            decimal intValue = System.Decimal.Truncate(value);
            // Exact values pass unchanged; only a remaining fraction is pushed up or down.
            // Example: -1.25 with 1 digit and floor gives -0.25, then -2.5, then floor -3, then
            // -0.3, then -1.3.
            if ((value != intValue)) {
                if (ceiling) {
                    value = System.Math.Ceiling(value);
                }
                else {
                    value = System.Math.Floor(value);
                }
            }
            // The scaling is undone. Example with -2 digits and floor: 1234 goes to 12.34, then
            // 12, then 1200.
            for (; (digits != 0); ) {
                if ((digits > 0)) {
                    value = System.Decimal.Divide(value, 10);
                    --digits;
                }
                else if ((digits < 0)) {
                    value *= new System.Decimal(10);
                    ++digits;
                }
            }
            // The integer part split off earlier is added back.
            if ((intvalue != 0)) {
                value += intvalue;
            }
            return value;
        }
        
        /// <summary>
        /// 値が推奨値の範囲を超えた場合の動作を設定する。
        /// </summary>
        public GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior MaxMinBehavior {
            get {
                return this._maxMinBehavior;
            }
            set {
                // A new behaviour takes effect immediately by rechecking the current value.
                if ((this._maxMinBehavior != value)) {
                    this._maxMinBehavior = value;
                    this.UpdateValueForInterfaceChanged(this.Value, false);
                }
            }
        }
        
        internal System.Nullable<decimal> CachedValue {
            get {
                return this._cachedValue;
            }
            set {
                this._cachedValue = value;
            }
        }
        
        protected override void WireEvents() {
            base.WireEvents();
            // Segments can be null, so the handler is attached only when they exist; UnwireEvents
            // mirrors this check.
            if ((this.Segments != null)) {
                this.Segments.ValidateValue += new System.EventHandler<GrapeCity.Win.Text.BuildInValidateValueEventArgs>(this.OnSegmentsValidateValue);
            }
        }
        
        protected override void UnwireEvents() {
            base.UnwireEvents();
            if ((this.Segments != null)) {
                this.Segments.ValidateValue -= new System.EventHandler<GrapeCity.Win.Text.BuildInValidateValueEventArgs>(this.OnSegmentsValidateValue);
            }
        }
        
        private void OnSegmentsValidateValue(object sender, GrapeCity.Win.Text.BuildInValidateValueEventArgs e) {
            System.Nullable<decimal> newValue = this.Value;
            // Unlike other callers, this one lets NumberRangeValidation accept a value that the
            // plain bound comparison rejects.
            GrapeCity.Win.Text.OperationResult result = this.ValidateValue(newValue, false, true);
            if ((result != GrapeCity.Win.Text.OperationResult.Success)) {
                // The value is adjusted according to MaxMinBehavior before the result is reported.
                // Under CancelInput the Fail bit is added; otherwise the bare bound result is
                // returned.
                this.UpdateValueWhenValidatedFailed(newValue, true);
                if ((this.MaxMinBehavior == GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.CancelInput)) {
                    e.ValidateResult = (GrapeCity.Win.Text.OperationResult.Fail | result);
                    return;
                }
                e.ValidateResult = result;
            }
        }
        
        private NumberRangeValidation NumberRangeValidation {
            get {
                if ((this._numberRangeValidation == null)) {
                    // Seeded with the current bounds; the bound setters keep it updated
                    // afterwards.
                    this._numberRangeValidation = new NumberRangeValidation(this.MinValueByUser, this.MaxValueByUser);
                }
                return this._numberRangeValidation;
            }
        }
        
        internal void BackupValue(bool backupNull) {
            // Only in-range values, with both bounds inclusive, replace the cache. Example with
            // bounds 0..100: 50 is cached and 150 leaves the old cache. Null overwrites the cache
            // only when backupNull is true.
            if ((this.Value == null)) {
                if (backupNull) {
                    this.CachedValue = null;
                }
            }
            else if (((this.Value != null) 
                        && (this.Value.Value <= this.MaxValueByUser))) {
                if (((this.Value != null) 
                            && (this.Value.Value >= this.MinValueByUser))) {
                    this.CachedValue = this.Value;
                }
            }
        }
        
        internal GrapeCity.Win.Text.OperationResult ValidateValue(System.Nullable<decimal> value, bool ignoreIsMaxMinValidationEnabled, bool validatePotentialValidValue) {
            // Checks run in this order: Keep always passes; validation may be disabled unless the
            // caller ignores that; null passes; then the raw user bounds (not the rounded
            // MaxValue/MinValue) are compared inclusively.
            if ((this.MaxMinBehavior == GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.Keep)) {
                return GrapeCity.Win.Text.OperationResult.Success;
            }
            if (((ignoreIsMaxMinValidationEnabled == false) 
                        && (this.GetIsMaxMinValidationEnabled() == false))) {
                return GrapeCity.Win.Text.OperationResult.Success;
            }
            if ((value == null)) {
                return GrapeCity.Win.Text.OperationResult.Success;
            }
            bool lessThanLowerBoundValue;
            bool greaterThanUpperBoundValue;
            lessThanLowerBoundValue = ((value < this.MinValueByUser) 
                        && (value != null));
            greaterThanUpperBoundValue = ((value > this.MaxValueByUser) 
                        && (value != null));
            if (((lessThanLowerBoundValue == false) 
                        && (greaterThanUpperBoundValue == false))) {
                return GrapeCity.Win.Text.OperationResult.Success;
            }
            if (((validatePotentialValidValue == true) 
                        && (this.NumberRangeValidation.ValueIsInRange(value.Value, out lessThanLowerBoundValue, out greaterThanUpperBoundValue) == true))) {
                return GrapeCity.Win.Text.OperationResult.Success;
            }
            if ((lessThanLowerBoundValue == true)) {
                return GrapeCity.Win.Text.OperationResult.LessThanLowerBound;
            }
            if ((greaterThanUpperBoundValue == true)) {
                return GrapeCity.Win.Text.OperationResult.GreaterThanUpperBound;
            }
            return GrapeCity.Win.Text.OperationResult.Success;
        }
        
        private bool GetIsMaxMinValidationEnabled() {
            // Only a GcNumber container can disable validation: when neither bound would be
            // serialized, when it has no fields, or when its spin is in Digits mode. Any other
            // container leaves validation enabled.
            if (this.Container is GcNumber container) {
                if (((container.ShouldSerializeMinValue() == false) 
                            && (container.ShouldSerializeMaxValue() == false))) {
                    return false;
                }
                if (((container.Fields == null) 
                            || (container.Fields.Count == 0))) {
                    return false;
                }
                if ((container.Spin.SpinMode == GrapeCity.Win.Spread.InputMan.CellType.NumberSpinMode.Digits)) {
                    return false;
                }
            }
            return true;
        }
        
        internal void UpdateValueWhenValidatedFailed(System.Nullable<decimal> oldValue, bool updateValueBySegments) {
            // The parameter holds the value that failed. AdjustToMaxMin snaps it to the nearest
            // bound rounded inward, for example 12 against MaxValueByUser 10.57 with 1 digit gives
            // 10.5. Clear empties the editor, Restore uses CachedValue (possibly null), and
            // CancelInput and Keep change nothing here.
            switch (this.MaxMinBehavior) {
                case GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.AdjustToMaxMin:
                    if ((oldValue < this.MinValueByUser)) {
                        this.RestoreValueTo(NumberEditor.GetNearestValue(this.MinValueByUser, this.Segments.DecimalPart.MaxDigits, true), updateValueBySegments);
                    }
                    else if ((oldValue > this.MaxValueByUser)) {
                        this.RestoreValueTo(NumberEditor.GetNearestValue(this.MaxValueByUser, this.Segments.DecimalPart.MaxDigits, false), updateValueBySegments);
                    }
                    return;
                case GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.Clear:
                    this.RestoreValueTo(null, updateValueBySegments);
                    return;
                case GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.Restore:
                    this.RestoreValueTo(this.CachedValue, updateValueBySegments);
                    return;
                case GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.CancelInput:
                    return;
                case GrapeCity.Win.Spread.InputMan.CellType.MaxMinBehavior.Keep:
                    return;
            }
        }
        
        private void RestoreValueTo(System.Nullable<decimal> value, bool updateValueBySegments) {
            // Rounding can make the bounds cross, for example user bounds 0.51 to 0.59 with 1
            // digit give MaxValue 0.5 and MinValue 0.6, and then the editor is emptied.
            if ((this.MaxValue < this.MinValue)) {
                value = null;
            }
            // True writes directly into the segments for callers already inside an executor
            // action. False goes through the Value setter, with its sign checks and its own
            // action.
            if (updateValueBySegments) {
                this.Segments.SetValue(value, false);
            }
            else {
                this.Value = value;
            }
            GrapeCity.Win.Text.Segments segments = this.Segments;
            if (segments != null) {
                segments.ResetDefaultSelection();
            }
        }
        
        internal void UpdateValueForInterfaceChanged(System.Nullable<decimal> newValue, bool updateValueBySegments) {
            // Validation ignores the enabled flag here, so a settings change always clamps an
            // out-of-range value (except under Keep), whatever MaxMinBehavior says.
            GrapeCity.Win.Text.OperationResult validateResult = this.ValidateValue(newValue, true, false);
            if ((validateResult != GrapeCity.Win.Text.OperationResult.Success)) {
                newValue = this.AdjustValueToMaxMin(newValue);
                this.RestoreValueTo(newValue, updateValueBySegments);
            }
            // With validation on, the cached value and undo history are cleared, so neither can
            // bring back a value checked under the old settings.
            if ((this.GetIsMaxMinValidationEnabled() == true)) {
                this.CachedValue = null;
                this.ClearUndo();
            }
        }
        
        private System.Nullable<decimal> AdjustValueToMaxMin(System.Nullable<decimal> value) {
            if ((value == null)) {
                return value;
            }
            // Uses the same inward rounding as AdjustToMaxMin, so the result fits the allowed
            // decimal digits.
            if ((value < this.MinValueByUser)) {
                return NumberEditor.GetNearestValue(this.MinValueByUser, this.Segments.DecimalPart.MaxDigits, true);
            }
            if ((value > this.MaxValueByUser)) {
                return NumberEditor.GetNearestValue(this.MaxValueByUser, this.Segments.DecimalPart.MaxDigits, false);
            }
            return value;
        }
        
        protected override bool IsValueOutOfRange() {
            // Out of range is judged without regard to whether max/min validation is enabled.
            return (this.ValidateValue(this.Value, true, false) != GrapeCity.Win.Text.OperationResult.Success);
        }
        
        protected override bool IsHolderDroppedDown() {
            GcNumber container = (this.Container as GrapeCity.Win.Spread.InputMan.CellType.GcNumber);
            // A dropped-down GcNumber container counts as dropped down; otherwise the base
            // decides.
            if (((container != null) 
                        && container.DroppedDown)) {
                return true;
            }
            return base.IsHolderDroppedDown();
        }
    }
}
