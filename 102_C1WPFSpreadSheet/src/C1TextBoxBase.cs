using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Data;

using C1.Util.Licensing;

namespace C1.WPF.SpreadSheet
{
    /// <summary>A text box with rounded corners and some C1 specific styling.</summary>
    /// <remarks>
    /// This text box includes C1 specific styling, like rounded corners, validation support and a focus rectangle for TabIndex.
    /// Also included is 'select on focus', this feature allows you to select all the text in the text box when focus is obtained.
    /// </remarks>
    [StyleTypedProperty(Property = "ValidationDecoratorStyle", StyleTargetType = typeof(C1ValidationDecorator))]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [LicenseProvider]
    [TemplatePart(Name = WatermarkElementName, Type = typeof(ContentControl))]
    [TemplatePart(Name = FocusVisualElementName, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = RootElementElementName, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = PART_ContentHostElementName, Type = typeof(FrameworkElement))]
    [TemplateVisualState(Name = "Unwatermarked", GroupName = "WatermarkStates")]
    [TemplateVisualState(Name = "Watermarked", GroupName = "WatermarkStates")]
    [TemplateVisualState(Name = "Valid", GroupName = "ValidationStatesStates")]
    [TemplateVisualState(Name = "InvalidUnfocused", GroupName = "ValidationStatesStates")]
    [TemplateVisualState(Name = "InvalidFocused", GroupName = "ValidationStatesStates")]
    public class C1TextBoxBase : TextBox, INotifyPropertyChanged
    {
        #region fields and constants
        internal const string WatermarkElementName = "Watermark";
        internal ContentControl _elementWatermark;

        internal const string FocusVisualElementName = "FocusVisual";
        internal FrameworkElement _elementFocusVisual;

        internal const string RootElementElementName = "RootElement";
        internal FrameworkElement _elementRootElement;

        internal const string PART_ContentHostElementName = "PART_ContentHost";
        internal FrameworkElement _elementPART_ContentHost;

        internal Storyboard _currentState;

        private bool? _isTabStop;
        #endregion

        /// <summary>
        /// Text metadata is overridden to drive the IME and text-translation flag handshake in
        /// OnTextPropertyChanged.
        /// </summary>
        static C1TextBoxBase() {
            TextProperty.OverrideMetadata(typeof(C1TextBoxBase), new FrameworkPropertyMetadata(OnTextPropertyChangedCallback));
        }

        /// <summary>Initializes a new instance of the <see cref="C1TextBoxBase"/> class.</summary>
        public C1TextBoxBase()
            : base() {
            DefaultStyleKey = typeof(C1TextBoxBase);
            // The watermark state is applied without transitions on load, so an empty box appears
            // watermarked with no animation.
            this.Loaded += delegate(object param0, RoutedEventArgs param1) {
                ChangeVisualStateWatermark(false);
            };
            SetCustomDefaultValues();
        }

        private void SetCustomDefaultValues() {
            // Licensing runs before any other setup in the constructor.
            LicenseHelper.License(typeof(C1TextBoxBase), this);

            this.IsEnabled = true;

            UpdateIsWatermarked();

            // The equality check stops a feedback loop, because setting C1Text writes back to Text
            // through its change callback.
            this.TextChanged += (s, e) => {
                if ((string)GetValue(C1TextProperty) == Text) return;
                SetValue(C1TextProperty, Text);
            };

            // handledEventsToo is false for the IME events, so composition events already handled
            // elsewhere do not set the flags.
            this.AddHandler(TextCompositionManager.TextInputStartEvent, new TextCompositionEventHandler(C1MaskedTextBox_TextInputStart), false);
            this.AddHandler(TextCompositionManager.TextInputUpdateEvent, new TextCompositionEventHandler(C1MaskedTextBox_TextInputUpdate), false);
            // TextChanged is registered with handledEventsToo set to true, so the flag sequence
            // still advances when another handler marks the event handled.
            this.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(c1MaskedTextBox_TextChanged), true);
        }

