/*
 * Implements an abstract control that switches between a display mode, where the ContentControl
 * presenter shows ActualContent, and an edit mode, where the EditControl takes input. When
 * IsEditable is true, gaining focus, a left click or a key press sets IsInEditMode. Its change
 * callback raises EditStarted on entry; on exit it raises EditCompleted or EditCanceled depending
 * on IsDirty, then calls UpdateVisualState to swap which part is shown. ActualContent and Content
 * are kept in step through ActualContent's setter and the sealed OnContentChanged. Enabled,
 * mouse-over and ForceMouseOver changes pick the CommonStates visual state through
 * ChangeVisualStateCommon.
 */
using C1.WPF.SpreadSheet;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Globalization;
using System.Diagnostics.Contracts;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Automation.Peers;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Of the visual states declared here, only Disabled, MouseOver and Normal are entered by this
    /// class, through ChangeVisualStateCommon.
    /// </summary>
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Valid", GroupName = "ValidationStatesStates")]
    [TemplateVisualState(Name = "InvalidUnfocused", GroupName = "ValidationStatesStates")]
    [TemplateVisualState(Name = "InvalidFocused", GroupName = "ValidationStatesStates")]
    [StyleTypedProperty(Property = "ValidationDecoratorStyle", StyleTargetType = typeof(C1ValidationDecorator))]
    public abstract class C1EditableContentControl : ContentControl
    {
        #region Fields

        /// <summary>
        /// When true, UpdateVisualState shows the editor even if IsInEditMode is false, so an open
        /// drop-down keeps the editing part visible.
        /// </summary>
        internal bool IsDropDownOpen;
        /// <summary>
        /// Backing store for ActualContent; it can differ from Content when SeparateActualContent
        /// is true.
        /// </summary>
        object _actualContent;
        /// <summary>
        /// When true, setting ActualContent does not copy the value into Content, so a subclass can
        /// hold one value while showing another.
        /// </summary>
        internal bool SeparateActualContent = false;
        /// <summary>
        /// Must be true for OnIsMouseOverPropertyChanged to raise IsMouseOverChanged; the visual
        /// state update runs either way.
        /// </summary>
        bool _throwIsMouseOverChanged = true;

        #endregion

        #region Methods

        /// <summary>
        /// Called after _actualContent already holds the new value, but before Content is synced
        /// from it.
        /// </summary>
        internal abstract void OnActualContentChanged(object old, object new_);

        internal object ActualContent
        {
            get { return _actualContent; }
            set
            {
                // The comparison is by reference, so assigning the same object is a no-op; this
                // also ends the round trip started by OnContentChanged.
                if (value != _actualContent)
                {
                    object oldValue = _actualContent;
                    _actualContent = value;
                    OnActualContentChanged(oldValue, _actualContent);
                    // Setting Content here re-enters OnContentChanged, which finds ActualContent
                    // already equal to the new value and stops without assigning again.
                    if (!SeparateActualContent) Content = _actualContent;
                }
            }
        }

        /// <summary>
        /// Sealed so no subclass can skip the sync: an outside write such as Content = x leads to
        /// ActualContent = x, then OnActualContentChanged, then Content = x again, which no longer
        /// changes anything.
        /// </summary>
        protected sealed override void OnContentChanged(object oldContent, object newContent) {
            base.OnContentChanged(oldContent, newContent);
            if (!object.ReferenceEquals(ActualContent, newContent)) { ActualContent = newContent; }
        }

        /// <summary>
        /// A change to IsEditable in either direction ends an active edit; that goes through
        /// OnIsInEditModeChanged, so EditCompleted or EditCanceled is still raised.
        /// </summary>
        protected virtual void OnIsEditableChanged(bool oldValue) {
            if (IsInEditMode)
            {
                IsInEditMode = false;
            }
        }

        /// <summary>
        /// Runs once for each real change of IsInEditMode. With the base IsDirty, which always
        /// returns false, leaving edit mode always raises EditCanceled; subclasses must override
        /// IsDirty for EditCompleted to fire.
        /// </summary>
        protected virtual void OnIsInEditModeChanged(bool oldValue)
        {
            if (!IsInEditMode)
            {
                if (IsDirty)
                {
                    OnEditCompleted();
                }
                else
                {
                    OnEditCanceled();
                }
            }
            else
            {
                OnEditStarted();
            }
            // Cleared only after the events have fired, so EditCompleted handlers can still see
            // the dirty state and the next edit session starts clean.
            IsDirty = false;
            // Swaps the editor and presenter to match the new mode.
            UpdateVisualState();
        }

        private void OnContentControlChanged(ContentPresenter oldValue)
        {
            if (oldValue != null) { }

            // If ContentTemplate is null when the presenter arrives, the template is neither
            // copied nor bound, and a later ContentTemplate value is not passed on from here.
            if (ContentControl != null)
            {
                if (ContentTemplate != null)
                {
                    ContentControl.ContentTemplate = ContentTemplate;
                    this.Bind(ContentTemplateProperty, ContentControl, "ContentTemplate");
                }
            }
        }

        /// <summary>
        /// Called only from the constructor, so each handler is attached once for each instance.
        /// </summary>
        private void SetCustomDefaultValues()
        {
            IsEnabled = true;
            IsTabStop = true;
            UpdateVisualState();
            GotFocus += OnGotFocus;
            MouseLeftButtonDown += OnMouseLeftButtonDown;
            KeyDown += OnKeyDown;
            IsEnabledChanged += C1EditableContentControl_IsEnabledChanged;
        }

        /// <summary>
        /// Raised from OnEditCompleted when edit mode ends while IsDirty is true.
        /// </summary>
        public event EventHandler EditCompleted;

        /// <summary>
        /// Occurs when edit is completed.
        /// </summary>
        protected virtual void OnEditCompleted()
        {
            if (EditCompleted != null) EditCompleted(this, new EventArgs());
        }

        /// <summary>
        /// Cancel
        /// </summary>
        public event EventHandler EditCanceled;

        /// <summary>
        /// Occurs when edit is canceled.
        /// </summary>
        protected virtual void OnEditCanceled()
        {
            if (EditCanceled != null) EditCanceled(this, new EventArgs());
        }

        /// <summary>
        /// Occurs when edit is started.
        /// </summary>
        public event EventHandler EditStarted;

        /// <summary>
        /// Occurs when edit is started.
        /// </summary>
        protected virtual void OnEditStarted()
        {
            if (EditStarted != null) EditStarted(this, new EventArgs());
        }

        /// <summary>
        /// The base version never reports a pending change and discards writes, so the reset in
        /// OnIsInEditModeChanged has no effect unless a subclass overrides this.
        /// </summary>
        public virtual bool IsDirty
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// This second IsEnabledChanged handler refreshes the editor/presenter swap and cursor; the
        /// constructor's handler updates the visual state.
        /// </summary>
        private void C1EditableContentControl_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateVisualState();
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Uses EditControl without a null check, so it must be set before an editable instance
            // can take focus.
            if (sender == this && IsEditable)
            {
                IsInEditMode = true;
                FrameworkElement focused = PlatformIndependent.C1GetLogicalFocusedElement(this);
                // Focus is moved to the editor only if nothing has logical focus, or the focused
                // element is this control or lies inside it; focus held elsewhere is left alone.
                if (focused == null || focused.GetAllParents().Contains(this) || focused == this)
                {
                    // Removing the handler before adding it keeps exactly one LostFocus
                    // subscription, however often the control regains focus.
                    EditControl.LostFocus -= EditControl_LostFocus;
                    EditControl.LostFocus += EditControl_LostFocus;
                    EditControl.Focus();
                    // Taken out of the tab order while the editor holds focus;
                    // EditControl_LostFocus restores it.
                    IsTabStop = false;
                }
            }
        }

        /// <summary>
        /// Losing editor focus ends the edit, which completes or cancels it according to IsDirty.
        /// </summary>
        private void EditControl_LostFocus(object sender, RoutedEventArgs e)
        {
            IsInEditMode = false;
            IsTabStop = true;
        }

        /// <summary>
        /// Only the first click on a control that is not yet editing starts the edit; marking it
        /// handled stops the click from routing further, while clicks during editing pass through.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsInEditMode && IsEditable)
            {
                IsInEditMode = true;
                EditControl.Focus();
                e.Handled = true;
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // The key is not marked handled, so it continues routing after edit mode starts.
            if (!IsInEditMode && IsEditable && ShouldEnterEditModeOnKeyDown(e.Key))
            {
                IsInEditMode = true;
            }
        }

        /// <summary>
        /// Hook for subclasses to filter which keys start editing; the base accepts every key.
        /// </summary>
        protected virtual bool ShouldEnterEditModeOnKeyDown(Key key)
        {
            return true;
        }

        protected internal void UpdateVisualState()
        {
            // Does nothing until both parts exist, for example before the template supplies them.
            if (EditControl == null || ContentControl == null) return;
            if (IsInEditMode || IsDropDownOpen)
            {
                EditControl.Opacity = 1;
                EditControl.IsTabStop = true;
                EditControl.IsHitTestVisible = true;
                ContentControl.Visibility = Visibility.Collapsed;
                // Emptying the presenter while editing leaves ActualContent shown in only one
                // place.
                ContentControl.Content = null;
            }
            else
            {
                // In display mode the editor keeps its layout slot but is made almost fully
                // transparent, and it is neither tab-stoppable nor hit-testable, so clicks reach
                // this control.
                EditControl.Opacity = float.Epsilon;
                EditControl.IsTabStop = false;
                EditControl.IsHitTestVisible = false;
                ContentControl.Visibility = Visibility.Visible;
                ContentControl.Content = ActualContent;
            }
            // The I-beam cursor signals editability whatever the current mode.
            Cursor = IsEditable ? Cursors.IBeam : Cursors.Arrow;
        }

        /// <summary>
        /// The checks run in sequence, so the last state entered wins: disabled gives Disabled;
        /// enabled with IsMouseOver or ForceMouseOver gives MouseOver; otherwise MouseOver is
        /// entered and then immediately replaced by Normal.
        /// </summary>
        protected void ChangeVisualStateCommon(bool useTransitions)
        {
            if (!IsEnabled)
            {
                VisualStateHelper.GoToState(this, "Disabled", useTransitions);
            }

            if (IsEnabled)
            {
                VisualStateHelper.GoToState(this, "MouseOver", useTransitions);
            }

            if (IsEnabled && (!IsMouseOver && !ForceMouseOver))
            {
                VisualStateHelper.GoToState(this, "Normal", useTransitions);
            }
        }


        #endregion

        #region Dependency Properties  & Events

        /// <summary>
        /// DependencyProperty for IsEditable
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(C1EditableContentControl), new PropertyMetadata(true, OnIsEditablePropertyChanged));

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool IsEditable
        {
            get { return (bool)this.GetValue(IsEditableProperty); }
            set { this.SetValue(IsEditableProperty, value); }
        }

        private static void OnIsEditablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1EditableContentControl target = d as C1EditableContentControl;
            Debug.Assert(target != null);
            bool oldIsEditable = (bool)e.OldValue;
            target.OnIsEditableChanged(oldIsEditable);
        }

        /// <summary>
        /// DependencyProperty for IsInEditMode
        /// </summary>
        public static readonly DependencyProperty IsInEditModeProperty =
            DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(C1EditableContentControl), new PropertyMetadata(false, OnIsInEditModePropertyChanged));

        /// <summary>
        /// Defaults to false; every change runs OnIsInEditModeChanged, which raises the edit events
        /// and refreshes the visual state.
        /// </summary>
        public bool IsInEditMode
        {
            get { return (bool)this.GetValue(IsInEditModeProperty); }
            set { this.SetValue(IsInEditModeProperty, value); }
        }

        private static void OnIsInEditModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1EditableContentControl target = d as C1EditableContentControl;
            Debug.Assert(target != null);
            bool oldIsInEditMode = (bool)e.OldValue;
            target.OnIsInEditModeChanged(oldIsInEditMode);
        }

        /// <summary>
        /// DependencyProperty for EditControl
        /// </summary>
        protected static readonly DependencyProperty EditControlProperty =
            DependencyProperty.Register("EditControl", typeof(Control), typeof(C1EditableContentControl), null);

        /// <summary>
        /// Must be assigned for the focus, click and visual-state logic to work.
        /// </summary>
        protected Control EditControl
        {
            get { return (Control)this.GetValue(EditControlProperty); }
            set { this.SetValue(EditControlProperty, value); }
        }

        /// <summary>
        /// DependencyProperty for ContentControl
        /// </summary>
        public static readonly DependencyProperty ContentControlProperty =
            DependencyProperty.Register("ContentControl", typeof(ContentPresenter), typeof(C1EditableContentControl), new PropertyMetadata(OnContentControlPropertyChanged));

        /// <summary>
        /// Assigning it triggers OnContentControlChanged, which passes the current ContentTemplate
        /// on to the presenter.
        /// </summary>
        public ContentPresenter ContentControl
        {
            get { return (ContentPresenter)this.GetValue(ContentControlProperty); }
            set { this.SetValue(ContentControlProperty, value); }
        }

        private static void OnContentControlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1EditableContentControl ctl = d as C1EditableContentControl;
            Debug.Assert(ctl != null);
            ContentPresenter oldValue = (ContentPresenter)e.OldValue;
            ctl.OnContentControlChanged(oldValue);
        }

        /// <summary>
        /// DependencyProperty for ContentConverter
        /// </summary>
        public static readonly DependencyProperty ContentConverterProperty =
            DependencyProperty.Register("ContentConverter", typeof(TypeConverter), typeof(C1EditableContentControl), null);

        public TypeConverter ContentConverter
        {
            get { return (TypeConverter)this.GetValue(ContentConverterProperty); }
            set { this.SetValue(ContentConverterProperty, value); }
        }

        /// <summary>
        /// Carries both the old and new IsMouseOver values.
        /// </summary>
        public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged;

        /// <summary>
        /// Not registered as a property callback; it is reached through OnPropertyChanged when the
        /// framework's IsMouseOver changes.
        /// </summary>
        private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1EditableContentControl target = d as C1EditableContentControl;
            Debug.Assert(target != null);
            if (target.IsMouseOverChanged != null && target._throwIsMouseOverChanged)
            {
                target.IsMouseOverChanged(target, new PropertyChangedEventArgs<bool> { OldValue = (bool)e.OldValue, NewValue = (bool)e.NewValue });
            }
            target.ChangeVisualStateCommon(true);
        }

        /// <summary>
        /// Lets internal code keep the MouseOver state while the pointer is elsewhere; its default
        /// is false.
        /// </summary>
        internal static readonly DependencyProperty ForceMouseOverProperty =
           DependencyProperty.Register("ForceMouseOver", typeof(bool), typeof(C1EditableContentControl), new PropertyMetadata(OnForceMouseOverPropertyChanged));

        internal bool ForceMouseOver
        {
            get { return (bool)this.GetValue(ForceMouseOverProperty); }
            set { this.SetValue(ForceMouseOverProperty, value); }
        }

        private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1EditableContentControl target = d as C1EditableContentControl;
            Debug.Assert(target != null);
            target.ChangeVisualStateCommon(true);
        }

        /// <summary>
        /// DependencyProperty for ValidationDecoratorStyle when editing
        /// </summary>
        public static readonly DependencyProperty ValidationDecoratorStyleProperty =
            DependencyProperty.Register("ValidationDecoratorStyle", typeof(Style), typeof(C1EditableContentControl), null);

        public Style ValidationDecoratorStyle
        {
            get { return (Style)this.GetValue(ValidationDecoratorStyleProperty); }
            set { this.SetValue(ValidationDecoratorStyleProperty, value); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="C1EditableContentControl"/> class.
        /// </summary>
        public C1EditableContentControl()
        {
            // All subclasses share the base default style unless they set their own key.
            DefaultStyleKey = typeof(C1EditableContentControl);
            // On load the state is set without transitions, so no animation plays.
            Loaded += (param0, param1) => { ChangeVisualStateCommon(false); };
            // A change in IsEnabled updates the state with transitions.
            IsEnabledChanged += (s, a) => { ChangeVisualStateCommon(true); };
            SetCustomDefaultValues();
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Build the template tree for this control.
        /// 
        /// Most operations only require that the template tree be created, 
        /// which happens automatically during measure.
        /// </summary>
        public override void OnApplyTemplate()
        {
            string errorMessage = string.Empty;
            base.OnApplyTemplate();

            if (!String.IsNullOrEmpty(errorMessage))
            {
                // Don't throw an exception when a cell is put in edit mode and the grid is in fixed row/column.
                if (Template == null)
                    return;

                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture,
                        "Template cannot be applied to C1EditableContentControl.\nDetails: {0}", errorMessage));
                }
            }
            else
            {
                // After the base template is applied, the current state is set without
                // transitions.
                ChangeVisualStateCommon(false);
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // IsMouseOver has no callback here, so this override is the only route to
            // IsMouseOverChanged and the matching state update.
            if (e.Property == UIElement.IsMouseOverProperty) OnIsMouseOverPropertyChanged(this, e);
        }
        #endregion
    }
}
