/*
 * Implements a two-thumb range slider: LowerValue and UpperValue mark a sub-range between Minimum
 * and Maximum. The user changes it by dragging either end thumb, dragging the middle thumb to
 * shift the whole range, clicking the repeat buttons, or pressing arrow, Home and End keys on a
 * focused thumb. OnApplyTemplate finds the named template parts and wires their handlers; when no
 * required part is missing, OnAfterApplyTemplate replays the property-change logic so values set
 * earlier are coerced and drawn. Each later value change goes from the dependency-property
 * callbacks into ValidateValueChanged, which clamps the value, resizes the track grid and raises
 * the change events. The _isTrackUpdateAllowed and _isEventFiringAllowed flags let multi-step
 * updates hold back intermediate redraws and events.
 */
namespace C1.WPF.SpreadSheet {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Linq;

    /// <summary>
    /// The <see cref="C1RangeSlider"/> control extends the behavior of standard WPF <see cref="T:System.Windows.Controls.Slider" /> by adding the ability to specify the beginning of a range of values, and its ending.
    /// </summary>
    [LicenseProvider()]
    [TemplatePart(Name = LowerThumbElementName, Type = typeof(Thumb))]
    [TemplatePart(Name = UpperThumbElementName, Type = typeof(Thumb))]
    [TemplatePart(Name = DecreaseRepeatButtonElementName, Type = typeof(RepeatButton))]
    [TemplatePart(Name = IncreaseRepeatButtonElementName, Type = typeof(RepeatButton))]
    [TemplatePart(Name = MiddleThumbElementName, Type = typeof(Thumb))]
    [TemplatePart(Name = VerticalLowerThumbElementName, Type = typeof(Thumb))]
    [TemplatePart(Name = VerticalUpperThumbElementName, Type = typeof(Thumb))]
    [TemplatePart(Name = VerticalMiddleThumbElementName, Type = typeof(Thumb))]
    [TemplatePart(Name = VerticalDecreaseRepeatButtonElementName, Type = typeof(RepeatButton))]
    [TemplatePart(Name = VerticalIncreaseRepeatButtonElementName, Type = typeof(RepeatButton))]
    [TemplatePart(Name = HorizontalTemplateElementName, Type = typeof(Grid))]
    [TemplatePart(Name = VerticalTemplateElementName, Type = typeof(Grid))]
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "InvalidUnfocused", GroupName = "ValidationStatesStates")]
    [TemplateVisualState(Name = "InvalidFocused", GroupName = "ValidationStatesStates")]
    [TemplateVisualState(Name = "Valid", GroupName = "ValidationStatesStates")]
    [StyleTypedProperty(Property = "ValidationDecoratorStyle", StyleTargetType = typeof(C1ValidationDecorator))]
        public class C1RangeSlider : System.Windows.Controls.Control {
        // Names that OnApplyTemplate looks up in the control template. The horizontal lower and
        // upper thumbs, both horizontal repeat buttons and the HorizontalTemplate grid are
        // required; the middle thumb and all vertical parts are optional.
        internal const string LowerThumbElementName = "LowerThumb";
        internal const string UpperThumbElementName = "UpperThumb";
        internal const string DecreaseRepeatButtonElementName = "DecreaseRepeatButton";
        internal const string IncreaseRepeatButtonElementName = "IncreaseRepeatButton";
        internal const string MiddleThumbElementName = "MiddleThumb";
        internal const string VerticalLowerThumbElementName = "VerticalLowerThumb";
        internal const string VerticalUpperThumbElementName = "VerticalUpperThumb";
        internal const string VerticalMiddleThumbElementName = "VerticalMiddleThumb";
        internal const string VerticalDecreaseRepeatButtonElementName = "VerticalDecreaseRepeatButton";
        internal const string VerticalIncreaseRepeatButtonElementName = "VerticalIncreaseRepeatButton";
        internal const string HorizontalTemplateElementName = "HorizontalTemplate";
        internal const string VerticalTemplateElementName = "VerticalTemplate";
        #region Ctors and Dtor
        // The three flags are set before SetCustomDefaultValues runs, so the orientation and
        // mouse-over events can already be raised by the time handlers are attached.
        public C1RangeSlider() {
            this._isCoercingValue = false;
            this._throwOrientationChanged = true;
            this._throwIsMouseOverChanged = true;

            this.DefaultStyleKey = typeof(C1RangeSlider);

            // Set initial values
            this.SetCustomDefaultValues();

            // On Loaded, both the common and the focus visual states are applied without
            // transitions, so the control does not animate into its first state.
            this.Loaded += (param0, param1) => { this.ChangeVisualStateCommon(false); ChangeVisualStateFocus(false); };

            // Re-evaluates the Disabled, MouseOver and Normal states with transitions whenever
            // IsEnabled flips.
            this.IsEnabledChanged += (s, a) => this.ChangeVisualStateCommon(true);
        }
        #endregion
        // Runs once from the constructor. It calls LicenseHelper.License with this type and
        // instance, turns on track updates and event firing, and hooks the control's own
        // OrientationChanged event so it can swap layouts.
        private void SetCustomDefaultValues() {
            C1.Util.Licensing.LicenseHelper.License(typeof(C1RangeSlider), this);

            // Both flags start true; only the middle-thumb drag and the Minimum/Maximum handlers
            // turn them off for a moment and then back on.
            _isTrackUpdateAllowed = true;
            _isEventFiringAllowed = true;

            // The control listens to its own OrientationChanged event, so the visible grid
            // switches whenever Orientation is set after the template is loaded.
            OrientationChanged += OnOrientationChanged;

            // Outside design mode, each size change hands UpdateTrackLayout to
            // PlatformIndependent.C1BeginInvoke instead of calling it inside the SizeChanged
            // handler.
            if (!DesignerProperties.GetIsInDesignMode(this)) {
                SizeChanged += (s, e) => PlatformIndependent.C1BeginInvoke(this, () => UpdateTrackLayout());
            }
        }

        #region Initializations

        // The decrease button lowers LowerValue by ValueChange on each click, so repeated clicks
        // widen the range downward. The lower bound is enforced later by ValidateValueChanged:
        // with Minimum 0, LowerValue 5 and ValueChange 10, the value becomes -5 and is then
        // clamped to 0.
        private void InitializeDecreaseRepeatButtonPart() {
            

            _elementDecreaseRepeatButton.Click += (s, e) => { LowerValue -= ValueChange; };

            // Delay and Interval are copied once, when the part is initialized, rather than bound.
            _elementDecreaseRepeatButton.Delay = Delay;
            _elementDecreaseRepeatButton.Interval = Interval;
        }

        private void InitializeVerticalDecreaseRepeatButtonPart() {
            

            _elementVerticalDecreaseRepeatButton.Click += (s, e) => { LowerValue -= ValueChange; };

            _elementVerticalDecreaseRepeatButton.Delay = Delay;
            _elementVerticalDecreaseRepeatButton.Interval = Interval;
        }

        // The increase button raises UpperValue by ValueChange on each click; values past Maximum
        // are clamped back by ValidateValueChanged.
        private void InitializeIncreaseRepeatButtonPart() {
            

            _elementIncreaseRepeatButton.Click += (s, e) => { UpperValue += ValueChange; };

            _elementIncreaseRepeatButton.Delay = Delay;
            _elementIncreaseRepeatButton.Interval = Interval;
        }

        private void InitializeVerticalIncreaseRepeatButtonPart() {
            

            _elementVerticalIncreaseRepeatButton.Click += (s, e) => { UpperValue += ValueChange; };

            _elementVerticalIncreaseRepeatButton.Delay = Delay;
            _elementVerticalIncreaseRepeatButton.Interval = Interval;
        }

        // Wires the horizontal lower thumb. The lower flag is passed as true, so drags move
        // LowerValue within [Minimum, UpperValue]. Key presses go to the shared key handler, which
        // tells the thumbs apart by comparing the sender.
        private void InitializeLowerThumbPart() {
            // The sender is cast to Thumb so OnThumbDragStarted can focus the exact thumb that was
            // grabbed.
            _elementLowerThumb.DragStarted += (s, e) => OnThumbDragStarted((Thumb)s, e, true);
            _elementLowerThumb.DragDelta += (s, e) => OnThumbDragDelta(e, true);

            _elementLowerThumb.KeyDown += _elementThumb_KeyDown;

            // Ties the thumb's IsTabStop to the slider's IsTabStop through a binding.
            BindTabStop(_elementLowerThumb);
        }

        // Same wiring as the horizontal lower thumb, for the vertical template's lower thumb.
        private void InitializeVerticalLowerThumbPart() {
            _elementVerticalLowerThumb.DragStarted += (s, e) => OnThumbDragStarted((Thumb)s, e, true);
            _elementVerticalLowerThumb.DragDelta += (s, e) => OnThumbDragDelta(e, true);

            _elementVerticalLowerThumb.KeyDown += _elementThumb_KeyDown;

            BindTabStop(_elementVerticalLowerThumb);
        }

        // Wires the horizontal upper thumb with lower set to false, so drags move UpperValue
        // within [LowerValue, Maximum].
        private void InitializeUpperThumbPart() {
            _elementUpperThumb.DragStarted += (s, e) => OnThumbDragStarted((Thumb)s, e, false);
            _elementUpperThumb.DragDelta += (s, e) => OnThumbDragDelta(e, false);

            _elementUpperThumb.KeyDown += _elementThumb_KeyDown;

            BindTabStop(_elementUpperThumb);
        }

        // Same wiring as the horizontal upper thumb, for the vertical template's upper thumb.
        private void InitializeVerticalUpperThumbPart() {
            _elementVerticalUpperThumb.DragStarted += (s, e) => OnThumbDragStarted((Thumb)s, e, false);
            _elementVerticalUpperThumb.DragDelta += (s, e) => OnThumbDragDelta(e, false);

            _elementVerticalUpperThumb.KeyDown += _elementThumb_KeyDown;

            BindTabStop(_elementVerticalUpperThumb);
        }

        // The middle thumb moves the whole range. It focuses the slider itself, not the thumb, and
        // seeds the running drag position with the current LowerValue.
        private void InitializeMiddleThumbPart() {
            _elementMiddleThumb.DragStarted += (s, e) => {
                this.Focus();

                // OnMiddleThumbDragDelta adds each pixel delta to this value, so the drag is
                // tracked relative to where LowerValue stood when the drag began.
                _middleDragValue = LowerValue;
            };
            _elementMiddleThumb.DragDelta += (s, e) => OnMiddleThumbDragDelta(e);
        }

        // Vertical counterpart of the middle-thumb wiring, sharing the same drag handler and
        // _middleDragValue.
        private void InitializeVerticalMiddleThumbPart() {
            _elementVerticalMiddleThumb.DragStarted += (s, e) => {
                this.Focus();

                _middleDragValue = LowerValue;
            };
            _elementVerticalMiddleThumb.DragDelta += (s, e) => OnMiddleThumbDragDelta(e);
        }

        // Creates a binding whose source is this slider and whose path is picked by the IsTabStop
        // lambda, then applies it to the given control's IsTabStopProperty.
        private void BindTabStop(Control control) {
            var binding = Extensions.From<C1RangeSlider>(new Binding(), this, x => x.IsTabStop);
            control.SetBinding(Control.IsTabStopProperty, binding);
        }
        #endregion
        #region Events
        /// <summary>
        /// Occurs when the value of the <see cref="C1RangeSlider.UpperValue"/> property changes.
        /// </summary>
        public event EventHandler UpperValueChanged;

        /// <summary>
        /// Raises the <see cref="UpperValueChanged"/> event.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected virtual void OnUpperValueChanged(EventArgs e) {
            // Raised only from ValidateValueChanged, and only when the clamped value differs from
            // the old one and event firing is allowed, or once at the end of a middle-thumb drag
            // step.
            if (UpperValueChanged != null) {
                UpperValueChanged(this, e);
            }
        }

        /// <summary>
        /// Occurs when the value of the <see cref="C1RangeSlider.LowerValue"/> property changes.
        /// </summary>
        public event EventHandler LowerValueChanged;

        /// <summary>
        /// Raises the <see cref="LowerValueChanged"/> event.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected virtual void OnLowerValueChanged(EventArgs e) {
            // Same as the upper event: raised either from ValidateValueChanged or once per
            // middle-thumb drag step.
            if (LowerValueChanged != null) {
                LowerValueChanged(this, e);
            }
        }

        /// <summary>
        /// Occurs when either the <see cref="C1RangeSlider.UpperValue"/> or <see cref="C1RangeSlider.LowerValue"/> properties change.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Raises the <see cref="ValueChanged"/> event.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected virtual void OnValueChanged(EventArgs e) {
            // Raised after LowerValueChanged or UpperValueChanged. During a middle-thumb drag both
            // events are raised first and this one is raised once after them.
            if (ValueChanged != null) {
                ValueChanged(this, e);
            }
        }
        #endregion

        #region Dependency Properties
        #region Maximum
        /// <summary>
        /// Gets or sets the highest permissible value.
        /// </summary>
        /// <value>The maximum.</value>
        public double Maximum {
            get {
                return (double)this.GetValue(MaximumProperty);
            }
            set {
                this.SetValue(MaximumProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="C1.WPF.SpreadSheet.C1RangeSlider.Maximum"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register(
                "Maximum",
                typeof(double),
                typeof(C1RangeSlider),
                new PropertyMetadata(100.0, OnMaximumPropertyChanged));

                // Forwards the old value to the instance handler, which does nothing until the
                // template has been applied (_isLoaded).
                private static void OnMaximumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = d as C1RangeSlider;
            Debug.Assert(c != null);
            var oldValue = (double)e.OldValue;

            c.OnMaximumChanged(oldValue);
        }
        #endregion
        #region Minimum
        /// <summary>
        /// Gets or sets the lowest permissible value.
        /// </summary>
        /// <value>The minimum.</value>
        public double Minimum {
            get {
                return (double)this.GetValue(MinimumProperty);
            }
            set {
                this.SetValue(MinimumProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="C1.WPF.SpreadSheet.C1RangeSlider.Minimum"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register(
                "Minimum",
                typeof(double),
                typeof(C1RangeSlider),
                new PropertyMetadata(0.0, OnMinimumPropertyChanged));

                // Forwards the old Minimum to OnMinimumChanged, which keeps Minimum at or below
                // Maximum and pulls both range values up to it.
                private static void OnMinimumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = d as C1RangeSlider;
            Debug.Assert(c != null);
            var oldValue = (double)e.OldValue;

            c.OnMinimumChanged(oldValue);
        }
        #endregion
        #region LowerValue
        /// <summary>
        /// Gets or sets the beginning of the range of values.
        /// </summary>
        /// <value>The lower value.</value>
        public double LowerValue {
            get {
                return (double)this.GetValue(LowerValueProperty);
            }
            set {
                this.SetValue(LowerValueProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="C1.WPF.SpreadSheet.C1RangeSlider.LowerValue"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LowerValueProperty =
            DependencyProperty.Register(
                "LowerValue",
                typeof(double),
                typeof(C1RangeSlider),
                new PropertyMetadata(0.0, OnLowerValuePropertyChanged));

                // Forwards the old value to OnLowerValueChanged(double), which starts clamping and
                // event raising unless a coercion is already in progress.
                private static void OnLowerValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = d as C1RangeSlider;
            Debug.Assert(c != null);
            var oldValue = (double)e.OldValue;

            c.OnLowerValueChanged(oldValue);
        }
        #endregion
        #region UpperValue
        /// <summary>
        /// Gets or sets the end of the range of values.
        /// </summary>
        /// <value>The upper value.</value>
        public double UpperValue {
            get {
                return (double)this.GetValue(UpperValueProperty);
            }
            set {
                this.SetValue(UpperValueProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="C1.WPF.SpreadSheet.C1RangeSlider.UpperValue"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty UpperValueProperty =
            DependencyProperty.Register(
                "UpperValue",
                typeof(double),
                typeof(C1RangeSlider),
                new PropertyMetadata(100.0, OnUpperValuePropertyChanged));

                // Forwards the old value to OnUpperValueChanged(double), the counterpart of the
                // lower-value path.
                private static void OnUpperValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = d as C1RangeSlider;
            Debug.Assert(c != null);
            var oldValue = (double)e.OldValue;

            c.OnUpperValueChanged(oldValue);
        }
        #endregion
        #region ValueChange
        /// <summary>
        /// Gets or sets the amount that the RepeatButtons change the range values when it is clicked.
        /// </summary>
        /// <value>The value change.</value>
        public double ValueChange {
            get {
                return (double)this.GetValue(ValueChangeProperty);
            }
            set {
                this.SetValue(ValueChangeProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="C1.WPF.SpreadSheet.C1RangeSlider.ValueChange"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueChangeProperty =
            DependencyProperty.Register(
                "ValueChange",
                typeof(double),
                typeof(C1RangeSlider),
                new PropertyMetadata(10.0));


        #endregion
        #region Delay
        /// <summary>
        /// Gets or sets the amount of time, in milliseconds, that a RepeatButton will wait while it is pressed before starting to repeat.
        /// </summary>
        /// <value>The delay.</value>
        public int Delay {
            get {
                return (int)this.GetValue(DelayProperty);
            }
            set {
                this.SetValue(DelayProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="C1.WPF.SpreadSheet.C1RangeSlider.Delay"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DelayProperty =
            DependencyProperty.Register(
                "Delay",
                typeof(int),
                typeof(C1RangeSlider),
                new PropertyMetadata(300));


        #endregion
        #region Interval
        /// <summary>
        /// Gets or sets the period of time, in milliseconds, between successive Click events when a RepeatButton is continuously pressed.
        /// </summary>
        /// <value>The interval.</value>
        public int Interval {
            get {
                return (int)this.GetValue(IntervalProperty);
            }
            set {
                this.SetValue(IntervalProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="C1.WPF.SpreadSheet.C1RangeSlider.Interval"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IntervalProperty =
            DependencyProperty.Register(
                "Interval",
                typeof(int),
                typeof(C1RangeSlider),
                new PropertyMetadata(50));


        #endregion
        #region Orientation
        /// <summary>
        /// Gets or sets a value that indicates whether the slider control is oriented horizontally or vertically.
        /// </summary>
        /// <value>The orientation.</value>
        public Orientation Orientation {
            get {
                return (Orientation)this.GetValue(OrientationProperty);
            }
            set {
                this.SetValue(OrientationProperty, value);
            }
        }

        /// <summary>
        /// Occurs when the value of the <see cref="C1.WPF.SpreadSheet.C1RangeSlider.Orientation"/> property changes.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs<Orientation>> OrientationChanged;

        /// <summary>
        /// Identifies the <see cref="C1.WPF.SpreadSheet.C1RangeSlider.Orientation"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(
                "Orientation",
                typeof(Orientation),
                typeof(C1RangeSlider),
                new PropertyMetadata(Orientation.Horizontal, OnOrientationPropertyChanged));

                // Raises OrientationChanged with the old and new orientations. The control's own
                // subscription, OnOrientationChanged, then toggles grid visibility.
                private static void OnOrientationPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = d as C1RangeSlider;
            Debug.Assert(c != null);
            // _throwOrientationChanged gates raising the event; the constructor sets it true and
            // nothing shown here changes it.
            if (c.OrientationChanged != null && c._throwOrientationChanged) {
                c.OrientationChanged(c, new PropertyChangedEventArgs<Orientation>() { OldValue = (Orientation)e.OldValue, NewValue = (Orientation)e.NewValue });
            }
        }
        #endregion
        #region SmallValueChange
        /// <summary>
        /// Gets or sets the amount that the range controls change when the direction keys are pressed.
        /// </summary>
        /// <value>The small value change.</value>
        public double SmallValueChange {
            get {
                return (double)this.GetValue(SmallValueChangeProperty);
            }
            set {
                this.SetValue(SmallValueChangeProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="C1.WPF.SpreadSheet.C1RangeSlider.SmallValueChange"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SmallValueChangeProperty =
            DependencyProperty.Register(
                "SmallValueChange",
                typeof(double),
                typeof(C1RangeSlider),
                new PropertyMetadata(0.1));


        #endregion
        #region IsMouseOverChanged
        /// <summary>
        /// Occurs when the value of the <see cref="UIElement.IsMouseOver"/> property changes.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged;

        // Called from OnPropertyChanged when the inherited IsMouseOver changes. It raises
        // IsMouseOverChanged when allowed, then always recomputes the common visual state.
        private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = d as C1RangeSlider;
            Debug.Assert(c != null);
            if (c.IsMouseOverChanged != null && c._throwIsMouseOverChanged) {
                c.IsMouseOverChanged(c, new PropertyChangedEventArgs<bool>() { OldValue = (bool)e.OldValue, NewValue = (bool)e.NewValue });
            }

            // Runs even when no handler is attached, because the MouseOver/Normal choice depends
            // on IsMouseOver.
            c.ChangeVisualStateCommon(true);
        }
        #endregion
        #region ForceMouseOver
        // While true, ChangeVisualStateCommon keeps the MouseOver state even when the pointer is
        // not over the control.
        internal bool ForceMouseOver {
            get {
                return (bool)GetValue(ForceMouseOverProperty);
            }
            set {
                this.SetValue(ForceMouseOverProperty, value);
            }
        }

        internal static readonly DependencyProperty ForceMouseOverProperty =
            DependencyProperty.Register(
                "ForceMouseOver",
                typeof(bool),
                typeof(C1RangeSlider), new PropertyMetadata(OnForceMouseOverPropertyChanged));

        // Recomputes the common visual state whenever ForceMouseOver is toggled.
        private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = d as C1RangeSlider;
            Debug.Assert(c != null);

            c.ChangeVisualStateCommon(true);
        }
        #endregion
        #region IsFocusedPropertyChanged
        // Called from OnPropertyChanged for the inherited IsFocused property; switches between the
        // Focused and Unfocused states with transitions.
        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = d as C1RangeSlider;
            Debug.Assert(c != null);

            c.ChangeVisualStateFocus(true);
        }
        #endregion
        #region ValidationDecoratorStyle
        /// <summary>
        /// Gets or sets the Style that is applied to the ValidationDecorator which decorates the element in a Validation.Error state.
        /// </summary>
        /// <value>The validation decorator style.</value>
        public Style ValidationDecoratorStyle {
            get {
                return (Style)this.GetValue(ValidationDecoratorStyleProperty);
            }
            set {
                this.SetValue(ValidationDecoratorStyleProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="C1.WPF.SpreadSheet.C1RangeSlider.ValidationDecoratorStyle"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ValidationDecoratorStyleProperty =
            DependencyProperty.Register(
                "ValidationDecoratorStyle",
                typeof(Style),
                typeof(C1RangeSlider),
                null);


        #endregion
        #region MouseOverBrush

        public Brush MouseOverBrush {
            get {
                return (Brush)this.GetValue(MouseOverBrushProperty);
            }
            set {
                this.SetValue(MouseOverBrushProperty, value);
            }
        }

        public static readonly DependencyProperty MouseOverBrushProperty =
            DependencyProperty.Register(
                "MouseOverBrush",
                typeof(Brush),
                typeof(C1RangeSlider),
                null);


        #endregion
        #region PressedBrush

        public Brush PressedBrush {
            get {
                return (Brush)this.GetValue(PressedBrushProperty);
            }
            set {
                this.SetValue(PressedBrushProperty, value);
            }
        }

        public static readonly DependencyProperty PressedBrushProperty =
            DependencyProperty.Register(
                "PressedBrush",
                typeof(Brush),
                typeof(C1RangeSlider),
                null);


        #endregion
        #region FocusBrush

        public Brush FocusBrush {
            get {
                return (Brush)this.GetValue(FocusBrushProperty);
            }
            set {
                this.SetValue(FocusBrushProperty, value);
            }
        }

        public static readonly DependencyProperty FocusBrushProperty =
            DependencyProperty.Register(
                "FocusBrush",
                typeof(Brush),
                typeof(C1RangeSlider),
                null);


        #endregion
        #endregion

        #region Members
        // Running, unclamped position of the end thumb being dragged; it is seeded in
        // OnThumbDragStarted and grows by each pixel delta.
        private double _dragValue;
        // True while ValidateValueChanged writes the clamped value back, so the nested property
        // callback does not validate again.
        private bool _isCoercingValue;
        // Set by OnApplyTemplate and cleared if a required part is missing. Until it is true,
        // coercion, layout updates and orientation switching are skipped.
        internal bool _isLoaded;
        // When false, UpdateTrackLayout does nothing, so a multi-step update can redraw once at
        // the end.
        private bool _isTrackUpdateAllowed;
        // When false, ValidateValueChanged does not raise the value events; the middle-thumb drag
        // raises them itself afterward.
        private bool _isEventFiringAllowed;
        // Running, unclamped lower edge of the range during a middle-thumb drag; a lower-thumb
        // drag also updates it.
        private double _middleDragValue;
        // Gates raising OrientationChanged.
        private bool _throwOrientationChanged;
        // Gates raising IsMouseOverChanged.
        private bool _throwIsMouseOverChanged;

        #region Element Variables
        // Template parts found in OnApplyTemplate; an optional part stays null when the template
        // lacks it.
        internal Thumb _elementLowerThumb;
        internal Thumb _elementUpperThumb;
        internal RepeatButton _elementDecreaseRepeatButton;
        internal RepeatButton _elementIncreaseRepeatButton;
        internal Thumb _elementMiddleThumb;
        internal Thumb _elementVerticalLowerThumb;
        internal Thumb _elementVerticalUpperThumb;
        internal Thumb _elementVerticalMiddleThumb;
        internal RepeatButton _elementVerticalDecreaseRepeatButton;
        internal RepeatButton _elementVerticalIncreaseRepeatButton;
        internal Grid _elementHorizontalTemplate;
        internal Grid _elementVerticalTemplate;
        #endregion
        #endregion

        #region Event Handlers
        // Shifts the whole range while keeping its width. Pixels are turned into units, added to
        // _middleDragValue, and the result is clamped so LowerValue stays in [Minimum, Maximum -
        // width]. Example: Minimum 0, Maximum 100, LowerValue 20, UpperValue 40 gives an allowed
        // LowerValue of 0 to 80.
        private void OnMiddleThumbDragDelta(DragDeltaEventArgs e) {
            var change = double.NaN;
            if (Orientation == Orientation.Horizontal) {
                change = PixelsToUnits(e.HorizontalChange);
            } else {
                // Screen Y grows downward while values grow upward on a vertical slider, so the
                // vertical delta is negated.
                change = PixelsToUnits(-e.VerticalChange);
            }

            // PixelsToUnits divides by the free track length, which can be zero, so NaN or
            // infinite results are dropped.
            if (!double.IsNaN(change) && !double.IsInfinity(change)) {
                _middleDragValue += change;

                var minimum = Minimum;
                var maximum = Maximum - (UpperValue - LowerValue);
                var clamped = Math.Min(maximum, Math.Max(minimum, _middleDragValue));

                // The range moves only when the clamped position differs, so dragging beyond an
                // end does nothing until the pointer comes back past it.
                if (clamped != LowerValue) {
                    var delta = Math.Abs(LowerValue - clamped);

                    // Turns off events and redraws while the two values are set one after the
                    // other, so listeners and the layout never see the half-moved range.
                    _isEventFiringAllowed = _isTrackUpdateAllowed = false;

                    // The order depends on direction so that no clamp cuts the first value. Moving
                    // down, LowerValue goes first: with 20..40 and delta 30, setting UpperValue
                    // first would clamp 10 up to LowerValue 20. Rounding to 10 decimal places
                    // keeps repeated fractional steps from leaving binary residue.
                    if (clamped < LowerValue) {
                        LowerValue = Math.Round(LowerValue - delta, 10);
                        UpperValue = Math.Round(UpperValue - delta, 10);
                    } else {
                        // Moving up, UpperValue goes first: with 20..40, Maximum 100 and delta 30,
                        // setting LowerValue to 50 first would be clamped down to UpperValue 40.
                        UpperValue = Math.Round(UpperValue + delta, 10);
                        LowerValue = Math.Round(LowerValue + delta, 10);
                    }

                    // Restored before the events are raised, so handlers that change values run
                    // through normal validation.
                    _isEventFiringAllowed = _isTrackUpdateAllowed = true;

                    // Each value event is raised exactly once per drag step, followed by
                    // ValueChanged, in place of the events held back during the two assignments.
                    OnUpperValueChanged(EventArgs.Empty);
                    OnLowerValueChanged(EventArgs.Empty);
                    OnValueChanged(EventArgs.Empty);

                    // A single redraw after both values are final; the redraws inside the two
                    // assignments were skipped.
                    UpdateTrackLayout();
                }
            }
        }

        // Focuses the grabbed thumb so keyboard steps act on it, and seeds _dragValue with that
        // thumb's current value.
        private void OnThumbDragStarted(Thumb sender, DragStartedEventArgs e, bool lower) {
            sender.Focus();

            _dragValue = lower ? LowerValue : UpperValue;
        }

        // Moves one end of the range. The accumulated _dragValue is clamped to [Minimum,
        // UpperValue] for the lower thumb or [LowerValue, Maximum] for the upper thumb. Because
        // _dragValue itself is never clamped, dragging past the other thumb and back brings the
        // value back only once the pointer returns past it.
        private void OnThumbDragDelta(DragDeltaEventArgs e, bool lower) {
            var change = double.NaN;
            if (Orientation == Orientation.Horizontal) {
                change = PixelsToUnits(e.HorizontalChange);
            } else {
                change = PixelsToUnits(-e.VerticalChange);
            }

            if (!double.IsNaN(change) && !double.IsInfinity(change)) {
                // Accumulates raw units rather than adding to the current value, so rounding and
                // clamping do not build up drift between the pointer and the thumb.
                _dragValue += change;

                var minimum = lower ? Minimum : LowerValue;
                var maximum = lower ? UpperValue : Maximum;
                var clamped = Math.Min(maximum, Math.Max(minimum, _dragValue));

                if (lower) {
                    // Assigning the value runs OnLowerValueChanged(double) and
                    // ValidateValueChanged, which redraw the track and raise the events.
                    if (clamped != LowerValue) {
                        LowerValue = clamped;
                        // Keeps the middle-drag anchor in step with the lower edge.
                        _middleDragValue = clamped;
                    }
                } else {
                    if (clamped != UpperValue) {
                        UpperValue = clamped;
                    }
                }
            }
        }
        #endregion
        #region Event handling
        // Once loaded, keeps Maximum at or above Minimum and pulls both range values down to it.
        // Example: Minimum 10 and Maximum set to 5 rewrites Maximum to 10. Redraws are suspended
        // while values are written, then done once.
        private void OnMaximumChanged(double oldValue) {
            // The old-value check also turns the replay from OnAfterApplyTemplate, which passes
            // the default 100, into a no-op when Maximum was never changed.
            if (Maximum != oldValue && this._isLoaded) {
                var maximum = Math.Max(Minimum, Maximum);

                this._isTrackUpdateAllowed = false;

                // Writing Maximum back re-enters this handler through the property callback with
                // the rejected value as the old value.
                if (Maximum != maximum) {
                    Maximum = maximum;
                }

                // Each assignment goes through ValidateValueChanged. Example: LowerValue 90,
                // UpperValue 95, Maximum set to 50 gives 50 and 50.
                LowerValue = Math.Min(LowerValue, Maximum);
                UpperValue = Math.Min(UpperValue, Maximum);

                this._isTrackUpdateAllowed = true;

                UpdateTrackLayout();
            }
        }

        // Once loaded, keeps Minimum at or below Maximum and pulls both range values up to it,
        // mirroring OnMaximumChanged.
        private void OnMinimumChanged(double oldValue) {
            if (Minimum != oldValue && this._isLoaded) {
                var minimum = Math.Min(Maximum, Minimum);

                this._isTrackUpdateAllowed = false;

                // Writing Minimum back re-enters this handler through the property callback.
                if (Minimum != minimum) {
                    Minimum = minimum;
                }

                // UpperValue must be raised first. With LowerValue 0, UpperValue 5 and Minimum set
                // to 10, raising LowerValue first would clamp it to [10, 5] and give 5. In this
                // order UpperValue becomes 10 and then LowerValue becomes 10.
                UpperValue = Math.Max(UpperValue, Minimum);
                LowerValue = Math.Max(LowerValue, Minimum);

                this._isTrackUpdateAllowed = true;

                UpdateTrackLayout();
            }
        }

        // Entry point for every LowerValue change; it is skipped while ValidateValueChanged is
        // writing the clamped value back, or before the template is loaded.
        private void OnLowerValueChanged(double oldValue) {
            if (!_isCoercingValue && this._isLoaded) {
                ValidateValueChanged(oldValue, LowerValue, true);
            }
        }

        // Entry point for every UpperValue change, with the same guards as the lower one.
        private void OnUpperValueChanged(double oldValue) {
            if (!_isCoercingValue && this._isLoaded) {
                ValidateValueChanged(oldValue, UpperValue, false);
            }
        }

        // Values set before the template was applied were not coerced, because _isLoaded was
        // false. Each handler is therefore called with the property's default as the old value, so
        // a value that differs from its default is now validated and drawn.
        private void OnAfterApplyTemplate() {
            // Initial values are not loaded on apply template
            // Set the initial values for custom DependencieProperties only.
            double minimumDefaultMetaData = (double)MinimumProperty.GetMetadata(typeof(C1RangeSlider)).DefaultValue;
            double maximumDefaultMetaData = (double)MaximumProperty.GetMetadata(typeof(C1RangeSlider)).DefaultValue;
            double lowerdefaultMetaData = (double)LowerValueProperty.GetMetadata(typeof(C1RangeSlider)).DefaultValue;
            double upperDefaultMetaData = (double)UpperValueProperty.GetMetadata(typeof(C1RangeSlider)).DefaultValue;

            // Minimum and Maximum are replayed before the range values, so LowerValue and
            // UpperValue are clamped against the final bounds.
            this.OnMinimumChanged(minimumDefaultMetaData);
            this.OnMaximumChanged(maximumDefaultMetaData);
            this.OnLowerValueChanged(lowerdefaultMetaData);
            this.OnUpperValueChanged(upperDefaultMetaData);
            // Called with null arguments; the handler reads only Orientation, not the event data.
            this.OnOrientationChanged(null, null);
            this.UpdateTrackLayout();
        }

        // Shows the grid that matches Orientation and collapses the other, then redraws. Before
        // the template is loaded it does nothing.
        private void OnOrientationChanged(object sender, PropertyChangedEventArgs<Orientation> e) {
            if (this._isLoaded) {
                if (this._elementHorizontalTemplate != null) {
                    this._elementHorizontalTemplate.Visibility = this.Orientation == Orientation.Horizontal ? Visibility.Visible : Visibility.Collapsed;
                }

                if (this._elementVerticalTemplate != null) {
                    this._elementVerticalTemplate.Visibility = this.Orientation == Orientation.Horizontal ? Visibility.Collapsed : Visibility.Visible;
                }

                this.UpdateTrackLayout();
            }
        }

        #endregion

        #region Helper methods
        // Shared KeyDown handler for all four end thumbs. Left/Down step the focused end down by
        // SmallValueChange, Right/Up step it up, and Home/End jump to Minimum/Maximum;
        // ValidateValueChanged clamps the result.
        private void _elementThumb_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            // The thumb's key event is passed to the slider's OnKeyDown first, and the step is
            // skipped if anything marks it handled.
            base.OnKeyDown(e);
            if (e.Handled || !this.IsEnabled) {
                return;
            }

            // The sender is compared against both the horizontal and the vertical thumb, so one
            // handler serves both layouts.
            var lower = (sender == _elementLowerThumb || sender == _elementVerticalLowerThumb);
            var upper = (sender == _elementUpperThumb || sender == _elementVerticalUpperThumb);

            if (e.Key == System.Windows.Input.Key.Left || e.Key == System.Windows.Input.Key.Down) {
                if (lower) {
                    LowerValue -= SmallValueChange;
                } else if (upper) {
                    UpperValue -= SmallValueChange;
                }
            } else if (e.Key == System.Windows.Input.Key.Right || e.Key == System.Windows.Input.Key.Up) {
                if (lower) {
                    LowerValue += SmallValueChange;
                } else if (upper) {
                    UpperValue += SmallValueChange;
                }
            } else if (e.Key == System.Windows.Input.Key.Home) {
                // Home on the upper thumb sets UpperValue to Minimum, which is clamped up to
                // LowerValue. Example: range 20..40 becomes 20..20.
                if (lower) {
                    LowerValue = Minimum;
                } else if (upper) {
                    UpperValue = Minimum;
                }
            } else if (e.Key == System.Windows.Input.Key.End) {
                // End on the lower thumb sets LowerValue to Maximum, which is clamped down to
                // UpperValue.
                if (lower) {
                    LowerValue = Maximum;
                } else if (upper) {
                    UpperValue = Maximum;
                }
            }
        }

        // Clamps a new value to its allowed band, [Minimum, UpperValue] for the lower end or
        // [LowerValue, Maximum] for the upper end, writes it back, redraws, and raises events when
        // the stored value really changed.
        private void ValidateValueChanged(double oldValue, double newValue, bool lower) {
            // Set so that writing the clamped value back does not re-enter this method through the
            // property callback.
            _isCoercingValue = true;

            var minimum = lower ? Minimum : LowerValue;
            var maximum = lower ? UpperValue : Maximum;
            var clampedValue = Math.Min(maximum, Math.Max(minimum, newValue));

            // The write-back and redraw happen whenever the value changed, even if the clamped
            // value equals the old one. Example: LowerValue 40 and UpperValue 40, LowerValue set
            // to 45, is clamped back to 40 with no events.
            if (newValue != oldValue) {
                if (lower) {
                    LowerValue = clampedValue;

                    UpdateTrackLayout();

                    // Events fire only when the final value differs from the old one and no batch
                    // update has turned them off. Example: LowerValue 30 and UpperValue 40,
                    // LowerValue set to 50, is stored as 40 and raises LowerValueChanged and
                    // ValueChanged.
                    if (clampedValue != oldValue && _isEventFiringAllowed) {
                        OnLowerValueChanged(EventArgs.Empty);
                        OnValueChanged(EventArgs.Empty);
                    }
                } else {
                    UpperValue = clampedValue;

                    UpdateTrackLayout();

                    if (clampedValue != oldValue && _isEventFiringAllowed) {
                        OnUpperValueChanged(EventArgs.Empty);
                        OnValueChanged(EventArgs.Empty);
                    }
                }
            }

            // Reset on every path; a later change is validated normally.
            _isCoercingValue = false;
        }

        // Requires exactly five columns and resizes only columns 0, 2 and 4 as star widths in
        // value units. Columns 1 and 3 keep their template sizes. Example: Minimum 0, LowerValue
        // 20, UpperValue 40, Maximum 100 gives 20*, 20* and 60*.
        private void UpdateHorizontalTrackLayout() {
            if (_elementHorizontalTemplate.ColumnDefinitions != null && _elementHorizontalTemplate.ColumnDefinitions.Count == 5) {
                _elementHorizontalTemplate.ColumnDefinitions[0].Width = new GridLength(this.LowerValue - this.Minimum, GridUnitType.Star);
                _elementHorizontalTemplate.ColumnDefinitions[2].Width = new GridLength(this.UpperValue - this.LowerValue, GridUnitType.Star);
                _elementHorizontalTemplate.ColumnDefinitions[4].Width = new GridLength(this.Maximum - this.UpperValue, GridUnitType.Star);
            }
        }

        // Same as the horizontal layout but with rows reversed, because the minimum sits at the
        // bottom. Row 4 gets LowerValue - Minimum and row 0 gets Maximum - UpperValue.
        private void UpdateVerticalTrackLayout() {
            if (_elementVerticalTemplate.RowDefinitions != null && _elementVerticalTemplate.RowDefinitions.Count == 5) {
                _elementVerticalTemplate.RowDefinitions[4].Height = new GridLength(this.LowerValue - this.Minimum, GridUnitType.Star);
                _elementVerticalTemplate.RowDefinitions[2].Height = new GridLength(this.UpperValue - this.LowerValue, GridUnitType.Star);
                _elementVerticalTemplate.RowDefinitions[0].Height = new GridLength(this.Maximum - this.UpperValue, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Update the size/layout of the different track layout parts.
        /// </summary>
        protected virtual void UpdateTrackLayout() {
            // Skipped before the template loads and during batch updates. Only the grid for the
            // current orientation is resized, and only if it exists.
            if (this._isLoaded && this._isTrackUpdateAllowed) {
                if (this.Orientation == Orientation.Horizontal && this._elementHorizontalTemplate != null) {
                    UpdateHorizontalTrackLayout();
                } else if (this.Orientation == Orientation.Vertical && this._elementVerticalTemplate != null) {
                    UpdateVerticalTrackLayout();
                }
            }
        }

        // Turns a pixel delta into value units. The track length is the control's width or height
        // minus the two end thumbs. Example: width 220, thumbs 10 each, range 0..100 gives 200
        // pixels for 100 units, so 40 pixels become 20 units.
        private double PixelsToUnits(double pixels) {
            var space = Orientation == Orientation.Vertical ? ActualHeight : ActualWidth;

            // Thumb sizes are read from the lower and upper thumbs of the current orientation's
            // template.
            space -= Orientation == Orientation.Vertical ? _elementVerticalLowerThumb.ActualHeight : _elementLowerThumb.ActualWidth;
            space -= Orientation == Orientation.Vertical ? _elementVerticalUpperThumb.ActualHeight : _elementUpperThumb.ActualWidth;

            var logicalRange = Maximum - Minimum;

            // A zero remaining length gives an infinite or NaN result, which both drag handlers
            // discard.
            return pixels * logicalRange / space;
        }

        /// <summary>Change to the correct visual state for the RangeSlider.</summary>
        /// <param name="useTransitions">true to use transitions when updating the visual state; otherwise false.</param>
        protected void ChangeVisualStateCommon(bool useTransitions) {
            // The states are applied one after another, so the last call wins. When enabled,
            // MouseOver is applied and then replaced by Normal unless the pointer is over the
            // control or ForceMouseOver is set.
            if (!this.IsEnabled) {
                VisualStateHelper.GoToState(this, "Disabled", useTransitions);
            }

            if (IsEnabled) {
                VisualStateHelper.GoToState(this, "MouseOver", useTransitions);
            }

            if (IsEnabled && !IsMouseOver && !ForceMouseOver) {
                VisualStateHelper.GoToState(this, "Normal", useTransitions);
            }
        }

        /// <summary>Change to the correct visual state for the RangeSlider.</summary>
        /// <param name="useTransitions">true to use transitions when updating the visual state; otherwise false.</param>
        protected void ChangeVisualStateFocus(bool useTransitions) {
            // Exactly one of the two branches runs, choosing Focused or Unfocused from IsFocused.
            if (!this.IsFocused) {
                VisualStateHelper.GoToState(this, "Unfocused", useTransitions);
            }

            if (this.IsFocused) {
                VisualStateHelper.GoToState(this, "Focused", useTransitions);
            }
        }
        #endregion
        #region OnApplyTemplate
        /// <summary>
        /// Applies control template.
        /// </summary>
        public override void OnApplyTemplate() {
            // Collects the template-part problems reported for every lookup; it is checked after
            // all parts have been read.
            var errors = string.Empty;

            base.OnApplyTemplate();
            // Set before the lookups; it is cleared again below if any required part is missing.
            this._isLoaded = true;

            #region Thumbs and Buttons
            // A part is wired only when found; a missing required part is reported through errors
            // instead.
            _elementLowerThumb = GetTemplateChild<Thumb>(LowerThumbElementName, true, ref errors);
            if (_elementLowerThumb != null) InitializeLowerThumbPart();

            _elementUpperThumb = GetTemplateChild<Thumb>(UpperThumbElementName, true, ref errors);
            if (_elementUpperThumb != null) InitializeUpperThumbPart();

            _elementDecreaseRepeatButton = GetTemplateChild<RepeatButton>(DecreaseRepeatButtonElementName, true, ref errors);
            if (_elementDecreaseRepeatButton != null) InitializeDecreaseRepeatButtonPart();

            _elementIncreaseRepeatButton = GetTemplateChild<RepeatButton>(IncreaseRepeatButtonElementName, true, ref errors);
            if (_elementIncreaseRepeatButton != null) InitializeIncreaseRepeatButtonPart();

            // The middle thumb and every vertical part are looked up as optional, so a template
            // without them still loads.
            _elementMiddleThumb = GetTemplateChild<Thumb>(MiddleThumbElementName, false, ref errors);
            if (_elementMiddleThumb != null) InitializeMiddleThumbPart();

            _elementVerticalLowerThumb = GetTemplateChild<Thumb>(VerticalLowerThumbElementName, false, ref errors);
            if (_elementVerticalLowerThumb != null) InitializeVerticalLowerThumbPart();

            _elementVerticalUpperThumb = GetTemplateChild<Thumb>(VerticalUpperThumbElementName, false, ref errors);
            if (_elementVerticalUpperThumb != null) InitializeVerticalUpperThumbPart();

            _elementVerticalMiddleThumb = GetTemplateChild<Thumb>(VerticalMiddleThumbElementName, false, ref errors);
            if (_elementVerticalMiddleThumb != null) InitializeVerticalMiddleThumbPart();

            _elementVerticalDecreaseRepeatButton = GetTemplateChild<RepeatButton>(VerticalDecreaseRepeatButtonElementName, false, ref errors);
            if (_elementVerticalDecreaseRepeatButton != null) InitializeVerticalDecreaseRepeatButtonPart();

            _elementVerticalIncreaseRepeatButton = GetTemplateChild<RepeatButton>(VerticalIncreaseRepeatButtonElementName, false, ref errors);
            if (_elementVerticalIncreaseRepeatButton != null) InitializeVerticalIncreaseRepeatButtonPart();
            #endregion

            #region Templates
            // The horizontal grid is required; the vertical grid is optional, and vertical layout
            // updates are skipped while it is null.
            _elementHorizontalTemplate = GetTemplateChild<Grid>(HorizontalTemplateElementName, true, ref errors);

            _elementVerticalTemplate = GetTemplateChild<Grid>(VerticalTemplateElementName, false, ref errors);
            #endregion

            // A non-empty errors string leaves the control unloaded, so coercion and layout stay
            // off.
            if (!string.IsNullOrEmpty(errors)) {
                _isLoaded = false;

                // With no template set at all, the failure is not reported.
                if (this.Template == null) {
                    return;
                }

                // At run time a missing required part throws with the collected details; in design
                // mode the control stays unloaded without throwing.
                if (!PlatformIndependent.IsInDesignMode(this)) {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                        "Template cannot be applied to C1RangeSlider.\nDetails: {0}",
                        errors));
                }
            } else {
                // On success the visual states are set without transitions, and then the earlier
                // property values are coerced and drawn.
                ChangeVisualStateCommon(false);
                ChangeVisualStateFocus(false);
                OnAfterApplyTemplate();
            }
        }

        // Wraps the framework's GetTemplateChild. ApplyTemplateHelper.VerifyTemplateChild checks
        // the element against the type and the required flag and is given errors by reference. The
        // cast with as returns null for an element of another type.
        private T GetTemplateChild<T>(string childName, bool required, ref string errors) where T : class {
            var templateChild = GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, templateChild, required, ref errors);
            return templateChild as T;
        }

        // Looks up a resource by key in the given root's resource dictionary, checks it through
        // the same verification helper, and returns it cast with as, which yields null for a
        // mismatched type.
        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref string errors) where T : class {
            var resource = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
            return resource as T;
        }

        // Storyboard-typed shorthand for the generic resource lookup.
        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref string errors) {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }
        #endregion

        #region Virtuals
        /// <summary>
        /// Called when the value of a dependency property changes.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
            // IsMouseOver and IsFocused are inherited properties with no callbacks registered by
            // this class, so their changes are caught here and sent to the static handlers.
            base.OnPropertyChanged(e);

            if (e.Property == UIElement.IsMouseOverProperty) OnIsMouseOverPropertyChanged(this, e);
            else if (e.Property == UIElement.IsFocusedProperty) OnIsFocusedPropertyChanged(this, e);
        }
        #endregion
    }
}