        /// <summary>
        /// This runs only after all required template parts are found.
        /// </summary>
        private void OnAfterApplyTemplate() {
            OnWatermarkChanged(null);

            // Sync Visual.
            SetBinding(InternalTextProperty, new Binding().From(this, x => x.Text));
            UpdateIsWatermarked();
        }

        #region Common properties and events

        #region KeyDown event (Ensures compatibility between Silverlight and WPF editing controls)
        /// <summary>Occurs when a keyboard key is pressed while a control has input focus.</summary>
        public new event KeyEventHandler KeyDown;

        #endregion

        #region TextPropertyDp(Given this name to avoid ambiguity with inherited Text property)

        public string C1Text {
            get { return (string)GetValue(C1TextProperty); }
            set { SetValue(C1TextProperty, value); }
        }

        /// <summary>Identifies the <see cref="C1Text"/> dependency property.</summary>
        public static readonly DependencyProperty C1TextProperty =
            DependencyProperty.Register("C1Text", typeof(string), typeof(C1TextBoxBase),
            new PropertyMetadata("", OnTextChanged));

        private static readonly DependencyProperty InternalTextProperty =
            DependencyProperty.Register("InternalText", typeof(string), typeof(C1TextBoxBase),
            new PropertyMetadata("", (d, a) => ((C1TextBoxBase)d).OnTextChanged(a)));

