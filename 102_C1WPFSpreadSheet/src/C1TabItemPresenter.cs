/*
 * Implements a templated content control for a single tab that keeps three separate visual state
 * groups in step with its properties: selection, tab strip placement, and the common Normal,
 * MouseOver and Disabled group. Each group has one method that derives its state from current
 * property values. Property callbacks call that method with transitions on live changes, while
 * Loaded and OnApplyTemplate call all three without transitions to set the initial look.
 * Mouse-over changes arrive through OnPropertyChanged, which forwards them to a callback that can
 * also raise IsMouseOverChanged. The brush, shape and radius properties carry no callback and
 * change no state from code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// The template is expected to provide these nine states across three groups; each group holds
    /// one active state at a time.
    /// </summary>
    [TemplateVisualState(Name = "BottomTabStripPlacement", GroupName = "TabStripPlacementStates")]
    [TemplateVisualState(Name = "RightTabStripPlacement", GroupName = "TabStripPlacementStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Selected", GroupName = "SelectionStates")]
    [TemplateVisualState(Name = "Unselected", GroupName = "SelectionStates")]
    [TemplateVisualState(Name = "LeftTabStripPlacement", GroupName = "TabStripPlacementStates")]
    [TemplateVisualState(Name = "TopTabStripPlacement", GroupName = "TabStripPlacementStates")]
    public class C1TabItemPresenter : ContentControl
    {
        // Fields
        internal bool _isLoaded;
        /// <summary>
        /// Gates the IsMouseOverChanged event; it is set true in the constructor and checked before
        /// each raise.
        /// </summary>
        private bool _throwIsMouseOverChanged;

        // Methods

        protected void ChangeVisualStateSelection(bool useTransitions)
        {
            // Unselected is requested first so the group falls back to it whenever the condition
            // below fails. For example, a selected tab with ShowSelectedCues false shows as
            // Unselected.
            VisualStateHelper.GoToState(this, "Unselected", useTransitions);
            if (this.IsSelected && this.ShowSelectedCues)
            {
                VisualStateHelper.GoToState(this, "Selected", useTransitions);
            }
        }

        protected void ChangeVisualStateTabStripPlacement(bool useTransitions)
        {
            // Each Dock member maps to its own placement state, and the branches test distinct
            // values, so one state is requested per call.
            if (this.TabStripPlacement == Dock.Right)
            {
                VisualStateHelper.GoToState(this, "RightTabStripPlacement", useTransitions);
            }
            if (this.TabStripPlacement == Dock.Bottom)
            {
                VisualStateHelper.GoToState(this, "BottomTabStripPlacement", useTransitions);
            }
            if (this.TabStripPlacement == Dock.Left)
            {
                VisualStateHelper.GoToState(this, "LeftTabStripPlacement", useTransitions);
            }
            if (this.TabStripPlacement == Dock.Top)
            {
                VisualStateHelper.GoToState(this, "TopTabStripPlacement", useTransitions);
            }
        }

        protected void ChangeVisualStateCommon(bool useTransitions)
        {
            // Order matters here. MouseOver is requested for any enabled control, then replaced by
            // Normal unless the pointer is over it or ForceMouseOver is set. Example: enabled,
            // pointer away and ForceMouseOver true ends in MouseOver; enabled, pointer away and
            // ForceMouseOver false ends in Normal; disabled ends in Disabled whatever the other
            // two are.
            if (!base.IsEnabled)
            {
                VisualStateHelper.GoToState(this, "Disabled", useTransitions);
            }
            if (base.IsEnabled)
            {
                VisualStateHelper.GoToState(this, "MouseOver", useTransitions);
            }
            if (base.IsEnabled && !base.IsMouseOver && !this.ForceMouseOver)
            {
                VisualStateHelper.GoToState(this, "Normal", useTransitions);
            }
        }

        // Properties
        //---------------------------------
        // IsSelected - bool
        public bool IsSelected
        {
            get { return (bool)this.GetValue(IsSelectedProperty); }
            set { this.SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Defaults to false; each change re-evaluates the selection group with transitions.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(C1TabItemPresenter),
                new PropertyMetadata(new PropertyChangedCallback(OnIsSelectedPropertyChanged)));

        //---------------------------------
        // TabShape - C1TabItemShape
        public C1TabItemShape TabShape
        {
            get { return (C1TabItemShape)this.GetValue(TabShapeProperty); }
            set { this.SetValue(TabShapeProperty, value); }
        }

        /// <summary>
        /// Registered with no metadata, so it defaults to the enum's zero value and changing it
        /// triggers no state update.
        /// </summary>
        public static readonly DependencyProperty TabShapeProperty =
            DependencyProperty.Register("TabShape", typeof(C1TabItemShape), typeof(C1TabItemPresenter), null);

        //---------------------------------
        // CornerRadius - double
        public double CornerRadius
        {
            get { return (double)this.GetValue(CornerRadiusProperty); }
            set { this.SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Defaults to 15, with no callback.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(double), typeof(C1TabItemPresenter),
                new PropertyMetadata((double)15));


        //---------------------------------
        // TabStripPlacement - Dock
        public Dock TabStripPlacement
        {
            get { return (Dock)this.GetValue(TabStripPlacementProperty); }
            set { this.SetValue(TabStripPlacementProperty, value); }
        }

        /// <summary>
        /// Defaults to Dock.Top, so the placement group starts at TopTabStripPlacement unless set;
        /// each change re-evaluates the group with transitions.
        /// </summary>
        public static readonly DependencyProperty TabStripPlacementProperty =
            DependencyProperty.Register("TabStripPlacement", typeof(Dock), typeof(C1TabItemPresenter),
                new PropertyMetadata(Dock.Top, OnTabStripPlacementPropertyChanged));

        //-------------------------------------------
        //==========================================
        // ShowSelectedCues - bool
        public bool ShowSelectedCues
        {
            get { return (bool)this.GetValue(ShowSelectedCuesProperty); }
            set { this.SetValue(ShowSelectedCuesProperty, value); }
        }
        /// <summary>
        /// Defaults to true; turning it off keeps the selection group at Unselected even for a
        /// selected tab.
        /// </summary>
        public static readonly DependencyProperty ShowSelectedCuesProperty =
            DependencyProperty.Register("ShowSelectedCues", typeof(bool), typeof(C1TabItemPresenter), new PropertyMetadata(true, OnShowSelectedCuesPropertyChanged));





        //---------------------------------------------
        // ForceMouseOver - bool
        internal bool ForceMouseOver
        {
            get { return (bool)this.GetValue(ForceMouseOverProperty); }
            set { this.SetValue(ForceMouseOverProperty, value); }
        }

        /// <summary>
        /// Lets code in the same assembly hold the MouseOver state while the pointer is elsewhere;
        /// each change re-evaluates the common group.
        /// </summary>
        internal static readonly DependencyProperty ForceMouseOverProperty =
            DependencyProperty.Register("ForceMouseOver", typeof(bool), typeof(C1TabItemPresenter),
                new PropertyMetadata(new PropertyChangedCallback(OnForceMouseOverPropertyChanged)));



        //=================================
        // MouseOverBrush - Brush
        public Brush MouseOverBrush
        {
            get { return (Brush)this.GetValue(MouseOverBrushProperty); }
            set { this.SetValue(MouseOverBrushProperty, value); }
        }

        /// <summary>
        /// MouseOverBrush, PressedBrush and SelectedBackground have no metadata, so they default to
        /// null and setting them triggers no state change in this class.
        /// </summary>
        public static readonly DependencyProperty MouseOverBrushProperty =
            DependencyProperty.Register("MouseOverBrush", typeof(Brush), typeof(C1TabItemPresenter), null);


        //----------------------------------
        // PressedBrush - Brush
        public Brush PressedBrush
        {
            get { return (Brush)this.GetValue(PressedBrushProperty); }
            set { this.SetValue(PressedBrushProperty, value); }
        }

        public static readonly DependencyProperty PressedBrushProperty =
            DependencyProperty.Register("PressedBrush", typeof(Brush), typeof(C1TabItemPresenter), null);



        //=================================
        // SelectedBackground - Brush
        public Brush SelectedBackground
        {
            get { return (Brush)this.GetValue(SelectedBackgroundProperty); }
            set { this.SetValue(SelectedBackgroundProperty, value); }
        }

        public static readonly DependencyProperty SelectedBackgroundProperty =
            DependencyProperty.Register("SelectedBackground", typeof(Brush), typeof(C1TabItemPresenter), null);



        // Events
        public event EventHandler<PropertyChangedEventArgs<bool>> IsMouseOverChanged;

        // Callbacks
        private static void OnIsSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabItemPresenter element = d as C1TabItemPresenter;
            System.Diagnostics.Debug.Assert(element != null);
            element.ChangeVisualStateSelection(true);
        }

        private static void OnTabStripPlacementPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabItemPresenter element = d as C1TabItemPresenter;
            System.Diagnostics.Debug.Assert(element != null);
            element.ChangeVisualStateTabStripPlacement(true);
        }

        private static void OnShowSelectedCuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabItemPresenter element = d as C1TabItemPresenter;
            System.Diagnostics.Debug.Assert(element != null);
            element.ChangeVisualStateSelection(true);
        }

        private static void OnIsMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabItemPresenter element = d as C1TabItemPresenter;
            System.Diagnostics.Debug.Assert(element != null);
            // The event is raised with the old and new IsMouseOver values, but only when a handler
            // is attached and the gate flag is set. The common group is updated in either case.
            if (element.IsMouseOverChanged != null && element._throwIsMouseOverChanged)
            {
                element.IsMouseOverChanged(element, new PropertyChangedEventArgs<bool>
                {
                    OldValue = (bool)e.OldValue,
                    NewValue = (bool)e.NewValue
                });
            }
            element.ChangeVisualStateCommon(true);
        }

        private static void OnForceMouseOverPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            C1TabItemPresenter element = d as C1TabItemPresenter;
            System.Diagnostics.Debug.Assert(element != null);
            element.ChangeVisualStateCommon(true);
        }

        // Methods
        public C1TabItemPresenter()
        {
            // Enables IsMouseOverChanged from construction on.
            this._throwIsMouseOverChanged = true;
            RoutedEventHandler loadedHandler = null;
            DependencyPropertyChangedEventHandler enabledChangedHandler = null;
            this.DefaultStyleKey = typeof(C1TabItemPresenter);
            // On Loaded, all three groups are set without animation so the control appears in its
            // current state at once.
            if (loadedHandler == null) loadedHandler = (sender, args) =>
            {
                this.ChangeVisualStateSelection(false);
                this.ChangeVisualStateTabStripPlacement(false);
                this.ChangeVisualStateCommon(false);
            };
            this.Loaded += loadedHandler;
            // Enabling or disabling recomputes the common group with transitions, since this class
            // registers no callback for IsEnabled.
            if (enabledChangedHandler == null) enabledChangedHandler =
                    (sender, args) =>
                    {
                        ChangeVisualStateCommon(true);
                    };
            IsEnabledChanged += enabledChangedHandler;
        }

        public override void OnApplyTemplate()
        {
            string res = string.Empty;
            base.OnApplyTemplate();
            this._isLoaded = true;
            if (!string.IsNullOrEmpty(res))
            {
                this._isLoaded = false;
                if (this.Template == null) return;
                if (!PlatformIndependent.IsInDesignMode(this))
                {
                    throw new System.InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Template cannot be applied to C1TabItemPresenter.\nDetails: {0}", new object[] { res }));
                }
            }
            else
            {
                // Applies all three groups to the newly built template without transitions; the
                // Loaded handler repeats this when the control is loaded.
                this.ChangeVisualStateSelection(false);
                this.ChangeVisualStateTabStripPlacement(false);
                this.ChangeVisualStateCommon(false);
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // IsMouseOver belongs to UIElement and this class registers no callback for it. So
            // every property change passes through here, and only IsMouseOver changes go on to the
            // mouse-over callback.
            if (e.Property == UIElement.IsMouseOverProperty) OnIsMouseOverPropertyChanged(this, e);
        }
    }
}