        #endregion
        #region PropertyChanged Event
        /// <summary>Occurs when a property value changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises the <see cref="INotifyPropertyChanged.PropertyChanged"/> event.</summary>
        /// <param name="propertyName">Name of the property that changed.</param>
        protected void RaisePropertyChanged(string propertyName) {
            var evt = PropertyChanged;
            if (evt != null) evt(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
        #region IsWatermarked

        /// <summary>
        /// Gets a value indicating whether the text box is currently watermarked.
        /// watermarked if it is not focused and does not contain text
        /// OR if it is read only and does not contain text.
        /// </summary>
        public virtual bool IsWatermarked {
            // A read-only box stays watermarked while empty even when focused, but an editable box
            // drops the watermark on focus.
            get {
                if (IsReadOnly) {
                    return String.IsNullOrEmpty(Text);
                }

                return !IsFocused && String.IsNullOrEmpty(Text);
            }
        }
        #endregion
        #region SelectionBackgroundDp
        /// <summary>
        /// Gets or sets the brush that is used to highlight selected text.
        /// </summary>
        /// 
        /// <remarks>
        /// Equivalent to <see cref="P:System.Windows.Controls.TextBoxBase.SelectionBrush" />, 
        /// but is a <see cref="System.Windows.DependencyProperty" /> (<see cref="P:System.Windows.Controls.TextBoxBase.SelectionBrush" /> is not) 
        /// and is thus bindable.
        /// </remarks>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public Brush SelectionBackground {
            get { return (Brush)GetValue(SelectionBackgroundProperty); }
            set { SetValue(SelectionBackgroundProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="SelectionBackground"/> dependency property.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public static readonly DependencyProperty SelectionBackgroundProperty =
          DependencyProperty.Register(
            "SelectionBackground", typeof(Brush), typeof(C1TextBoxBase));
        #endregion

        #region SelectionForegroundDp
        /// <summary>
        /// Gets or sets the brush that is used to highlight the foreground text of selected text.
        /// </summary>
        /// 
        /// <remarks>
        /// Equivalent to <see cref="P:System.Windows.Controls.TextBoxBase.SelectionTextBrush" />, 
        /// but is a <see cref="System.Windows.DependencyProperty" /> (<see cref="P:System.Windows.Controls.TextBoxBase.SelectionTextBrush" /> is not) 
        /// and is thus bindable.
        /// </remarks>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Brush SelectionForeground {
            get { return (Brush)GetValue(SelectionForegroundProperty); }
            set { SetValue(SelectionForegroundProperty, value); }
        }

        /// <summary>Identifies the <see cref="SelectionForeground"/> dependency property.</summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static readonly DependencyProperty SelectionForegroundProperty =
          DependencyProperty.Register(
            "SelectionForeground", typeof(Brush), typeof(C1TextBoxBase));
        #endregion
        #endregion

        #region TextTranslation event (non-public, needed for MaskedTextBox only)
        /// <summary>Occurs when text comes to the inner editing control.</summary>
        internal event EventHandler TextTranslation;

        /// <summary>Raises the <see cref="TextTranslation"/> event of this instance.</summary>
        internal virtual void OnTextTranslation() {
            if (TextTranslation != null) TextTranslation(this, EventArgs.Empty);
        }
        #endregion

        #region Common protected methods

        #region DoSelectOnFocus method

        /// <summary>
        /// Evaluates <see cref="P:SelectOnFocus"/> and selects all the text
        /// if <see cref="P:SelectOnFocus"/> is set to <see cref="SelectOnFocusCondition.Always"/>
        /// or if set to <see cref="SelectOnFocusCondition.OnDefaultSelection"/> and there is no user selection.
        /// </summary>
        internal virtual void DoSelectOnFocus() {
            if (SelectOnFocus == SelectOnFocusCondition.Always ||
                (SelectOnFocus == SelectOnFocusCondition.OnDefaultSelection &&
                  SelectionStart == 0 && SelectionLength == 0)) {
                // Any exception from Select is swallowed, so a failed select-all never interrupts
                // focus handling.
                try {
                    Select(0, Text.Length);
                }
                catch (Exception) {
                }
            }
        }
        #endregion

        #region OnIsFocusedChanged method

        /// <summary>
        /// This is called when the <see cref="UIElement.IsFocused"/> 
        /// property changes.
        /// </summary>
        /// <param name="oldValue">The old value of the property.</param>
        protected virtual void OnIsFocusedChanged(Boolean oldValue) {
            // Select-all runs before the watermark update, so it acts on the text as it is when
            // focus arrives.
            if (IsFocused && IsEnabled) DoSelectOnFocus();
            UpdateIsWatermarked();
        }

        #endregion
        #region OnTextChanged method

        /// <summary>
        /// This is called when the base TextBox class Text property changes.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnTextChanged(DependencyPropertyChangedEventArgs e) {
            // The comparison stops the mutual C1Text and Text callbacks from recursing.
            if ((String)e.NewValue != (String)GetValue(C1TextProperty)) SetValue(C1TextProperty, e.NewValue);
            UpdateIsWatermarked();
        }
        #endregion

        #region UpdateIsWatermarked method

        /// <summary>
        /// Updates the value of <see cref="IsWatermarked" /> and raises
        /// <see cref="INotifyPropertyChanged.PropertyChanged" /> if the value changes.
        /// </summary>
        protected void UpdateIsWatermarked() {
            // PropertyChanged for IsWatermarked is raised on every call, even when the value has
            // not changed.
            ChangeVisualStateWatermark(true);
            RaisePropertyChanged("IsWatermarked");
        }
        #endregion

        #region OnKeyDown method
        protected override void OnKeyDown(KeyEventArgs e) {
            // Subscribers to the new KeyDown event see the key first, and marking it handled
            // suppresses the base TextBox key processing.
            if (KeyDown != null) {
                KeyDown(this, e);
            }
            if (!e.Handled) {
                base.OnKeyDown(e);
            }
        }
        #endregion

        #region OnIsEnabledChanged method

        /// <summary>
        /// This is called when the <see cref="UIElement.IsEnabled"/> 
        /// property changes.
        /// </summary>
        /// <param name="oldValue">The old value of the property.</param>
        private void OnIsEnabledChanged(Boolean oldValue) {
            if (IsEnabled) {
                // The IsTabStop value saved when the control was disabled is restored only if the
                // control had been disabled before.
                if (_isTabStop.HasValue) {
                    IsTabStop = _isTabStop.Value;
                }
            }
            else {
                // The current IsTabStop value is saved so that enabling the control can restore
                // it.
                _isTabStop = IsTabStop;
                IsTabStop = false;
            }
        }
        #endregion

        #region OnWatermarkChanged method

        /// <summary>Called after the Watermark property changes.</summary>
        /// <param name="oldValue">The old value of the property.</param>
        internal virtual void OnWatermarkChanged(Object oldValue) {
            if (_elementWatermark != null) {
                // Prevent the Watermark control from receiving Focus.
                Control c = Watermark as Control;
                // Only a Control watermark is excluded from focus and hit testing; other content
                // is left as it is.
                if (c != null) {
                    c.IsTabStop = false;
                    c.IsHitTestVisible = false;
                }
            }
        }
        #endregion

        #endregion

        #region Properties

        #region C1Text

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var c = d as C1TextBoxBase;
            var value = e.NewValue as string;
            // A null C1Text becomes an empty Text, so Text is never set to null here.
            if (c.Text != value) {
                c.Text = value ?? "";
            }
        }

        #endregion

        #region Watermark support

        /// <summary>
        /// A content or watermark to be displayed inside the text area of the inputbox and behind the text
        /// when the text area is empty.
        /// </summary>
        public Object Watermark {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        /// <summary>Identifies the <see cref="Watermark"/> dependency property.</summary>
        public static readonly DependencyProperty WatermarkProperty =
          DependencyProperty.Register(
            WatermarkElementName, typeof(Object), typeof(C1TextBoxBase), new PropertyMetadata(OnWatermarkPropertyChanged));

        #endregion


        #region CornerRadiusDp

        public CornerRadius CornerRadius {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>Identifies the <see cref="CornerRadius"/> dependency property.</summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(C1TextBoxBase), null);
        #endregion

        #region FocusCuesVisibilityDp

        /// <summary>
        /// Gets or sets the Visibility property of the FocusCues element.
        /// </summary>
        public Visibility FocusCuesVisibility {
            get { return (Visibility)GetValue(FocusCuesVisibilityProperty); }
            set { SetValue(FocusCuesVisibilityProperty, value); }
        }

        /// <summary>Identifies the FocusCuesVisibility dependency property.</summary>
        public static readonly DependencyProperty FocusCuesVisibilityProperty =
          DependencyProperty.Register(
            "FocusCuesVisibility", typeof(Visibility), typeof(C1TextBoxBase), new PropertyMetadata(Visibility.Visible));
        #endregion
        #region DisabledCuesVisibilityDp

        /// <summary>
        /// Gets or sets the Visibility property of the DisabledCues element.
        /// </summary>
        public Visibility DisabledCuesVisibility {
            get { return (Visibility)GetValue(DisabledCuesVisibilityProperty); }
            set { SetValue(DisabledCuesVisibilityProperty, value); }
        }

        /// <summary>Identifies the DisabledCuesVisibility dependency property.</summary>
        public static readonly DependencyProperty DisabledCuesVisibilityProperty =
          DependencyProperty.Register(
            "DisabledCuesVisibility", typeof(Visibility), typeof(C1TextBoxBase), new PropertyMetadata(Visibility.Visible));
        #endregion
        #region ValidationDecoratorStyleDp

        /// <summary>Gets or sets the ValidationDecorator Style.</summary>
        public Style ValidationDecoratorStyle {
            get { return (Style)GetValue(ValidationDecoratorStyleProperty); }
            set { SetValue(ValidationDecoratorStyleProperty, value); }
        }

        /// <summary>Identifies the ValidationDecoratorStyle dependency property.</summary>
        public static readonly DependencyProperty ValidationDecoratorStyleProperty =
            DependencyProperty.Register("ValidationDecoratorStyle", typeof(Style), typeof(C1TextBoxBase), null);
        #endregion
        #region MouseOverBrushDp

        /// <summary>
        /// Gets or sets the color to use as the text box overlay when the mouse is over the text box.
        /// </summary>
        public Brush MouseOverBrush {
            get { return (Brush)GetValue(MouseOverBrushProperty); }
            set { SetValue(MouseOverBrushProperty, value); }
        }

        /// <summary>Identifies the MouseOverBrush dependency property.</summary>
        public static readonly DependencyProperty MouseOverBrushProperty =
            DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1TextBoxBase), null);
        #endregion
        #region FocusBrushDp

        /// <summary>
        /// Gets or sets the color to use as the text box overlay when the text box is in focus.
        /// </summary>
        public Brush FocusBrush {
            get { return (Brush)GetValue(FocusBrushProperty); }
            set { SetValue(FocusBrushProperty, value); }
        }

        /// <summary>Identifies the FocusBrush dependency property.</summary>
        public static readonly DependencyProperty FocusBrushProperty =
            DependencyProperty.Register("FocusBrush", typeof(Brush), typeof(C1TextBoxBase), null);
        #endregion

        #endregion

        #region Event handlers

        void c1MaskedTextBox_TextChanged(object sender, TextChangedEventArgs e) {
            ProcessTextChangedEvent(e);
        }

        /// <summary>
        /// Only one branch runs on each TextChanged event, and its order sets the IME priority: a
        /// replacing composition, then a composition update, then a composition start, then a
        /// pending Text callback, and otherwise the event is marked as having come first.
        /// </summary>
        private void ProcessTextChangedEvent(TextChangedEventArgs e) {
            if (GetFlag(Flags.ImeReplaceStarted)) {
                SetFlag(Flags.ImeReplaceStarted, false);
            }
            else if (GetFlag(Flags.ImeUpdated)) {
                SetFlag(Flags.ImeUpdated, false);
            }

            else if (GetFlag(Flags.ImeStarted)) {
                // When an IME composition commits, both ordering flags are cleared and the
                // translation is raised once.
                SetFlag(Flags.ImeStarted, false);
                SetFlag(Flags.TextChangedTriggered | Flags.CallbackTriggered, false);
                OnTextTranslation();
            }

            else if (GetFlag(Flags.CallbackTriggered)) {
                OnTextTranslation();
                SetFlag(Flags.CallbackTriggered, false);
            }

            else {
                SetFlag(Flags.TextChangedTriggered, true);
            }
        }

        /// <summary>
        /// Text callbacks and TextChanged can arrive in either order. Whichever comes second raises
        /// OnTextTranslation, so it fires once for each change.
        /// </summary>
        private void OnTextPropertyChanged(DependencyPropertyChangedEventArgs e) {
            // While an IME composition is updating, intermediate text does not raise a
            // translation.
            if (GetFlag(Flags.ImeUpdated)) {
                return;
            }

            if (GetFlag(Flags.TextChangedTriggered)) {
                OnTextTranslation();
                SetFlag(Flags.TextChangedTriggered, false);
            }

            else SetFlag(Flags.CallbackTriggered, true);
        }

        private static void OnTextPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((C1TextBoxBase)d).OnTextPropertyChanged(e);
        }

        private void C1MaskedTextBox_TextInputStart(object sender, TextCompositionEventArgs e) {
            SetFlag(Flags.ImeStarted, true);
            // A start with composition text already present means existing text is being replaced,
            // and the next TextChanged is then only consumed.
            SetFlag(Flags.ImeReplaceStarted, !String.IsNullOrEmpty(e.TextComposition.CompositionText));
        }

        private void C1MaskedTextBox_TextInputUpdate(object sender, TextCompositionEventArgs e) {
            SetFlag(Flags.ImeUpdated, !String.IsNullOrEmpty(e.TextComposition.CompositionText));
        }

        /// <summary>
        /// The values are single bits so that flags can be combined. GetFlag with a combined value
        /// is true only when every bit is set.
        /// </summary>
        private enum Flags {
            ImeStarted = 0x00000004,
            ImeUpdated = 0x00000008,
            ImeReplaceStarted = 0x00000010,
            IgnorePromptChange = 0x00000020,
            LASTCOMMON = IgnorePromptChange,
            //Private flags
            TextChangedTriggered = 0x00000040,
            CallbackTriggered = 0x00000080,
        }

        private Flags _flags = 0;

        private Boolean GetFlag(Flags flag) {
            return (_flags & flag) == flag;
        }

        private void SetFlag(Flags flag, bool on) {
            if (on) _flags |= flag;
            else _flags = (Flags)(_flags & ~flag);
        }

        #endregion

        #region Public methods


        /// <summary>
        /// Changes the visual state between watermarked and unwatermarked.
        /// </summary>
        /// <param name="useTransitions">Whether to use transitions.</param>
        protected void ChangeVisualStateWatermark(Boolean useTransitions) {
            // IsWatermarked is read twice, so exactly one state is chosen as long as the value
            // does not change between the reads.
            if (IsWatermarked) {
                VisualStateHelper.GoToState(this, "Watermarked", useTransitions);
            }

            if (!IsWatermarked) {
                VisualStateHelper.GoToState(this, "Unwatermarked", useTransitions);
            }
        }

        private static void OnWatermarkPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            C1TextBoxBase control = d as C1TextBoxBase;
            Debug.Assert(control != null);

            Object oldValue = e.OldValue;

            control.OnWatermarkChanged(oldValue);
        }
        private static void OnIsFocusedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            C1TextBoxBase control = d as C1TextBoxBase;
            Debug.Assert(control != null);

            Boolean oldValue = (Boolean)e.OldValue;

            control.OnIsFocusedChanged(oldValue);
        }

        #region SelectOnFocusDp

        /// <summary>
        /// Gets or sets a value that indicates when this 'C1TextBoxBase'
        /// should select all its text automatically when gaining focus.
        /// </summary>
        public SelectOnFocusCondition SelectOnFocus {
            get { return (SelectOnFocusCondition)GetValue(SelectOnFocusProperty); }
            set { SetValue(SelectOnFocusProperty, value); }
        }

        /// <summary>Identifies the <see cref="C1TextBoxBase.SelectOnFocus"/> dependency property.</summary>
        public static readonly DependencyProperty SelectOnFocusProperty =
          DependencyProperty.Register(
            "SelectOnFocus", typeof(SelectOnFocusCondition), typeof(C1TextBoxBase),
            new PropertyMetadata(SelectOnFocusCondition.OnDefaultSelection));

        #endregion

        #region Initialization and templating

        /// <summary>When implemented in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate" />. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.</summary>
        public override void OnApplyTemplate() {
            String errors = "";

            base.OnApplyTemplate();

            // Get a reference to each named element defined in the default template.
            _elementWatermark = GetTemplateChild<ContentControl>(WatermarkElementName, false, ref errors);
            _elementFocusVisual = GetTemplateChild<FrameworkElement>(FocusVisualElementName, false, ref errors);
            _elementRootElement = GetTemplateChild<FrameworkElement>(RootElementElementName, true, ref errors);
            _elementPART_ContentHost = GetTemplateChild<FrameworkElement>(PART_ContentHostElementName, true, ref errors);

            // Ensure the required template parts were found
            if (!String.IsNullOrEmpty(errors)) {
                // With no template at all, missing parts are not an error.
                if (Template == null) return;
                // Missing required parts throw only at run time; in the designer they are ignored,
                // and the post-template setup is skipped.
                if (!PlatformIndependent.IsInDesignMode(this)) {
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Template cannot be applied to C1TextBoxBase.\nDetails: {0}", errors));
                }
            }
            else {
                ChangeVisualStateWatermark(false);
                OnAfterApplyTemplate();
            }
        }

        private T GetTemplateChild<T>(string childName, bool required, ref String errors) where T : class {
            DependencyObject child = GetTemplateChild(childName);
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "template part", childName, child, required, ref errors);
            return child as T;
        }

        private static T GetTemplateChildResource<T>(FrameworkElement root, string resourceName, bool required, ref String errors) where T : class {
            object resource = root.Resources[resourceName];
            ApplyTemplateHelper.VerifyTemplateChild(typeof(T), "resource", resourceName, resource, required, ref errors);
            return resource as T;
        }

        private static Storyboard GetTemplateChildResource(FrameworkElement root, string resourceName, bool required, ref String errors) {
            return GetTemplateChildResource<Storyboard>(root, resourceName, required, ref errors);
        }

        #endregion

        /// <summary>
        /// Called when a property on this object has been updated.
        /// </summary>
        /// <remarks>
        /// In this case, we're most interested in IsFocusedProperty property changes.
        /// </remarks>
        /// <param name="e">Event arguments for this event.</param>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
            base.OnPropertyChanged(e);

            // Focus changes are routed from here because no focus metadata callback is registered.
            if (e.Property == UIElement.IsFocusedProperty) OnIsFocusedPropertyChanged(this, e);
        }
        #endregion
    }
}
